using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRex
{
	/// <summary>
	/// The game's event tracker client: events go to baseUrl signed with signKey, under a
	/// per-install track id.
	/// </summary>
	public class MTTracker : MonoBehaviour
	{
		private const string TRACK_ID_KEY = "MTTracker.TrackId";

		public string appId;
		public string signKey;
		public string baseUrl;

		protected int _confVersion;

		private DeviceID _trackId;

		/// <summary>
		/// An id made once per install and kept in PlayerPrefs.
		/// </summary>
		public DeviceID TrackId
		{
			get
			{
				if (_trackId == null)
				{
					string id = PlayerPrefs.GetString(TRACK_ID_KEY, string.Empty);
					if (string.IsNullOrEmpty(id))
					{
						id = Guid.NewGuid().ToString("N");
						PlayerPrefs.SetString(TRACK_ID_KEY, id);
						PlayerPrefs.Save();
					}
					_trackId = new DeviceID();
					_trackId.type = DeviceIDType.IDFV;
					_trackId.id = id;
				}
				return _trackId;
			}
		}

		public virtual void TrackInstall()
		{
			throw new NotImplementedException();
		}

		public void TrackDeviceInfo()
		{
			throw new NotImplementedException();
		}

		public void Track(string action, int level, params string[] values)
		{
			throw new NotImplementedException();
		}

		protected TrackItem BuildTrackItem(string action, int level, bool realTime, params string[] values)
		{
			throw new NotImplementedException();
		}

		protected Dictionary<string, object> BuildTrackMessage(List<TrackItem> items)
		{
			throw new NotImplementedException();
		}
	}
}
