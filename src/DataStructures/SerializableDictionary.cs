/*
 * A Dictionary subclass marked [Serializable] that adds no members of its own.
 */
namespace Branevia.DataStructures
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
