/*
 * Converts the target cell's element into cotton candy and animates the spread from its orthogonal
 * cotton candy neighbours with corner pieces, masks and foam blurs. Start runs four steps in a
 * fixed order. WorkoutSprawlType collects the neighbours, and Init needs that list to read the old
 * corner ids and move directions. SetNewElement then refreshes the corner model, so AddMoveEffect
 * reads the new ids, and StartMove spawns one effect per corner that had an old id. Each effect's
 * main tween decrements _actionCount when it ends, and Update calls Done at zero to destroy the
 * old view and every effect object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Actions;

public class SprawlCottonCmd : BaseCommand
{
    /// <summary>
    /// The numeric value of each member equals the number of connected cotton neighbours, so
    /// WorkoutSprawlType can cast the count directly; a count of zero gives a value with no named
    /// member.
    /// </summary>
    private enum SprawlType : int
    {
        Single = 1,
        Double = 2,
        Third = 3,
        Full = 4
    }

    public SprawlCottonCmd(CellModel targetCell)
    {
        _targetCell = targetCell;
        _grid = LevelController.Current.currGridView;
        _gridModel = LevelController.Current.level.currentGrid;
        _cornerModel = _gridModel.cornerModel;
        _corner = _grid.cornerItemGrid;

        effectObjs = new List<GameObject>();
        _connectedCottenCells = new List<CellModel>();
        _effectHolder = _grid.GetHolder(GridHolderType.Foams);

        // The four materials are static, so only the first instance builds them and every later
        // command shares them; the boolean picks the mask or the masked variant for each of the
        // two values passed.
        if (MaterialMask == null)
        {
            MaterialMask = LevelController.Current.gridMask.CreateSpriteMask(true, 14);
        }
        if (MaterialMasked == null)
        {
            MaterialMasked = LevelController.Current.gridMask.CreateSpriteMask(false, 14);
        }

        if (MaterialMask2 == null)
        {
            MaterialMask2 = LevelController.Current.gridMask.CreateSpriteMask(true, 15);
        }
        if (MaterialMasked2 == null)
        {
            MaterialMasked2 = LevelController.Current.gridMask.CreateSpriteMask(false, 15);
        }
    }

    public override void Start()
    {
        base.Start();
        SoundManager.Instance.SprawlCotton();

        // Every AddMoveEffect call adds one to this counter and its main tween removes one, so it
        // must start at zero before StartMove.
        _actionCount = 0;

        // Init reads _connectedCottenCells, so it must run after WorkoutSprawlType, and it must
        // read corner ids before SetNewElement refreshes the corner model.
        WorkoutSprawlType();
        Init();
        SetNewElement();
        StartMove();

        // Cells are placed with the column as x and the row as y, so the effect lands on the
        // target cell.
        EffectController.Current.ShowEffectAndDestroy(@"Effects/Particle/CottonCandy/CottonCandy_still", new Vector2(_targetCell.col, _targetCell.row));
    }

    /// <summary>
    /// Fills three parallel arrays indexed by corner: 0 is the cell's own corner position, then
    /// row+1, then row+1 col+1, then col+1, walking round the cell.
    /// </summary>
    private void Init()
    {
        int side = 4;
        GridPosition centerCell = _targetCell.pos;

        cornerPoses = new GridPosition[side];
        cornerPoses[0] = centerCell;
        cornerPoses[1] = new GridPosition(centerCell.row + 1, centerCell.col);
        cornerPoses[2] = new GridPosition(centerCell.row + 1, centerCell.col + 1);
        cornerPoses[3] = new GridPosition(centerCell.row, centerCell.col + 1);

        // Each direction points from its corner into the cell: corner 0 moves up-right, corner 1
        // down-right, corner 2 down-left and corner 3 up-left.
        Vector2[] moveDirs = new Vector2[]
        {
            new Vector2(1,1),
            new Vector2(1,-1),
            new Vector2(-1,-1),
            new Vector2(-1,1),
        };
        
        this.cornerIds = new int[side];
        for (int i = 0; i < cornerIds.Length; i++)
        {
            GridPosition pos = cornerPoses[i];
            // These are the ids before the cell becomes cotton, because SetNewElement has not yet
            // refreshed the corner model.
            int itemId = _cornerModel.GetItemID(pos);
            bool outOfConnected = false;
            for (int j = 0; j < _connectedCottenCells.Count; j++)
            {
                GridPosition connectedCottenCellPos = _connectedCottenCells[j].pos;
                // A corner keeps its old id only if it lies in the 2-by-2 range GridRange builds
                // from some connected cell's position; all others are cleared to zero, and
                // StartMove skips them.
                var gridRange = new GridRange(connectedCottenCellPos.row, connectedCottenCellPos.col, 2, 2);
                if (gridRange.Contains(pos))
                {
                    outOfConnected = true;
                    break;
                }
            }
            
            if (itemId > 0 && !outOfConnected)
            {
                itemId = 0;
            }

            cornerIds[i] = itemId;
        }

        cornerMoveDirs = new Vector2[side];

        // A direction component survives only if the cell on the opposite side of the target is a
        // connected cotton cell, so pieces move away from their source. For example, with only the
        // left neighbour connected, corner 0 checks the cells below and to the left and gets
        // (1,0).
        for (int i = 0; i < moveDirs.Length; i++)
        {
            float moveRow = moveDirs[i].y;
            int checkRow = (int)(-moveRow);
            // The checked cells are taken relative to the target cell, not to the corner, so
            // corners sharing a side test the same neighbours.
            CellModel targetCell = _gridModel.GetActiveCellAt(centerCell.row + checkRow, centerCell.col);
            if (targetCell == null || !_connectedCottenCells.Contains(targetCell))
            {
                moveRow = 0;
            }

            float moveCol = moveDirs[i].x;
            int checkCol = (int)(-moveCol);
            targetCell = _gridModel.GetActiveCellAt(centerCell.row, centerCell.col + checkCol);
            if (targetCell == null || !_connectedCottenCells.Contains(targetCell))
            {
                moveCol = 0;
            }

            cornerMoveDirs[i] = new Vector2(moveCol, moveRow);
        }
    }

    /// <summary>
    /// Sets _sprawlType from the number of orthogonal neighbours that are active and hold a cotton
    /// candy element.
    /// </summary>
    private void WorkoutSprawlType()
    {
        Vector2[] constDirs = new Vector2[]
        {
            Vector2.up,
            Vector2.right,
            Vector2.down,
            Vector2.left,
        };

        for (int i = 0; i < constDirs.Length; i++)
        {
            Vector2 dir = constDirs[i];
            // Vector2.up has y = 1, so it checks row + 1; the y component is always added to the
            // row and x to the column.
            CellModel cell = _gridModel.GetActiveCellAt(_targetCell.pos.row + (int)dir.y, _targetCell.pos.col + (int)dir.x);
            if (cell != null && cell.HasElement() && cell.element.isCottonCandy)
            {
                _connectedCottenCells.Add(cell);
            }
        }

        // remove opposite connected cell
        if (_connectedCottenCells.Count == 2)
        {
            // Two neighbours two rows or two columns apart sit on opposite sides, and dropping one
            // makes the case play as Single.
            if (Mathf.Abs(_connectedCottenCells[0].row - _connectedCottenCells[1].row) == 2 ||
                Mathf.Abs(_connectedCottenCells[0].col - _connectedCottenCells[1].col) == 2)
            {
                _connectedCottenCells.RemoveAt(1);
            }
        }

        _sprawlType = (SprawlType) _connectedCottenCells.Count;
    }

    /// <summary>
    /// The two extra-mask sprawl types arm _createExtraMaskFlag, and the per-type overlap distance
    /// sets how far straight-moving pieces travel.
    /// </summary>
    private void StartMove()
    {
        // Every piece and mask starts 0.1 along its move direction, and that length is taken off
        // every tween duration.
        float orginalStartValue = 0.1f;
        float overlapMoveDistance = 1.0f;
        
        if (_sprawlType == SprawlType.Double)
        {
            _createExtraMaskFlag = true;
        }
        else if (_sprawlType == SprawlType.Third)
        {
            _createExtraMaskFlag = true;
            overlapMoveDistance = 0.5f;
        }
        else if (_sprawlType == SprawlType.Full)
        {
            overlapMoveDistance = 0.4f;
        }

        for (int i = 0; i < cornerIds.Length; i++)
        {
            int oldId = cornerIds[i];
            // Only corners whose old id survived Init get an effect, so with no connected cells
            // _actionCount stays zero and Done runs on the first Update.
            if (oldId > 0)
            {
                _actionCount++;
                AddMoveEffect(oldId, overlapMoveDistance, cornerMoveDirs[i], cornerPoses[i], orginalStartValue);
            }
        }
    }

    /// <summary>
    /// Row i lists the two bit indices that must both be set in oldId | newId for bit i to be
    /// chosen in GetTempId.
    /// </summary>
    private int[,] tempIdCheckArrays = new int[,]
    {
        {1, 2},
        {0, 3},
        {0, 3},
        {1, 2}
    };

    /// <summary>
    /// Returns oldId unchanged if it is an angle id. Otherwise it returns the first bit i set in
    /// both ids whose two check bits from tempIdCheckArrays are set in either id. For example, if 7
    /// is not an angle id, oldId 7 with newId 1 passes at bit 0, because bits 1 and 2 are set in 7,
    /// and returns 1. If no bit passes, the last value assigned, 1 &lt;&lt; 3 = 8, is returned.
    /// </summary>
    private int GetTempId(int oldId, int newId)
    {
        int tempId = 0;

        if (_cornerModel.isIdAngle(oldId))
        {
            tempId = oldId;
            return tempId;
        }

        for (int i = 0; i < tempIdCheckArrays.GetLength(0); i++)
        {
            tempId = 1 << i;
            if ((oldId & newId & tempId) != 0)
            {
                int j = 0;
                for (; j < 2; j++)
                {
                    int idCheckPos = 1 << tempIdCheckArrays[i, j];
                    if (((oldId | newId) & idCheckPos) == 0)
                    {
                        break;
                    }
                }
                if (j == 2)
                {
                    break;
                }
            }
        }
        return tempId;
    }

    /// <summary>
    /// These z values stack the temporary pieces, masks and extra masks at separate depths inside
    /// the foam holder.
    /// </summary>
    private float COMMON_FOAM_BLUR = -0.02f;
    private float MASKED_FOAM_BLUR = -0.021f;

    private float DOUBLE_EXTRA_MASK = 0.01f;
    private float THIRD_EXTRA_MASK = -0.015f;
    private float COMMON_MASKED = -0.01f;
    /// <summary>
    /// Builds the layers for one corner: a moving piece that decrements _actionCount when done, a
    /// mask of the new id that slides onto the corner, and a static masked copy of the new id at
    /// the corner.
    /// </summary>
    private void AddMoveEffect(int oldId, float moveDistance, Vector2 moveDir, GridPosition cornerPos, float initOffset)
    {
        GameObject tempItem;

        // Corner position (r, c) is drawn at (c - 0.5, r - 0.5), half a cell below and left of
        // cell (r, c).
        Vector2 cornerV2Pos = new Vector2(cornerPos.col - 0.5f, cornerPos.row - 0.5f);
        Vector2 offsetVec2 = moveDir * initOffset;
        // The move is straight when at least one component is zero, and diagonal when both
        // neighbours feeding this corner are cotton.
        bool isAngleMove = moveDir.x * moveDir.y == 0;
        // This is read after SetNewElement refreshed the corner model, so it is the new id, unlike
        // oldId.
        int newId = _cornerModel.GetItemID(cornerPos);
        bool isPlainCenter = true;

        GameObject mask = CreateCornerItemWithMat(newId, MaterialMask);
        float orginalZ = 0;

        if (isAngleMove)
        {
            int tempId = GetTempId(oldId, newId);

            // Clearing the flag afterwards means at most one extra mask is added per command, on
            // the first qualifying corner.
            if (_sprawlType == SprawlType.Double && _createExtraMaskFlag && _cornerModel.isIdAngle(tempId))
            {
                tempItem = CreateCornerItemWithMat(tempId, MaterialMasked2);
                AddExtraMask(cornerV2Pos);
                _createExtraMaskFlag = false;
            }
            else
            {
                tempItem = CreateCornerItemWithMat(tempId);
            }
        }
        else
        {
            // Diagonal moves use a foam blur prefab instead of a corner item; only the first
            // diagonal corner in Third gets the masked variant, which takes the shorter
            // single-stage tween below.
            if (_sprawlType == SprawlType.Third && _createExtraMaskFlag)
            {
                tempItem = CreateFoamBlur(moveDir, MaterialMasked2);
                AddExtraMask(cornerV2Pos);
                _createExtraMaskFlag = false;
                orginalZ = MASKED_FOAM_BLUR;
                isPlainCenter = false;
            }
            else
            {
                tempItem = CreateFoamBlur(moveDir);
                orginalZ = COMMON_FOAM_BLUR;
            }
        }

        effectObjs.Add(tempItem);
        tempItem.transform.SetParent(_effectHolder);
        tempItem.transform.localScale = Vector3.one;
        tempItem.name = tempItem.name + "_temp";

        tempItem.transform.localPosition = new Vector3(cornerV2Pos.x + offsetVec2.x, cornerV2Pos.y + offsetVec2.y, orginalZ);
        if (isAngleMove)
        {
            // The duration is distance over two; for Single, with distance 1.0, the piece moves
            // from 0.1 to 1.0 along its direction in 0.45 seconds.
            Vector2 endPos = cornerV2Pos + moveDir * moveDistance;

            float timeValue = (moveDistance - initOffset) / 2;
            tempItem.RunActions(
                new MTMoveTo(timeValue, new Vector3(endPos.x, endPos.y, orginalZ))
                , new MTCallFunc(() => {
                    _actionCount--;
                })
                );
        }
        else
        {
            // Diagonal pieces move in two legs. For Double, the first leg ends 0.5 along the
            // direction and the second goes 0.22 further. With the start 0.1 along (1,1), the
            // first leg takes 0.4 / 2 = 0.2 seconds and the second takes 0.11.
            float otherMoveDistance = 0 ;
            float stillSecondChangeDis = 0;
	
            switch (_sprawlType)
            {
                case SprawlType.Double:
                    otherMoveDistance = 0.5f;
                    stillSecondChangeDis = 0.22f;
                    break;
                case SprawlType.Third:
                    if (isPlainCenter)
                    {
                        otherMoveDistance = 0.4f;
                        stillSecondChangeDis = 0.1f;
                    }
                    else
                    {
                        otherMoveDistance = 0.5f;
                    }
                    break;
                case SprawlType.Full:
                    otherMoveDistance = 0.3f;
                    stillSecondChangeDis = 0.1f;
                    break;
            }

            Vector2 secondPos = cornerV2Pos + moveDir * otherMoveDistance;

            // Only the x difference is used as the distance; for a diagonal unit-component
            // direction it equals the per-axis travel.
            float changeDis = Mathf.Abs(secondPos.x - tempItem.transform.localPosition.x);

            if (isPlainCenter)
            {
                Vector2 endPos = cornerV2Pos + moveDir * (otherMoveDistance + stillSecondChangeDis);

                tempItem.RunActions(
                    // in mask move
                    new MTMoveTo(changeDis / 2, new Vector3(secondPos.x, secondPos.y, orginalZ))
                    , new MTCallFunc(() =>
                    {
                        // The prefab needs at least two children: the first is shown during the
                        // first leg and the second during the last leg.
                        tempItem.transform.GetChild(0).gameObject.SetActive(false);
                        tempItem.transform.GetChild(1).gameObject.SetActive(true);
                        if (_sprawlType == SprawlType.Double)
                        {
                            mask.transform.localEulerAngles = Vector3.zero;
                        }
                    })
                    , new MTMoveTo(stillSecondChangeDis / 2, new Vector3(endPos.x, endPos.y, orginalZ))
                    , new MTCallFunc(() =>
                    {
                        tempItem.SetActive(false);
                        mask.transform.localEulerAngles = Vector3.zero;

                        _actionCount--;
                    })
                );
            }
            else
            {
                // The masked Third piece stops after one leg and is not hidden; it is destroyed
                // with the other effect objects in Done.
                tempItem.RunActions(
                    new MTMoveTo(changeDis / 2, new Vector3(secondPos.x, secondPos.y, orginalZ))
                    , new MTCallFunc(() => {
                        _actionCount--;
                    })
                );
            }
        }

        effectObjs.Add(mask);
        mask.name = mask.name + "_mask";
        mask.transform.SetParent(_effectHolder);
        mask.transform.localScale = Vector3.one;

        // The mask starts 0.6 behind the corner for straight moves or 0.4 for diagonal ones, then
        // slides onto the corner. For a straight move this takes (0.6 - 0.1) / 2 = 0.25 seconds.
        float maskInitSListOffset = 0.6f;
        if (!isAngleMove)
        {
            maskInitSListOffset = 0.4f;

            // These diagonal cases rotate the mask by 45 degrees; the plain-center callbacks above
            // reset that rotation.
            if(_sprawlType == SprawlType.Full || _sprawlType == SprawlType.Double ||(_sprawlType == SprawlType.Third && !isPlainCenter))
            {
                mask.transform.localEulerAngles = new Vector3(0, 0, 45);
            }
        }

        Vector2 maskInitPos = cornerV2Pos - moveDir * maskInitSListOffset + offsetVec2;
        mask.transform.localPosition = new Vector3(maskInitPos.x, maskInitPos.y, 0);
        // The mask tween does not touch _actionCount, so command completion depends only on the
        // piece tweens.
        mask.RunActions(
                    new MTMoveTo((maskInitSListOffset - initOffset) / 2, cornerV2Pos)
        );

        // The masked copy of the new id stays in place at the corner until Done destroys it.
        GameObject masked = CreateCornerItemWithMat(newId, MaterialMasked);
        effectObjs.Add(masked);
        masked.name = masked.name + "_masked";
        masked.transform.SetParent(_effectHolder);
        masked.transform.localScale = Vector3.one;
        masked.transform.localPosition = new Vector3(cornerV2Pos.x, cornerV2Pos.y, COMMON_MASKED);
    }

    /// <summary>
    /// Setting sharedMaterial on every child SpriteRenderer makes the item use one of the static
    /// materials shared by all commands.
    /// </summary>
    private GameObject CreateCornerItemWithMat(int id, Material mat = null)
    {
        GameObject go = _cornerModel.itemChecker.CreateCornerItem(id);
        if (mat != null)
        {
            SpriteRenderer[] spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].sharedMaterial = mat;
            }
        }

        return go;
    }

    private void AddExtraMask(Vector2 pos)
    {
        // Double gets a 45-degree square scaled by about √2 behind the pieces, and Third gets an
        // unrotated one scaled by 1.1 in front.
        GameObject go = CreateCornerItemWithMat(15, MaterialMask2);
        go.name = go.name + "_extraMask";
        go.transform.SetParent(_effectHolder);
        if (_sprawlType == SprawlType.Double)
        {
            go.transform.localScale = Vector3.one * 1.414f;
            go.transform.localPosition = new Vector3(pos.x, pos.y, DOUBLE_EXTRA_MASK);
            go.transform.localEulerAngles = new Vector3(0, 0, 45);
        }
        else if (_sprawlType == SprawlType.Third)
        {
            go.transform.localScale = new Vector3(1.1f, 1.1f, 1);
            go.transform.localPosition = new Vector3(pos.x, pos.y, THIRD_EXTRA_MASK);
        }
        effectObjs.Add(go);
    }

    private GameObject CreateFoamBlur(Vector2 movDir, Material mat = null)
    {
        GameObject go =  AssetUtility.InstantiatePrefab("Level/Foam/FoamBlur", true, true, true);
        // atan2(1,1) is 45 degrees, so the prefab keeps its rest rotation for (1,1). It turns 90
        // for (-1,1), -90 for (1,-1) and 180 for (-1,-1).
        float angle = (Mathf.Atan2(1.0f, 1.0f) - Mathf.Atan2(movDir.x, movDir.y)) * Mathf.Rad2Deg;
        go.transform.localEulerAngles = new Vector3(0, 0, angle);

        if (mat != null)
        {
            SpriteRenderer[] spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].sharedMaterial = mat;
            }
        }

        return go;
    }

    /// <summary>
    /// The old view is fetched before the model is replaced so Done can destroy it after the
    /// animation; the corner model refresh is what gives AddMoveEffect its new ids.
    /// </summary>
    private void SetNewElement()
    {
        _oldView = _grid.GetElement(_targetCell.element);
        ElementModel newElem = ElementModel.CreateCottonCandy();
        newElem.SetPosition(_targetCell.row, _targetCell.col);
        Element newView = AssetUtility.CreateElement(newElem, false);
        _grid.AddItem(newView);
        _targetCell.AddElement(newElem);
        LevelController.Current.level.TryAddReqItemToTargets(ItemType.Element, (int)newElem.type, ElementColor.None);
        _cornerModel.Refresh(new GridRange(_targetCell.row, _targetCell.col, 1, 1));
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // A count of zero or less means every piece tween has finished, including the case where
        // none were started.
        if (_actionCount <= 0)
        {
            Done();
        }
    }

    protected override void Done()
    {
        // Corner views for the cell are refreshed only after the old view and all effect objects
        // are gone.
        _grid.DestroyItem(_oldView, true);

        for (int i = 0; i < effectObjs.Count; i++)
        {
            UnityEngine.Object.Destroy(effectObjs[i]);
        }
        _corner.RefreshViews(new GridRange(_targetCell.row, _targetCell.col, 1, 1));

        base.Done();
    }

    private SprawlType _sprawlType;
    private CellModel _targetCell;
    private GridModel _gridModel;
    private Grid _grid;
    private CornerItemGridModel _cornerModel;
    private CornerItemGrid _corner;
    private Element _oldView;

    List<GameObject> effectObjs;

    int[] cornerIds;
    GridPosition[] cornerPoses;
    Vector2[] cornerMoveDirs;
    Transform _effectHolder;

    const float MOVE_SPEED = 2.0f;
    List<CellModel> _connectedCottenCells;

    static Material MaterialMask;
    static Material MaterialMasked;

    static Material MaterialMask2;
    static Material MaterialMasked2;

    /// <summary>
    /// Armed by StartMove for Double and Third and cleared by the first AddExtraMask call.
    /// </summary>
    bool _createExtraMaskFlag;

    int _actionCount;
}
