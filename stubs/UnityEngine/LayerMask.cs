// Stand-in for Unity's LayerMask (UnityEngine): layer names map to indices as they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        private int m_Mask;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int i = s_names.IndexOf(layerName);
            // An unknown name is given the next free index here (until 32 names), whereas Unity
            // returns -1 for a layer not defined.
            if (i < 0)
            {
                if (s_names.Count >= 32)
                    return -1;
                s_names.Add(layerName);
                i = s_names.Count - 1;
            }
            return i;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
