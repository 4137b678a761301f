/*
 * Logs the object's name when it is clicked, meaning the mouse is pressed and released over it.
 */
using UnityEngine;



public class TestMouseEvent : MonoBehaviour
{
    void Start()
    {

    }

    void OnMouseUpAsButton()
    {
        Debug.Log("mouse click: " + gameObject.name);
    }

}
