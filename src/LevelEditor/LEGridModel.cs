/*
 * Keeps an editable grid of cell models keyed by "row_col" strings alongside the level's JSON
 * data, and tracks the bounding box of occupied cells as cells are added or deleted. Init loads
 * cells from the JSON "cells" list. AddCell and DeleteCell move the bounds through the range
 * setters, which set _isRangeChanged, then raise RangeChanged at most once per call before
 * CellAdded or CellDeleted. Save writes cells back as a flat row-major list relative to the
 * minimum row and column and shifts border keys to match. The collection queries read that stored
 * list, so they reflect the last Init or Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

namespace LevelEditor
{
	/*
	 * Note:
	 * Default value of grid range:
	 * _rowMin = _colMin = 0;
	 * _rowMax = _colMax = -1;
	 * _rowSpan = _colSpan = 0;
	 */
	public class LEGridModel
	{
		public const int MAX_ROWS = 9;
		public const int MAX_COLS = 12;

		public delegate void OnCellAction(LECellModel cellModel);
		public event OnCellAction CellAdded;
		public event OnCellAction CellDeleted;

		public delegate void OnRangeChanged(GridRange newRange);
		public event OnRangeChanged RangeChanged;

		/// <summary>
		/// Level JSON given to Init; Save writes into it in place, and the collection and border
		/// methods read it directly.
		/// </summary>
		private MTJSONObject _data;
		/// <summary>
		/// Bounding box of occupied cells in editor coordinates; min and max are inclusive and each
		/// span equals max - min + 1.
		/// </summary>
		private int _rowMin;
		private int _colMin;
		private int _rowMax;
		private int _colMax;
		private int _rowSpan;
		private int _colSpan;
		/// <summary>
		/// Set by the range property setters only when a value actually changes; AddCell and
		/// DeleteCell read it to decide whether to raise RangeChanged, then clear it.
		/// </summary>
		private bool _isRangeChanged;
		/// <summary>
		/// Cell models keyed by "row_col", e.g. row 3, column 10 gives "3_10"; keys may hold
		/// negative numbers when cells are added above or left of the loaded range.
		/// </summary>
		private Dictionary<string, LECellModel> _cells;
		/// <summary>
		/// Rows and columns inside the bounding box that hold no cell; DeleteCell pops them off the
		/// ends to shrink the box, and AddCell removes a row or column once a cell fills it.
		/// </summary>
		private HashSet<int> _emptyRows;
		private HashSet<int> _emptyCols;

		public MTJSONObject data { get { return _data; } }
		/// <summary>
		/// The setters flag a change only when the value differs, so reassigning the same bound
		/// raises no RangeChanged.
		/// </summary>
		public int rowMin { get { return _rowMin; } private set { if (value != _rowMin) { _rowMin = value; _isRangeChanged = true; } } }
		public int colMin { get { return _colMin; } private set { if (value != _colMin) { _colMin = value; _isRangeChanged = true; } } }
		public int rowMax { get { return _rowMax; } private set { if (value != _rowMax) { _rowMax = value; _isRangeChanged = true; } } }
		public int colMax { get { return _colMax; } private set { if (value != _colMax) { _colMax = value; _isRangeChanged = true; } } }
		public int rowSpan { get { return _rowSpan; } private set { if (value != _rowSpan) { _rowSpan = value; _isRangeChanged = true; } } }
		public int colSpan { get { return _colSpan; } private set { if (value != _colSpan) { _colSpan = value; _isRangeChanged = true; } } }

		/// <summary>
		/// Builds rowSpan*colSpan null slots, then places each cell's serialized data at its offset
		/// from the top-left occupied cell; cells whose view is disabled stay null. Example:
		/// _rowMin 1, _colMin 2, _colSpan 4, the cell at row 3, column 5 lands at index (3-1)*4 +
		/// (5-2) = 11.
		/// </summary>
		public void Save()
		{
			// Empty row entries are dropped first, so the re-keying below never copies a row with
			// no columns.
			ValidateBordersData();

			_data.Set("id", 1);

			// The stored origin is zero because the cell list and border keys below are rebased
			// onto _rowMin and _colMin.
			_data.Set("startRow", 0);
			_data.Set("startCol", 0);
			_data.Set("rowSpan", _rowSpan);
			_data.Set("colSpan", _colSpan);

			MTJSONObject jsonCells = _data["cells"];
			// An existing list is cleared and reused in place; otherwise a new list is created and
			// added under "cells".
			if (jsonCells == null || !jsonCells.isList)
			{
				jsonCells = MTJSONObject.CreateList();
				_data.Add("cells", jsonCells);
			}
			else
			{
				jsonCells.list.Clear();
			}

			for (int i = 0, count = _rowSpan * _colSpan; i < count; ++i)
			{
				jsonCells.Add(null);
			}

			// Each cell's view serializes its current state into the cell model's JSON before that
			// JSON is stored in the list.
			LEGrid grid = LevelEditorController.current.grid;
			Dictionary<string, LECellModel>.Enumerator enumerator = _cells.GetEnumerator();
			while (enumerator.MoveNext())
			{
				LECellModel cellModel = enumerator.Current.Value;
				LECellView cellView = grid.GetCell(cellModel);
				cellView.Serialize(cellModel.data);
				int row = cellModel.row - _rowMin;
				int col = cellModel.col - _colMin;
				jsonCells[row * _colSpan + col] = (cellView.isDisable ? null : cellModel.data);
			}

			// 修正borders数据
			if (_rowMin != 0 || _colMin != 0)
			{
				// Border keys are shifted by twice the minimums, e.g. row key 7 with _rowMin 2
				// becomes 3; a negative minimum shifts keys upward.
				MTJSONObject originalBordersData = _data["borders"];
				if (originalBordersData != null)
				{
					MTJSONObject bordersData = MTJSONObject.CreateDict();
					Dictionary<string, MTJSONObject>.Enumerator rowEnumerator = originalBordersData.dict.GetEnumerator();
					while (rowEnumerator.MoveNext())
					{
						int row = int.Parse(rowEnumerator.Current.Key) - _rowMin * 2;
						// When only rows shift, the existing column dictionary is reused
						// unchanged.
						if (_colMin == 0)
						{
							bordersData.Add(row.ToString(), rowEnumerator.Current.Value);
							continue;
						}

						MTJSONObject rowData = MTJSONObject.CreateDict();
						bordersData.Add(row.ToString(), rowData);
						Dictionary<string, MTJSONObject>.Enumerator colEnumerator = rowEnumerator.Current.Value.dict.GetEnumerator();
						while (colEnumerator.MoveNext())
						{
							int col = int.Parse(colEnumerator.Current.Key) - _colMin * 2;
							rowData.Add(col.ToString(), colEnumerator.Current.Value);
						}
					}
					// The rebuilt dictionary replaces the old one; with both minimums at zero the
					// stored keys are left as they are.
					_data.Set("borders", bordersData);
				}
			}
		}

		/// <summary>
		/// Scans the stored JSON cell list, not the live cell models, skipping null slots.
		/// </summary>
		public bool HasCollection()
		{
			List<MTJSONObject> jsonCells = _data["cells"].list;
			for (int i = 0, count = jsonCells.Count; i < count; ++i)
			{
				MTJSONObject jsonCell = jsonCells[i];
				if (jsonCell != null && jsonCell["collection"] != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the type of the first collection in row-major order of the stored list, or None
		/// when there is none.
		/// </summary>
		public CollectionType GetFirstCollectionType()
		{
			List<MTJSONObject> jsonCells = _data["cells"].list;
			for (int i = 0, count = jsonCells.Count; i < count; ++i)
			{
				MTJSONObject jsonCell = jsonCells[i];
				if (jsonCell != null && jsonCell["collection"] != null)
				{
					return (CollectionType)(jsonCell["collection"]["type"].i);
				}
			}
			return CollectionType.None;
		}

		/// <summary>
		/// Counts collections under a key of type and sizes; occurrence 1 counts as steady and any
		/// other value as random, and the flags choose which kinds are included. The larger span
		/// goes first, so a 1x3 and a 3x1 of the same type both count under "&lt;type&gt;_3_1".
		/// </summary>
		public Dictionary<string, int> GetCollectionInfo(bool rand = true, bool steady = true)
		{
			Dictionary<string, int> info = new Dictionary<string, int>();
			List<MTJSONObject> jsonCells = _data["cells"].list;
			for (int i = 0, count = jsonCells.Count; i < count; ++i)
			{
				MTJSONObject jsonCell = jsonCells[i];
				if (jsonCell == null)
					continue;
				MTJSONObject jsonColl = jsonCell["collection"];
				if (jsonColl == null)
					continue;
				bool occurrence = (jsonColl["occurrence"].i == 1);
				if (occurrence)
				{
					if (!steady)
						continue;
				}
				else
				{
					if (!rand)
						continue;
				}

				CollectionType type = (CollectionType)(jsonColl["type"].i);
				int rowSpan = jsonColl["rowSpan"].i;
				int colSpan = jsonColl["colSpan"].i;
				string key = null;
				key = (rowSpan >= colSpan) ? (type + "_" + rowSpan + "_" + colSpan) : (type + "_" + colSpan + "_" + rowSpan);
				int count2;
				if (info.TryGetValue(key, out count2))
				{
					info[key] = count2 + 1;
				}
				else
				{
					info.Add(key, 1);
				}
			}
			return info;
		}

		/// <summary>
		/// Uses the same steady/random filter as GetCollectionInfo but returns a Clone of each
		/// matching collection object.
		/// </summary>
		public List<MTJSONObject> GetCollections(bool rand = true, bool steady = true)
		{
			List<MTJSONObject> collections = new List<MTJSONObject>();
			List<MTJSONObject> jsonCells = _data["cells"].list;
			for (int i = 0, count = jsonCells.Count; i < count; ++i)
			{
				MTJSONObject jsonCell = jsonCells[i];
				if (jsonCell == null)
					continue;
				MTJSONObject jsonColl = jsonCell["collection"];
				if (jsonColl == null)
					continue;
				bool occurrence = (jsonColl["occurrence"].i == 1);
				if (occurrence)
				{
					if (!steady)
						continue;
				}
				else
				{
					if (!rand)
						continue;
				}

				collections.Add(jsonColl.Clone());
			}
			return collections;
		}

		/// <summary>
		/// Groups clones of matching collections under the same orientation-free key as
		/// GetCollectionInfo and adds each one's position from its list index; with stored colSpan
		/// 4, index 9 gives row 2, col 1. Positions are relative to the stored origin, not editor
		/// coordinates.
		/// </summary>
		public Dictionary<string, List<MTJSONObject>> GetClassifiedCollections(bool rand = true, bool steady = true)
		{
			Dictionary<string, List<MTJSONObject>> dict = new Dictionary<string, List<MTJSONObject>>();
			List<MTJSONObject> jsonCells = _data["cells"].list;
			// The stored colSpan is used instead of _colSpan because it describes the layout of
			// the stored list.
			int colSpan = _data["colSpan"].i;
			for (int i = 0, count = jsonCells.Count; i < count; ++i)
			{
				MTJSONObject jsonCell = jsonCells[i];
				if (jsonCell == null)
					continue;
				MTJSONObject jsonColl = jsonCell["collection"];
				if (jsonColl == null)
					continue;
				bool occurrence = (jsonColl["occurrence"].i == 1);
				if (occurrence)
				{
					if (!steady)
						continue;
				}
				else
				{
					if (!rand)
						continue;
				}

				CollectionType type = (CollectionType)(jsonColl["type"].i);
				int rowSpan = jsonColl["rowSpan"].i;
				int colSpan2 = jsonColl["colSpan"].i;
				string key = null;
				key = (rowSpan >= colSpan2) ? (type + "_" + rowSpan + "_" + colSpan2) : (type + "_" + colSpan2 + "_" + rowSpan);
				List<MTJSONObject> value;
				if (!dict.TryGetValue(key, out value))
				{
					value = new List<MTJSONObject>();
					dict.Add(key, value);
				}
				jsonColl = jsonColl.Clone();
				jsonColl.Add("row", (i / colSpan));
				jsonColl.Add("col", (i % colSpan));
				value.Add(jsonColl);
			}
			return dict;
		}

		/// <summary>
		/// Returns to the empty-grid defaults; _cells and the empty sets become null, so the cell
		/// methods need Init before use.
		/// </summary>
		public void Reset()
		{
			_data = null;
			_rowMin = _colMin = 0;
			_rowMax = _colMax = -1;
			_rowSpan = _colSpan = 0;
			_isRangeChanged = false;
			_cells = null;
			_emptyRows = null;
			_emptyCols = null;
		}

		/// <summary>
		/// Reads spans from the JSON (negative values clamp to 0) and builds one model per slot, so
		/// loaded cells fill the rectangle from 0,0; no range or cell events are raised. Without a
		/// "cells" entry each model gets null data.
		/// </summary>
		public void Init(MTJSONObject data)
		{
			Reset();
			_data = data;

			if (_data["rowSpan"] != null)
			{
				_rowSpan = Mathf.Max(0, data["rowSpan"].i);
			}
			if (_data["colSpan"] != null)
			{
				_colSpan = Mathf.Max(0, data["colSpan"].i);
			}
			_rowMax = _rowSpan - 1;
			_colMax = _colSpan - 1;

			// Init cells data.
			MTJSONObject jsonCells = _data["cells"];
			if (jsonCells == null)
			{
				_cells = new Dictionary<string, LECellModel>();
				for (int row = 0; row < _rowSpan; ++row)
				{
					for (int col = 0; col < _colSpan; ++col)
					{
						string key = row + "_" + col;

						LECellModel cell = new LECellModel();
						cell.Init(row, col, null);
						_cells.Add(key, cell);
					}
				}
			}
			else
			{
				_cells = new Dictionary<string, LECellModel>();
				// Expects the list to hold at least rowSpan*colSpan entries in row-major order;
				// null entries become a placeholder with "enable" false.
				List<MTJSONObject> jsonOrignalCells = _data["cells"].list;
				for (int row = 0; row < _rowSpan; ++row)
				{
					for (int col = 0; col < _colSpan; ++col)
					{
						MTJSONObject jsonCell = jsonOrignalCells[row * colSpan + col];
						if (jsonCell == null || jsonCell.isNull)
						{
							jsonCell = MTJSONObject.CreateDict();
							jsonCell.Add("enable", false);
						}

						string key = row + "_" + col;
						
						LECellModel cell = new LECellModel();
						cell.Init(row, col, jsonCell);
						_cells.Add(key, cell);
					}
				}
			}

			// Init empty rows anc cols
			_emptyRows = new HashSet<int>();
			// Both sets start empty because the loaded rectangle is fully occupied.
			_emptyCols = new HashSet<int>();
		}

		/// <summary>
		/// Adds each missing cell of the rectangle one at a time, so listeners may see several
		/// RangeChanged and CellAdded events; positions already taken are skipped and not returned.
		/// </summary>
		public LECellModel[] AddGrid(int rowStart, int colStart, int rowSpan, int colSpan)
		{
			List<LECellModel> cells = new List<LECellModel>();
			int rowEnd = rowStart + rowSpan;
			int colEnd = colStart + colSpan;
			for (int r = rowStart; r < rowEnd; r++)
			{
				for (int c = colStart; c < colEnd; ++c)
				{
					LECellModel cell = AddCell(r, c);
					if (cell != null)
						cells.Add(cell);
				}
			}

			return cells.ToArray();
		}

		/// <summary>
		/// Returns the cells outside the half-open rectangle rows [rowStart, rowStart+rowSpan) and
		/// columns [colStart, colStart+colSpan), in dictionary order.
		/// </summary>
		public LECellModel[] GetCellsNotInRange(int rowStart, int colStart, int rowSpan, int colSpan)
		{
			List<LECellModel> cells = new List<LECellModel>();

			int rowEnd = rowStart + rowSpan;
			int colEnd = colStart + colSpan;
			Dictionary<string, LECellModel>.Enumerator enumerator = _cells.GetEnumerator();
			while (enumerator.MoveNext())
			{
				LECellModel cell = enumerator.Current.Value;
				if (cell.row >= rowStart && cell.row < rowEnd && cell.col >= colStart && cell.col < colEnd)
				continue;
				cells.Add(cell);
			}
			
			return cells.ToArray();
		}

		public bool HasCell(int row, int col)
		{
			return (GetCell(row, col) != null);
		}

		/// <summary>
		/// Returns null for any position without a cell, including positions outside the range.
		/// </summary>
		public LECellModel GetCell(int row, int col)
		{
			string key = row + "_" + col;
			LECellModel cell = null;
			_cells.TryGetValue(key, out cell);
			return cell;
		}

		/// <summary>
		/// Returns null and creates nothing when the position is taken.
		/// </summary>
		public LECellModel AddCell(int row, int col)
		{
			string key = row + "_" + col;
			if (_cells.ContainsKey(key))
				return null;

			LECellModel cell = new LECellModel();
			cell.Init(row, col, null);
			return AddCell(cell);
		}

		/// <summary>
		/// Grows the box to include the cell and marks skipped rows or columns as empty. Example:
		/// box rows 2..3, adding row 6 marks 4 and 5 empty, sets rowMax 6 and rowSpan 5. When this
		/// is the only cell, the box collapses to it.
		/// </summary>
		public LECellModel AddCell(LECellModel cell)
		{
			int row = cell.row;
			int col = cell.col;

			string key = row + "_" + col;
			if (_cells.ContainsKey(key))
				return null;

			_cells.Add(key, cell);
			// The cell's own row and column stop being empty, which matters when it fills a gap
			// inside the box.
			if (_emptyRows.Contains(row))
				_emptyRows.Remove(row);
			if (_emptyCols.Contains(col))
				_emptyCols.Remove(col);

			// 扩展或重新定位grid的表示范围
			if (_cells.Count > 1)
			{
				if (row < _rowMin)
				{
					// Rows strictly between the new cell and the old minimum are empty, e.g. old
					// minimum 5 and new row 2 mark rows 3 and 4.
					for (int r = row + 1; r < _rowMin; ++r)
						_emptyRows.Add(r);
					rowMin = row;
				}
				else if (row > _rowMax)
				{
					for (int r = _rowMax + 1; r < row; ++r)
						_emptyRows.Add(r);
					rowMax = row;
				}
				if (col < _colMin)
				{
					for (int c = col + 1; c < _colMin; ++c)
						_emptyCols.Add(c);
					colMin = col;
				}
				else if (col > _colMax)
				{
					for (int c = _colMax + 1; c < col; ++c)
						_emptyCols.Add(c);
					colMax = col;
				}
			}
			else
			{
				rowMax = rowMin = row;
				colMax = colMin = col;
			}
			// Spans are recomputed on every call; the setters raise the flag only when a span
			// really changes.
			rowSpan = _rowMax - _rowMin + 1;
			colSpan = _colMax - _colMin + 1;

			// RangeChanged fires before CellAdded, so listeners see the new range before the new
			// cell.
			if (_isRangeChanged)
			{
				if (RangeChanged != null)
				{
					RangeChanged(new GridRange(_rowMin, _colMin, _rowSpan, _colSpan));
				}
				_isRangeChanged = false;
			}

			if (CellAdded != null)
			{
				CellAdded(cell);
			}

			return cell;
		}

		/// <summary>
		/// Removes the cell, then checks whether its row and column still hold any cell within the
		/// current bounds; if not they join the empty sets and the box shrinks by popping empty
		/// rows and columns off both ends. Example: rows 0..4 with row 3 empty, deleting the last
		/// cell of row 4 drops rowMax to 3, then 2.
		/// </summary>
		public LECellModel DeleteCell(int row, int col)
		{
			string key = row + "_" + col;

			LECellModel cell = null;
			_cells.TryGetValue(key, out cell);

			if (cell == null)
				return null;

			_cells.Remove(key);

			if (_cells.Count > 0)
			{
				int c;
				// c ends past _colMax only when no cell remains in that row.
				for (c = _colMin; c <= _colMax; ++c)
				{
					key = row + "_" + c;
					if (_cells.ContainsKey(key))
						break;
				}
				if (c > _colMax)
				{
					// 当前行中没有cell了
					_emptyRows.Add(row);
				}
				// Row bounds settle before the column scan below, so that scan checks only rows
				// still in the box.
				while (_emptyRows.Contains(_rowMin))
				{
					_emptyRows.Remove(_rowMin);
					rowMin++;
				}
				while (_emptyRows.Contains(_rowMax))
				{
					_emptyRows.Remove(_rowMax);
					rowMax--;
				}

				int r;
				for (r = _rowMin; r <= _rowMax; ++r)
				{
					key = r + "_" + col;
					if (_cells.ContainsKey(key))
						break;
				}
				if (r > _rowMax)
				{
					// 当前列中没有cell了
					_emptyCols.Add(col);
				}
				while (_emptyCols.Contains(_colMin))
				{
					_emptyCols.Remove(_colMin);
					colMin++;
				}
				while (_emptyCols.Contains(_colMax))
				{
					_emptyCols.Remove(_colMax);
					colMax--;
				}

				rowSpan = _rowMax - _rowMin + 1;
				colSpan = _colMax - _colMin + 1;
			}
			else
			{
				// The last cell is gone, so the bounds return to the empty defaults.
				colMin = rowMin = 0;
				colMax = rowMax = -1;
				colSpan = rowSpan = 0;
			}

			// As in AddCell, RangeChanged is raised at most once and before CellDeleted.
			if (_isRangeChanged)
			{
				if (RangeChanged != null)
				{
					RangeChanged(new GridRange(_rowMin, _colMin, _rowSpan, _colSpan));
				}
				_isRangeChanged = false;
			}

			if (CellDeleted != null)
			{
				CellDeleted(cell);
			}

			return cell;
		}

		/// <summary>
		/// Borders live at borders[row][col] with string keys; a missing level at any depth means
		/// no border.
		/// </summary>
		public bool HasCellBorder(int row, int col)
		{
			MTJSONObject borders = _data["borders"];
			if (borders != null)
			{
				MTJSONObject rowBorders = borders[row.ToString()];
				if (rowBorders != null)
				{
					return (rowBorders[col.ToString()] != null);
				}
			}
			return false;
		}

		public MTJSONObject GetCellBorder(int row, int col)
		{
			if (HasCellBorder(row, col))
			{
				return _data["borders"][row.ToString()][col.ToString()];
			}
			return null;
		}

		/// <summary>
		/// Creates missing parent dictionaries as needed and stores hp only for a non-steady
		/// border, then passes the new data object to the grid view. Returns null and changes
		/// nothing when a border already exists.
		/// </summary>
		public MTJSONObject AddCellBorder(int row, int col, bool isSteady = true, int hp = 0)
		{
			if (HasCellBorder(row, col))
				return null;

			MTJSONObject borders = _data["borders"];
			if (borders == null)
			{
				borders = MTJSONObject.CreateDict();
				_data.Add("borders", borders);
			}
			MTJSONObject rowBorders = borders[row.ToString()];
			if (rowBorders == null)
			{
				rowBorders = MTJSONObject.CreateDict();
				borders.Add(row.ToString(), rowBorders);
			}
			MTJSONObject data = MTJSONObject.CreateDict();
			data.Add("isSteady", isSteady);
			if (!isSteady)
			{
				data.Add("hp", hp);
			}
			rowBorders.Add(col.ToString(), data);

			LevelEditorController.current.grid.AddCellBorder(row, col, data);

			return data;
		}

		/// <summary>
		/// Rebuilds a border from a data object, defaulting isSteady to true and hp to 0; the
		/// returned object is a new one, not the one passed in.
		/// </summary>
		public MTJSONObject AddCellBorder(int row, int col, MTJSONObject data)
		{
			bool isSteady = data.GetBool("isSteady", true);
			int hp = data.GetInt("hp", 0);
			return AddCellBorder(row, col, isSteady, hp);
		}

		/// <summary>
		/// Removes only the column entry; an emptied row dictionary stays until ValidateBordersData
		/// drops it during Save.
		/// </summary>
		public MTJSONObject DeleteCellBorder(int row, int col)
		{
			if (HasCellBorder(row, col))
			{
				MTJSONObject data = _data["borders"][row.ToString()][col.ToString()];
				_data["borders"][row.ToString()].Remove(col.ToString());
				LevelEditorController.current.grid.DeleteCellBorder(row, col);
				return data;
			}
			return null;
		}

		public void OnLevelPatternChanged(LELevelPattern newPattern)
		{

		}

		/// <summary>
		/// Empty row keys are collected first because the dictionary cannot change while it is
		/// enumerated; the whole "borders" key goes when no rows remain.
		/// </summary>
		private void ValidateBordersData()
		{
			MTJSONObject bordersData = _data["borders"];
			if (bordersData != null)
			{
				List<string> temp = new List<string>();
				Dictionary<string, MTJSONObject>.Enumerator enumerator = bordersData.dict.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (enumerator.Current.Value.count == 0)
					{
						temp.Add(enumerator.Current.Key);
					}
				}
				for (int i = 0, count = temp.Count; i < count; ++i)
				{
					bordersData.Remove(temp[i]);
				}

				if (bordersData.count == 0)
				{
					_data.Remove("borders");
				}
			}
		}
	}
}
