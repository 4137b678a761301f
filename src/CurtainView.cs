using System;
using UnityEngine;

public class CurtainView : MonoBehaviour
{
    public CurtainModel model { get; set; }

    public void SwitchState()
    {
        throw new NotImplementedException();
    }
}
