/*
 * Gives a map object a sorting order read from collider markers above it. An upward ray finds a
 * marker, the number after the last underscore in its name becomes the order, and subclasses
 * supply the position and apply the order.
 */
using UnityEngine;

public class MapSortingOrderItem : MonoBehaviour
{
    public int orderOffset;
    Collider _currentOrderTag;	//order tag for map
    int _currentOrder;

    public virtual void SetOrder(int order)
    {
    }

    public virtual Vector3 CheckPositon()
    {
        return Vector3.zero;
    }

	public void UpdateOrder()
	{
        SetOrder(CurrOrder());
	}

	public int CurrOrder()
    {
        Vector3 pos = CheckPositon();
        pos.y = 98f;
        Ray ray = new Ray(pos, Vector3.up);
        RaycastHit hitInfo;
        // Covers y = 98 to 107. The name is parsed only when a different collider is hit:
        // "tile_12" gives 12, a name with no trailing number gives 0, and no hit also gives 0.
        if (Physics.Raycast(ray, out hitInfo, 9f))
        {
            if (_currentOrderTag != hitInfo.collider)
            {
                _currentOrderTag = hitInfo.collider;
                var items = _currentOrderTag.name.Split('_');
                var lastItem = items.Length >= 1 ? items[items.Length - 1] : "null";

                int.TryParse(lastItem, out _currentOrder);
            }
        }
        else
        {
            _currentOrderTag = null;
            _currentOrder = 0;
        }
        return _currentOrder + orderOffset;
    }
}
