/*
 * A serializable dictionary whose keys and values are both strings.
 */
namespace Branevia.DataStructures
{
    using System;

    [Serializable]
    public class StringStringDictionary : SerializableDictionary<string, string>
    {
    }
}
