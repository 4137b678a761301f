/*
 * Describes an obstacle on a cell by type, colour and hit points. The type decides which inspector
 * controls appear: a colour dropdown only for Chain, and an HP dropdown only when GameConfig
 * allows more than one hit point. Serialize writes the "obstacle" dictionary and leaves out colour
 * and hp when they hold the same defaults Deserialize applies, so the values round-trip.
 * UpdateView builds the sprite name from the same three fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    public class LEObstacle : LECellProperty
    {
        [SerializeField]
        private ObstacleType _type;
        [SerializeField]
        private ElementColor _color;
        [SerializeField]
        private int _hp = 1;

        public override string PropertyName()
        {
            return "Obstacle";
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LEObstacle)
            {
                LEObstacle otherObstacle = other as LEObstacle;
                // All three fields must match; the same type alone is not enough.
                return otherObstacle._type == _type && otherObstacle._color == _color && otherObstacle._hp == _hp;
            }
            return false;
        }

        public override System.Collections.Generic.List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            PropertyDropdownView colorDropdownView = null;
            if (_type == ObstacleType.Chain)
            {
                colorDropdownView = PropertyViewManager.Current.CreateDropdownView(-1);
                Dropdown.DropdownEvent dropdownEvent = new Dropdown.DropdownEvent();
                dropdownEvent.AddListener((index) =>
                {
                    _color = (ElementColor)index;
                });
                // The dropdown index is cast straight to ElementColor, so the option order in
                // _elementColorSgtring must follow the enum's values.
                colorDropdownView.SetView("Color", _elementColorSgtring, (int)_color, dropdownEvent);
            }
            PropertyDropdownView hpDropdownView = null;
            int maxHP = GameConfig.GetMaxHP(_type);
            if (maxHP > 1)
            {
                hpDropdownView = PropertyViewManager.Current.CreateDropdownView(-1);
                Dropdown.DropdownEvent dropdownEvent = new Dropdown.DropdownEvent();
                dropdownEvent.AddListener((index) =>
                {
                    // Dropdown index 0 stands for 1 HP, so index i stores 1 + i. The view is
                    // seeded with _hp - 1 to match, e.g. _hp 3 selects index 2.
                    _hp = 1 + index;
                });
                hpDropdownView.SetView("HP", 1, maxHP, _hp - 1, dropdownEvent);
            }

            // This replaces the caller's includeTitle: the title is shown only when at least one
            // dropdown was created.
            includeTitle = (hpDropdownView != null || colorDropdownView != null);
            var views = base.GetPropertyInfoView(includeTitle);
            if (colorDropdownView != null)
            {
                views.Add(colorDropdownView.transform as RectTransform);
            }
            if (hpDropdownView != null)
            {
                views.Add(hpDropdownView.transform as RectTransform);
            }
            return views;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LEObstacle otherObstacle = other as LEObstacle;
            if (otherObstacle == null)
            {
                return false;
            }
            _type = otherObstacle._type;
            _color = otherObstacle._color;
            _hp = otherObstacle._hp;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            return cellData["obstacle"] != null;
        }

        public override bool Deserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject obstacleData = cellData["obstacle"];
            if (obstacleData != null)
            {
                // "type" is read without a default, unlike colour and hp.
                _type = (ObstacleType)obstacleData["type"].i;
                _color = (ElementColor)obstacleData.GetInt("color", 0);
                _hp = obstacleData.GetInt("hp", 1);
                return base.Deserialize(cellData);
            }
            return false;
        }

        public override bool Serialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject obstacleData = cellData["obstacle"];
            if (obstacleData == null || !obstacleData.isDict)
            {
                obstacleData = QuabeRex.Utils.MTJSONObject.CreateDict();
                cellData.Add("obstacle", obstacleData);
            }

            obstacleData.Set("type", (int)_type);
            // Colour 0 and any hp of 1 or less are removed rather than written, matching the
            // defaults 0 and 1 in Deserialize.
            if ((int)_color != 0)
            {
                obstacleData.Set("color", (int)_color);
            }
            else
            {
                obstacleData.Remove("color");
            }
            if (_hp > 1)
            {
                obstacleData.Set("hp", _hp);
            }
            else
            {
                obstacleData.Remove("hp");
            }
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(QuabeRex.Utils.MTJSONObject cellData)
        {
            cellData.Remove("obstacle");
        }

        /// <summary>
        /// Only the type changes; colour and hp keep their values, and the view refreshes at once.
        /// </summary>
        public void SetType(ObstacleType type)
        {
            _type = type;
            UpdateView();
        }

        protected override void UpdateView()
        {
            // The name is the type, then "_" and the colour name only when colour is not 0, then
            // "_" and hp. For example, Chain with colour 0 and hp 2 gives "Chain_2".
            string assetName = _type.ToString();
            if ((int)_color != 0)
            {
                assetName += "_" + _color.ToString();
            }
            assetName += "_" + _hp;
            SetSprite(LEAssets.current.GetSprite(assetName, false));
            base.UpdateView();
        }
    }
}
