/*
 * Holds one game board's layout and settings and converts them to and from JSON. The JSON
 * constructor reads the scalar fields, the borders and a flat row-major list of cells. Each cell
 * can add a collection, a bubble nozzle or a camera target point. GetJsonData writes the same
 * shape back and leaves out fields that are still at their defaults. ChangeSize rebuilds the cell
 * grid at a new size, and GetCell fills empty or out-of-range cells with a new CellConfig.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

public class GridConfig
{
  // 这个ID终将取代 world-level, 目前只会是0
  public int id; 
  public int startRow;
  public int startCol;
  public int rowSpan;
	public int colSpan;
  public List<CollectionConfig> collections;
  public List<OutBubbleNozzleConfig> outBubbleNozzles;

  public int maxActiveBubbleNum;   // gameboard 上不下落的最大气泡个数
  public int maxActiveFlyMobNum;   // gameboard 上活跃的最大蜜蜂个数
  public string cameraMoveSequenceLevelBegin = string.Empty;
  public int cameraRowCount;
  public int cameraColCount;
  public int maxHoneyNum;   // 出来的最大蜂蜜个数
  public CameraTrackType cameraTrackType = CameraTrackType.None;   // 镜头跟踪参数
  public Dictionary<int, GridCameraPointConfig> gridTargets;

  public int backLines;
  public List<List<CellConfig>> cells = null;
  public Dictionary<int, Dictionary<int, BorderConfig>> borders;

  /// <summary>
  /// The empty constructor gives a zero-size board with empty, non-null collections, so the editing
  /// and serializing methods can run on it without null checks.
  /// </summary>
  public GridConfig()
  {
    id = 0;
    startRow = 0;
    startCol = 0;
    rowSpan = 0;
    colSpan = 0;
    collections = new List<CollectionConfig>();
    outBubbleNozzles = new List<OutBubbleNozzleConfig>();
    maxActiveBubbleNum = 0;
    maxActiveFlyMobNum = 0;
    cameraMoveSequenceLevelBegin = string.Empty;
    cameraRowCount = 0;
    cameraColCount = 0;
    maxHoneyNum = 0;
    cameraTrackType = CameraTrackType.None;
    backLines = 0;
    cells = new List<List<CellConfig>>();
    borders = new Dictionary<int, Dictionary<int, BorderConfig>>();
    gridTargets = new Dictionary<int, GridCameraPointConfig>();
  }

	public GridConfig(System.Collections.Generic.Dictionary<string, MTJSONObject> json)
  {
    // json读取
    { 
      id = json["id"].i;
      startRow = json["startRow"].i;
      startCol = json["startCol"].i;
      rowSpan = json["rowSpan"].i;
      colSpan = json["colSpan"].i;
      gridTargets = new Dictionary<int, GridCameraPointConfig>();
      // This has to run before the cell loop. ParseCollection replaces the collections list, and
      // the loop then appends the collections that are attached to cells. Reversing the order
      // would drop those cell collections.
      ParseCollection(json);
      outBubbleNozzles = new List<OutBubbleNozzleConfig>();

      if (json.ContainsKey("maxActiveBubbleNum"))
      {
        maxActiveBubbleNum = json["maxActiveBubbleNum"].i;
      }

      if (json.ContainsKey("maxActiveFlyMobNum"))
      {
        maxActiveFlyMobNum = json["maxActiveFlyMobNum"].i;
      }

      if (json.ContainsKey("cameraRowCount"))
      {
        cameraRowCount = json["cameraRowCount"].i;
      }
      else
      {
        // 默认是只能看到 9 x 12 格子
        cameraRowCount = 9;
      }

      if (json.ContainsKey("cameraColCount"))
      {
        cameraColCount = json["cameraColCount"].i;
      }
      else
      {
        cameraColCount = 12;
      }
      
      if (json.ContainsKey("maxHoneyNum"))
      {
        maxHoneyNum = json["maxHoneyNum"].i;
      }

			if( json.ContainsKey("cameraMoveSequenceLevelBegin") )
			{
				cameraMoveSequenceLevelBegin = json["cameraMoveSequenceLevelBegin"].s;
			}

      if (json.ContainsKey("cameraTrackType"))
      {
        cameraTrackType = (CameraTrackType)json["cameraTrackType"].i;
      }

      if (json.ContainsKey("backLines"))
      {
        backLines = json["backLines"].i;
      }

      borders = new Dictionary<int, Dictionary<int, BorderConfig>>();
      if (json.ContainsKey("borders"))
      {
        // 两个key分别是  int row collection;     int col direction
				System.Collections.Generic.Dictionary<string, MTJSONObject>.Enumerator enumerator
          = json["borders"].dict.GetEnumerator();
        while (enumerator.MoveNext())
        {
          // Keys are parsed with Convert.ToInt32, so a key that is not numeric throws a
          // FormatException.
          int key = System.Convert.ToInt32(enumerator.Current.Key);
          borders.Add(key, new Dictionary<int, BorderConfig>());

					System.Collections.Generic.Dictionary<string, MTJSONObject>.Enumerator subEnumerator
            = enumerator.Current.Value.dict.GetEnumerator();
          while (subEnumerator.MoveNext())
          {
            BorderConfig border = new BorderConfig();
            border.Deserialize(subEnumerator.Current.Value);

            borders[key].Add(System.Convert.ToInt32(subEnumerator.Current.Key), border);
          }
        }
      }

      // Cells are a flat row-major list, so cell (r, c) is at r * colSpan + c. For example, with
      // colSpan 12, cell (2, 3) is entry 27. The list must hold at least rowSpan * colSpan
      // entries.
      var jCells = json["cells"].list;
      cells = new List<List<CellConfig>>(rowSpan);
      for (int r = 0; r < rowSpan; r++)
      {
        var cellsRow = new List<CellConfig>(colSpan);
        for (int c = 0; c < colSpan; c++)
        {
          MTJSONObject cell = jCells[r * colSpan + c];
          // 如果是空，则跳过
          if (cell == null || cell.isNull)
          {
            // A null placeholder is kept so that every row still has exactly colSpan entries and
            // column indexes stay aligned.
            cellsRow.Add(null);
            continue;
          }

          MTJSONObject cellJson = cell["collection"];
          if (cellJson != null)
          {
            CollectionConfig cc = new CollectionConfig(cellJson.dict, r, c);
            collections.Add(cc);
          }

          CellConfig cellConf = new CellConfig(cell.dict);
          cellsRow.Add(cellConf); 

          // 如果是喷嘴，加入
          if (cellConf.nozzle.notNull)
          {
            AddOutBubbleNozzle(r, c, cellConf.nozzle.position);
          }

          // 如果是镜头跟踪的点， 加入，一个关卡里面只能出现一次
          if (cellConf.cameraTarget > 0)
          {
            // 如果已经添加过 - 报错并不添加
            if (gridTargets.ContainsKey(cellConf.cameraTarget))
            {
              MTDebug.LogError("there is more than one cell have the same IdForCamera value:" + cellConf.cameraTarget);
              // The continue only skips registering the duplicate target. The cell itself has
              // already been added to the row.
              continue;
            }

            gridTargets.Add(cellConf.cameraTarget, new GridCameraPointConfig(cellConf.cameraTarget, r, c,
                                                                             cellConf.cameraTargetOffset, cellConf.cameraWaterLevel));
          }
        }

        cells.Add(cellsRow);
      }

      // When no cell names a camera target, one default target is added under key 0, placed at the
      // board's middle.
      if (gridTargets.Count == 0)
      {
        // 初始化一个, 没有任何偏移和网格内置偏移
        GridRange gridRange = new GridRange(startRow, startCol, rowSpan, colSpan);
        // For example, minRow 0 and rowSpan 10 give 4.5, which the int cast below turns into row
        // 4.
        float midRowIndex = gridRange.minRow + (gridRange.rowSpan - 1) * 0.5f;
        float midColIndex = gridRange.minCol + (gridRange.colSpan - 1) * 0.5f;
        int offsetParam = 0;   // 偏置表0或者偶数的时候 正好在 10~11 点位
        // The offset depends on the parity of the spans: both even gives 6, even rows with odd
        // columns gives 1, odd rows with even columns gives 4, and both odd keeps 0.
        bool isRowSapnOdd = gridRange.rowSpan % 2 == 0;
        bool isColSapnOdd = gridRange.colSpan % 2 == 0;

        if (isRowSapnOdd &&
            isColSapnOdd)
        {
          offsetParam = 6;
        }
        else if (isRowSapnOdd &&
                 !isColSapnOdd)
        {
          offsetParam = 1;
        }
        else if (!isRowSapnOdd &&
                 isColSapnOdd)
        {
          offsetParam = 4;
        }

        gridTargets.Add(0, new GridCameraPointConfig(0, (int)midRowIndex, (int)midColIndex, offsetParam, 0));
      }
    }
  }

  /// <summary>
  /// Collections read from the top-level list get row and col -1. ChangeSize's bounds check
  /// therefore never removes them.
  /// </summary>
  public void ParseCollection(Dictionary<string, MTJSONObject> json)
  {
    if (json.ContainsKey("collections"))
    {
      var jcollections = json["collections"].list;
      collections = new List<CollectionConfig>(jcollections.Count);
      for (int i = 0; i < jcollections.Count; i++)
      {
        CollectionConfig cc = new CollectionConfig(jcollections[i].dict, -1, -1);
        collections.Add(cc);
      }
    }
    else
    {
      collections = new List<CollectionConfig>();
    }
  }

  /// <summary>
  /// The stored row or column is moved one step from the nozzle cell in the direction that position
  /// decodes to. For example, Up turns (5, 3) into (6, 3).
  /// </summary>
  private void AddOutBubbleNozzle(int row, int col, int position)
  {
    switch (DirectionUtil.intToDir(position))
    {
      case Direction.Up:  row ++; break;
      case Direction.Down: row --; break;
      case Direction.Left:  col --; break;
      case Direction.Right: col ++; break;
    }

    // 注意：这里存储的是喷出方向的反方向，这是从model的角度出发，因为位移方向是从下往上。
    Vector2 vDir = -DirectionUtil.intToV2(position);
    OutBubbleNozzleConfig ConBub = new OutBubbleNozzleConfig(row, col, vDir);
    outBubbleNozzles.Add(ConBub);
  }

  /// <summary>
  /// When the board shrinks, collections lying outside the new bounds are removed. The loop walks
  /// backward so that each removal does not shift an element it has yet to check.
  /// </summary>
  public void ChangeSize(int rows, int cols)
  {
    if (rows < rowSpan ||
        cols < colSpan)
    {
      for (int i = collections.Count - 1; i >= 0; i--)
      {
        CollectionConfig collection = collections[i];
        if (collection.row >= rows ||
            collection.col >= cols)
        {
          collections.Remove(collection);
        }
      }
    }

    List<List<CellConfig>> newCells = new List<List<CellConfig>>();
    for (int r = 0; r < rows; r++)
    {
      var cellsRow = new List<CellConfig>(cols);
      for (int c = 0; c < cols; c++)
      {
        // Cells inside the old bounds are carried over. New positions, and positions that were
        // empty, get a fresh CellConfig from GetCell, so the resized grid has no null cells.
        CellConfig cell = GetCell(r, c);
        cellsRow.Add(cell);
      }
      newCells.Add(cellsRow);
    }

    this.cells = newCells;

    this.rowSpan = rows;
    this.colSpan = cols;
  }

	public MTJSONObject GetJsonData()
  {
    MTJSONObject jsonObject = MTJSONObject.CreateDict();
    jsonObject.Add("id", id);
    jsonObject.Add("startRow", startRow);
    jsonObject.Add("startCol", startCol);
    jsonObject.Add("rowSpan", rowSpan);
    jsonObject.Add("colSpan", colSpan);

    if (maxActiveBubbleNum > 0)
    {
      jsonObject.Add("maxActiveBubbleNum", maxActiveBubbleNum);
    }

    if (!string.IsNullOrEmpty(cameraMoveSequenceLevelBegin))
    {
      jsonObject.Add("cameraMoveSequenceLevelBegin", cameraMoveSequenceLevelBegin);
    }

    if (cameraTrackType != CameraTrackType.None)
    {
      jsonObject.Add("cameraTrackType", (int)cameraTrackType);
    }

    if (backLines > 0)
    {
      jsonObject.Add("backLines", backLines);
    }

    if (maxActiveFlyMobNum > 0)
    {
      jsonObject.Add("maxActiveFlyMobNum", maxActiveFlyMobNum);
    }

    // The constructor defaults are 9 rows and 12 columns, so those values are left out and a
    // reload still restores them. The same goes for values of 0 or less.
    if (cameraRowCount > 0 && cameraRowCount != 9)
    {
      jsonObject.Add("cameraRowCount", cameraRowCount);
    }

    if (cameraColCount > 0 && cameraColCount != 12)
    {
      jsonObject.Add("cameraColCount", cameraColCount);
    }

    if (maxHoneyNum > 0)
    {
      jsonObject.Add("maxHoneyNum", maxHoneyNum);
    }

    MTJSONObject collectionsJson = MTJSONObject.CreateList();
    jsonObject.Add("collections", collectionsJson);
    for (int i = 0; i < collections.Count; i++)
    {
      collectionsJson.Add(collections[i].GetJsonData());
    }

		MTJSONObject items = MTJSONObject.CreateList();
    // An empty "items" list is always written. The constructor in this file does not read it back.
    jsonObject.Add("items", items);

    // 添加边框数据
    if (borders.Count > 0)
    {
      jsonObject.Add("borders", MTJSONObject.CreateDict());
			System.Collections.Generic.Dictionary<int, Dictionary<int, BorderConfig>>.Enumerator enumerator = borders.GetEnumerator();
      while (enumerator.MoveNext())
      {
        // Row entries whose inner dictionary is empty, and border values that are null, are
        // skipped. They are therefore not recreated on reload.
        if (enumerator.Current.Value.Count > 0)
        {
          string key = enumerator.Current.Key.ToString();
          jsonObject["borders"].Add(key, MTJSONObject.CreateDict());
          var it = enumerator.Current.Value.GetEnumerator();
          while (it.MoveNext())
          {
            if (it.Current.Value != null)
            {
              MTJSONObject bJson = MTJSONObject.CreateDict();
              it.Current.Value.Serialize(bJson);
              jsonObject["borders"][key].Add(it.Current.Key.ToString(), bJson);
            }
          }
        }
      }
    }

    // 添加格子数据
    var jcells = MTJSONObject.CreateList();
    jsonObject.Add("cells", jcells);
    for (int r = 0; r < rowSpan; r++)
    {
      for (int c = 0; c < colSpan; c++)
      {
        if (cells[r][c] != null)
		{
        	jcells.Add(cells[r][c].GetJsonData());
		}
        else
          jcells.Add(null);
      }
    }

    return jsonObject;
  }
  /// <summary>
  /// Only the upper bounds are checked. A null cell or an out-of-range position returns a new
  /// CellConfig that is not stored in cells.
  /// </summary>
  public CellConfig GetCell(int row, int col)
  {
    CellConfig cell = null;
    if (row < rowSpan &&
        col < colSpan)
    {
      cell = cells[row][col];
    }

    if (cell == null)
    {
      cell = new CellConfig();
    }

    return cell;
  }
}
