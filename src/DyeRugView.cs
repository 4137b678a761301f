/*
 * A component that only holds the DyeRug model set on it.
 */
using UnityEngine;

public class DyeRugView : MonoBehaviour
{
    public DyeRug model { get; set; }
}
