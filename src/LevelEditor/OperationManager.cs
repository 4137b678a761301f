using System;
using UnityEngine;
using QuabeRex.Utils;

namespace LevelEditor
{
    /// <summary>
    /// The editor's current operation: which cell properties are shown and what a brush stroke does.
    /// </summary>
    public class OperationManager : MonoBehaviour
    {
        public static OperationManager Current { get; private set; }

        void Awake()
        {
            Current = this;
        }

        public bool IsPropertyVisible(Type propertyType)
        {
            throw new NotImplementedException();
        }

        public void OnBrushStart(int row, int col)
        {
            throw new NotImplementedException();
        }

        public void OnBrushing(float rowNum, float colNum, int row, int col, Direction dir, bool isOut)
        {
            throw new NotImplementedException();
        }

        public void OnBrushEnd(int row, int col)
        {
            throw new NotImplementedException();
        }
    }
}
