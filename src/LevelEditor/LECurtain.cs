/*
 * Marks a level-editor cell as holding a curtain that is either closed or open, chosen from a
 * two-entry dropdown. The flag is kept in a "curtain" dictionary in the cell JSON. UpdateView
 * draws the matching sprite, stretched over three by three cells on the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Utils;

namespace LevelEditor
{
    public class LECurtain : LECellProperty
    {
        /// <summary>
        /// The dropdown order fixes the mapping: index 0 is closed and index 1 is open.
        /// </summary>
        static readonly string[] STATES = new string[] { "Closed", "Open" };

        [SerializeField]
        bool _isOpen;
        const int ROW_SPAN = 3;
        const int COL_SPAN = 3;

        public LECurtain()
        {

        }

        public override string PropertyName()
        {
            return "Curtain";
        }

        public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            List<RectTransform> infoViews = base.GetPropertyInfoView(true);
            
            PropertyDropdownView dropDownView = PropertyViewManager.Current.CreateDropdownView();
            Dropdown.DropdownEvent onValueChange = new Dropdown.DropdownEvent();
            onValueChange.AddListener(delegate (int index)
            {
                // Only index 1 opens the curtain; any other index closes it.
                _isOpen = index == 1;
            });
            dropDownView.SetView("State", STATES, _isOpen?1:0, onValueChange);
            infoViews.Add(dropDownView.transform);

            return infoViews;
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LECurtain)
            {
                LECurtain otherProperty = other as LECurtain;
                return otherProperty._isOpen == _isOpen;
            }

            return false;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            var property = other as LECurtain;
            if (property == null) { return false; }

            _isOpen = property._isOpen;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            return cellData["curtain"] != null;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            //curtain
            MTJSONObject cJson = cellData["curtain"];
            if (cJson != null)
            {
                // isOpen is read with the plain indexer, with no default.
                _isOpen = cJson["isOpen"].b;
                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            MTJSONObject cJson = cellData["curtain"];
            // A missing or non-dictionary entry is replaced by a new dictionary; an existing one
            // is updated in place.
            if (cJson == null || cJson.isDict == false)
            {
                cJson = MTJSONObject.CreateDict();
                cellData.Add("curtain", cJson);
            }
            cJson.Set("isOpen", _isOpen);
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("curtain");
        }

        protected override void UpdateView()
        {
            // The sprite name is built from the state, giving LECurtain_Open or LECurtain_Closed.
            SetSprite(LEAssets.current.GetSprite("LECurtain_" + (_isOpen?"Open":"Closed")));

            Vector3 localScale = new Vector3(1f, 1f, 1f);

            if (!isUI)
            {
                Vector3 localPosition = new Vector3(0, 0, transform.localPosition.z);
                // On the grid the sprite is scaled to 3x3 and moved by (1, 1), so it covers the
                // anchor cell and the two cells beyond it on each axis; the UI preview stays at
                // scale 1 and keeps its position.
                localScale.x = 3;
                localScale.y = 3;
                localPosition.x = localScale.x / 2 - 0.5f;
                localPosition.y = localScale.y / 2 - 0.5f;
                transform.localPosition = localPosition;
            }
            transform.localScale = localScale;
            base.UpdateView();
        }
    }
}
