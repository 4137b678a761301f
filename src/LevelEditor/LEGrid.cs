/*
 * Builds and drives the on-screen level-editor grid: it creates one LECellView per cell model, one
 * LECellBorder per border entry and named start-flag objects, and keeps lookup maps so
 * teleporters, roads, borders and flags can be found by cell. Init (run on the level model's
 * GridInitEnd event) resets everything, builds the children, fits the zoom range and position,
 * then subscribes to the grid model's add, delete and range events. Each frame Update turns touch
 * or mouse input into clicks and brush strokes for OperationManager, and into panning and zooming
 * that MoveToPosition keeps within the camera frame. Validate and UpdateAllCellDirections fix up
 * roads, large elements and the direction chains across cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine.UI;

namespace LevelEditor
{
    public class LEGrid : MonoBehaviour
    {
        public Texture2D tilesTexture;              //地块贴图
        public Transform cellsHolder;               //所有Cell的父节点
        public Transform cellBordersHolder;         //所有CellBorder的父节点
        public Transform flagsHolder;               //所有flag的父节点
        private LEGridModel _model;                 //Grid数据模型
        //子节点
        private Dictionary<LECellModel, LECellView> _cells;
        /// <summary>
        /// Border lookup keyed by doubled row, then doubled column, matching the half-unit
        /// coordinates AddCellBorder places borders at; inner dictionaries are created on first
        /// use.
        /// </summary>
        private Dictionary<int, Dictionary<int, LECellBorder>> _cellBorders;
        /// <summary>
        /// Flags are keyed by the string "CollectionStart" + row + "_" + col, so at most one start
        /// flag exists per cell.
        /// </summary>
        private Dictionary<string, GameObject> _flags;
        /// <summary>
        /// Maps each teleporter to the cell view that owns it; pair lookups scan it by teleporter
        /// id, not by key.
        /// </summary>
        private Dictionary<LETeleporter, LECellView> _teleporters;          //ID -> Teleporter
        private Dictionary<LERoad, LECellView> _roads;
        //操作
        private bool _isClicking;
        /// <summary>
        /// True between StartBrush and EndBrush; while set, pointer moves are forwarded to
        /// OperationManager as brush steps.
        /// </summary>
        private bool _isBrushing;
        private bool _isDragging;
        /// <summary>
        /// Finger id of the touch that began the current click, so a brush only continues while
        /// that same finger is the single touch.
        /// </summary>
        private int _brushId;
        /// <summary>
        /// Screen position the click threshold is measured from, and, once brushing, the previous
        /// frame's position used to derive the stroke direction.
        /// </summary>
        private Vector2 _prevScreenPos;
        private Vector2 _prevWorldPos;                                      //对于拖拽，是单指touch
        private Vector2 _prevWorldPos1;                                     //双指scale
        /// <summary>
        /// Last cell and direction sent to OperationManager; used both to skip repeated moves
        /// inside a cell and to interpolate over skipped cells.
        /// </summary>
        private int _prevBrushRow;
        private int _prevBrushCol;
        private QuabeRex.Utils.Direction _prevBrushDir;
        //缩放
        private float _scaleMin = 0.2f;
        /// <summary>
        /// Defaults used when the screen reports no dpi; InitScaleRange replaces them and
        /// FitScaleRange may lower the minimum.
        /// </summary>
        private float _scaleMax = 2f;
        /// <summary>
        /// Scale that fits the whole grid in the frame, computed by FitScaleRange and applied by
        /// InitSizeAndPosition.
        /// </summary>
        private float _scaleFit = 1f;

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // Public
        public LEGridModel model
        {
            get { return _model; }
        }

        //call by OperationManager or Self or when TakingPhoto
        public void InitScaleRange()
        {
            // Screen.height / worldSize is pixels per world unit, so the limits make one cell
            // between 0.1 and 0.8 inch tall on screen. Example: dpi 320, height 1920, orthographic
            // size 5 gives 192 pixels per unit, min 32 px, max 256 px, so _scaleMin about 0.167
            // and _scaleMax about 1.333.
            if (Screen.dpi != 0)
            {
                //调整缩放范围
                float worldSize = Camera.main.orthographicSize * 2;
                float scale = Screen.height / worldSize;
                float min = Screen.dpi * 0.1f;
                float max = Screen.dpi * 0.8f;
                _scaleMin = min / scale;
                _scaleMax = max / scale;
            }
            else
            {
                _scaleMin = 0.2f;
                _scaleMax = 2f;
            }
            FitScaleRange();
        }

        //call by OperationManager or Self or when TakingPhoto
        public void InitSizeAndPosition()
        {
            // Only x and y are set, so the z scale is kept; MoveToCenter reads the new scale, so
            // the scale must be applied first.
            Vector3 scale = transform.localScale;
            scale.x = _scaleFit;
            scale.y = _scaleFit;
            transform.localScale = scale;
            MoveToCenter();
        }

        //call by Controller
        public void OnTakePhotoStart()
        {
            // For a capture, every property type the editor currently hides is shown on all cells,
            // and LEDisable markers are hidden; OnTakePhotoEnd must follow to restore the editor's
            // view.
            System.Type disableType = typeof(LEDisable);
            System.Type[] propertyTypes = LECellViewManager.Current.GetAllPropertyTypes();
            for (int i = 0, iMax = propertyTypes.Length; i < iMax; i++)
            {
                System.Type type = propertyTypes[i];
                if (type == disableType)
                {
                    continue;
                }
                if (!OperationManager.Current.IsPropertyVisible(type))
                {
                    SetPropertyVisible(type, true);
                }
            }
            SetPropertyVisible(disableType, false);
        }

        //call by Controller
        public void OnTakePhotoEnd()
        {
            // Reverses OnTakePhotoStart: types the editor hides are hidden again, and LEDisable is
            // shown whatever its visibility was before the capture.
            System.Type disableType = typeof(LEDisable);
            System.Type[] propertyTypes = LECellViewManager.Current.GetAllPropertyTypes();
            for (int i = 0, iMax = propertyTypes.Length; i < iMax; i++)
            {
                System.Type type = propertyTypes[i];
                if (type == disableType)
                {
                    continue;
                }
                if (!OperationManager.Current.IsPropertyVisible(type))
                {
                    SetPropertyVisible(type, false);
                }
            }
            SetPropertyVisible(disableType, true);
        }

        //call by Operation
        public bool HasCell(int row, int col)
        {
            // True for any existing cell view, including ones that are not visible.
            return GetCell(row, col) != null;
        }

        //call by Operation
        public bool HasVisibleCell(int row, int col)
        {
            // Requires both a cell view at the position and its isVisible flag.
            LECellView cellView = GetCell(row, col);
            return cellView != null && cellView.isVisible;
        }

        //call by Operation
        public LECellView GetCell(int row, int col)
        {
            // Before Init, or after Reset, there is no model and every lookup answers null.
            if (_model == null)
            {
                return null;
            }
            // The model resolves coordinates to a cell model, which then maps to its view through
            // _cells.
            LECellModel cellModel = _model.GetCell(row, col);
            return GetCell(cellModel);
        }

        //call by LERoad
        public LECellView GetCell(LECellModel cellModel)
        {
            // The indexer requires the model to be a key of _cells; a model unknown to this grid
            // throws instead of returning null.
            if (_cells == null)
            {
                return null;
            }
            return cellModel != null ? _cells[cellModel] : null;
        }

        //call by Operation
        public bool HasProperty(System.Type propertyType)
        {
            // Linear scan over all cells, stopping at the first cell that carries the type; cells
            // must already have been built by Init.
            var enumerator = _cells.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.HasProperty(propertyType))
                {
                    return true;
                }
            }
            return false;
        }

        //call by Self
        public bool HasProperty<T>() where T : LECellProperty
        {
            // Generic form of HasProperty, limited to LECellProperty subclasses.
            return HasProperty(typeof(T));
        }

        //call by Take Photo
        public void SetPropertyVisible(System.Type propertyType, bool visible)
        {
            // Applies the visibility to every cell; before Init there are no cells and nothing
            // happens.
            if (_cells == null)
            {
                return;
            }
            var enumerator = _cells.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.SetPropertyVisible(propertyType, visible);
            }
        }

        //call by Take Photo
        public System.Type[] GetUsedPropertyTypes()
        {
            // Starts from every type the cell view manager knows, minus LEDisable, then keeps only
            // types found on at least one cell.
            List<System.Type> types = new List<System.Type>(LECellViewManager.Current.GetAllPropertyTypes());
            types.Remove(typeof(LEDisable));
            // Walking backwards lets RemoveAt drop an entry without shifting the indexes still to
            // be checked.
            for (int i = types.Count - 1; i >= 0; i--)
            {
                bool has = false;
                var enumerator = _cells.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Value.HasProperty(types[i]))
                    {
                        has = true;
                        break;
                    }
                }
                if (!has)
                {
                    types.RemoveAt(i);
                }
            }
            return types.ToArray();
        }

        //call by Cell
        public void OnPropertyAddToCell(LECellProperty property, LECellView cellView)
        {
            // Keeps _teleporters and _roads in step with the cells' properties; calls for cells
            // outside _cells are ignored.
            if (_cells == null)
            {
                return;
            }
            LECellModel cellModel = cellView.model;
            // The cell's own model must already be a key of _cells, so properties added before the
            // cell is registered are not indexed.
            if (cellModel != null && _cells.ContainsKey(cellModel))
            {
                if (property is LETeleporter)
                {
                    LETeleporter teleporter = property as LETeleporter;
                    // A teleporter already indexed keeps its first cell; the repeat is only
                    // logged.
                    if (!_teleporters.ContainsKey(teleporter))
                    {
                        _teleporters.Add(teleporter, cellView);
                    }
                    else
                    {
                        Debug.LogWarningFormat("Duplicate teleproter at ({0}, {1})!", cellModel.row, cellModel.col);
                    }
                }
                else if (property is LERoad)
                {
                    LERoad road = property as LERoad;
                    if (!_roads.ContainsKey(road))
                    {
                        _roads.Add(road, cellView);
                    }
                    else
                    {
                        Debug.LogWarningFormat("Duplicate road node at ({0}, {1})!", cellModel.row, cellModel.col);
                    }
                }
            }
        }

        //call by Cell
        public void OnPropertyRemoveFromCell(LECellProperty property, LECellView cellView)
        {
            // Mirror of OnPropertyAddToCell: removes the teleporter or road from its index,
            // logging when it was never indexed.
            if (_cells == null)
            {
                return;
            }
            LECellModel cellModel = cellView.model;
            if (cellModel != null && _cells.ContainsKey(cellModel))
            {
                if (property is LETeleporter)
                {
                    LETeleporter teleporter = property as LETeleporter;
                    if (_teleporters.ContainsKey(teleporter))
                    {
                        _teleporters.Remove(teleporter);
                    }
                    else
                    {
                        Debug.LogWarningFormat("Can not find teleproter at ({0}, {1})!", cellModel.row, cellModel.col);
                    }
                }
                else if (property is LERoad)
                {
                    LERoad road = property as LERoad;
                    if (_roads.ContainsKey(road))
                    {
                        _roads.Remove(road);
                    }
                    else
                    {
                        Debug.LogWarningFormat("Can not find road node at ({0}, {1})!", cellModel.row, cellModel.col);
                    }
                }
            }
        }

        //call by Cell
        public LECellView GetTeleporterPairCell(LETeleporter teleporter)
        {
            // An entrance looks for the id one higher and an exit for the id one lower; e.g. an
            // entrance with id 4 pairs with id 5. Returns null when no indexed teleporter has that
            // id.
            int pairID = teleporter.id + (teleporter.isIn ? 1 : -1);
            var enumerator = _teleporters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key.id == pairID)
                {
                    return enumerator.Current.Value;
                }
            }
            return null;
        }

        //call by LevelEditorController
        public MTJSONObject[] Validate()
        {
            //key == CellView, value == modified
            Dictionary<LECellView, MTJSONObject> changedCells = new Dictionary<LECellView, MTJSONObject>();

            // Each changed cell's state is captured once, before the first fix touches it, so
            // later passes do not overwrite the old snapshot.
            ValidateRoads(changedCells);//必须放在方向校验之前
            ValidateLargeElements(changedCells);

            //no change
            if (changedCells.Count == 0)
            {
                return null;
            }

            // The result holds old/new pairs side by side; with two changed cells it is [old A,
            // new A, old B, new B]. The new state is serialized only after both passes, so it
            // includes all fixes.
            MTJSONObject[] saveData = new MTJSONObject[changedCells.Count * 2];
            int idx = 0;
            var enumerator = changedCells.GetEnumerator();
            while (enumerator.MoveNext())
            {
                //old data
                saveData[idx] = enumerator.Current.Value;
                idx++;
                //new data
                saveData[idx] = enumerator.Current.Key.Serialize(null, true);
                idx++;
            }
            return saveData;
        }

        //call by Deserialize, Validate, Cell.RemoveProperty
        public IEnumerator UpdateAllCellDirections(int delayFrames = 0)
        {
            // The optional delay yields one frame per count; Init passes 1 so the pass runs on the
            // next frame.
            while (delayFrames > 0)
            {
                yield return null;
                delayFrames--;
            }
            // Cells are walked as chains: from each cell not yet visited, the walk follows its
            // direction to the next cell, so every visited cell is set exactly once.
            HashSet<LECellView> checkedCells = new HashSet<LECellView>();
            var cellEnum = _cells.GetEnumerator();
            while (cellEnum.MoveNext())
            {
                LECellView cell = cellEnum.Current.Value;
                if (checkedCells.Contains(cell))
                {
                    continue;
                }
                // A start cell without an assigned direction is not marked, so a later chain can
                // still reach it and give it an inherited direction.
                Direction dir = cell.assignedDirection;
                while (dir != Direction.None)
                {
                    cell.direction = dir;
                    checkedCells.Add(cell);
                    LECellView nextCell = null;
                    // An entrance teleporter continues the chain at its paired exit instead of the
                    // adjacent cell; with no pair found, the adjacent cell is used.
                    LETeleporter teleporter = cell.GetProperty<LETeleporter>();
                    if (teleporter != null && teleporter.isIn)
                    {
                        nextCell = GetTeleporterPairCell(teleporter);
                    }
                    if (nextCell == null)
                    {
                        // The direction vector's x moves the column and its y moves the row; the
                        // neighbour must exist in the model and in _cells.
                        Vector2 dirV2 = DirectionUtil.dirToV2(dir);
                        LECellModel nextCellModel = _model.GetCell((int)(cell.model.row + dirV2.y), (int)(cell.model.col + dirV2.x));
                        if (nextCellModel != null)
                        {
                            nextCell = _cells[nextCellModel];
                        }
                    }
                    // The chain stops at a missing, disabled or already visited cell, which also
                    // ends loops.
                    if (nextCell != null && !nextCell.HasProperty<LEDisable>() && !checkedCells.Contains(nextCell))
                    {
                        // A cell with its own assigned direction turns the chain; one without
                        // continues in the direction it was entered. Example: A assigned Right, B
                        // assigned None, C assigned Up, in a row: A and B get Right, C gets Up and
                        // the walk turns upward.
                        dir = nextCell.assignedDirection;
                        if (dir == Direction.None)
                        {
                            dir = cell.direction;
                        }
                        cell = nextCell;
                    }
                    else
                    {
                        dir = Direction.None;
                    }
                }
            }
            //robustness
            cellEnum = _cells.GetEnumerator();
            // Cells no chain reached, such as unassigned cells with no incoming chain, fall back
            // to Direction.Down.
            while (cellEnum.MoveNext())
            {
                LECellView cell = cellEnum.Current.Value;
                if (checkedCells.Contains(cell))
                {
                    continue;
                }
                cell.direction = Direction.Down;
            }
        }
        
        //call by Cell
        public void AddCellBorder(int row, int col, MTJSONObject data)
        {
            // Border coordinates are on a doubled grid: an odd doubled column puts the border at a
            // half-integer x, between two cell columns, and that flag is handed to Deserialize.
            bool isRowBorder = (col % 2 != 0);
            //Object
            GameObject gameObj = new GameObject();
            gameObj.name = "CellBorder";
            LECellBorder border = gameObj.AddComponent<LECellBorder>();
            Transform tf = border.transform;
            // Half-unit positions: doubled (3, 1) lies at (0.5, 1.5), between cell centres, since
            // cells sit at whole coordinates.
            tf.localPosition = new Vector3(col * 0.5f, row * 0.5f, 0);
            TransformUtil.AddChild(cellBordersHolder, tf, false);
            //Map
            Dictionary<int, LECellBorder> colToBorderDic = null;
            // Dictionary.Add throws if a border already exists at the same doubled row and column,
            // so the old one must be deleted first.
            if (!_cellBorders.TryGetValue(row, out colToBorderDic))
            {
                colToBorderDic = new Dictionary<int, LECellBorder>();
                _cellBorders.Add(row, colToBorderDic);
            }
            colToBorderDic.Add(col, border);
            //Data
            border.Deserialize(data, isRowBorder);
        }

        //call by Cell
        public void DeleteCellBorder(int row, int col)
        {
            // Unknown positions are ignored; the inner dictionary of a row is kept even when it
            // becomes empty.
            Dictionary<int, LECellBorder> colToBorderDic = null;
            if (_cellBorders.TryGetValue(row, out colToBorderDic))
            {
                LECellBorder border = null;
                if (colToBorderDic.TryGetValue(col, out border))
                {
                    colToBorderDic.Remove(col);

                    //Destroy
                    Destroy(border.gameObject);
                }
            }
        }

        //call by LECollection
        public void AddCollectionStartFlag(int row, int col, int rowSpan, int colSpan, int occurrence)
        {
            // Before Init, or after Reset, flag requests are ignored.
            if (_flags == null)
            {
                return;
            }
            // The flag name doubles as its lookup key and the GameObject name, so repeated calls
            // for a cell reuse one object.
            string name = "CollectionStart" + row + "_" + col;
            GameObject flagObj = null;
            // A new flag gets the start-flag sprite; an existing one is only recoloured,
            // repositioned and rotated.
            if (!_flags.TryGetValue(name, out flagObj))
            {
                flagObj = new GameObject(name);
                SpriteRenderer spRender = flagObj.AddComponent<SpriteRenderer>();
                spRender.sprite = LEAssets.current.GetSprite("LEStartFlag", false);
                // Occurrence 0, 1 and 2 colour the flag yellow, green and black; any other value
                // leaves the default tint on a new flag or the previous tint on an existing one.
                if (occurrence == 0)
                {
                    spRender.color = new Color(1f, 1f, 0f);
                }
                else if (occurrence == 1)
                {
                    spRender.color = new Color(0f, 1f, 0f);
                }
                else if (occurrence == 2)
                {
                    spRender.color = new Color(0f, 0f, 0f);
                }
                flagObj.transform.SetParent(flagsHolder, false);
                _flags.Add(name, flagObj);
            }
            else
            {
                // An existing flag without a SpriteRenderer keeps its colour but is still moved
                // and rotated below.
                SpriteRenderer spRender = flagObj.GetComponent<SpriteRenderer>();
                if (spRender != null)
                {
                    if (occurrence == 0)
                    {
                        spRender.color = new Color(1f, 1f, 0f);
                    }
                    else if (occurrence == 1)
                    {
                        spRender.color = new Color(0f, 1f, 0f);
                    }
                    else if (occurrence == 2)
                    {
                        spRender.color = new Color(0f, 0f, 0f);
                    }
                }
            }
            // The z is set just below the collection property's z order value so the flag and
            // collection do not share a depth.
            flagObj.transform.localPosition = new Vector3(col, row, LECellViewManager.Current.GetPropertyZOrder<LECollection>() - 0.00001f);
            float angle = 0f;
            // A single-column span points the flag straight up; a single row with several columns
            // leaves it at 0 degrees.
            if (colSpan == 1)
            {
                angle = 90f;
            }
            else if (rowSpan > 1)
            {
                // Otherwise the flag points along the diagonal of the span measured from the first
                // cell's centre: rowSpan 3, colSpan 2 gives atan(2.5 / 1.5), about 59 degrees.
                angle = Mathf.Atan((rowSpan - 0.5f) / (colSpan - 0.5f)) * Mathf.Rad2Deg;
            }
            flagObj.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        }

        //call by LECollection
        public void DeleteCollectionStartFlag(int row, int col)
        {
            // Removes the flag from the map before destroying it; unknown cells and an
            // uninitialised grid are ignored.
            if (_flags == null)
            {
                return;
            }
            string name = "CollectionStart" + row + "_" + col;
            GameObject flagObj = null;
            if (_flags.TryGetValue(name, out flagObj))
            {
                _flags.Remove(name);
                Destroy(flagObj);
            }
        }

        //call by LETeleporter
        public int GetMaxTeleporterId()
        {
            // Starts at 0, so an empty index, or one with only non-positive ids, returns 0.
            int maxID = 0;
            var enumerator = _teleporters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key.id > maxID)
                {
                    maxID = enumerator.Current.Key.id;
                }
            }
            return maxID;
        }

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // Private
        void Start()
        {
            //set z-order
            TransformUtil.SetPositionZ(cellBordersHolder, LECellViewManager.Current.GetPropertyZOrder<LEDirection>(), true);
            //register Event
            LevelEditorController.levelModel.GridInitEnd += OnGridInitEnd;
        }

        /// <summary>
        /// Start sets the border holder's z to the LEDirection z order and subscribes to
        /// GridInitEnd; this undoes that subscription and tears the grid down, except while the
        /// application is quitting.
        /// </summary>
        void OnDestroy()
        {
            // During quit nothing is reset or unsubscribed.
            if (!LevelEditorController.isAppQuitting)
            {
                Reset();
                //unregister Event
                LevelEditorController.levelModel.GridInitEnd -= OnGridInitEnd;
            }
        }

        /// <summary>
        /// Returns the grid to its pre-Init state; Update does nothing afterwards because _model is
        /// null.
        /// </summary>
        public void Reset()
        {
            //unregister Event
            if (_model != null)
            {
                // Handlers are removed from the old model before it is dropped, so it no longer
                // calls into this grid.
                _model.CellAdded -= OnCellAdded;
                _model.CellDeleted -= OnCellDeleted;
                _model.RangeChanged -= OnRangeChanged;
                _model = null;
            }
            // Clearing these stops a pending click, brush or pan from carrying into the next grid;
            // EndBrush is not called, so OperationManager gets no OnBrushEnd here.
            _isClicking = false;
            _isBrushing = false;
            _isDragging = false;

            // Nulling the maps makes GetCell, SetPropertyVisible, the property callbacks and the
            // flag methods return early until Init runs.
            _cells = null;
            _cellBorders = null;
            _flags = null;
            
            //Destroy Child
            TransformUtil.RemoveAllChildren(cellsHolder);
            // Every child under the three holders is removed, including objects that were never in
            // the maps.
            TransformUtil.RemoveAllChildren(cellBordersHolder);
            TransformUtil.RemoveAllChildren(flagsHolder);

            _teleporters = null;
            _roads = null;
        }

        /// <summary>
        /// Order matters: Reset first, then the model, maps, cells and borders, then scale and
        /// position (which read the model), then events, and last the direction pass.
        /// </summary>
        public void Init(LEGridModel model)
        {
            // Init can run again for a new grid, so earlier children and subscriptions are cleared
            // first.
            Reset();

            //Set Data
            _model = model;
            
            //Init Field
            _flags = new Dictionary<string, GameObject>();
            // Created before the cells are built, since OnPropertyAddToCell writes into them.
            _teleporters = new Dictionary<LETeleporter, LECellView>();
            _roads = new Dictionary<LERoad, LECellView>();
            //Create Child
            InitCells();
            // InitCells creates _cells itself; borders get their own map here.
            InitCellBorders();

            //Setting
            InitScaleRange();
            // InitScaleRange computes _scaleFit, which this call applies before centring.
            InitSizeAndPosition();

            //register Event
            _model.CellAdded += OnCellAdded;
            // From here on, model changes create or destroy views one cell at a time instead of
            // rebuilding.
            _model.CellDeleted += OnCellDeleted;
            _model.RangeChanged += OnRangeChanged;
            
            // Directions are computed one frame later, through a coroutine on this component.
            StartCoroutine(UpdateAllCellDirections(1));
        }

        /// <summary>
        /// Two input paths: touch-only devices use single-touch click and brush plus two-finger pan
        /// and pinch zoom; everything else uses left button for click and brush, right button for
        /// panning and the scroll wheel for zoom.
        /// </summary>
        void Update()
        {
            // No input is handled without a controller or an initialised grid.
            if (LevelEditorController.current == null || _model == null)
            {
                return;
            }
            Rect mainRect = LevelEditorController.current.gridScreenRect;
            //Handle Input
            if (Input.touchSupported && !Input.mousePresent)//Mobile
            {
                // With no touches nothing changes, so an unfinished brush stays active until a
                // later touch ends it.
                if (Input.touchCount == 0)
                {
                    return;
                }

                Touch[] touches = Input.touches;
                // Only the first two touches are checked: any of them over UI skips the frame, and
                // any outside the grid area ends the brush and pan.
                for (int i = 0, iMax = Mathf.Min(2, touches.Length); i < iMax; i++)
                {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touches[i].fingerId))
                    {
                        return;
                    }
                    //stop brush when outside
                    if (!mainRect.Contains(touches[i].position))
                    {
                        // Leaving the grid area ends the stroke so OperationManager gets
                        // OnBrushEnd.
                        EndBrush();
                        _isDragging = false;
                        return;
                    }
                }

                //至少1个触点
                Touch firstTouch = touches[0];
                // Only the first touch drives clicks and brushing.
                Vector2 screenPos = firstTouch.position;
                Vector2 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
                Vector2 gridPos = transform.InverseTransformPoint(worldPos);
                // Cells are centred on whole coordinates, so adding 0.5 makes each cell span [n,
                // n+1) before truncation.
                float rowNum = gridPos.y + 0.5f;
                float colNum = gridPos.x + 0.5f;
                // The cast truncates toward zero, so negative fractional values are shifted down
                // by one: gridPos.y -0.7 gives rowNum -0.2, cast 0, row -1.
                int row = (int)rowNum + (rowNum < 0 ? -1 : 0);
                int col = (int)colNum + (colNum < 0 ? -1 : 0);
                
                if (_isBrushing)
                {
                    // The stroke continues only while the finger that started it is the only
                    // touch; a second finger ends it.
                    if (touches.Length == 1 && firstTouch.fingerId == _brushId)
                    {
                        // Small per-frame moves that round to a tie keep the previous brush
                        // direction.
                        Direction newDir = GetDirection(_prevScreenPos, screenPos, _prevBrushDir);
                        bool isSameCell = row == _prevBrushRow && col == _prevBrushCol;
                        // A move that stays in the same cell and keeps the direction, or gives
                        // none, is not sent again.
                        bool isSameDirection = newDir == _prevBrushDir || newDir == Direction.None;
                        if (!(isSameCell && isSameDirection))//在同一个方块上重复滑动或者2次(方向相反)反向滑动没有用
                        {
                            Brush(rowNum, colNum, row, col, newDir, isSameCell);
                        }
                        // Updated even when the brush step is skipped, so the next direction is
                        // taken from the last frame's position.
                        _prevScreenPos = screenPos;
                    }
                    else//Multi-Touch
                    {
                        EndBrush();
                    }
                }
                
                //Click、Zoom and Drag
                if (touches.Length == 1)
                {
                    // A single touch never pans; only two fingers do.
                    _isDragging = false;
                    // Lifting the finger while still in click state sends a one-cell brush with no
                    // direction; lifting always ends any brush.
                    if (firstTouch.phase == TouchPhase.Ended)
                    {
                        if (_isClicking)
                        {
                            _isClicking = false;
                            StartBrush(rowNum, colNum, row, col, Direction.None); //push out cell by click
                        }
                        EndBrush();//disable continuous brush
                    }
                    else if (firstTouch.phase == TouchPhase.Began)
                    {
                        // Begin only arms a click; nothing is brushed until the finger moves far
                        // enough or lifts.
                        _isClicking = true;
                        _brushId = firstTouch.fingerId;
                        _prevScreenPos = screenPos;
                    }
                    else if (_isClicking)
                    {
                        // Distance from where the touch began, in screen pixels.
                        float sDelta = Vector2.Distance(screenPos, _prevScreenPos);
                        // Either test is enough: more than 0.1 inch or more than 5 pixels. At 320
                        // dpi a 6-pixel move already passes the 5-pixel test.
                        if ((Screen.dpi != 0 && sDelta / Screen.dpi > 0.1f) || sDelta > 5f)
                        {
                            _isClicking = false;
                            StartBrush(rowNum, colNum, row, col, GetDirection(_prevScreenPos, screenPos, Direction.None)); //enable continuous brush
                            _prevScreenPos = screenPos;//Anchor
                        }
                    }
                }
                else
                {
                    // A second finger cancels a pending click for this gesture.
                    _isClicking = false;//disable Click
                    Touch secondTouch = touches[1];
                    Vector2 worldPos1 = Camera.main.ScreenToWorldPoint(secondTouch.position);
                    // When either finger lifts, the pan ends and the next two-finger frame sets
                    // new anchors.
                    if (firstTouch.phase == TouchPhase.Ended || secondTouch.phase == TouchPhase.Ended)
                    {
                        _isDragging = false;
                    }
                    else if (!_isDragging)
                    {
                        // The first two-finger frame only records anchors, so the grid does not
                        // jump.
                        _isDragging = true;
                        _prevWorldPos = worldPos;
                        _prevWorldPos1 = worldPos1;
                    }
                    else
                    {
                        //Calc Drag Distance
                        Vector2 diff = worldPos - _prevWorldPos;
                        // Each finger's movement in world units since the last frame.
                        Vector2 diff1 = worldPos1 - _prevWorldPos1;
                        Vector3 deltaPosition;
                        deltaPosition = new Vector3();
                        // An axis pans only when both fingers moved the same way, using their
                        // average; a pinch moving fingers apart does not pan. Example: diffs (0.2,
                        // 0.1) and (0.4, -0.1) pan by (0.3, 0).
                        if (diff.x * diff1.x > 0)
                        {
                            deltaPosition.x = (diff.x + diff1.x) * 0.5f;
                        }
                        if (diff.y * diff1.y > 0)
                        {
                            deltaPosition.y = (diff.y + diff1.y) * 0.5f;
                        }

                        //Drag
                        MoveToPosition(transform.localPosition + deltaPosition);

                        //Calc Zoom Scale
                        float s = Vector2.Distance(worldPos, worldPos1) / Vector2.Distance(_prevWorldPos, _prevWorldPos1);
                        // The scale is multiplied by the ratio of finger distances, so spreading
                        // the fingers to twice the distance doubles the scale, before Zoom clamps
                        // it.
                        float newS = transform.localScale.x * s;
                        // The midpoint of the fingers, in grid-local coordinates, stays in place
                        // while zooming.
                        Vector2 scaleCenter = transform.InverseTransformPoint((worldPos + worldPos1) * 0.5f);

                        //Zoom
                        Zoom(newS, scaleCenter);

                        _prevWorldPos = worldPos;
                        _prevWorldPos1 = worldPos1;
                    }
                }
            }
            else
            {
                // Pointer over UI skips all mouse handling for the frame.
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    return;
                }
                //stop brush when outside
                if (!mainRect.Contains(Input.mousePosition))
                {
                    // Moving the mouse outside the grid area ends the stroke and the right-button
                    // pan.
                    EndBrush();
                    _isDragging = false;
                    return;
                }
                // Cell coordinates are derived as on the touch path.
                Vector2 screenPos = Input.mousePosition;
                Vector2 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
                Vector2 gridPos = transform.InverseTransformPoint(worldPos);
                float rowNum = gridPos.y + 0.5f;
                float colNum = gridPos.x + 0.5f;
                int row = (int)rowNum + (rowNum < 0 ? -1 : 0);
                int col = (int)colNum + (colNum < 0 ? -1 : 0);

                // The brush step runs before the button checks, so a stroke started this frame is
                // already brushed once inside StartBrush.
                if (_isBrushing)
                {
                    Direction newDir = GetDirection(_prevScreenPos, screenPos, _prevBrushDir);
                    bool isSameCell = row == _prevBrushRow && col == _prevBrushCol;
                    bool isSameDirection = newDir == _prevBrushDir || newDir == Direction.None;
                    if (!(isSameCell && isSameDirection))//在同一个方块上重复滑动或者两次反向滑动没有用
                    {
                        Brush(rowNum, colNum, row, col, newDir, isSameCell);
                    }
                    // Kept as the previous position even when the step is skipped.
                    _prevScreenPos = screenPos;
                }

                //Click
                if (Input.GetMouseButtonDown(0))
                {
                    // Left press arms a click at the cursor.
                    _isClicking = true;
                    _prevScreenPos = screenPos;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // Release while still in click state brushes the clicked cell with no
                    // direction; release always ends the stroke.
                    if (_isClicking)
                    {
                        _isClicking = false;
                        StartBrush(rowNum, colNum, row, col, Direction.None);//push out cell by click
                    }
                    EndBrush();//disable continuous brush
                }
                if (_isClicking)
                {
                    // Same threshold as the touch path: over 0.1 inch or 5 pixels from the press
                    // turns the click into a directional brush.
                    float sDelta = Vector2.Distance(screenPos, _prevScreenPos);
                    if ((Screen.dpi != 0 && sDelta / Screen.dpi > 0.1f) || sDelta > 5f)
                    {
                        _isClicking = false;
                        StartBrush(rowNum, colNum, row, col, GetDirection(_prevScreenPos, screenPos, Direction.None));//enable continuous brush
                        _prevScreenPos = screenPos;//Anchor
                    }
                }

                //Drag
                if (_isDragging)
                {
                    // World movement since the last frame, applied before the press check so the
                    // press frame only sets the anchor.
                    Vector3 deltaPosition = worldPos - _prevWorldPos;
                    //minus delta out of range
                    MoveToPosition(transform.localPosition + deltaPosition);
                    _prevWorldPos = worldPos;
                }
                // Right press starts panning from the current cursor position.
                if (Input.GetMouseButtonDown(1))
                {
                    _isDragging = true;
                    _prevWorldPos = worldPos;
                }
                // Right release stops panning.
                if (Input.GetMouseButtonUp(1))
                {
                    _isDragging = false;
                }

                //Zoom
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                // Each wheel step changes the scale additively by scroll * 0.5, around the
                // cursor's grid position.
                if (scroll != 0f)
                {
                    // Zoom clamps this to the allowed range.
                    float newS = transform.localScale.x + scroll * 0.5f;
                    Zoom(newS, gridPos);
                }
            }
        }

        /// <summary>
        /// Converts a screen movement into one of the four axis directions, returning prefered when
        /// the axes tie.
        /// </summary>
        QuabeRex.Utils.Direction GetDirection(Vector2 fromPos, Vector2 toPos, QuabeRex.Utils.Direction prefered = QuabeRex.Utils.Direction.None)
        {
            Vector2 diff = toPos - fromPos;
            // Absolute deltas are rounded to whole pixels, so moves under half a pixel on both
            // axes tie at 0 and return prefered.
            int dx = Mathf.RoundToInt(Mathf.Abs(diff.x));
            int dy = Mathf.RoundToInt(Mathf.Abs(diff.y));
            // Equal rounded deltas, such as a pure diagonal, give no clear axis.
            if (dx == dy)
            {
                return prefered;
            }
            else if (dx < dy)
            {
                // The smaller axis is dropped: diff (12.3, -3.1) rounds to 12 and 3, so y is
                // zeroed and the result is the +x direction.
                diff.x = 0f;
            }
            else
            {
                diff.y = 0f;
            }
            // After normalising, the vector is a unit axis vector, which DirectionUtil maps to a
            // Direction.
            diff = diff.normalized;
            return DirectionUtil.v2ToDir(diff);
        }

        /// <summary>
        /// Starts a stroke at the given cell; a second call while brushing is ignored, so the start
        /// cell is not reset mid-stroke.
        /// </summary>
        void StartBrush(float rowNum, float colNum, int row, int col, QuabeRex.Utils.Direction dir)
        {
            // Prevents a second OnBrushStart for a stroke already running.
            if (_isBrushing)
            {
                return;
            }

            _isBrushing = true;
            _prevBrushRow = row;
            _prevBrushCol = col;
            _prevBrushDir = dir;
            // OperationManager is told about the stroke before its first brush step.
            OperationManager.Current.OnBrushStart(row, col);
            Brush(rowNum, colNum, row, col, dir, false);
        }

        /// <summary>
        /// Sends one brush step to OperationManager, filling in skipped cells along a straight line
        /// so fast moves leave no gaps.
        /// </summary>
        void Brush(float rowNum, float colNum, int row, int col, QuabeRex.Utils.Direction dir, bool isOut)
        {
            // Steps outside a stroke are dropped.
            if (!_isBrushing)
            {
                return;
            }

            // Distances in cells from the last brushed cell decide whether to interpolate.
            int rowDelta = Mathf.Abs(row - _prevBrushRow);
            int colDelta = Mathf.Abs(col - _prevBrushCol);
            //Interpolation //插值
            if (rowDelta == 0 && colDelta > 1)//竖线
            {
                // Same row, more than one column apart: every column from the next one up to the
                // target is sent. Example: from column 2 to 5 sends 3, 4, 5.
                int step = col > _prevBrushCol ? 1 : -1;
                int curCol = _prevBrushCol;
                for (int i = 1; i <= colDelta; i++)
                {
                    curCol += step;
                    // During interpolation the fractional column position is replaced by the whole
                    // column being filled.
                    OperationManager.Current.OnBrushing(rowNum, curCol, row, curCol, dir, isOut);
                }
            }
            else if (colDelta == 0 && rowDelta > 1)//横线
            {
                int step = row > _prevBrushRow ? 1 : -1;
                int curRow = _prevBrushRow;
                for (int i = 1; i <= rowDelta; i++)
                {
                    curRow += step;
                    // Same fill along the column direction for jumps of more than one row.
                    OperationManager.Current.OnBrushing(curRow, colNum, curRow, col, dir, isOut);
                }
            }
            else
            {
                // Neighbouring cells, same cell, or diagonal jumps are sent as a single step
                // without filling.
                OperationManager.Current.OnBrushing(rowNum, colNum, row, col, dir, isOut);
            }

            // Recorded last so the next step interpolates from this cell.
            _prevBrushRow = row;
            _prevBrushCol = col;
            _prevBrushDir = dir;
        }

        /// <summary>
        /// Ends the stroke once; repeated calls do nothing, so callers can call it freely.
        /// </summary>
        void EndBrush()
        {
            if (!_isBrushing)
            {
                return;
            }

            _isBrushing = false;
            // Reports the last brushed cell as the stroke's end.
            OperationManager.Current.OnBrushEnd(_prevBrushRow, _prevBrushCol);
        }

        /// <summary>
        /// Moves the grid to pos but keeps it inside the camera frame: larger-than-frame grids may
        /// scroll only until an edge meets the frame, smaller ones are centred on that axis.
        /// </summary>
        void MoveToPosition(Vector2 pos)
        {
            // The frame is the camera rect inset on every side by 5% of its smaller side.
            Rect mainRect = LevelEditorController.current.gridCameraRect;
            Rect frameRect;
            frameRect = new Rect();
            float margin = Mathf.Min(mainRect.width, mainRect.height) * 0.05f;
            frameRect.x = mainRect.x + margin;
            frameRect.y = mainRect.y + margin;
            frameRect.width = mainRect.width - margin * 2f;
            frameRect.height = mainRect.height - margin * 2f;

            // Scale taken from x only; x and y are kept equal by every code path here.
            float s = transform.localScale.x;
            Rect gridRect;
            gridRect = new Rect();
            // Grid bounds in scaled local units; cells are centred on whole coordinates, so the
            // outer edge is half a cell beyond the first centre.
            gridRect.x = (_model.colMin - 0.5f) * s;
            gridRect.y = (_model.rowMin - 0.5f) * s;
            gridRect.width = _model.colSpan * s;
            gridRect.height = _model.rowSpan * s;
            // Extra tolerance before clamping, so near-equal widths are treated as fitting.
            if (gridRect.width > frameRect.width + 0.0001f)//fix 13的精度导致的情况：当这轮计算的左边缘刚好等于FrameRect的左边缘 但是下一轮运算右边缘就超过FrameRect的右边缘就 会在FrameRect的左边和右边徘徊
            {
                // maxX puts the grid's left edge on the frame's left edge; minX puts its right
                // edge on the frame's right edge. Example: frame x 1, width 8, grid x -1, width 12
                // gives range -2 to 2.
                float minX = frameRect.x - (gridRect.width - frameRect.width) - gridRect.x;
                float maxX = frameRect.x - gridRect.x;
                pos.x = Mathf.Max(minX, Mathf.Min(pos.x, maxX));
            }
            else
            {
                // A grid that fits is centred horizontally, ignoring pos.x.
                pos.x = (frameRect.x + (frameRect.width - gridRect.width) * 0.5f) - gridRect.x;
            }

            if (gridRect.height > frameRect.height + 0.0001f)
            {
                float minY = frameRect.y - (gridRect.height - frameRect.height) - gridRect.y;
                float maxY = frameRect.y - gridRect.y;
                pos.y = Mathf.Max(minY, Mathf.Min(pos.y, maxY));
            }
            else
            {
                pos.y = (frameRect.y + (frameRect.height - gridRect.height) * 0.5f) - gridRect.y;
            }
            // Only x and y change; z is kept.
            TransformUtil.SetPositionXY(transform, pos.x, pos.y, true);
        }

        /// <summary>
        /// Centres the grid in the camera rect at its current scale, without the frame margin or
        /// clamping of MoveToPosition.
        /// </summary>
        void MoveToCenter()
        {
            Rect mainRect = LevelEditorController.current.gridCameraRect;
            float s = transform.localScale.x;
            // (colSpan - 1) * s is treated as the distance between the first and last column
            // centres; subtracting colMin * s moves the first centre to the left end of that
            // centred span.
            float xGrid = mainRect.x + (mainRect.width - ((_model.colSpan - 1) * s)) * 0.5f - _model.colMin * s;
            float yGrid = mainRect.y + (mainRect.height - ((_model.rowSpan - 1) * s)) * 0.5f - _model.rowMin * s;
            TransformUtil.SetPositionXY(transform, xGrid, yGrid, true);
        }

        /// <summary>
        /// Zooms around a grid-local point, then lets MoveToPosition clamp the result.
        /// </summary>
        void Zoom(float newScale, Vector2 scaleCenter)
        {
            // The requested scale is first limited to [_scaleMin, _scaleMax].
            newScale = Mathf.Max(_scaleMin, Mathf.Min(newScale, _scaleMax));
            Vector3 scale = transform.localScale;
            // Change of scale after clamping; zero when already at a limit, so the position is not
            // shifted.
            float deltaScale = newScale - scale.x;
            scale.x = newScale;
            scale.y = newScale;
            transform.localScale = scale;
            Vector3 pos = transform.localPosition;
            // A local point p sits at pos + p * scale, so shifting pos by -p * deltaScale keeps
            // scaleCenter still. Example: centre (2, 1), scale 1 to 1.5 shifts pos by (-1, -0.5).
            pos.x -= scaleCenter.x * deltaScale;
            pos.y -= scaleCenter.y * deltaScale;
            MoveToPosition(pos);
        }

        /// <summary>
        /// Builds a view for every cell the model returns in its row and column range; gaps in the
        /// range get no view.
        /// </summary>
        void InitCells()
        {
            // The map must exist before AddCell, which writes into it.
            _cells = new Dictionary<LECellModel, LECellView>();
            //init empty cell
            for (int row = _model.rowMin; row <= _model.rowMax; row++)
            {
                for (int col = _model.colMin; col <= _model.colMax; col++)
                {
                    // Null marks an empty position in the model's range.
                    LECellModel cellModel = _model.GetCell(row, col);
                    if (cellModel != null)
                    {
                        AddCell(cellModel);
                    }
                }
            }
        }

        /// <summary>
        /// Borders lie on the doubled grid, so the scan covers one step beyond each side of the
        /// cell range.
        /// </summary>
        void InitCellBorders()
        {
            _cellBorders = new Dictionary<int, Dictionary<int, LECellBorder>>();
            // Rows 0 to 2 give doubled rows -1 to 5: one border line below the first row, between
            // each pair, and above the last.
            int rowMin = _model.rowMin * 2 - 1;
            int rowMax = _model.rowMax * 2 + 1;
            int colMin = _model.colMin * 2 - 1;
            int colMax = _model.colMax * 2 + 1;
            for (int row = rowMin; row <= rowMax; row++)
            {
                for (int col = colMin; col <= colMax; col++)
                {
                    MTJSONObject data = _model.GetCellBorder(row, col);
                    if (data != null)
                    {
                        AddCellBorder(row, col, data);
                    }
                }
            }
        }

        /// <summary>
        /// Computes _scaleFit from the grid size and frame size, then keeps it within the scale
        /// range.
        /// </summary>
        void FitScaleRange()
        {
            float c = 12;
            float d = 9;
            float r = 12;
            float b = 9;
            Rect frameRect = LevelEditorController.current.gridCameraRect;
            // The grid gets up to 12 columns by 9 rows at scale 1; more cells shrink it. Example:
            // 24 columns and 9 rows give min(0.5, 1) = 0.5.
            _scaleFit = Mathf.Min(c / _model.colSpan, d / _model.rowSpan);
            // Then scaled by how the frame compares to 12 by 9 units: a 6 by 9 frame halves it
            // again.
            _scaleFit *= Mathf.Min(frameRect.width / r, frameRect.height / b);
            // A fit above the maximum is capped.
            if (_scaleFit > _scaleMax)
            {
                _scaleFit = _scaleMax;
            }
            else if (_scaleFit < _scaleMin)
            {
                // A fit below the minimum lowers the minimum, so the whole grid can still be
                // zoomed out to.
                _scaleMin = _scaleFit;
            }
        }

        #region Events
        /// <summary>
        /// Each time the level model finishes building a grid, it is rebuilt here from scratch.
        /// </summary>
        void OnGridInitEnd(LEGridModel gridModel)
        {
            Init(gridModel);
        }

        /// <summary>
        /// A cell added to the model gets a view immediately.
        /// </summary>
        void OnCellAdded(LECellModel cellModel)
        {
            AddCell(cellModel);
        }

        /// <summary>
        /// A cell deleted from the model loses its view and properties.
        /// </summary>
        void OnCellDeleted(LECellModel cellModel)
        {
            DeleteCell(cellModel);
        }

        /// <summary>
        /// Only the fit scale and range are recomputed; the current scale and position stay until
        /// InitSizeAndPosition runs.
        /// </summary>
        void OnRangeChanged(GridRange newRange)
        {
            FitScaleRange();
        }

        #endregion

        #region Ops
        /// <summary>
        /// Creates the view object for one cell model under cellsHolder; _cells.Add throws if the
        /// model already has a view.
        /// </summary>
        void AddCell(LECellModel cellModel)
        {
            int row = cellModel.row;
            int col = cellModel.col;
            //Object
            GameObject gameObj = new GameObject();
            gameObj.name = "Cell";
            LECellView cellView = gameObj.AddComponent<LECellView>();
            Transform tf = cellView.transform;
            // Cells are placed at local (col, row), so one cell is one unit and rows grow along
            // +y.
            tf.localPosition = new Vector3(col, row, 0);
            // The map entry is added before the model is assigned, so any OnPropertyAddToCell call
            // for this cell finds it in _cells.
            TransformUtil.AddChild(cellsHolder, tf, false);
            //Map
            _cells.Add(cellModel, cellView);
            //Data
            cellView.model = cellModel;
        }

        /// <summary>
        /// Removes a cell's view; models without a view are ignored.
        /// </summary>
        void DeleteCell(LECellModel cellModel)
        {
            LECellView cellView = null;
            // Properties are removed while the cell is still in _cells, so
            // OnPropertyRemoveFromCell can still unindex its teleporter or road.
            if (_cells.TryGetValue(cellModel, out cellView))
            {
                //Property
                cellView.RemoveAllProperties(true, true, true);
                //Cell
                _cells.Remove(cellModel);
                // The object is destroyed after the map entry is gone.
                Destroy(cellView.gameObject);
            }
        }

        /// <summary>
        /// Checks each road's dependencies and lets the road repair itself when they fail,
        /// recording the cell's state before the repair.
        /// </summary>
        void ValidateRoads(Dictionary<LECellView, MTJSONObject> changedCells)
        {
            // Without roads there is nothing to check.
            if (_roads.Count == 0)
            {
                return;
            }

            //Validate Road
            var enumerator = _roads.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Each road is checked with its owning cell so changes can be recorded against
                // that cell.
                LERoad startRoad = enumerator.Current.Key;
                LECellView startRoadView = enumerator.Current.Value;
                //Validate Road Deps OR AutoFix
                if (!startRoad.CheckDependencies())
                {
                    //Record Change
                    if (!changedCells.ContainsKey(startRoadView))
                    {
                        // The state is captured before ValidateDependencies, giving Validate the
                        // pre-fix snapshot.
                        changedCells.Add(startRoadView, startRoadView.Serialize(null, true));
                    }
                    //auto fix
                    startRoad.ValidateDependencies();
                }
            }
        }

        /// <summary>
        /// For every element larger than one cell, clears other elements and disable markers from
        /// the remaining cells it covers.
        /// </summary>
        void ValidateLargeElements(Dictionary<LECellView, MTJSONObject> changedCells)
        {
            for (int row = _model.rowMin; row <= _model.rowMax; row++)
            {
                for (int col = _model.colMin; col <= _model.colMax; col++)
                {
                    // Positions without a view are skipped.
                    LECellView cellView = GetCell(row, col);
                    if (cellView == null)
                    {
                        continue;
                    }
                    LEElement element = cellView.GetProperty<LEElement>();
                    if (element == null)
                    {
                        continue;
                    }
                    // Single-cell elements cover no other cells.
                    if (element.rowSpan <= 1 && element.colSpan <= 1)
                    {
                        continue;
                    }
                    //has Element
                    for (int r = row, rMax = row + element.rowSpan; r < rMax; r++)
                    {
                        // The covered area runs from the element's cell toward higher rows and
                        // columns. Example: a 2 by 2 element at (1, 1) covers (1, 2), (2, 1) and
                        // (2, 2).
                        for (int c = col, cMax = col + element.colSpan; c < cMax; c++)
                        {
                            //Skip First One
                            if (r == row && c == col)
                            {
                                continue;
                            }
                            // Covered positions outside the grid have no view and are skipped.
                            LECellView cellView1 = GetCell(r, c);
                            if (cellView1 != null)
                            {
                                // Cells are scanned in increasing row and column, so covered cells
                                // are cleared before the scan reaches them and are not treated as
                                // elements of their own.
                                if (cellView1.HasProperty<LEElement>() || cellView1.HasProperty<LEDisable>())
                                {
                                    //Record Change
                                    if (!changedCells.ContainsKey(cellView1))
                                    {
                                        changedCells.Add(cellView1, cellView1.Serialize(null, true));
                                    }

                                    // Both removals run whichever of the two was found; the
                                    // snapshot above was taken before either.
                                    cellView1.RemoveProperty(typeof(LEElement));
                                    cellView1.RemoveProperty(typeof(LEDisable));
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
