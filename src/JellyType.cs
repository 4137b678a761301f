/*
 * Serializable enum: Normal is zero, ColorGroup one; default is Normal.
 */
using System;
[Serializable]
public enum JellyType{
Normal=0,
ColorGroup=1,
}
