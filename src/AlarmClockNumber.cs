using System;
using UnityEngine;

public class AlarmClockNumber : MonoBehaviour
{
    public void InitNumber(int number)
    {
        throw new NotImplementedException();
    }

    public void Hide(float delay)
    {
        throw new NotImplementedException();
    }

    public void PrepareForMask()
    {
        throw new NotImplementedException();
    }
}
