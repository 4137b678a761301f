using System;
using UnityEngine;

/// <summary>
/// Full-screen overlay behind a box that blocks input and reports clicks on it.
/// </summary>
public class ModalOverlay : MonoBehaviour
{
    public Color color { get; set; }
    public Action clickHandler { get; set; }
}
