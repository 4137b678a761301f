/*
 * Gives a level-editor cell a dye rug of one ElementColor, picked from a dropdown. The colour is
 * stored as an integer under "dyeRug" in the cell JSON, and UpdateView shows the sprite named
 * after it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Utils;

namespace LevelEditor
{
    public class LEDyeRug : LECellProperty
    {
        [SerializeField]
        ElementColor _color;

        public LEDyeRug()
        {

        }

        public override string PropertyName()
        {
            return "DyeRug";
        }

        public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            List<RectTransform> infoViews = base.GetPropertyInfoView(true);

            {
                PropertyDropdownView dropDownView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent onValueChange = new Dropdown.DropdownEvent();
                onValueChange.AddListener(delegate (int index)
                {
                    // The dropdown index is cast straight to ElementColor, so the option list
                    // order has to follow the enum's numeric values.
                    _color = (ElementColor)index;
                });
                dropDownView.SetView("Color", _elementColorSgtring, (int)_color, onValueChange);
                infoViews.Add(dropDownView.GetComponent<RectTransform>());
            }

            return infoViews;
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LEDyeRug)
            {
                LEDyeRug otherProperty = other as LEDyeRug;
                // Only the colour is compared.
                return otherProperty._color == _color;
            }

            return false;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            var property = other as LEDyeRug;
            if (property == null) { return false; }

            _color = property._color;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            return cellData["dyeRug"] != null;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            //dyeRug
            MTJSONObject eJson = cellData["dyeRug"];
            if (eJson != null)
            {
                // The stored integer is cast straight to ElementColor.
                _color = (ElementColor)eJson.i;
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            // The colour is written as a bare integer, the same form Deserialize reads.
            cellData.Set("dyeRug", (int)_color);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("dyeRug");
        }

        protected override void UpdateView()
        {
            // The sprite name is LEDyeRug_ followed by the enum member's name, so sprite assets
            // must use those names.
            SetSprite(LEAssets.current.GetSprite("LEDyeRug_" + _color.ToString()));
            base.UpdateView();
        }
    }
}
