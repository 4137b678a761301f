// Stand-in for Unity's PlayerPrefs (UnityEngine): key/value preferences kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_values;

        /// <summary>
        /// Every platform uses this one text file here; Unity keeps PlayerPrefs in a
        /// platform-specific store, such as the registry on Windows.
        /// </summary>
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                    Load();
                return s_values;
            }
        }

        internal static void Reload()
        {
            s_values = null;
        }

        private static void Load()
        {
            s_values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
                string raw = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
                switch (parts[0])
                {
                    case "i": s_values[key] = int.Parse(raw, CultureInfo.InvariantCulture); break;
                    case "f": s_values[key] = float.Parse(raw, CultureInfo.InvariantCulture); break;
                    default: s_values[key] = raw; break;
                }
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string raw = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t')
                    .Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(p.Key))).Append('\t')
                    .Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(raw))).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
    }
}
