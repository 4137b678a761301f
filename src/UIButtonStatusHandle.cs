using System;
using UnityEngine;

public class UIButtonStatusHandle : MonoBehaviour
{
    public void SetStatus(UIButtonStatus status)
    {
        throw new NotImplementedException();
    }
}
