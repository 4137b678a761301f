using System;
using UnityEngine;

public class GridToyTrain : MonoBehaviour
{
    public const float ROLLING_TIME_ONE_CELL = 0.2f;

    public void BeginRoll(Action onFinished)
    {
        throw new NotImplementedException();
    }

    public void Eliminate()
    {
        throw new NotImplementedException();
    }
}
