using System;
using System.Globalization;

namespace QuabeRex.Utils
{
	public static class StringUtil
	{
		private static readonly string[] NUM_UNITS = { "", "K", "M", "B" };

		public static MTJSONObject DeserializeFromStringToMTJson(string str)
		{
			return MTJSON.Deserialize(str);
		}

		/// <summary>
		/// The number as is when it has at most maxDigits digits; otherwise divided by 1000 (K),
		/// a million (M) or a billion (B) until it fits, e.g. FormatNum(1234567, 6) is "1234K".
		/// </summary>
		public static string FormatNum(long num, int maxDigits)
		{
			long value = num;
			int unit = 0;
			while (unit < NUM_UNITS.Length - 1 && Math.Abs(value).ToString(CultureInfo.InvariantCulture).Length > maxDigits)
			{
				value /= 1000;
				unit++;
			}
			return value.ToString(CultureInfo.InvariantCulture) + NUM_UNITS[unit];
		}

		public static string FormatXNum(int num)
		{
			return "x" + num;
		}

		/// <summary>
		/// mm:ss, or h:mm:ss from one hour up.
		/// </summary>
		public static string FormatTime(int seconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			int hours = seconds / TimeUtil.SECONDS_PER_HOUR;
			int minutes = seconds % TimeUtil.SECONDS_PER_HOUR / 60;
			int secs = seconds % 60;
			if (hours > 0)
			{
				return string.Format("{0}:{1:D2}:{2:D2}", hours, minutes, secs);
			}
			return string.Format("{0:D2}:{1:D2}", minutes, secs);
		}

		public static int TryParseString(string str, int defaultValue)
		{
			int ret;
			return int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret) ? ret : defaultValue;
		}

		public static string GetRandomValue(this string[] values)
		{
			if (values == null || values.Length == 0)
			{
				return null;
			}
			return values[UnityEngine.Random.Range(0, values.Length)];
		}

		/// <summary>
		/// A 0..1 progress as a whole percentage, e.g. 0.456f is "45%".
		/// </summary>
		public static string ProgressString(this float progress)
		{
			return (int)(progress * 100f) + "%";
		}
	}
}
