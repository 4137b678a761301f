/*
 * Pairs a value with an end time fixed when it is created; Check is true from then on.
 */
using UnityEngine;

public class PropertyViewDelayInfo<T>
{
    private readonly float _endTime;

    public T Value { get; private set; }
    public bool clearOnMapEnter { get; private set; }

    public PropertyViewDelayInfo(float delay, T value, bool clearOnMapEnter)
    {
        // A delay of zero or less makes the entry due at once; for example, delay 2 at Time.time
        // 10 is due at 12.
        _endTime = Time.time + delay;
        Value = value;
        this.clearOnMapEnter = clearOnMapEnter;
    }

    public bool Check()
    {
        return Time.time >= _endTime;
    }
}
