using System;
using UnityEngine;

public class AddFiveStep : MonoBehaviour
{
    public void OnAdd5MovesAds()
    {
        throw new NotImplementedException();
    }
}
