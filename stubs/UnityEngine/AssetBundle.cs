// Stand-in for Unity's AssetBundle (UnityEngine): a bundle file here is plain UTF-8 text, one asset path a line
// (the assets it holds); an asset it holds loads as the blank placeholder of its path, as art with no data does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private HashSet<string> _assets;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
                return null;
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileName(path);
            bundle._assets = new HashSet<string>(File.ReadAllLines(path), StringComparer.Ordinal);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (_assets == null || !_assets.Contains(name))
                return null;
            return (T)Placeholder.Load(name, typeof(T));
        }

        // Its assets can't be loaded any more.
        public void Unload(bool unloadAllLoadedObjects)
        {
            _assets = null;
        }
    }
}
