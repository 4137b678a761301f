using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace QuabeRex
{
	/// <summary>
	/// The cheat authorization. This build holds no key to check a grant with, so nothing
	/// authorizes: _authorized (what a checked grant would set) stays false and listeners are
	/// never told of a change.
	/// </summary>
	public class ValsaZo : MonoBehaviour
	{
		private const string LOCAL_DATA_FILE = "/vz.dat";

		public static ValsaZo Instance { get; private set; }

		public string baseUrl;
		public string appId;

		private readonly List<ValsaZoListener> _listeners = new List<ValsaZoListener>();

		public string UserId { get; set; }

		private bool _authorized;

		public bool Authorized
		{
			get { return _authorized; }
		}

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void AddListener(ValsaZoListener listener)
		{
			if (listener != null && !_listeners.Contains(listener))
			{
				_listeners.Add(listener);
			}
		}

		/// <summary>
		/// A locally stored grant cannot be verified without the key, so it is not taken.
		/// </summary>
		public void TryLocalGetAuth()
		{
			MTDebug.Log("ValsaZo: no local authorization for user " + UserId);
		}

		public void DeleteLocalDataFile()
		{
			string path = Application.persistentDataPath + LOCAL_DATA_FILE;
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}
