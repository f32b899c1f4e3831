// Stand-in for the Unity engine (not the engine): what Unity's serializer does for a script's serialized fields
// (public, or [SerializeField]): gives them never-null defaults, copies them when cloning and fills them from a scene.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text.Json;

    internal static class Serialization
    {
        private const int MaxDepth = 10;

        private static IEnumerable<FieldInfo> SerializedFields(Type pType)
        {
            for (var type = pType; type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type pType)
        {
            return pType.IsClass && pType != typeof(string) && !pType.IsAbstract && pType.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object NewInstance(Type pType)
        {
            return pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(pType, true)
                : RuntimeHelpers.GetUninitializedObject(pType);
        }

        /// <summary>
        /// Strings become "", lists, arrays and [Serializable] classes empty instances, all the way down; references
        /// to engine objects stay null.
        /// </summary>
        internal static void FillDefaults(object pTarget, int pDepth)
        {
            foreach (var field in SerializedFields(pTarget.GetType()))
            {
                var type = field.FieldType;
                var value = field.GetValue(pTarget);
                if (value == null)
                {
                    value = type == typeof(string) ? ""
                        : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                        : typeof(IList).IsAssignableFrom(type) || IsSerializableClass(type) ? NewInstance(type)
                        : null;
                    field.SetValue(pTarget, value);
                }
                if (value != null && IsSerializableClass(type) && pDepth < MaxDepth)
                {
                    FillDefaults(value, pDepth + 1);
                }
            }
        }

        internal static void CopyFields(object pSource, object pTarget, Dictionary<Object, Object> pCloneMap)
        {
            foreach (var field in SerializedFields(pSource.GetType()))
            {
                field.SetValue(pTarget, Copy(field.GetValue(pSource), pCloneMap));
            }
        }

        /// <summary>
        /// A deep copy, in which a reference to a cloned engine object points to its clone.
        /// </summary>
        private static object Copy(object pValue, Dictionary<Object, Object> pCloneMap)
        {
            var type = pValue == null ? null : pValue.GetType();
            if (pValue is Object)
            {
                Object clone;
                return pCloneMap.TryGetValue((Object) pValue, out clone) ? clone : pValue;
            }
            if (pValue is Array)
            {
                var source = (Array) pValue;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (var i = 0; i < source.Length; i++)
                {
                    array.SetValue(Copy(source.GetValue(i), pCloneMap), i);
                }
                return array;
            }
            // Unity's serializer has no dictionary support of its own; here any IDictionary value
            // is rebuilt as a new instance of its type, with the keys shared and the values
            // deep-copied.
            if (pValue is IDictionary)
            {
                var dictionary = (IDictionary) NewInstance(type);
                foreach (DictionaryEntry entry in (IDictionary) pValue)
                {
                    dictionary.Add(entry.Key, Copy(entry.Value, pCloneMap));
                }
                return dictionary;
            }
            if (pValue is IList)
            {
                var list = (IList) NewInstance(type);
                foreach (var item in (IList) pValue)
                {
                    list.Add(Copy(item, pCloneMap));
                }
                return list;
            }
            if (type != null && IsSerializableClass(type))
            {
                var copy = NewInstance(type);
                CopyFields(pValue, copy, pCloneMap);
                return copy;
            }
            return pValue;
        }

        /// <summary>
        /// Fills the target's serialized fields from a JSON object, as loading a scene does.
        /// </summary>
        internal static void Fill(object pTarget, JsonElement pJson)
        {
            var fields = SerializedFields(pTarget.GetType()).ToList();
            foreach (var property in pJson.EnumerateObject())
            {
                var field = fields.FirstOrDefault(pField => pField.Name == property.Name);
                if (field == null)
                {
                    // An unknown key throws here, so every JSON key must name a serialized field;
                    // Unity skips stored data that matches no field.
                    throw new ArgumentException("No serialized field " + property.Name + " on " + pTarget.GetType().Name);
                }
                field.SetValue(pTarget, Read(field.FieldType, property.Value, field.GetValue(pTarget)));
            }
        }

        private static object Read(Type pType, JsonElement pJson, object pCurrent)
        {
            if (pType == typeof(string))
            {
                return pJson.GetString();
            }
            if (pType == typeof(bool))
            {
                return pJson.GetBoolean();
            }
            if (pType.IsEnum)
            {
                return Enum.Parse(pType, pJson.GetString());
            }
            if (pType.IsPrimitive)
            {
                return Convert.ChangeType(pJson.GetDouble(), pType);
            }
            if (typeof(Object).IsAssignableFrom(pType))
            {
                // Engine objects are found by GameObject name, the first match winning, and First
                // throws if no object has that name; Unity links references by file ID instead.
                var gameObject = Host.Objects.First(pObject => pObject.name == pJson.GetString());
                return pType == typeof(GameObject) ? (object) gameObject : gameObject.GetComponent(pType);
            }
            if (pType.IsArray)
            {
                var items = pJson.EnumerateArray().Select(pItem => Read(pType.GetElementType(), pItem, null)).ToArray();
                var array = Array.CreateInstance(pType.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            var value = NewInstance(pType);
            if (value is IList)
            {
                foreach (var item in pJson.EnumerateArray())
                {
                    ((IList) value).Add(Read(pType.GetGenericArguments()[0], item, null));
                }
            }
            else if (value is IDictionary)
            {
                foreach (var property in pJson.EnumerateObject())
                {
                    ((IDictionary) value).Add(property.Name, property.Value.GetString());
                }
            }
            else
            {
                value = pCurrent ?? value;
                FillDefaults(value, 0);
                Fill(value, pJson);
            }
            return value;
        }
    }
}
