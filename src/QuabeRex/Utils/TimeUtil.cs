using System;

namespace QuabeRex.Utils
{
	public static class TimeUtil
	{
		public const int SECONDS_PER_HOUR = 3600;
		public static readonly DateTime UTC_BASE = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private const long MILLISECONDS_THRESHOLD = 100000000000L;
		private static long _lastFixTimestamp;

		/// <summary>
		/// Seconds since 1970 UTC. With fix, the value never goes below the last fixed value
		/// returned, so elapsed times stay positive when the device clock is set back.
		/// </summary>
		public static long GetUTCTimestamp(bool fix = false)
		{
			long now = (long)(DateTime.UtcNow - UTC_BASE).TotalSeconds;
			if (!fix)
			{
				return now;
			}
			if (now > _lastFixTimestamp)
			{
				_lastFixTimestamp = now;
			}
			return _lastFixTimestamp;
		}

		/// <summary>
		/// A stored timestamp in seconds: milliseconds are turned into seconds, and with clampToNow
		/// a time in the future becomes now.
		/// </summary>
		public static long GetFixUTCTimestamp(long timestamp, bool clampToNow = false)
		{
			if (timestamp > MILLISECONDS_THRESHOLD)
			{
				timestamp /= 1000;
			}
			if (clampToNow)
			{
				timestamp = Math.Min(timestamp, GetUTCTimestamp(true));
			}
			return timestamp;
		}

		public static DateTime FromUTCTimestamp(this long timestamp)
		{
			return UTC_BASE.AddSeconds(timestamp);
		}

		public static DateTime FromUTCTimestamp(this double timestamp)
		{
			return UTC_BASE.AddSeconds(timestamp);
		}

		public static DateTime GetDayStart(this DateTime time)
		{
			return time.Date;
		}

		/// <summary>
		/// True during the last second of the day.
		/// </summary>
		public static bool IsDayEnd(DateTime time)
		{
			return time.AddSeconds(1).Date != time.Date;
		}

		public static long GetLocalTimeZoneSeconds()
		{
			return (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
		}
	}
}
