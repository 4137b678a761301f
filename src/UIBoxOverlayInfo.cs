/*
 * Marks a box that wants the shared overlay; enabling or disabling it makes the overlay recompute,
 * and alphaValue (100/255, about 0.39) sets its dimming.
 */
using UnityEngine;
using System;

public class UIBoxOverlayInfo : MonoBehaviour
{
    public float alphaValue = 100.0f / 255.0f;
    private Action _boxOverlayClick;

    public Action BoxOverlayClick
    {
        set
        {
            _boxOverlayClick = value;
        }
    }
		
	public void ActiveBoxOverlayClick()
	{
		if (_boxOverlayClick != null)
		{
			_boxOverlayClick();
		}
    }

    void OnEnable()
    {
        UIBoxOverlay.StaticUpdateView();
    }

    void OnDisable()
    {
        UIBoxOverlay.StaticUpdateView();
    }
}
