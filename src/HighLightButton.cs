using System;
using UnityEngine.UI;

public class HighLightButton : Button
{
    public void InitTargetImage()
    {
        throw new NotImplementedException();
    }
}
