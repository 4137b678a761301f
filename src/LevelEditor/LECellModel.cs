/*
 * Holds one grid cell's row, column and JSON data. Init clears the cell through Reset, then
 * assigns data through the property setter, so a null argument becomes an empty dictionary rather
 * than staying null.
 */
using QuabeRex.Utils;

namespace LevelEditor
{
    /// <summary>
    /// 格子数据类
    /// </summary>
    public class LECellModel
    {
        private int _row;
        private int _col;
        private MTJSONObject _data;

		public int row{
			get
			{
				return _row;
			}
		}
		public int col{
			get
			{
				return _col;
			}
		}

		public MTJSONObject data
		{
			get
			{
				return _data;
			}
            set
            {
                // Assigning null never stores null; it replaces the data with a new empty
                // dictionary.
                if (value != null)
                {
                    if (value != _data)
                    {
                        _data = value;
                    }
                }
                else
                {
                    _data = MTJSONObject.CreateDict();
                }
            }
		}

		#region public functions
		public void Reset()
		{
			_row = 0;
			_col = 0;
			// Reset clears the field directly and bypasses the setter, so data reads null until
			// the next Init or assignment.
			_data = null;
		}

        public void Init(int row, int col, MTJSONObject data = null)
        {
            Reset();
            _row = row;
            _col = col;
            this.data = data;
        }
		#endregion
    }
}
