/*
 * Holds a collection target placed on a level-editor cell: its type, a facing taken from
 * fourDirections, a row and column span, and an occurrence index. The type, direction and span
 * setters normalise input, and Awake replays them so serialized values pass through the same
 * rules. Edits come in through the span inputs and the occurrence dropdown built in
 * GetPropertyInfoView, while Serialize and Deserialize map the fields to a "collection" dictionary
 * in the cell JSON. UpdateView picks a sprite, then sizes, places and rotates it over the spanned
 * cells, and outside the UI it registers the span with the grid; OnRemoveFromCell clears that
 * registration.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Utils;

namespace LevelEditor
{
    public class LECollection : LECellProperty
    {
        [SerializeField]
        CollectionType _type;
        [SerializeField]
        int _directionIndex;
        [SerializeField]
        int _occurrence;
        /// <summary>
        /// Both spans default to 1, and the span setters cap them at 7.
        /// </summary>
        [SerializeField]
        int _rowSpan = 1;
        [SerializeField]
        int _colSpan = 1;

        public LECollection()
        {

        }

        public CollectionType type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
                // Any is never stored: assigning it turns it into ToyUnicorn.
                if (_type == CollectionType.Any)
                {
                    _type = CollectionType.ToyUnicorn;
                }
            }
        }

        public Direction direction
        {
            get
            {
                // An out-of-range index reads as Direction.None instead of throwing.
                if (_directionIndex >= 0 && _directionIndex < fourDirections.Length)
                {
                    return fourDirections[_directionIndex];
                }

                return Direction.None;
            }

            set
            {
                _directionIndex = Array.IndexOf(fourDirections, value);
                // A value missing from fourDirections, such as None, falls back to index 0.
                if (_directionIndex == -1)
                {
                    _directionIndex = 0;
                }
            }
        }

        public int rowSpan
        {
            get
            {
                return _rowSpan;
            }

            set
            {
                // Values are capped at 7, but only ToyDuck raises them to at least 1. For
                // ToyUnicorn the facing follows the shape: a 3x2 span (rows x cols) faces Up,
                // while a 2x3 span or a square faces Left.
                _rowSpan = Mathf.Min(value, 7);
                if (type == CollectionType.ToyUnicorn)
                {
                    if (_rowSpan > _colSpan)
                    {
                        direction = Direction.Up;
                    }
                    else
                    {
                        direction = Direction.Left;
                    }
                }
                else if (type == CollectionType.ToyDuck)
                {
                    // ToyDuck is kept square: the row span, raised to at least 1, is copied to the
                    // column span.
                    if (_rowSpan < 1) { _rowSpan = 1; }

                    _colSpan = _rowSpan;
                }
            }
        }

        public int colSpan
        {
            get
            {
                return _colSpan;
            }

            set
            {
                // This mirrors rowSpan. For ToyDuck the column span is copied to the row span, so
                // whichever span is set last decides the size of the square.
                _colSpan = Mathf.Min(value, 7);
                if (type == CollectionType.ToyUnicorn)
                {
                    if (_rowSpan > _colSpan)
                    {
                        direction = Direction.Up;
                    }
                    else
                    {
                        direction = Direction.Left;
                    }
                }
                else if (type == CollectionType.ToyDuck)
                {
                    if (_colSpan < 1) { _colSpan = 1; }

                    _rowSpan = _colSpan;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Reassigning each field through its own setter applies the normalisation to
            // serialized values. Order matters: for a ToyDuck with rows 3 and cols 2, rowSpan
            // makes both 3, and colSpan then reads the new _colSpan of 3, so the duck stays 3x3.
            type = _type;
            direction = direction;
            rowSpan = _rowSpan;
            colSpan = _colSpan;
        }

        public override string PropertyName()
        {
            return "Collection";
        }

        /// <summary>
        /// Raw fields are compared, so two collections of the same type but with a different
        /// occurrence are not equal.
        /// </summary>
        public override bool Equals(LECellProperty other)
        {
            if (other is LECollection)
            {
                LECollection otherProperty = other as LECollection;
                return otherProperty._type == _type
                    && otherProperty._directionIndex == _directionIndex
                    && otherProperty._rowSpan == _rowSpan
                    && otherProperty._colSpan == _colSpan
                    && otherProperty._occurrence == _occurrence;
            }

            return false;
        }

        public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            // The base header is always requested with true, whatever includeTitle is.
            List<RectTransform> infoViews = base.GetPropertyInfoView(true);

            PropertyInputView rowSpanView = null;
            PropertyInputView colSpanView = null;

            PropertyDropdownView occurrenceView = PropertyViewManager.Current.CreateDropdownView();

            // Span inputs are offered only for ToyUnicorn; other types show just the occurrence
            // dropdown.
            if (_type == CollectionType.ToyUnicorn)
            {
                rowSpanView = PropertyViewManager.Current.CreateInputView();                
                colSpanView = PropertyViewManager.Current.CreateInputView();
            }

            if (rowSpanView != null)
            {
                // Both input views are created together, so colSpanView is non-null inside this
                // handler. The typed number goes through the rowSpan setter; if the setter changed
                // it (for example 9 capped to 7), the field is rewritten with the stored value.
                // Otherwise the column field is resynced if it has drifted from _colSpan.
                Action<string> OnRowSpanChange = delegate (string value)
                {
                    {
                        rowSpan = rowSpanView.numberValue;
                        if (rowSpanView.numberValue != _rowSpan)
                        {
                            rowSpanView.SetInputValue(_rowSpan.ToString());
                        }
                        else if (colSpanView.numberValue != _colSpan)
                        {
                            colSpanView.SetInputValue(_colSpan.ToString());
                        }
                    }
                };
                rowSpanView.SetView("Row Span", _rowSpan.ToString(), true, OnRowSpanChange);
                infoViews.Add(rowSpanView.transform);
            }

            if (colSpanView != null)
            {
                // This mirrors the row handler: the setter's result is written back to this field,
                // or else the row field is resynced.
                Action<string> OnColSpanChange = delegate (string value)
                {
                    {
                        colSpan = colSpanView.numberValue;
                        if (colSpanView.numberValue != _colSpan)
                        {
                            colSpanView.SetInputValue(_colSpan.ToString());
                        }
                        else if (rowSpanView.numberValue != _rowSpan)
                        {
                            rowSpanView.SetInputValue(_rowSpan.ToString());
                        }
                    }
                };
                colSpanView.SetView("Col Span", _colSpan.ToString(), true, OnColSpanChange);
                infoViews.Add(colSpanView.transform);
            }

            Dropdown.DropdownEvent onOccurrenceChange = new Dropdown.DropdownEvent();
            // The dropdown index is stored directly as the occurrence, and nothing is redrawn
            // here.
            onOccurrenceChange.AddListener(delegate (int index)
            {
                _occurrence = index;
            });
            occurrenceView.SetView("Occurrence", _toyOccurrenceSgtring, _occurrence, onOccurrenceChange);
            infoViews.Add(occurrenceView.transform);

            return infoViews;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            // The raw fields are copied without going through the setters, so the source's values
            // are kept as they are; the base then copies its own part.
            var property = other as LECollection;
            if (property == null) { return false; }

            _type = property._type;
            _rowSpan = property._rowSpan;
            _colSpan = property._colSpan;
            _directionIndex = property._directionIndex;
            _occurrence = property._occurrence;
            return base.CopyFrom(other);
        }

        public override bool CanDeserialize(MTJSONObject cellData)
        {
            // Only the presence of a "collection" entry is checked.
            return cellData["collection"] != null;
        }

        public override bool Deserialize(MTJSONObject cellData)
        {
            //collection
            MTJSONObject tJson = cellData["collection"];
            if (tJson != null)
            {
                // The type and spans are read with the plain indexer, while direction and
                // occurrence use GetInt with a default of 0. All are assigned without the setters'
                // clamping.
                _type = (CollectionType)tJson["type"].i;
                _rowSpan = tJson["rowSpan"].i;
                _colSpan = tJson["colSpan"].i;
                // The JSON holds a Direction value, which GetFourDirectionIndex turns into the
                // index kept in _directionIndex.
                _directionIndex = GetFourDirectionIndex((Direction)tJson.GetInt("direction", 0));
                _occurrence = tJson.GetInt("occurrence", 0);

                return base.Deserialize(cellData);
            }

            return false;
        }

        public override bool Serialize(MTJSONObject cellData)
        {
            MTJSONObject tJson = cellData["collection"];
            // An existing dictionary is updated in place, so other keys under "collection"
            // survive; a missing or non-dictionary entry gets a fresh dictionary through Add.
            if (tJson == null || tJson.isDict == false)
            {
                tJson = MTJSONObject.CreateDict();
                cellData.Add("collection", tJson);
            }
            tJson.Set("type", (int)_type);
            tJson.Set("rowSpan", _rowSpan);
            tJson.Set("colSpan", _colSpan);
            // The Direction value is written, not the index, matching what Deserialize reads.
            tJson.Set("direction", (int)fourDirections[_directionIndex]);
            tJson.Set("occurrence", (int)_occurrence);

            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(MTJSONObject cellData)
        {
            cellData.Remove("collection");
        }
        public override void OnAddToCell()
        {
            // Neighbour updates are skipped for UI previews.
            if (!isUI)
            {
                CheckToUpdateOthers();
            }
            base.OnAddToCell();
        }

        public override void OnRemoveFromCell()
        {
            // The grid start flag at this cell is cleared before the paired element is told to
            // refresh; both steps are skipped for UI previews or when there is no editor
            // controller.
            if ((!isUI)
               && LevelEditorController.current != null)
            {
                var model = cellView.model;
                int row = model.row;
                int col = model.col;
                LevelEditorController.current.grid.DeleteCollectionStartFlag(row,col);
                CheckToUpdateOthers();
            }
            base.OnRemoveFromCell();
        }

        /// <summary>
        /// This asks the cell's LEElement to refresh later when it is the box paired with this
        /// collection type: Mice with MiceBox, or Antique with AntiqueBox. Any other pairing is
        /// left alone.
        /// </summary>
        void CheckToUpdateOthers()
        {
            var element = cellView.GetProperty<LEElement>();
            if (element != null)
            {
                if ((_type == CollectionType.Mice && element.type == ElementType.MiceBox)
                    || (_type == CollectionType.Antique && element.type == ElementType.AntiqueBox))
                {
                    element.DelayUpdateView();
                }
            }
        }

        protected override void UpdateView()
        {
            // Any shows no sprite and skips the transform and grid-flag updates below.
            if (_type == CollectionType.Any)
            {
                SetSprite(null);
            }
            else
            {
                float scaleRate = 1f;

                if (_type == CollectionType.ToyUnicorn)
                {
                    #region image

                    // The sprite is chosen by the long/short edge ratio within a 0.01 tolerance. A
                    // 2x4 span gives 2, so envelope1x2 with scaleRate 2; 2x2 gives 1, so
                    // envelope1x1 with scaleRate colSpan/2 = 1; 2x3 gives 1.5, so envelope2x3 with
                    // scaleRate 1; 3x4 gives envelope3x4 at scale 1. Any other ratio, such as 1x3,
                    // keeps envelope1x1 at scale 1.
                    int longEdge = Math.Max(_rowSpan, _colSpan);
                    int shortEdge = Math.Min(_rowSpan, _colSpan);

                    // A zero short edge makes the ratio infinite or NaN, which matches no band and
                    // so keeps the envelope1x1 default.
                    float edgeScale = (float)longEdge / (float)shortEdge;
                    
                    float edge1x1 = 1f;
                    float edge1x2 = 2f;
                    float edge2x3 = 1.5f;
                    float edge3x4 = 4f / 3f;
                    float tolerence = 0.01f;

                    string spriteName = "envelope1x1";
                    if (edgeScale > edge1x1 - tolerence
                        && edgeScale < edge1x1 + tolerence)
                    {
                        spriteName = "envelope1x1";
                        scaleRate = 1 / 2f * _colSpan;
                    }
                    else if (edgeScale > edge1x2 - tolerence
                        && edgeScale < edge1x2 + tolerence)
                    {
                        spriteName = "envelope1x2";
                        scaleRate = shortEdge;
                    }
                    else if (edgeScale > edge2x3 - tolerence
                        && edgeScale < edge2x3 + tolerence)
                    {
                        spriteName = "envelope2x3";
                        scaleRate = 1/2f * shortEdge;
                    }
                    else if (edgeScale > edge3x4 - tolerence
                        && edgeScale < edge3x4 + tolerence)
                    {
                        spriteName = "envelope3x4";
                    }

                    SetSprite(LEAssets.current.GetSprite(spriteName));
                    #endregion
                }
                else
                {
                    SetSprite(LEAssets.current.GetSprite(_type.ToString()));
                }

                Direction direction = fourDirections[_directionIndex];
                Vector3 localScale = new Vector3(1, 1, 1);
                Vector3 localEulerAngles = new Vector3(0, 0, 0);
                if (!isUI)
                {
                    // The z position is kept, while x and y move the sprite to the centre of the
                    // span measured from the anchor cell; for example, 3 columns give x = 1.
                    Vector3 localPosition = new Vector3(0, 0, transform.localPosition.z);
                    if (_type == CollectionType.ToyDuck)
                    {
                        // ToyDuck scales uniformly by its smaller span; a span of 2 gives scale 2
                        // and an offset of 0.5.
                        localScale.x = localScale.y = localScale.z = Mathf.Min(_rowSpan, _colSpan);
                        localPosition.x = localScale.x / 2f - 0.5f;
                        localPosition.y = localScale.y / 2f - 0.5f;
                    }
                    else if (_type == CollectionType.ToyUnicorn)
                    {
                        if (direction == Direction.Left || direction == Direction.Right)
                        {
                            localScale.x = scaleRate;
                            localScale.y = scaleRate;
                            localPosition.x = _colSpan / 2f - 0.5f;
                            localPosition.y = _rowSpan / 2f - 0.5f;
                        }
                        else
                        {
                            localScale.x = scaleRate;
                            localScale.y = scaleRate;
                            localPosition.x = _colSpan / 2f - 0.5f;
                            localPosition.y = _rowSpan / 2f - 0.5f;
                        }
                    }
                    transform.localPosition = localPosition;
                }
                else
                {
                    //ui
                    if (_type == CollectionType.ToyUnicorn)
                    {
                        // In the UI preview only ToyUnicorn is narrowed, to half width, and
                        // nothing is repositioned.
                        localScale.x = 0.5f;
                    }
                }

                // The rotation comes from the facing for every non-Any type: Left is 90, Right
                // 270, Down 180, and anything else 0 degrees.
                switch (direction)
                {
                    case Direction.Left:
                        localEulerAngles.z = 90;
                        break;
                    case Direction.Right:
                        localEulerAngles.z = 270;
                        break;
                    case Direction.Down:
                        localEulerAngles.z = 180;
                        break;
                    default:
                        localEulerAngles.z = 0;
                        break;
                }
                transform.localScale = localScale;
                transform.localEulerAngles = localEulerAngles;
                if (!isUI)
                {
                    var model = cellView.model;
                    int row = model.row;
                    int col = model.col;
                    // The spanned area and the occurrence are registered with the grid at the
                    // anchor cell; OnRemoveFromCell removes them with DeleteCollectionStartFlag.
                    LevelEditorController.current.grid.AddCollectionStartFlag(
                        row,
                        col,
                        _rowSpan,
                        _colSpan,
                        (int)(_occurrence));
                }
            }
            
            base.UpdateView();
        }
    }
}
