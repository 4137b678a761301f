/*
 * Stores level editor files under the app's persistent data folder: per-level JSON data as
 * "<id>.conf" and metadata as "<id>.meta" in a Levels folder, JPEG snapshots as "<id>.jpg" in a
 * Snapshots folder, and preferences in one file at the base. The path properties build each folder
 * path on first use and create the folder if missing. Parsed metadata is cached per level id, and
 * writes, copies and deletes drop cache entries so later reads reload from disk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using QuabeRex.Utils;
using QuabeRex;

namespace LevelEditor
{
	public class LELevelDB
	{
		/// <summary>
		/// Parsed metadata by level id, filled by ReadLevelMetaData and cleared when the file may
		/// have changed.
		/// </summary>
		private Dictionary<int, MTJSONObject> _metaDataCache;

		/// <summary>
		/// Computed lazily; the directory check and creation run only on first access.
		/// </summary>
		private string basePath
		{
			get
			{
				if (_basePath == null)
				{
					_basePath = Path.Combine(Application.persistentDataPath, "LevelEditor");

					if (!Directory.Exists(_basePath))
					{
						Directory.CreateDirectory(_basePath);
					}
				}
				return _basePath;
			}
		}

		private string levelsPath
		{
			get
			{
				if (_levelsPath == null)
				{
					_levelsPath = Path.Combine(basePath, "Versions/Current/Levels");

					if (!Directory.Exists(_levelsPath))
					{
						Directory.CreateDirectory(_levelsPath);
					}
				}
				return _levelsPath;
			}
		}

		private string snapshotsPath
		{
			get
			{
				if (_snapshotsPath == null)
				{
					_snapshotsPath = Path.Combine(basePath, "Versions/Current/Snapshots");

					if (!Directory.Exists(_snapshotsPath))
					{
						Directory.CreateDirectory(_snapshotsPath);
					}
				}
				return _snapshotsPath;
			}
		}
		private string _basePath;
		private string _levelsPath;
		private string _snapshotsPath;

		public LELevelDB()
		{
			_metaDataCache = new Dictionary<int, MTJSONObject>();
		}

		public MTJSONObject ReadPrefs()
		{
			string path = Path.Combine(basePath, "preferences.dat");
			string text = FileUtil.ReadAllText(path);
			return MTJSON.Deserialize(text);
		}

		public void WritePrefs(MTJSONObject data)
		{
			string path = Path.Combine(basePath, "preferences.dat");
			string serializedData = MTJSON.Serialize(data);
			FileUtil.WriteAllText(path, serializedData);
		}

		/// <summary>
		/// Parses the names of .conf files as ids, skipping names that are not integers, and sorts
		/// them ascending.
		/// </summary>
		public int[] GetAllLevelIds()
		{
			string[] files = Directory.GetFiles(levelsPath, "*.conf");
			List<int> levels = new List<int>(files.Length);
			for (int i = 0, count = files.Length; i < count; ++i)
			{
				int level;
				if (int.TryParse(Path.GetFileNameWithoutExtension(files[i]), out level))
				{
					levels.Add(level);
				}
			}
			levels.Sort();
			return levels.ToArray();
		}

		/// <summary>
		/// Returns 0 when there are no levels, so 0 also stands for none.
		/// </summary>
		public int GetFirstLevelId()
		{
			int[] levels = GetAllLevelIds();
			if (levels.Length > 0)
				return levels[0];
			return 0;
		}

		/// <summary>
		/// Counts every .conf file, including ones GetAllLevelIds skips for a non-numeric name.
		/// </summary>
		public bool IsEmpty()
		{
			string[] files = Directory.GetFiles(levelsPath, "*.conf");
			return (files.Length == 0);
		}

		public bool HasLevelData(int level)
		{
			string dataPath = Path.Combine(levelsPath, level + ".conf");
			return File.Exists(dataPath);
		}

		public bool HasLevelSnapshot(int level)
		{
			string snapshotPath = Path.Combine(snapshotsPath, level + ".jpg");
			return File.Exists(snapshotPath);
		}

		/// <summary>
		/// A cached entry counts even if the file is no longer on disk.
		/// </summary>
		public bool HasLevelMetaData(int level)
		{
			if (_metaDataCache.ContainsKey(level))
				return true;

			string metaDataPath = Path.Combine(levelsPath, level + ".meta");
			return File.Exists(metaDataPath);
		}

		public string ReadLevelDataString(int level)
		{
			string path = Path.Combine(levelsPath, level + ".conf");
			return FileUtil.ReadAllText(path);
		}
		
		public MTJSONObject ReadLevelData(int level)
		{
			return MTJSON.Deserialize(ReadLevelDataString(level));
		}

		/// <summary>
		/// Falls back to a small white texture when ReadAllBytes returns null, so a sprite is
		/// always returned; LoadImage resizes the 1x1 texture to the image.
		/// </summary>
		public Sprite ReadLevelSnapshot(int level)
		{
			string path = Path.Combine(snapshotsPath, level + ".jpg");
			byte[] data = FileUtil.ReadAllBytes(path);
			Texture2D tex2D = null;
			if (data != null)
			{
				tex2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				tex2D.anisoLevel = 0;
				tex2D.LoadImage(data);
			}
			else
			{
				tex2D = QuabeRex.Utils.AssetManager.GetSmallTexture(Color.white);
			}
			Sprite sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
			return sprite;
		}

		/// <summary>
		/// Returns the cached object itself, so changes to it are seen by later calls; a null parse
		/// result is not cached.
		/// </summary>
		public MTJSONObject ReadLevelMetaData(int level, bool cache = true)
		{
			MTJSONObject metaData = null;
			if (_metaDataCache.TryGetValue(level, out metaData))
			{
				return metaData;
			}

			string path = Path.Combine(levelsPath, level + ".meta");
			string data = FileUtil.ReadAllText(path);
			metaData = MTJSON.Deserialize(data);
			if (metaData != null)
			{
				_metaDataCache.Add(level, metaData);
			}
			return metaData;
		}

		public byte[] ReadLevelDataBytes(int level)
		{
			string path = Path.Combine(levelsPath, level + ".conf");
			return FileUtil.ReadAllBytes(path);
		}
		
		public byte[] ReadLevelSnapshotBytes(int level)
		{
			string path = Path.Combine(snapshotsPath, level + ".jpg");
			return FileUtil.ReadAllBytes(path);
		}

		public bool WriteLevelData(int level, MTJSONObject data)
		{
			string path = Path.Combine(levelsPath, level + ".conf");
			string serializedData = MTJSON.Serialize(data);
			return FileUtil.WriteAllText(path, serializedData);
		}

		/// <summary>
		/// After a successful write, a cached entry is evicted only if it is a different object;
		/// when the cached object itself was written, the cache already matches.
		/// </summary>
		public bool WriteLevelMetaData(int level, MTJSONObject data)
		{
			string path = Path.Combine(levelsPath, level + ".meta");
			string serializedData = MTJSON.Serialize(data);
			bool suc = FileUtil.WriteAllText(path, serializedData);
			if (suc)
			{
				MTJSONObject oldData = null;
				if (_metaDataCache.TryGetValue(level, out oldData) && oldData != data)
				{
					_metaDataCache.Remove(level);
				}
			}
			return suc;
		}

		public bool WriteLevelDataBytes(int level, byte[] dataContents)
		{
			string path = Path.Combine(levelsPath, level + ".conf");
			return FileUtil.WriteAllBytes(path, dataContents);
		}

		public bool WriteLevelSnapshot(int level, byte[] dataContents)
		{
			string path = Path.Combine(snapshotsPath, level + ".jpg");
			return FileUtil.WriteAllBytes(path, dataContents);
		}

		/// <summary>
		/// Returns null when the level text is empty or missing; otherwise hashes the file text.
		/// </summary>
		public string GetLevelDataMD5(int level)
		{
			string text = ReadLevelDataString(level);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return MTSecurity.Md5Sum(text);
		}

		/// <summary>
		/// Copying a level onto itself returns false. Each existing source file overwrites its
		/// destination, and the result is true if any file was copied; the destination's cached
		/// metadata is cleared only when metadata is included.
		/// </summary>
		public bool CopyLevel(int fromLevel, int toLevel, bool includeMetaData = false)
		{
			if (fromLevel == toLevel)
				return false;

			bool suc = false;

			string srcDataPath = Path.Combine(levelsPath, fromLevel + ".conf");
			if (File.Exists(srcDataPath))
			{
				string destDataPath = Path.Combine(levelsPath, toLevel + ".conf");
				File.Copy(srcDataPath, destDataPath, true);
				suc = true;
			}

			string srcSnapshotPath = Path.Combine(snapshotsPath, fromLevel + ".jpg");
			if (File.Exists(srcSnapshotPath))
			{
				string destSnapshotPath = Path.Combine(snapshotsPath, toLevel + ".jpg");
				File.Copy(srcSnapshotPath, destSnapshotPath, true);
				suc = true;
			}

			if (includeMetaData)
			{
				string srcMetaDataPath = Path.Combine(levelsPath, fromLevel + ".meta");
				if (File.Exists(srcMetaDataPath))
				{
					string destMetaDataPath = Path.Combine(levelsPath, toLevel + ".meta");
					File.Copy(srcMetaDataPath, destMetaDataPath, true);
					suc = true;
				}
				if (_metaDataCache.ContainsKey(toLevel))
				{
					_metaDataCache.Remove(toLevel);
				}
			}

			return suc;
		}

		/// <summary>
		/// Deletes whichever of the three files exist and reports whether any did; the cache entry
		/// is removed either way.
		/// </summary>
		public bool DeleteLevel(int level)
		{
			bool suc = false;
			string dataPath = Path.Combine(levelsPath, level + ".conf");
			if (File.Exists(dataPath))
			{
				File.Delete(dataPath);
				suc = true;
			}
			string snapshotPath = Path.Combine(snapshotsPath, level + ".jpg");
			if (File.Exists(snapshotPath))
			{
				File.Delete(snapshotPath);
				suc = true;
			}
			string metaDataPath = Path.Combine(levelsPath, level + ".meta");
			if (File.Exists(metaDataPath))
			{
				File.Delete(metaDataPath);
				suc = true;
			}
			if (_metaDataCache.ContainsKey(level))
			{
				_metaDataCache.Remove(level);
			}
			return suc;
		}
}
}
