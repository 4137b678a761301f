/*
 * A PopupPanel subclass whose only addition is a static screenShot texture shared by all
 * instances.
 */
using UnityEngine;

public class RoomCompeleteBox : PopupPanel
{
    public static Texture2D screenShot;
}
