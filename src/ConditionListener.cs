using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tutorial listeners: satisfied when every condition holds for the user.
/// </summary>
public class ConditionListener : MonoBehaviour
{
    public List<UserModelCondition> conditions = new List<UserModelCondition>();

    public bool IsSatisfy(UserModel user)
    {
        foreach (UserModelCondition condition in conditions)
        {
            if (!condition.IsSatisfy(user))
                return false;
        }
        return true;
    }
}
