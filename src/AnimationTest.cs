/*
 * Moves this object up and down every frame by sampling aniCurve at the elapsed game time and
 * scaling the result by distance.
 */
using UnityEngine;

public class AnimationTest : MonoBehaviour
{
    public AnimationCurve aniCurve;

    public int distance = 500;

    void Start()
    {
    }

    void Update()
    {
        transform.localPosition = new Vector3(0, aniCurve.Evaluate(Time.time) * distance, 0);
    }
}
