/*
 * A Dictionary subclass that adds no members, only the Serializable attribute, so it behaves
 * exactly like Dictionary.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
