using UnityEngine;

/// <summary>
/// A nameable object in the settings box, with its locked and unlocked views.
/// </summary>
[System.Serializable]
public class NameItem
{
    public string name;
    public GameObject lockView;
    public GameObject unlockView;
}
