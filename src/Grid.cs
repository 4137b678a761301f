/*
 * Build walks every cell of a GridModel and creates one view per model. It registers each view in
 * a dictionary keyed by its model and parents it under a layer holder that GetHolder creates on
 * first use with its own z offset. The other public methods look views up by model, move or remove
 * them, and keep these dictionaries in step as pieces are destroyed, collected or moved. The three
 * pointer handlers form one gesture and share the press fields. OnPointerDown records the press or
 * completes a tap-tap swap, OnDrag turns a long enough drag into one swap, and OnPointerUp turns a
 * press that swapped nothing into a selection. LevelController.Current gates all input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using QuabeRex.Actions;
using QuabeRex.Utils;

/// <summary>
/// The board view: holds the views of the current grid model's items, one holder a layer, a
/// cell at local (col, row). It takes the player's pointer: press a cell and drag towards a
/// neighbour, or tap a cell then a neighbour, to swap them.
/// </summary>
public class Grid : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    // A drag of this many cells picks the neighbour in its main direction.
    public const float SWAP_DRAG_DISTANCE = 0.4f;

    /// <summary>
    /// Set by Build; GetZOrder, the road and power checks and the pointer handlers all read it.
    /// </summary>
    public GridModel model;
    public CornerItemGrid cornerItemGrid;
    public GridToyTrain toyTrain;
    /// <summary>
    /// One view per model; AddItem replaces any earlier entry for the same model.
    /// </summary>
    public Dictionary<ItemModel, ItemView> items = new Dictionary<ItemModel, ItemView>();
    public Dictionary<CurtainModel, CurtainView> curtains = new Dictionary<CurtainModel, CurtainView>();
    public Dictionary<KeyValuePair<GridPosition, GridPosition>, Spine.Unity.SkeletonAnimation> buttonLines =
        new Dictionary<KeyValuePair<GridPosition, GridPosition>, Spine.Unity.SkeletonAnimation>();

    private readonly Dictionary<GridHolderType, Transform> _holders = new Dictionary<GridHolderType, Transform>();
    private readonly Dictionary<CellModel, JamView> _jams = new Dictionary<CellModel, JamView>();
    private readonly Dictionary<BorderModel, BorderView> _borders = new Dictionary<BorderModel, BorderView>();
    /// <summary>
    /// Keyed by the collection's row and column joined with an underscore, e.g. row 3, column 5
    /// gives "3_5"; MoveCollection and RemoveCollection build keys the same way.
    /// </summary>
    private readonly Dictionary<string, KeyValuePair<CollectionModel, GameObject>> _collections =
        new Dictionary<string, KeyValuePair<CollectionModel, GameObject>>();

    /// <summary>
    /// Cell under the current press. It is null when the press began off the board, was taken by a
    /// prop, was refused or became a tap swap; OnDrag and OnPointerUp do nothing without it.
    /// </summary>
    private CellModel _pressedCell;
    /// <summary>
    /// Survives between gestures, so a later tap on a neighbour can complete a swap.
    /// </summary>
    private CellModel _selectedCell;
    private Vector3 _pressWorldPos;
    /// <summary>
    /// Screen position rebuilt by summing drag deltas, compared against _pressWorldPos.
    /// </summary>
    private Vector2 _dragScreenPos;
    /// <summary>
    /// Set once a swap has been asked for, so a single gesture never asks twice.
    /// </summary>
    private bool _swapTried;

    /// <summary>
    /// Creates the views of every cell's element, obstacle, addition and jam, the borders and
    /// the collections of a grid model.
    /// </summary>
    public void Build(GridModel gridModel)
    {
        model = gridModel;
        for (int row = 0; row < model.rowSpan; row++)
        {
            for (int col = 0; col < model.colSpan; col++)
            {
                CellModel cell = model.GetCellAt(row, col);
                if (cell == null)
                    continue;
                // A model referenced by several cells gets a single view, because a model already
                // mapped is skipped.
                if (cell.element != null && !items.ContainsKey(cell.element))
                    AddItem(AssetUtility.CreateElement(cell.element, true));
                if (cell.obstacle != null && !items.ContainsKey(cell.obstacle))
                    AddItem(AssetUtility.CreateObstacle(cell.obstacle, true));
                if (cell.addition != null && !items.ContainsKey(cell.addition))
                    AddItem(AssetUtility.CreateAddition(cell.addition, true));
                if (cell.hasJam)
                    AddJamView(cell, AssetUtility.CreateJamView(cell));
                if (cell.HasCurtain && !curtains.ContainsKey(cell.Curtain))
                {
                    CurtainView curtain = new GameObject("Curtain").AddComponent<CurtainView>();
                    curtain.model = cell.Curtain;
                    curtain.transform.SetParent(GetHolder(GridHolderType.Curtains), false);
                    // The curtain sits at its own model's column and row, not necessarily those of
                    // the cell being scanned.
                    curtain.transform.localPosition = new Vector3(cell.Curtain.col, cell.Curtain.row, 0f);
                    curtains[cell.Curtain] = curtain;
                }
            }
        }
        // A corner grid that is already assigned is reused and only re-parented under the Foams
        // holder.
        if (cornerItemGrid == null)
            cornerItemGrid = new GameObject("CornerItems").AddComponent<CornerItemGrid>();
        cornerItemGrid.transform.SetParent(GetHolder(GridHolderType.Foams), false);
        // A train view is created only once, and only when the train model has carriages.
        if (toyTrain == null && model.trainModel != null && model.trainModel.trainCarriages.Count > 0)
        {
            toyTrain = new GameObject("ToyTrain").AddComponent<GridToyTrain>();
            toyTrain.transform.SetParent(transform, false);
        }
        foreach (Dictionary<int, BorderModel> line in model.borders.Values)
        {
            foreach (BorderModel border in line.Values)
            {
                BorderView view = AssetUtility.CreateBorderView(border);
                TransformUtil.AddChild(GetHolder(GridHolderType.Borders), view.transform, false);
                _borders[border] = view;
            }
        }
        foreach (CollectionModel collection in model.collections)
        {
            GameObject go = AssetUtility.CreateCollection(collection.type.ToString());
            // A collection without art is skipped and gets no entry, so later moves and removals
            // of it do nothing.
            if (go == null)
                continue;
            TransformUtil.AddChild(GetHolder(GridHolderType.Addition), go.transform, false);
            go.transform.localPosition = new Vector3(collection.col, collection.row, 0f);
            _collections[collection.row + "_" + collection.col] = new KeyValuePair<CollectionModel, GameObject>(collection, go);
        }
    }

    public Element GetElement(ElementModel element)
    {
        ItemView view;
        if (element != null && items.TryGetValue(element, out view))
        {
            // Null when the model has no view or its view is not an Element.
            return view as Element;
        }
        return null;
    }

    public Obstacle GetObstacle(ObstacleModel obstacle)
    {
        ItemView view;
        if (obstacle != null && items.TryGetValue(obstacle, out view))
        {
            return view as Obstacle;
        }
        return null;
    }

    public void AddItem(ItemView item)
    {
        items[item.model] = item;
    }

    /// <summary>
    /// Takes the view off the board; with recycle its pooled art goes back to the pool.
    /// </summary>
    public void DestroyItem(ItemView item, bool recycle = false)
    {
        if (item == null)
            return;
        // The map entry is removed first, and OnRecycled runs before the art is returned to the
        // pool or destroyed.
        RemoveFromMap(item);
        item.OnRecycled();
        GameObject art = item.pooledObj;
        if (recycle && art != null)
        {
            // Pooled art on a separate object is detached first, so destroying the view's own
            // object does not take the art with it. When the art is the view's own object, the
            // whole object goes back to the pool.
            if (art != item.gameObject)
            {
                art.transform.SetParent(null, false);
                AssetUtility.PoolDestroy(art);
                Destroy(item.gameObject);
            }
            else
            {
                AssetUtility.PoolDestroy(art);
            }
        }
        else
        {
            Destroy(item.gameObject);
        }
    }

    public void RemoveFromMap(ItemView item)
    {
        ItemView mapped;
        // The entry is removed only when it still maps to this very view, so an outdated view
        // cannot unmap a newer one registered for the same model.
        if (item != null && item.model != null && items.TryGetValue(item.model, out mapped) && mapped == item)
        {
            items.Remove(item.model);
        }
    }

    public Transform GetHolder(GridHolderType type)
    {
        Transform holder;
        // A holder is rebuilt when it is missing or when its transform has been destroyed, which
        // Unity's == null reports.
        if (!_holders.TryGetValue(type, out holder) || holder == null)
        {
            // Holders are 0.1 apart in z by enum value, e.g. value 3 sits at -0.3.
            holder = new GameObject(type.ToString()).transform;
            holder.SetParent(transform, false);
            // Later layers draw over earlier ones.
            holder.localPosition = new Vector3(0f, 0f, -(int)type * 0.1f);
            _holders[type] = holder;
        }
        return holder;
    }

    /// <summary>
    /// Within a layer, lower rows draw over higher ones.
    /// </summary>
    public float GetZOrder(int row, int col)
    {
        // Example: colSpan 9, row 2, column 3 gives 21 × 0.0001 = 0.0021. The value stays under
        // the 0.1 holder step while rowSpan × colSpan is below 1000. Without a model only the
        // column counts.
        int colSpan = model != null ? model.colSpan : 0;
        return (row * colSpan + col) * 0.0001f;
    }

    public float GetZBetweenItemTopAndEffect()
    {
        // Half the 0.1 holder step, so this lies between the GridEffects holder and the holder
        // whose enum value is one lower.
        return GetHolder(GridHolderType.GridEffects).localPosition.z + 0.05f;
    }

    public void SetBetweenItemTopAndEffect(Transform trans)
    {
        Vector3 pos = trans.localPosition;
        pos.z = GetZBetweenItemTopAndEffect();
        trans.localPosition = pos;
    }

    public void ResetElementZOrders()
    {
        foreach (ItemView view in items.Values)
        {
            // Only element views that have a model are re-ordered; obstacles and additions keep
            // their z.
            if (view is Element && view.model != null)
                view.AdjustZOrder(this);
        }
    }

    public void AddJamView(CellModel cell, JamView jam)
    {
        TransformUtil.AddChild(GetHolder(GridHolderType.Jams), jam.transform, false);
        jam.transform.localPosition = new Vector3(cell.col, cell.row, 0f);
        _jams[cell] = jam;
    }

    public BorderView GetBorderView(BorderModel border)
    {
        BorderView view;
        _borders.TryGetValue(border, out view);
        return view;
    }

    public void RemoveBorderView(BorderModel border, bool withAnim)
    {
        BorderView view = GetBorderView(border);
        if (view == null)
            return;
        _borders.Remove(border);
        // The entry is dropped at once, so during the 0.5 s "elim" animation GetBorderView no
        // longer finds the view.
        if (withAnim)
        {
            view.ShowAnim("elim");
            Destroy(view.gameObject, 0.5f);
        }
        else
        {
            Destroy(view.gameObject);
        }
    }

    public void MoveCollection(CollectionModel collection, int fromRow, int fromCol, int toRow, int toCol)
    {
        string from = fromRow + "_" + fromCol;
        KeyValuePair<CollectionModel, GameObject> entry;
        // A collection with no view at the old key is ignored; a moved view keeps its z.
        if (!_collections.TryGetValue(from, out entry))
            return;
        _collections.Remove(from);
        _collections[toRow + "_" + toCol] = new KeyValuePair<CollectionModel, GameObject>(collection, entry.Value);
        entry.Value.transform.localPosition = new Vector3(toCol, toRow, entry.Value.transform.localPosition.z);
    }

    public void RemoveCollection(string key)
    {
        KeyValuePair<CollectionModel, GameObject> entry;
        if (!_collections.TryGetValue(key, out entry))
            return;
        _collections.Remove(key);
        // Collection views go back to the pool rather than being destroyed.
        AssetUtility.PoolDestroy(entry.Value);
    }

    /// <summary>
    /// Drops the views of collections that are no longer in the list.
    /// </summary>
    public void RemoveCleanedCollections(List<CollectionModel> remaining)
    {
        // Keys are gathered first because removing from a dictionary while enumerating it throws.
        List<string> cleaned = new List<string>();
        foreach (KeyValuePair<string, KeyValuePair<CollectionModel, GameObject>> entry in _collections)
        {
            if (!remaining.Contains(entry.Value.Key))
                cleaned.Add(entry.Key);
        }
        foreach (string key in cleaned)
            RemoveCollection(key);
    }

    /// <summary>
    /// A normal element of this colour was collected: lawnmowers of that colour fill up.
    /// </summary>
    public void CollectNormalElement(ElementColor color)
    {
        // Every lawnmower of that colour fills, not just the first one found.
        foreach (ItemView view in items.Values)
        {
            ElementLawnmower lawnmower = view as ElementLawnmower;
            if (lawnmower != null && lawnmower.element.color == color)
                lawnmower.FullProgressValue();
        }
    }

    /// <summary>
    /// Whether any of the cells is next to a power supply.
    /// </summary>
    public bool CheckLinkWithPower(List<CellModel> cells)
    {
        foreach (CellModel cell in cells)
        {
            foreach (Vector2 dir in Engine.SIDE_DIRECTIONS)
            {
                // Directions are (x, y), with x along columns and y along rows, matching
                // GridModel.GetCellByDirection.
                CellModel side = model.GetCellAt(cell.row + (int)dir.y, cell.col + (int)dir.x);
                if (side != null && side.HasElement() && side.element.type == ElementType.PowerSupply)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Follows the road from the fairy: once every node up to its destination is clear the fairy
    /// is told the road is clean.
    /// </summary>
    public void CheckLightRoadLinked()
    {
        ElementFairy fairy = GetShip();
        if (fairy == null)
            return;
        CellModel cell = model.GetCellAt(fairy.row, fairy.col);
        int steps = 0;
        // The step guard ends the walk after rowSpan × colSpan steps, so a road that loops back on
        // itself still ends.
        while (cell != null && cell.HasRoadNode() && steps++ < model.rowSpan * model.colSpan)
        {
            CellModel next = model.GetCellAt(cell.roadNodeModel.NextGridPos());
            if (next == null)
                return;
            // The destination check comes before the general occupied check, since the destination
            // itself holds an element.
            if (next.HasElement() && next.element.type == ElementType.FairyDestination)
            {
                fairy.OnRoadCleaned();
                return;
            }
            // Any other element or obstacle on the road stops the walk. So does a next cell off
            // the board, or a current cell without a road node.
            if (next.HasElement() || next.obstacle != null)
                return;
            cell = next;
        }
    }

    public void CheckRoadLight()
    {
        CheckLightRoadLinked();
    }

    public void RereshAllCells()
    {
        // A copy is iterated so UpdateView may change the dictionary without breaking the loop.
        foreach (ItemView view in new List<ItemView>(items.Values))
        {
            if (view != null && view.model != null)
                view.UpdateView();
        }
    }

    public void ShakeCurtain(CellModel cell)
    {
        if (cell == null || !cell.HasCurtain)
            return;
        CurtainView view;
        if (curtains.TryGetValue(cell.Curtain, out view) && view != null)
        {
            // Right 0.05, left 0.1, right 0.05: 0.2 s in all, ending where it started.
            view.gameObject.RunActions(
                new MTMoveBy(0.05f, new Vector3(0.05f, 0f, 0f)),
                new MTMoveBy(0.1f, new Vector3(-0.1f, 0f, 0f)),
                new MTMoveBy(0.05f, new Vector3(0.05f, 0f, 0f)));
        }
    }

    public void UpdateCornerItemViews(GridRange range)
    {
        if (cornerItemGrid != null)
            cornerItemGrid.RefreshViews(range);
    }

    public ElementFairy GetShip()
    {
        // Returns the first fairy in dictionary order, or null when there is none.
        foreach (ItemView view in items.Values)
        {
            ElementFairy fairy = view as ElementFairy;
            if (fairy != null)
                return fairy;
        }
        return null;
    }

    // The cell under a screen point, or null.
    public CellModel GetCellAtScreen(Vector2 screenPos)
    {
        if (model == null || Camera.main == null)
            return null;
        Vector3 local = transform.InverseTransformPoint(ScreenToWorld(screenPos));
        // Cells sit at integer local (col, row), so rounding picks the nearest cell: local (2.4,
        // 3.6) gives column 2, row 4.
        return model.GetCellAt(Mathf.RoundToInt(local.y), Mathf.RoundToInt(local.x));
    }

    private static Vector3 ScreenToWorld(Vector2 screenPos)
    {
        // The world z is zeroed so press and drag positions differ only in x and y.
        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
        world.z = 0f;
        return world;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        LevelController lc = LevelController.Current;
        // Each press starts a new gesture. The prop check runs before the operatable check and is
        // given the cell under the point, which is null off the board.
        _swapTried = false;
        _pressedCell = null;
        // With a prop picked, the tap is the prop's.
        if (lc != null && lc.TryUseSelectedProp(GetCellAtScreen(eventData.position)))
            return;
        if (lc == null || !lc.IsOperatable(true))
            return;
        CellModel cell = GetCellAtScreen(eventData.position);
        if (cell == null)
            return;
        // A tap on a neighbour of the selected cell swaps them.
        if (_selectedCell != null && _selectedCell != cell && IsNeighbour(_selectedCell, cell))
        {
            CellModel selected = _selectedCell;
            _selectedCell = null;
            lc.HideSelectAnim();
            // _pressedCell stays null, so this gesture's later drag and release events are
            // ignored.
            _swapTried = true;
            lc.TrySwap(selected, cell);
            return;
        }
        _pressedCell = cell;
        _pressWorldPos = ScreenToWorld(eventData.position);
        _dragScreenPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_pressedCell == null || _swapTried)
            return;
        // Deltas are summed onto the press point instead of reading eventData.position.
        _dragScreenPos += eventData.delta;
        // Dividing by the x scale turns world units into cells, and that one scale is used for
        // both axes.
        Vector3 delta = (ScreenToWorld(_dragScreenPos) - _pressWorldPos) / transform.lossyScale.x;
        if (Mathf.Abs(delta.x) < SWAP_DRAG_DISTANCE && Mathf.Abs(delta.y) < SWAP_DRAG_DISTANCE)
            return;
        int dRow = 0;
        int dCol = 0;
        // The larger axis wins and ties go to columns. A drag of (0.5, -0.2) cells swaps with the
        // cell at column + 1, and a drag of (0.1, -0.6) with the cell at row − 1.
        if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
            dCol = delta.x > 0 ? 1 : -1;
        else
            dRow = delta.y > 0 ? 1 : -1;
        _swapTried = true;
        _selectedCell = null;
        LevelController.Current.HideSelectAnim();
        // Past the board's edge the target is null, and it is still passed to TrySwap.
        CellModel target = model.GetCellAt(_pressedCell.row + dRow, _pressedCell.col + dCol);
        LevelController.Current.TrySwap(_pressedCell, target);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        LevelController lc = LevelController.Current;
        if (_pressedCell != null && !_swapTried && lc != null)
        {
            // A tap without a swap selects the cell (or unselects it on a second tap).
            if (_selectedCell == _pressedCell)
            {
                _selectedCell = null;
                lc.HideSelectAnim();
            }
            else if (_pressedCell.swapable)
            {
                _selectedCell = _pressedCell;
                lc.ShowSelectAnim(_pressedCell);
            }
        }
        // Cleared on every release. A tap on a cell that cannot swap leaves any earlier selection
        // as it was.
        _pressedCell = null;
    }

    private static bool IsNeighbour(CellModel a, CellModel b)
    {
        // Only side neighbours count; a diagonal neighbour has distance 2.
        return Mathf.Abs(a.row - b.row) + Mathf.Abs(a.col - b.col) == 1;
    }
}
