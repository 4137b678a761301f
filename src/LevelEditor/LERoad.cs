/*
 * A railroad piece with an incoming and an outgoing direction, each stored as an index into the
 * base class's fourDirections. UpdateDirection edits the pair from editor input, choosing which
 * end to change by comparing direction vectors. It refreshes the view only after the component has
 * started. Serialize and Deserialize translate the directions to and from the "roadNode"
 * entrySide/exitSide values, where the entry side is opposite to the direction of travel.
 * UpdateView picks a straight or turn sprite and derives its rotation and mirroring from the two
 * directions, while the dependency methods align an LEElement on the same cell with
 * GetDependentElementType.
 */
using UnityEngine;

namespace LevelEditor
{
    public class LERoad : LECellProperty
    {
        /// <summary>
        /// Both indices start at 0, so a new road runs straight along the first entry of
        /// fourDirections until SetData or loading changes it.
        /// </summary>
        [SerializeField]
        private int _inDirectionIndex = 0;
        [SerializeField]
        private int _outDirectionIndex = 0;

        public QuabeRex.Utils.Direction inDirection
        {
            get
            {
                return fourDirections[_inDirectionIndex];
            }
            private set
            {
                // A direction not found in fourDirections, such as None, gives -1 and leaves the
                // index unchanged rather than storing an invalid index.
                var index = System.Array.IndexOf(fourDirections, value);
                if (index != -1)
                {
                    _inDirectionIndex = index;
                }
            }
        }
        public QuabeRex.Utils.Direction outDirection
        {
            get
            {
                return fourDirections[_outDirectionIndex];
            }
            private set
            {
                var index = System.Array.IndexOf(fourDirections, value);
                if (index != -1)
                {
                    _outDirectionIndex = index;
                }
            }
        }

        public override string PropertyName()
        {
            return "Railroad";
        }

        /// <summary>
        /// Both defaults are Right, which gives a straight piece. Dependencies are validated before
        /// the view refresh, and the refresh is skipped until _isStarted is set.
        /// </summary>
        public void SetData(QuabeRex.Utils.Direction inDirection = QuabeRex.Utils.Direction.Right, QuabeRex.Utils.Direction outDirection = QuabeRex.Utils.Direction.Right)
        {
            this.inDirection = inDirection;
            this.outDirection = outDirection;
            ValidateDependencies();
            if (_isStarted)
            {
                UpdateView();
            }
        }

        public override bool UpdateDirection(QuabeRex.Utils.Direction direction, bool isOut, bool reset)
        {
            // None never changes the road and reports no change.
            if (direction == QuabeRex.Utils.Direction.None)
            {
                return false;
            }

            // These are saved so the return value reflects whether the indices actually moved, not
            // merely whether a branch ran.
            var originInDirectionIndex = _inDirectionIndex;
            var originOutDirectionIndex = _outDirectionIndex;
            // A reset makes a straight piece heading the given way.
            if (reset)
            {
                inDirection = direction;
                outDirection = direction;
            }
            else
            {
                Vector2 dirPos = QuabeRex.Utils.DirectionUtil.dirToV2(direction);
                Vector2 inDirPos = QuabeRex.Utils.DirectionUtil.dirToV2(inDirection);
                Vector2 outDirPos = QuabeRex.Utils.DirectionUtil.dirToV2(outDirection);

                // Despite the variable's name, a zero dot product means in and out are
                // perpendicular, i.e. the piece is currently a turn.
                var isInOutOpposite = Vector2.Dot(inDirPos, outDirPos) == 0;
                if (isInOutOpposite)
                {
                    // For a turn, the new direction replaces whichever end it is parallel to
                    // (absolute dot 1), checking in first. For example, with in Right, out Up and
                    // direction Left, Left is parallel to Right, so in becomes Left.
                    if (Mathf.Abs(Vector2.Dot(dirPos, inDirPos)) == 1)
                    {
                        inDirection = direction;
                    }
                    else if (Mathf.Abs(Vector2.Dot(dirPos, outDirPos)) == 1)
                    {
                        outDirection = direction;
                    }
                }
                else
                {
                    // For a straight piece, a perpendicular direction makes a turn and isOut
                    // decides which end takes it. For example, with in and out both Right, passing
                    // Up with isOut true sets out to Up.
                    if (Mathf.Abs(Vector2.Dot(dirPos, inDirPos)) == 0)
                    {
                        if (isOut)
                        {
                            outDirection = direction;
                        }
                        else
                        {
                            inDirection = direction;
                        }
                    }
                    else
                    {
                        // A parallel direction, same or reversed, turns the whole piece to run
                        // that way.
                        inDirection = direction;
                        outDirection = direction;
                    }
                }
            }

            // Changes are detected by index, so setting an end to the direction it already had
            // returns false and skips the refresh.
            var isChanged = _inDirectionIndex != originInDirectionIndex || _outDirectionIndex != originOutDirectionIndex;
            if (isChanged && _isStarted)
            {
                UpdateView();
            }
            return isChanged;
        }

        public override bool Equals(LECellProperty other)
        {
            if (other is LERoad)
            {
                LERoad otherRoad = other as LERoad;
                return otherRoad._inDirectionIndex == _inDirectionIndex && otherRoad._outDirectionIndex == _outDirectionIndex;
            }
            return false;
        }

        public override bool CopyFrom(LECellProperty other)
        {
            LERoad otherRoad = other as LERoad;
            if (otherRoad == null)
            {
                return false;
            }
            _inDirectionIndex = otherRoad._inDirectionIndex;
            _outDirectionIndex = otherRoad._outDirectionIndex;
            return base.CopyFrom(other);
        }

        /// <summary>
        /// Dependencies are cleared while the property is still attached, before the base removal
        /// runs.
        /// </summary>
        public override void OnRemoveFromCell()
        {
            RemoveDependencies();
            base.OnRemoveFromCell();
        }

        /// <summary>
        /// This fails only when an element type is required and the cell has no LEElement of that
        /// type; with no cell view it passes. GetDependentElementType returns None here, so the
        /// result is true.
        /// </summary>
        public override bool CheckDependencies()
        {
            ElementType type = GetDependentElementType();
            if (type != ElementType.None)
            {
                LECellView view = cellView;
                if (view != null)
                {
                    LEElement element = view.GetProperty<LEElement>();
                    if (element == null || element.type != type)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the required LEElement when it is missing (only if a LECellViewManager exists)
        /// and retypes one that does not match. When no type is required it clears dependencies
        /// instead.
        /// </summary>
        public override void ValidateDependencies()
        {
            ElementType type = GetDependentElementType();
            if (type != ElementType.None)
            {
                LECellView view = cellView;
                if (view != null)
                {
                    LEElement element = view.GetProperty<LEElement>();
                    if (element == null)
                    {
                        if (LECellViewManager.Current != null)
                        {
                            element = LECellViewManager.Current.CreateCellProperty<LEElement>();
                            element.SetData(type);
                            view.AddProperty(element);
                        }
                    }
                    else if (element.type != type)
                    {
                        element.SetData(type);
                    }
                }
            }
            else
            {
                RemoveDependencies();
            }
        }

        public override bool CanDeserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            return cellData["roadNode"] != null;
        }

        public override bool Deserialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject roadData = cellData["roadNode"];
            if (roadData != null)
            {
                // entrySide is the side the train enters through, so it maps to the opposite
                // travel direction: entry from Left gives in Right.
                var entrySide = (RoadNodeModel.NextRoadNodeDirection)roadData.GetInt("entrySide", 0);
                var inDirection = ParseEntrySideToInDirection(entrySide);
                var exitSide = (RoadNodeModel.NextRoadNodeDirection)roadData.GetInt("exitSide", 0);
                var outDirection = ParseExitSideToOutDirection(exitSide);
                // A road saved with only one usable side becomes straight along that side. If both
                // are None, both indices come from GetFourDirectionIndex with 3 as its second
                // argument.
                if (inDirection == QuabeRex.Utils.Direction.None)
                {
                    inDirection = outDirection;
                }
                else if (outDirection == QuabeRex.Utils.Direction.None)
                {
                    outDirection = inDirection;
                }
                _inDirectionIndex = GetFourDirectionIndex(inDirection, 3);
                _outDirectionIndex = GetFourDirectionIndex(outDirection, 3);
                return base.Deserialize(cellData);
            }
            return false;
        }

        public override bool Serialize(QuabeRex.Utils.MTJSONObject cellData)
        {
            QuabeRex.Utils.MTJSONObject roadData = cellData["roadNode"];
            if (roadData == null || !roadData.isDict)
            {
                roadData = QuabeRex.Utils.MTJSONObject.CreateDict();
                cellData.Add("roadNode", roadData);
            }

            // The inverse mappings are used here, so in Right saves entrySide Left and reloads as
            // Right.
            roadData.Set("entrySide", (int)ParseInDirectionToEntrySide(fourDirections[_inDirectionIndex]));
            roadData.Set("exitSide", (int)ParseOutDirectionToExitSide(fourDirections[_outDirectionIndex]));
            return base.Serialize(cellData);
        }

        public override void RemoveSelfFromCellData(QuabeRex.Utils.MTJSONObject cellData)
        {
            cellData.Remove("roadNode");
        }

        protected override void UpdateView()
        {
            QuabeRex.Utils.Direction outDirection = fourDirections[_outDirectionIndex];
            Vector2 outDirPos = QuabeRex.Utils.DirectionUtil.dirToV2(outDirection);

            QuabeRex.Utils.Direction inDirection = fourDirections[_inDirectionIndex];
            Vector2 inDirPos = QuabeRex.Utils.DirectionUtil.dirToV2(inDirection);

            // Turn
            bool isTurn = (outDirection != inDirection);
            // The z component of out × in separates the two turning senses; turns where it is zero
            // or negative are drawn mirrored on x. Forward pieces are never flipped.
            bool isFlipped = isTurn && !(outDirPos.x * inDirPos.y - outDirPos.y * inDirPos.x > 0);

            // Sprite
            string spriteName = "LERailroad";
            Vector3 localScale = new Vector3(1, 1, 1);
            Vector3 localEulerAngles = new Vector3(0, 0, 0);
            spriteName += isTurn ? "Turn" : "Forward";
            if (isFlipped)
            {
                localScale.x = -localScale.x;
            }
            // The angle follows out, and mirroring reverses the angle needed, so each case has two
            // values: out Up is -90 normally and 90 when flipped.
            if (outDirection == QuabeRex.Utils.Direction.Up)
            {
                localEulerAngles.z = isFlipped ? 90 : -90;
            }
            else if (outDirection == QuabeRex.Utils.Direction.Down)
            {
                localEulerAngles.z = isFlipped ? -90 : 90;
            }
            else if (outDirection == QuabeRex.Utils.Direction.Left)
            {
                localEulerAngles.z = isFlipped ? 180 : 0;
            }
            else
            {
                // Right and any other direction take this branch.
                localEulerAngles.z = isFlipped ? 0 : 180;
            }

            SetSprite(LEAssets.current.GetSprite(spriteName, false));
            transform.localScale = localScale;
            transform.localEulerAngles = localEulerAngles;
            base.UpdateView();
        }

        /// <summary>
        /// An Up entry side means the train moves Down into the cell. Unknown sides give None,
        /// which Deserialize then resolves from the other side.
        /// </summary>
        private QuabeRex.Utils.Direction ParseEntrySideToInDirection(RoadNodeModel.NextRoadNodeDirection entrySide)
        {
            switch (entrySide)
            {
                case RoadNodeModel.NextRoadNodeDirection.Up:
                    return QuabeRex.Utils.Direction.Down;
                case RoadNodeModel.NextRoadNodeDirection.Down:
                    return QuabeRex.Utils.Direction.Up;
                case RoadNodeModel.NextRoadNodeDirection.Right:
                    return QuabeRex.Utils.Direction.Left;
                case RoadNodeModel.NextRoadNodeDirection.Left:
                    return QuabeRex.Utils.Direction.Right;
            }
            return QuabeRex.Utils.Direction.None;
        }

        private RoadNodeModel.NextRoadNodeDirection ParseInDirectionToEntrySide(QuabeRex.Utils.Direction inDirection)
        {
            switch (inDirection)
            {
                case QuabeRex.Utils.Direction.Up:
                    return RoadNodeModel.NextRoadNodeDirection.Down;
                case QuabeRex.Utils.Direction.Down:
                    return RoadNodeModel.NextRoadNodeDirection.Up;
                case QuabeRex.Utils.Direction.Left:
                    return RoadNodeModel.NextRoadNodeDirection.Right;
                case QuabeRex.Utils.Direction.Right:
                    return RoadNodeModel.NextRoadNodeDirection.Left;
            }
            return RoadNodeModel.NextRoadNodeDirection.None;
        }

        /// <summary>
        /// Exit sides map one to one onto travel directions.
        /// </summary>
        private QuabeRex.Utils.Direction ParseExitSideToOutDirection(RoadNodeModel.NextRoadNodeDirection exitSide)
        {
            switch (exitSide)
            {
                case RoadNodeModel.NextRoadNodeDirection.Up:
                    return QuabeRex.Utils.Direction.Up;
                case RoadNodeModel.NextRoadNodeDirection.Down:
                    return QuabeRex.Utils.Direction.Down;
                case RoadNodeModel.NextRoadNodeDirection.Left:
                    return QuabeRex.Utils.Direction.Left;
                case RoadNodeModel.NextRoadNodeDirection.Right:
                    return QuabeRex.Utils.Direction.Right;
            }
            return QuabeRex.Utils.Direction.None;
        }

        private RoadNodeModel.NextRoadNodeDirection ParseOutDirectionToExitSide(QuabeRex.Utils.Direction outDirection)
        {
            switch (outDirection)
            {
                case QuabeRex.Utils.Direction.Up:
                    return RoadNodeModel.NextRoadNodeDirection.Up;
                case QuabeRex.Utils.Direction.Down:
                    return RoadNodeModel.NextRoadNodeDirection.Down;
                case QuabeRex.Utils.Direction.Left:
                    return RoadNodeModel.NextRoadNodeDirection.Left;
                case QuabeRex.Utils.Direction.Right:
                    return RoadNodeModel.NextRoadNodeDirection.Right;
            }
            return RoadNodeModel.NextRoadNodeDirection.None;
        }

        /// <summary>
        /// As written this always returns None, so CheckDependencies passes and
        /// ValidateDependencies takes its removal branch.
        /// </summary>
        private ElementType GetDependentElementType()
        {
            ElementType type = ElementType.None;
            return type;
        }

        private void RemoveDependencies()
        {
            LECellView view = cellView;
            if (view != null)
            {
                LEElement element = view.GetProperty<LEElement>();
                if (element != null)
                {
                    var type = element.type;
                }
            }
        }
    }
}
