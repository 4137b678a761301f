using System;
using UnityEngine;

public class MapUITaskItem : MonoBehaviour
{
    public string taskKey;

    public void OnButtonClick()
    {
        throw new NotImplementedException();
    }
}
