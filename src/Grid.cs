using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board view: holds the views of the current grid model's items.
/// </summary>
public class Grid : MonoBehaviour
{
    public GridModel model;
    public CornerItemGrid cornerItemGrid;
    public GridToyTrain toyTrain;
    public Dictionary<ItemModel, ItemView> items = new Dictionary<ItemModel, ItemView>();
    public Dictionary<CurtainModel, CurtainView> curtains = new Dictionary<CurtainModel, CurtainView>();
    public Dictionary<KeyValuePair<GridPosition, GridPosition>, Spine.Unity.SkeletonAnimation> buttonLines =
        new Dictionary<KeyValuePair<GridPosition, GridPosition>, Spine.Unity.SkeletonAnimation>();

    public Element GetElement(ElementModel element)
    {
        ItemView view;
        if (element != null && items.TryGetValue(element, out view))
        {
            return view as Element;
        }
        return null;
    }

    public void AddItem(ItemView item)
    {
        items[item.model] = item;
    }

    public void DestroyItem(ItemView item, bool recycle = false)
    {
        throw new NotImplementedException();
    }

    public void RemoveFromMap(ItemView item)
    {
        throw new NotImplementedException();
    }

    public Transform GetHolder(GridHolderType type)
    {
        throw new NotImplementedException();
    }

    public float GetZOrder(int row, int col)
    {
        throw new NotImplementedException();
    }

    public float GetZBetweenItemTopAndEffect()
    {
        throw new NotImplementedException();
    }

    public void SetBetweenItemTopAndEffect(Transform trans)
    {
        throw new NotImplementedException();
    }

    public void ResetElementZOrders()
    {
        throw new NotImplementedException();
    }

    public void AddJamView(CellModel cell, JamView jam)
    {
        throw new NotImplementedException();
    }

    public BorderView GetBorderView(BorderModel border)
    {
        throw new NotImplementedException();
    }

    public void RemoveBorderView(BorderModel border, bool withAnim)
    {
        throw new NotImplementedException();
    }

    public void MoveCollection(CollectionModel collection, int fromRow, int fromCol, int toRow, int toCol)
    {
        throw new NotImplementedException();
    }

    public void RemoveCollection(string key)
    {
        throw new NotImplementedException();
    }

    public void CollectNormalElement(ElementColor color)
    {
        throw new NotImplementedException();
    }

    public bool CheckLinkWithPower(List<CellModel> cells)
    {
        throw new NotImplementedException();
    }

    public void CheckLightRoadLinked()
    {
        throw new NotImplementedException();
    }

    public void CheckRoadLight()
    {
        throw new NotImplementedException();
    }

    public void RereshAllCells()
    {
        throw new NotImplementedException();
    }

    public void ShakeCurtain(CellModel cell)
    {
        throw new NotImplementedException();
    }

    public void UpdateCornerItemViews(GridRange range)
    {
        throw new NotImplementedException();
    }

    public ElementFairy GetShip()
    {
        throw new NotImplementedException();
    }
}
