/*
 * Declares a concrete, Unity-serializable dictionary type mapping strings to ints.
 */
using UnityEngine;
using System;

[Serializable]
public class DictionaryOfStringAndInt : SerializableDictionary<string, int>
{
	// A serializable class is needed for each dictionary

}
