/*
 * A subclass of GraphicRaycaster that adds no behaviour of its own.
 */
using UnityEngine.UI;

public class MTGraphicRaycaster : GraphicRaycaster
{
}
