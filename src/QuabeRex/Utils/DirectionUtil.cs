using UnityEngine;

namespace QuabeRex.Utils
{
	/// <summary>
	/// Directions as grid steps: x is the column step and y the row step, rows growing upward.
	/// </summary>
	public static class DirectionUtil
	{
		public static readonly Vector2 v2LeftUp = new Vector2(-1, 1);
		public static readonly Vector2 v2RightUp = new Vector2(1, 1);
		public static readonly Vector2 v2LeftDown = new Vector2(-1, -1);
		public static readonly Vector2 v2RightDown = new Vector2(1, -1);

		public static Vector2 dirToV2(this Direction dir)
		{
			switch (dir)
			{
				case Direction.Up:
					return new Vector2(0, 1);
				case Direction.Down:
					return new Vector2(0, -1);
				case Direction.Left:
					return new Vector2(-1, 0);
				case Direction.Right:
					return new Vector2(1, 0);
				default:
					return new Vector2(0, 0);
			}
		}

		/// <summary>
		/// The direction of the larger component; a zero vector is None.
		/// </summary>
		public static Direction v2ToDir(this Vector2 v)
		{
			if (v.x == 0 && v.y == 0)
			{
				return Direction.None;
			}
			if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
			{
				return v.x > 0 ? Direction.Right : Direction.Left;
			}
			return v.y > 0 ? Direction.Up : Direction.Down;
		}

		public static Direction intToDir(int value)
		{
			return (Direction)value;
		}

		public static Vector2 intToV2(int value)
		{
			return dirToV2(intToDir(value));
		}

		public static int v2ToInt(Vector2 v)
		{
			return (int)v2ToDir(v);
		}
	}
}
