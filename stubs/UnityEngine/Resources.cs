// Stand-in for Unity's Resources (UnityEngine): text assets come from files under Assets/Resources; a prefab or
// art with no data gives a blank placeholder (see Placeholder).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootPath
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
                return null;
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null)
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                if (systemTypeInstance == typeof(TextAsset))
                    return null;
            }
            // For any type other than TextAsset, a path with no file falls through to a
            // placeholder here; Unity's Resources.Load gives null when no asset is found.
            return Placeholder.Load(path, systemTypeInstance);
        }

        private static string FindFile(string path)
        {
            string dir = Path.Combine(RootPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(path);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                    return f;
            return null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(Load(path));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
