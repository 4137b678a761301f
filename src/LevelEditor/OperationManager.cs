using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

namespace LevelEditor
{
    /// <summary>
    /// The editor's current operation: which cell properties are shown and what a brush stroke does.
    /// With no brush property a stroke adds cells (or deletes them when erasing); with one it paints a copy of the
    /// brush onto each cell (or removes that property when erasing), and a stroke over a painted cell turns it.
    /// </summary>
    public class OperationManager : MonoBehaviour
    {
        public static OperationManager Current { get; private set; }

        private readonly HashSet<Type> _hiddenPropertyTypes = new HashSet<Type>();
        private LECellProperty _brush;

        public bool isErasing { get; set; }

        void Awake()
        {
            Current = this;
        }

        void OnDestroy()
        {
            if (Current == this)
            {
                Current = null;
            }
        }

        // The palette's pick: a hidden template of the property that strokes paint, set up through its info views.
        public T SelectBrush<T>() where T : LECellProperty
        {
            return (T)SelectBrush(typeof(T));
        }

        public LECellProperty SelectBrush(Type propertyType)
        {
            SelectCellBrush();
            LECellProperty template = LECellViewManager.Current.CreateCellProperty(propertyType);
            template.isUI = true;
            template.gameObject.SetActive(false);
            template.transform.SetParent(transform, false);
            _brush = template;
            return template;
        }

        // A palette button's pick: strokes paint an element of that type (by its ElementType name).
        public void SelectElementBrush(string elementType)
        {
            SelectBrush<LEElement>().SetData((ElementType)Enum.Parse(typeof(ElementType), elementType));
            _brush.GetPropertyInfoView(true);
        }

        // A palette button's pick: strokes paint that cell property (the name of a type that LECellViewManager lists).
        public void SelectPropertyBrush(string propertyType)
        {
            SelectBrush(Array.Find(LECellViewManager.Current.GetAllPropertyTypes(), t => t.Name == propertyType)).GetPropertyInfoView(true);
        }

        // Strokes add or delete cells; the property panel drops the last brush's info views.
        public void SelectCellBrush()
        {
            if (_brush != null)
            {
                Destroy(_brush.gameObject);
                _brush = null;
            }
            PropertyViewManager.Current.transform.RemoveAllChildren();
        }

        public bool IsPropertyVisible(Type propertyType)
        {
            return !_hiddenPropertyTypes.Contains(propertyType);
        }

        public void OnBrushStart(int row, int col)
        {
        }

        public void OnBrushing(float rowNum, float colNum, int row, int col, Direction dir, bool isOut)
        {
            LEGrid grid = LevelEditorController.current.grid;
            LEGridModel model = grid.model;
            if (_brush == null)
            {
                if (isErasing)
                {
                    model.DeleteCell(row, col);
                }
                else if (!model.HasCell(row, col) && FitsGrid(model, row, col))
                {
                    model.AddCell(row, col);
                }
                return;
            }

            LECellView cellView = grid.GetCell(row, col);
            if (cellView == null)
            {
                return;
            }
            Type type = _brush.GetType();
            if (isErasing)
            {
                cellView.RemoveProperty(type);
                return;
            }
            LECellProperty property = cellView.GetProperty(type);
            if (property != null && property.Equals(_brush))
            {
                property.UpdateDirection(dir, isOut, false);
                return;
            }
            property = LECellViewManager.Current.CreateCellProperty(type);
            property.CopyFrom(_brush);
            property.UpdateDirection(dir, isOut, true);
            cellView.AddProperty(property);
        }

        // Cell directions follow the arrows and teleporters painted by the stroke.
        public void OnBrushEnd(int row, int col)
        {
            LEGrid grid = LevelEditorController.current.grid;
            grid.StartCoroutine(grid.UpdateAllCellDirections());
        }

        private static bool FitsGrid(LEGridModel model, int row, int col)
        {
            if (model.rowSpan == 0 || model.colSpan == 0)
            {
                return true;
            }
            int rowSpan = Mathf.Max(model.rowMax, row) - Mathf.Min(model.rowMin, row) + 1;
            int colSpan = Mathf.Max(model.colMax, col) - Mathf.Min(model.colMin, col) + 1;
            return rowSpan <= LEGridModel.MAX_ROWS && colSpan <= LEGridModel.MAX_COLS;
        }
    }
}
