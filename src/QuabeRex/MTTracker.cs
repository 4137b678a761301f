using System;
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

namespace QuabeRex
{
	/// <summary>
	/// The game's event tracker client: events go to baseUrl signed with signKey, under a
	/// per-install track id. A send that fails (no network, no baseUrl) is dropped quietly.
	/// </summary>
	public class MTTracker : MonoBehaviour
	{
		private const string TRACK_ID_KEY = "MTTracker.TrackId";
		private const string TRACK_ID_TYPE_KEY = "MTTracker.TrackIdType";

		public string appId;
		public string signKey;
		public string baseUrl;

		protected int _confVersion;

		private DeviceID _trackId;

		/// <summary>
		/// The device's id as it was on the first run, kept in PlayerPrefs; a made-up id when the
		/// device gives none.
		/// </summary>
		public DeviceID TrackId
		{
			get
			{
				if (_trackId == null)
				{
					string id = PlayerPrefs.GetString(TRACK_ID_KEY, string.Empty);
					int type = PlayerPrefs.GetInt(TRACK_ID_TYPE_KEY, (int)DeviceIDType.IDFV);
					if (string.IsNullOrEmpty(id))
					{
						DeviceID deviceId = NativeUtil.GetDeviceIdentifier();
						if (deviceId != null && !string.IsNullOrEmpty(deviceId.id))
						{
							id = deviceId.id;
							type = (int)deviceId.type;
						}
						else
						{
							id = Guid.NewGuid().ToString("N");
						}
						PlayerPrefs.SetString(TRACK_ID_KEY, id);
						PlayerPrefs.SetInt(TRACK_ID_TYPE_KEY, type);
						PlayerPrefs.Save();
					}
					_trackId = new DeviceID();
					_trackId.type = (DeviceIDType)type;
					_trackId.id = id;
				}
				return _trackId;
			}
		}

		public virtual void TrackInstall()
		{
			Track("install", 0);
		}

		public void TrackDeviceInfo()
		{
			Track("deviceInfo", 0, SystemInfo.deviceModel, SystemInfo.operatingSystem,
				SystemInfo.systemMemorySize.ToString(), Application.systemLanguage.ToString(), Application.version);
		}

		public void Track(string action, int level, params string[] values)
		{
			Send(BuildTrackMessage(new List<TrackItem> { BuildTrackItem(action, level, false, values) }));
		}

		protected TrackItem BuildTrackItem(string action, int level, bool realTime, params string[] values)
		{
			TrackItem item = new TrackItem();
			item.action = action;
			item.level = level;
			item.realTime = realTime;
			item.time = TimeUtil.GetUTCTimestamp();
			item.values = values ?? new string[0];
			return item;
		}

		protected Dictionary<string, object> BuildTrackMessage(List<TrackItem> items)
		{
			List<object> list = new List<object>();
			foreach (TrackItem item in items)
				list.Add(item.ToDictionary());
			Dictionary<string, object> message = new Dictionary<string, object>();
			message["appId"] = appId;
			message["trackId"] = TrackId.id;
			message["idType"] = TrackId.type.ToString();
			message["confVersion"] = _confVersion;
			message["appVersion"] = Application.version;
			message["platform"] = Application.platform.ToString();
			message["items"] = list;
			return message;
		}

		private void Send(Dictionary<string, object> message)
		{
			if (string.IsNullOrEmpty(baseUrl) || !isActiveAndEnabled)
				return;
			StartCoroutine(Post(MTJSON.Serialize(message)));
		}

		private IEnumerator Post(string json)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";
			headers["sign"] = MTSecurity.Md5Sum(json + signKey);
			using (WWW www = new WWW(baseUrl, FileUtil.utf8NoBOM.GetBytes(json), headers))
			{
				yield return www;
			}
		}
	}
}
