using System;
using System.Collections.Generic;

namespace QuabeRex.Utils
{
	public static class DataUtil
	{
		public static T ParseEnum<T>(string value) where T : struct
		{
			return (T)Enum.Parse(typeof(T), value, true);
		}

		/// <summary>
		/// Fisher-Yates shuffle of count elements from start (count is cut to the array's end).
		/// </summary>
		public static void ShuffleArray<T>(this T[] array, int start = 0, int count = int.MaxValue)
		{
			int end = (int)Math.Min((long)start + count, array.Length);
			for (int i = end - 1; i > start; i--)
			{
				int j = UnityEngine.Random.Range(start, i + 1);
				T tmp = array[i];
				array[i] = array[j];
				array[j] = tmp;
			}
		}

		public static void ShuffleList<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}

		public static void RandomShuffle<T>(this List<T> list)
		{
			ShuffleList(list);
		}
	}
}
