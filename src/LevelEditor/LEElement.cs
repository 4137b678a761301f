/*
 * Edits one cell's element: a typed, coloured object with HP, a size in cells, an optional facing
 * and type-specific extras, all kept in serialized fields. The fields are filled by SetData,
 * CopyFrom, Deserialize or the property-panel callbacks built in GetPropertyInfoView. Serialize
 * writes them back to the cell JSON and leaves out values equal to their defaults. UpdateView
 * turns the current fields into a sprite name, a scale and offset for multi-cell elements, a
 * rotation for the facing and, for some types, an ID flag. Several fields, above all _subType,
 * mean different things per ElementType, so each branch reads them by type.
 */
namespace LevelEditor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using QuabeRex.Utils;

    public class LEElement : LECellProperty
    {

        [SerializeField]
        private ElementType _type;

        /// <summary>
        /// _subType means different things per type: the group ID for Button, the step count 1 to 5
        /// for AddStep, the open state for Alternater, the count for Clock, the ordinal number for
        /// Door, Telephone and Lawnmower, and a variant for Jelly, Mushroom and Bomb.
        /// </summary>
        [SerializeField]
        private int _subType;

        [SerializeField]
        private ElementColor _color;

        /// <summary>
        /// HP for most types but the capacity for Lawnmower; for trigger types the JSON holds this
        /// value plus 100.
        /// </summary>
        [SerializeField]
        private int _hp = 1;

        /// <summary>
        /// Size in cells; values above 1 scale the sprite in UpdateView and are only written to
        /// JSON when above 1.
        /// </summary>
        [SerializeField]
        private int _rowSpan = 1;

        [SerializeField]
        private int _colSpan = 1;

        /// <summary>
        /// Index into fourDirections, or -1 when the element has no facing; the direction property
        /// converts between this index and Direction.
        /// </summary>
        [SerializeField]
        private int _directionIndex = -1;

        /// <summary>
        /// _targetColor and _targetNum are edited only for Book and are saved together, and only
        /// when _targetColor is not None.
        /// </summary>
        [SerializeField]
        private ElementColor _targetColor;

        [SerializeField]
        private int _targetNum;

        /// <summary>
        /// Only shown, used in the sprite name and saved for Jelly with _subType 1.
        /// </summary>
        [SerializeField]
        private int _colorGroupId;

        private const int _maxAddStep = 5;

        private const int _minAddStep = 1;

        public LEElement()
        {
        }

        public ElementType type
        {
            get
            {
                return _type;
            }
        }

        public int rowSpan
        {
            get
            {
                return _rowSpan;
            }
        }

        public int colSpan
        {
            get
            {
                return _colSpan;
            }
        }

        public Direction direction
        {
            get
            {
                // With index -1 the getter yields Direction.None; the setter stores -1 for any
                // value not in fourDirections, because Array.IndexOf returns -1 when nothing
                // matches.
                return _directionIndex == -1 ? Direction.None : fourDirections[_directionIndex];
            }
            private set
            {
                _directionIndex = Array.IndexOf(fourDirections, value);
            }
        }

        public override string PropertyName()
        {
            return "Element";
        }

        /// <summary>
        /// Replaces every field except the facing, which keeps its current index. For AddStep the
        /// given subtype is ignored and set to 1, the lowest step count. The view is only redrawn
        /// once _isStarted is set; earlier calls change just the fields.
        /// </summary>
        public void SetData(ElementType type, int subtype = 0, ElementColor color = ElementColor.None, int hp = 1, int rowSpan = 1, int colSpan = 1, ElementColor targetColor = ElementColor.None, int targetNum = 0, int colorGroupId = 0)
        {
            _type = type;
            _subType = subtype;
            _color = color;
            _hp = hp;
            _rowSpan = rowSpan;
            _colSpan = colSpan;
            _targetColor = targetColor;
            _targetNum = targetNum;
            _colorGroupId = colorGroupId;

            if (_type == ElementType.AddStep)
            {
                _subType = 1;
            }

            if (_isStarted)
            {
                UpdateView();
            }
        }

        public override bool UpdateDirection(Direction direction, bool isOut, bool reset)
        {
            // An element without a facing (-1) never gains one here, and None never clears one;
            // both report no change.
            if (direction == Direction.None || _directionIndex == -1)
            {
                return false;
            }

            // The old index is kept to detect a real change; a direction not in fourDirections
            // turns the index into -1 and counts as a change.
            int lastIndex = _directionIndex;
            this.direction = direction;

            bool isChanged = _directionIndex != lastIndex;

            if (isChanged && _isStarted)
            {
                UpdateView();
            }

            return isChanged;
        }

        /// <summary>
        /// Two elements are equal only if all ten serialized fields match, facing included; any
        /// other property type is never equal.
        /// </summary>
        public override bool Equals(LECellProperty other)
        {
            if (other is LEElement)
            {
                LEElement element = other as LEElement;
                return element._type == _type
                       && element._subType == _subType
                       && element._color == _color
                       && element._hp == _hp
                       && element._rowSpan == _rowSpan
                       && element._colSpan == _colSpan
                       && element._directionIndex == _directionIndex
                       && element._targetColor == _targetColor
                       && element._targetNum == _targetNum
                       && element._colorGroupId == _colorGroupId;
            }

            return false;
        }

        public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            // The base is always asked with includeTitle true; whether its entry stays is decided
            // at the end of the method.
            List<RectTransform> viewList = base.GetPropertyInfoView(true);

            // Umbrella, Lamp and CuckooClock get no HP field at all.
            if (_type != ElementType.Umbrella && _type != ElementType.Lamp && _type != ElementType.CuckooClock)
            {
                if (_type == ElementType.Lawnmower)
                {
                    PropertyInputView hpView = PropertyViewManager.Current.CreateInputView();
                    // Lawnmower takes a free number as its capacity, stored in _hp when editing
                    // ends.
                    Action<string> hpEndEdit = (string str) => { _hp = hpView.numberValue; };
                    hpView.SetView("Capacity", _hp.ToString(), true, hpEndEdit);
                    viewList.Add(hpView.transform);
                }
                else
                {
                    // Lowest allowed HP is 0 for trigger types, 3 for Door and 1 otherwise. The
                    // dropdown index is an offset from it: with minHP 3 and _hp 4 the initial
                    // index is 1, and picking index 2 stores 5.
                    int minHP = isTrigger(_type) ? 0 : 1;
                    if (_type == ElementType.Door)
                    {
                        minHP = 3;
                    }

                    int maxHP = GameConfig.GetMaxHP(_type, _subType);
                    // When the configured maximum is not above the minimum there is nothing to
                    // choose, so no HP control is added.
                    if (maxHP > minHP)
                    {
                        PropertyDropdownView hpView = PropertyViewManager.Current.CreateDropdownView();
                        Dropdown.DropdownEvent hpDropdownEvent = new Dropdown.DropdownEvent();
                        hpDropdownEvent.AddListener((int index) => { _hp = minHP + index; });
                        hpView.SetView("HP", minHP, maxHP, _hp - minHP, hpDropdownEvent);
                        viewList.Add(hpView.transform);
                    }
                }
            }

            // For Button the group ID is kept in _subType.
            if (_type == ElementType.Button)
            {
                PropertyInputView buttonGroupIdView = PropertyViewManager.Current.CreateInputView();
                Action<string> buttonGroupIdEndEdit = (string str) => { _subType = buttonGroupIdView.numberValue; };
                buttonGroupIdView.SetView("Group ID", _subType.ToString(), true, buttonGroupIdEndEdit);
                viewList.Add(buttonGroupIdView.transform);
            }

            PropertyInputView rowSpanView = null;
            PropertyInputView colSpanView = null;
            // Book alone gets the span, target colour and target count fields.
            if (_type == ElementType.Book)
            {
                rowSpanView = PropertyViewManager.Current.CreateInputView();
                // colSpanView is still null when this lambda is made, but the lambda captures the
                // variable, and the col span block below runs under the same Book check, so it is
                // assigned before any edit can fire.
                Action<string> rowSpanEndEdit = (string str) =>
                {
                    _rowSpan = rowSpanView.numberValue;

                    if (rowSpanView.numberValue != _rowSpan)
                    {
                        rowSpanView.SetInputValue(_rowSpan.ToString());
                    }
                    else if (colSpanView.numberValue != _colSpan)
                    {
                        colSpanView.SetInputValue(_colSpan.ToString());
                    }
                };
                rowSpanView.SetView("Row Span", _rowSpan.ToString(), true, rowSpanEndEdit);
                viewList.Add(rowSpanView.transform);
            }

            if (_type == ElementType.Book)
            {
                colSpanView = PropertyViewManager.Current.CreateInputView();
                Action<string> colSpanEndEdit = (string str) =>
                {
                    _colSpan = colSpanView.numberValue;

                    if (colSpanView.numberValue != _colSpan)
                    {
                        colSpanView.SetInputValue(_colSpan.ToString());
                    }
                    else if (rowSpanView.numberValue != _rowSpan)
                    {
                        rowSpanView.SetInputValue(_rowSpan.ToString());
                    }
                };
                colSpanView.SetView("Col Span", _colSpan.ToString(), true, colSpanEndEdit);
                viewList.Add(colSpanView.transform);
            }

            if (_type == ElementType.Book)
            {
                PropertyDropdownView colorView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent colorDropdownEvent = new Dropdown.DropdownEvent();
                // The dropdown index is cast straight to ElementColor, so the entries of
                // _elementColorSgtring must follow the enum's numeric order.
                colorDropdownEvent.AddListener((int index) => { _targetColor = (ElementColor)index; });
                colorView.SetView("Target Color", _elementColorSgtring, (int)_targetColor, colorDropdownEvent);
                viewList.Add(colorView.transform);

                PropertyInputView targetNumView = PropertyViewManager.Current.CreateInputView();
                Action<string> targetNumEndEdit = (string str) =>
                {
                    _targetNum = targetNumView.numberValue;
                    if (targetNumView.numberValue != _targetNum)
                    {
                        targetNumView.SetInputValue(_targetNum.ToString());
                    }
                };
                targetNumView.SetView("Target Num", _targetNum.ToString(), true, targetNumEndEdit);
                viewList.Add(targetNumView.transform);
            }
            else if (_type == ElementType.AddStep)
            {
                PropertyDropdownView subtypeView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent subtypeDropdownEvent = new Dropdown.DropdownEvent();
                // Index 0 stands for one step: index i stores i + 1, and _subType 3 opens on index
                // 2.
                subtypeDropdownEvent.AddListener((int index) => { _subType = index + 1; });
                subtypeView.SetView("Step Num", 1, 5, _subType - 1, subtypeDropdownEvent);
                viewList.Add(subtypeView.transform);
            }
            else if (_type == ElementType.Jelly && _subType == 1)
            {
                // Only the Jelly variant with _subType 1 has a colour group, chosen from 0 to 10
                // and stored as the index itself.
                PropertyDropdownView colorView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent colorDropdownEvent = new Dropdown.DropdownEvent();
                colorDropdownEvent.AddListener((int index) => { _colorGroupId = index; });
                colorView.SetView("Target Color", 0, 10, _colorGroupId, colorDropdownEvent);
                viewList.Add(colorView.transform);
            }
            else if (_type == ElementType.Climber)
            {
                PropertyDropdownView colorView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent colorDropdownEvent = new Dropdown.DropdownEvent();
                // Climber keeps its target colour in _color, not _targetColor, and CreateSprite
                // appends that colour's number to its sprite name.
                colorDropdownEvent.AddListener((int index) => { _color = (ElementColor)index; });
                colorView.SetView("Target Color", _elementColorSgtring, (int)_color, colorDropdownEvent);
                viewList.Add(colorView.transform);
            }
            else if (_type == ElementType.Alternater)
            {
                PropertyDropdownView statusView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent statusDropdownEvent = new Dropdown.DropdownEvent();
                // The status index goes straight into _subType; CreateSprite reads 0 as closed and
                // 1 as open.
                statusDropdownEvent.AddListener((int index) => { _subType = index; });
                statusView.SetView("Status", _alternaterStatusString, _subType, statusDropdownEvent);
                viewList.Add(statusView.transform);
            }
            else if (_type == ElementType.Lock || _type == ElementType.Clock || _type == ElementType.Key || _type == ElementType.Lawnmower)
            {
                // Lock, Clock, Key and Lawnmower pick their own colour from the same list; for
                // Lawnmower this follows its capacity field.
                PropertyDropdownView colorView = PropertyViewManager.Current.CreateDropdownView();
                Dropdown.DropdownEvent colorDropdownEvent = new Dropdown.DropdownEvent();
                colorDropdownEvent.AddListener((int index) => { _color = (ElementColor)index; });
                colorView.SetView("Color", _elementColorSgtring, (int)_color, colorDropdownEvent);
                viewList.Add(colorView.transform);
            }

            string stypeText = null;
            // Clock, Door, Telephone and Lawnmower edit _subType as a number under a type-specific
            // label; together with Button, handled above, these are the types whose _subType
            // UpdateView draws as an ID flag.
            if (_type == ElementType.Clock)
            {
                stypeText = "Times";
            }
            else if (_type == ElementType.Door || _type == ElementType.Telephone || _type == ElementType.Lawnmower)
            {
                stypeText = "Ordinal Number";
            }

            if (stypeText != null)
            {
                PropertyInputView subtypeView = PropertyViewManager.Current.CreateInputView();
                Action<string> subtypeEndEdit = (string str) => { _subType = subtypeView.numberValue; };
                subtypeView.SetView(stypeText, _subType.ToString(), true, subtypeEndEdit);
                viewList.Add(subtypeView.transform);
            }

            // With no title wanted and only one entry in the list, that entry is destroyed and an
            // empty list is returned.
            if (!includeTitle && viewList.Count == 1)
            {
                Destroy(viewList[0].gameObject);
                viewList.Clear();
            }

            return viewList;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            // Any other property type is rejected with false and leaves this element unchanged;
            // otherwise all ten fields, facing included, are copied before the base copy runs.
            LEElement element = other as LEElement;
            if (element == null)
            {
                return false;
            }

            _type = element._type;
            _subType = element._subType;
            _color = element._color;
            _hp = element._hp;
            _rowSpan = element._rowSpan;
            _colSpan = element._colSpan;
            _directionIndex = element._directionIndex;
            _targetColor = element._targetColor;
            _targetNum = element._targetNum;
            _colorGroupId = element._colorGroupId;

            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            // Only the presence of an "element" entry is checked; its contents are read by
            // Deserialize.
            MTJSONObject elementData = cellData["element"];
            return elementData != null;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            MTJSONObject elementData = cellData["element"];

            if (elementData != null)
            {
                // type is read directly, while the other keys go through GetInt, because Serialize
                // may leave them out when they hold default values.
                _type = (ElementType)elementData["type"].i;
                _subType = elementData.GetInt("subType");
                _color = (ElementColor)elementData.GetInt("color");
                // A Bomb's colour is always reset to None on load, whatever the file holds.
                if (_type == ElementType.Bomb)
                {
                    _color = ElementColor.None;
                }
                // The fallback of 1 pairs with Serialize dropping an HP of 1 or less. Trigger HP
                // is stored with 100 added, so a stored 100 loads as 0 and 102 as 2.
                _hp = elementData.GetInt("hp", 1);
                if (isTrigger(_type))
                {
                    _hp -= 100;
                }
                // Spans also fall back to 1, the value Serialize leaves out.
                _rowSpan = elementData.GetInt("rowSpan", 1);
                _colSpan = elementData.GetInt("colSpan", 1);
                // The file holds the Direction value itself; GetFourDirectionIndex turns it into
                // the index kept in _directionIndex.
                _directionIndex = GetFourDirectionIndex((Direction)elementData.GetInt("direction"));
                _targetColor = (ElementColor)elementData.GetInt("targetColor");
                _targetNum = elementData.GetInt("targetNum");
                _colorGroupId = elementData.GetInt("colorGroupId");

                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            // An existing element dictionary is reused and updated key by key, so keys this class
            // doesn't know remain; each default value is removed explicitly so a stale key from an
            // earlier save does not survive.
            MTJSONObject elementData = cellData["element"];
            if (elementData == null || !elementData.isDict)
            {
                elementData = MTJSONObject.CreateDict();
                cellData.Add("element", elementData);
            }

            elementData.Set("type", (int)_type);

            if (_subType > 0)
            {
                elementData.Set("subType", _subType);
            }
            else
            {
                elementData.Remove("subType");
            }

            if (_color != ElementColor.None)
            {
                elementData.Set("color", (int)_color);
            }
            else
            {
                elementData.Remove("color");
            }

            // A local copy keeps the +100 trigger offset out of _hp. Example: a trigger with _hp 0
            // is written as 100, which is above 1 and so kept, while a non-trigger with _hp 1 gets
            // no hp key.
            int hp = _hp;
            if (isTrigger(_type))
            {
                hp += 100;
            }

            if (hp > 1)
            {
                elementData.Set("hp", hp);
            }
            else
            {
                elementData.Remove("hp");
            }

            if (_rowSpan > 1)
            {
                elementData.Set("rowSpan", _rowSpan);
            }
            else
            {
                elementData.Remove("rowSpan");
            }

            if (_colSpan > 1)
            {
                elementData.Set("colSpan", _colSpan);
            }
            else
            {
                elementData.Remove("colSpan");
            }

            // The Direction value, not the array index, is written.
            if (_directionIndex != -1)
            {
                elementData.Set("direction", (int)fourDirections[_directionIndex]);
            }
            else
            {
                elementData.Remove("direction");
            }

            // targetNum is only kept together with a target colour; with _targetColor None both
            // keys are removed even if _targetNum is set.
            if (_targetColor != ElementColor.None)
            {
                elementData.Set("targetColor", (int)_targetColor);
                elementData.Set("targetNum", _targetNum);
            }
            else
            {
                elementData.Remove("targetColor");
                elementData.Remove("targetNum");
            }

            // colorGroupId is saved only for Jelly with _subType 1, so any other element drops it
            // on save.
            if (_type == ElementType.Jelly && _subType == 1)
            {
                elementData.Set("colorGroupId", _colorGroupId);
            }
            else
            {
                elementData.Remove("colorGroupId");
            }

            return base.Serialize(cellData);
        }

        /// <summary>
        /// Removes the whole element dictionary, including keys this class never wrote.
        /// </summary>
        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("element");
        }

        /// <summary>
        /// Matches a config on type, subtype and colour only; HP, spans, facing and targets are
        /// ignored.
        /// </summary>
        public bool IsSameType(ElementConfig config)
        {
            return _type == config.type && _subType == config.subType && _color == config.color;
        }

        /// <summary>
        /// Builds an asset name from the type and per-type suffixes and looks it up in LEAssets.
        /// Example: Stone with _hp 2 gives "Stone_2", and AddStep with _subType 3 gives
        /// "AddStep_3".
        /// </summary>
        private Sprite CreateSprite()
        {
            string spriteName = _type.ToString();

            if (_type == ElementType.AntiqueBox)
            {
                spriteName += "_" + _hp;

                // The sprite also depends on the LECollection on the same cell: "_has" is added
                // only at HP 1 with an Antique collection present.
                LECollection collectionProperty = cellView.GetProperty<LECollection>();
                if (_hp == 1 && collectionProperty != null && collectionProperty.type == CollectionType.Antique)
                {
                    spriteName += "_has";
                }
            }
            else if (_type == ElementType.Stone)
            {
                spriteName += "_" + _hp;
            }
            else if (_type == ElementType.MiceBox)
            {
                spriteName += "_" + _hp;

                // MiceBox always gets a second suffix: "_has" with a Mice collection, "_none"
                // otherwise.
                LECollection collectionProperty = cellView.GetProperty<LECollection>();
                if (collectionProperty != null && collectionProperty.type == CollectionType.Mice)
                {
                    spriteName += "_has";
                }
                else
                {
                    spriteName += "_none";
                }
            }
            else if (_type == ElementType.AddStep)
            {
                spriteName += "_" + _subType;
            }
            else if (_type == ElementType.Climber)
            {
                spriteName += "_" + (int)_color;
            }
            else if (_type == ElementType.Alternater)
            {
                // Here and for Mushroom below, any _subType other than 0 or 1 leaves the bare type
                // name.
                if (_subType == 0)
                {
                    spriteName += "_closed";
                }
                else if (_subType == 1)
                {
                    spriteName += "_open";
                }
            }
            else if (_type == ElementType.Mushroom)
            {
                if (_subType == 0)
                {
                    spriteName += "_normal";
                }
                else if (_subType == 1)
                {
                    spriteName += "_little";
                }
            }
            else if (_type == ElementType.TrainCarriage)
            {
                // Train pieces use fixed editor sprite names instead of the type name.
                spriteName = "LETrainHead";
            }
            else if (_type == ElementType.TrainTicket)
            {
                spriteName = "LETrainTicket";
            }
            else if (_type == ElementType.Bomb && _subType == (int)BombType.BigBomb2x2)
            {
                // Only the 2x2 big bomb has its own name, built from the BombType and HP; other
                // bombs use the general pattern below.
                spriteName = BombType.BigBomb2x2.ToString() + "_" + _hp;
            }
            else if (_type != ElementType.CottonCandyCreator && _type != ElementType.ColorCopier && _type != ElementType.EndlessWell)
            {
                // General pattern type_[subType]_colour_[hp]_[group]. The subtype is skipped when
                // 0 and for the types that show it as an ID flag; HP is skipped for Lawnmower,
                // whose _hp is a capacity. Example: Jelly with _subType 1, _hp 2 and _colorGroupId
                // 3 gives "Jelly_1_", then the colour name, then "_2_3". CottonCandyCreator,
                // ColorCopier and EndlessWell keep the bare type name.
                if (_subType > 0 && _type != ElementType.Button && _type != ElementType.Clock && _type != ElementType.Door && _type != ElementType.Telephone && _type != ElementType.Lawnmower)
                {
                    spriteName += "_" + _subType;
                }

                spriteName += "_" + _color.ToString();

                if (_type != ElementType.Lawnmower)
                {
                    spriteName += "_" + _hp;
                }

                if (_type == ElementType.Jelly && _subType == 1)
                {
                    spriteName += "_" + _colorGroupId;
                }
            }

            return LEAssets.current.GetSprite(spriteName);
        }

        protected override void UpdateView()
        {
            // Redraws everything from the current fields; SetData and UpdateDirection only call
            // this once _isStarted is set.
            SetSprite(CreateSprite());

            Vector3 scale = new Vector3(1, 1, 1);

            // In the grid a multi-cell element is scaled to its span and its center moved by half
            // the extra size: 2 columns by 3 rows gives scale (2, 3) and offset (0.5, 1), so it
            // extends toward +x and +y from its own cell, with z kept. In the UI the scale stays 1
            // and the position is untouched.
            if (!isUI)
            {
                Vector3 position = new Vector3(0, 0, transform.localPosition.z);

                scale.x = _colSpan;
                scale.y = _rowSpan;

                position.x = scale.x / 2f - 0.5f;
                position.y = scale.y / 2f - 0.5f;

                transform.localPosition = position;
            }

            transform.localScale = scale;

            Vector3 rotation = new Vector3(0, 0, 0);
            // Right and no facing use 0; each other direction adds a quarter turn about z: Up 90,
            // Left 180, Down 270.
            switch (direction)
            {
                case Direction.Up:
                    rotation.z = 90;
                    break;
                case Direction.Left:
                    rotation.z = 180;
                    break;
                case Direction.Down:
                    rotation.z = 270;
                    break;
                default:
                    rotation.z = 0;
                    break;
            }
            transform.localEulerAngles = rotation;

            // These types show _subType as an ID flag in the grid, offset per type (Telephone and
            // Lawnmower at the origin), with a tiny negative z so the flag doesn't share the
            // sprite's depth; every other type, and any UI view, removes the flag.
            if ((_type == ElementType.Button || _type == ElementType.Clock || _type == ElementType.Door || _type == ElementType.Telephone || _type == ElementType.Lawnmower) && !isUI)
            {
                Vector3 position = new Vector3(0, 0, -0.00001f);
                if (_type == ElementType.Button || _type == ElementType.Door)
                {
                    position.x = 0.25f;
                    position.y = -0.25f;
                }
                else if (_type == ElementType.Clock)
                {
                    position.x = -0.06f;
                    position.y = -0.01f;
                }

                AddIDFlag(_subType, transform, position);
            }
            else
            {
                RemoveIDFlag(transform);
            }

            base.UpdateView();
        }
    }
}
