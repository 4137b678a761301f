using System;
using UnityEngine;

public class CharacterUISpine : MonoBehaviour
{
    public void UpdateView(string skeletonName, string animName, bool loop)
    {
        throw new NotImplementedException();
    }
}
