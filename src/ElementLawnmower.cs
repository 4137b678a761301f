using System;
using UnityEngine;

public class ElementLawnmower : Element
{
    public AnimationCurve moveSpeedCurve;

    public bool ReadToRun { get; private set; }

    public void FullProgress()
    {
        throw new NotImplementedException();
    }

    public void FullProgressValue()
    {
        throw new NotImplementedException();
    }

    public void ShowRunAnim()
    {
        throw new NotImplementedException();
    }

    public void ShowRunEffect()
    {
        throw new NotImplementedException();
    }

    public void Over()
    {
        throw new NotImplementedException();
    }
}
