using UnityEngine;

/// <summary>
/// Walks the open UI for something the back key can close (an IEscape), the one shown last (on
/// top) first.
/// </summary>
public static class EscapeTraverse
{
    public static bool CanEscape()
    {
        MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        for (int i = behaviours.Length - 1; i >= 0; i--)
        {
            IEscape escape = behaviours[i] as IEscape;
            if (escape != null && behaviours[i].isActiveAndEnabled && escape.CanEscape())
            {
                return true;
            }
        }
        return false;
    }
}
