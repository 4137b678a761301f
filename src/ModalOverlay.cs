using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Full-screen overlay behind a box that blocks input and reports clicks on it.
/// </summary>
public class ModalOverlay : MonoBehaviour, IPointerClickHandler
{
    public Color color { get; set; }
    public Action clickHandler { get; set; }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (clickHandler != null)
            clickHandler();
    }
}
