namespace LevelEditor
{
    using System;
    using UnityEngine;

    using QuabeRex.Utils;

    public class LECellBorder : MonoBehaviour
    {
        public void Deserialize(MTJSONObject data, bool isRowBorder)
        {
            throw new NotImplementedException();
        }
    }
}
