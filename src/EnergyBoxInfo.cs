/*
 * Stores a System.Type, set by the constructor, in backType.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class EnergyBoxInfo
{
    public System.Type backType;
    public EnergyBoxInfo(System.Type backType_)
    {
        backType = backType_;
    }
}
