/*
 * Holds a shake's direction and time exactly as passed in.
 */
using UnityEngine;

public class ElementShakeInfo
{
    public Vector2 direction;
    public float time;

    public ElementShakeInfo(Vector2 direction, float time)
    {
        this.direction = direction;
        this.time = time;
    }
}
