// Stand-in for the Unity engine (not the engine): Time, Mathf, Debug, Input and the attributes that scripts use.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static float Max(float pFirst, float pSecond)
        {
            return Math.Max(pFirst, pSecond);
        }
    }

    /// <summary>
    /// Each call writes one line to the console, with its level.
    /// </summary>
    public static class Debug
    {
        public static void LogError(object pMessage)
        {
            Console.WriteLine("Error: " + pMessage);
        }

        public static void LogErrorFormat(string pFormat, params object[] pArguments)
        {
            LogError(string.Format(pFormat, pArguments));
        }

        public static void LogWarning(object pMessage)
        {
            Console.WriteLine("Warning: " + pMessage);
        }

        /// <summary>
        /// The context is ignored here; in Unity it ties the console entry to that object.
        /// </summary>
        public static void LogWarning(object pMessage, Object pContext)
        {
            LogWarning(pMessage);
        }

        public static void LogWarningFormat(string pFormat, params object[] pArguments)
        {
            LogWarning(string.Format(pFormat, pArguments));
        }
    }

    public enum KeyCode
    {
        LeftBracket = 91,
        RightBracket = 93
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _pressedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode pKey)
        {
            return _keysDown.Contains(pKey);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type pType)
        {
            Type = pType;
        }
    }
}
