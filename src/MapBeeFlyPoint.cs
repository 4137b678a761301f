/*
 * Gives a random spot within radius of this point, offset in x and z within about 57 degrees
 * either side of +z, since the angle is drawn in radians from -1 to 1.
 */
using UnityEngine;

public class MapBeeFlyPoint : MonoBehaviour
{
    public bool isIdlePoint;
    public float radius = 0.3f;

    public Vector3 GetRandomPosition()
    {
        Vector3 position = transform.position;
        if (radius > 0)
        {
            var angle = Random.Range(-1f, 1f);
            var length = Random.Range(0, radius);
            position.x += length * Mathf.Sin(angle);
            position.z += length * Mathf.Cos(angle);
        }
        return position;
    }
}
