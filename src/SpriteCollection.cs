/*
 * Asset holding a serialized sprite array and, once enabled, a lookup dictionary keyed by sprite
 * name.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using UnityEngine;

[CreateAssetMenu]
public class SpriteCollection : ScriptableObject
{
    public Dictionary<string, Sprite> Sprites { get; private set; }
    [SerializeField]
    Sprite[] _sprites;

    void OnEnable()
    {
        // The dictionary is built once per load; if sprites share a name, the last one stays in
        // the dictionary.
        if (Sprites == null)
        {
            Sprites = new Dictionary<string, Sprite>(_sprites.Length);
            Array.ForEach(_sprites, s => Sprites[s.name] = s);
        }
    }
}
