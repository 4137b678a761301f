using System;
using UnityEngine;

public class UserInfo : MonoBehaviour
{
    public static UserInfo Current { get; private set; }

    public GoldPropertyView goldPropertyView;
    public EnergyPropertyView energyPropertyView;
    public StarPropertyView starPropertyView;
    public Transform goldIcon;

    public bool IsActive
    {
        get { throw new NotImplementedException(); }
    }

    void Awake()
    {
        Current = this;
    }

    public static string FormatUnlimitedTime(int seconds)
    {
        throw new NotImplementedException();
    }

    public void SetBase(UserInfoParams infoParams)
    {
        throw new NotImplementedException();
    }

    public void Show(UserInfoParams infoParams)
    {
        throw new NotImplementedException();
    }

    public void Hide(UserInfoParams infoParams)
    {
        throw new NotImplementedException();
    }

    public void Reset()
    {
        throw new NotImplementedException();
    }

    public Vector3 GetStarViewPos(Transform space)
    {
        throw new NotImplementedException();
    }
}
