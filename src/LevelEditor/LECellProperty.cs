namespace LevelEditor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;

    public abstract class LECellProperty : MonoBehaviour
    {
        protected static readonly Direction[] fourDirections = new Direction[]
        {
            Direction.Up, Direction.Down, Direction.Left, Direction.Right,
        };

        protected static string[] _elementColorSgtring = Enum.GetNames(typeof(ElementColor));
        protected static string[] _alternaterStatusString = new string[] { "Closed", "Open" };
        protected static string[] _toyOccurrenceSgtring = Enum.GetNames(typeof(OccurrenceType));

        public bool isUI;
        public LECellView cellView { get; set; }

        protected bool _isStarted;

        protected virtual void Awake()
        {
            throw new NotImplementedException();
        }

        public abstract string PropertyName();

        public abstract bool Equals(LECellProperty other);

        public abstract bool CanDeserialize(MTJSONObject cellData);

        public abstract void RemoveSelfFromCellData(MTJSONObject cellData);

        public virtual bool CopyFrom(LECellProperty other)
        {
            throw new NotImplementedException();
        }

        public virtual bool Deserialize(MTJSONObject cellData)
        {
            throw new NotImplementedException();
        }

        public virtual bool Serialize(MTJSONObject cellData)
        {
            throw new NotImplementedException();
        }

        public virtual List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            throw new NotImplementedException();
        }

        public virtual void OnAddToCell()
        {
            throw new NotImplementedException();
        }

        public virtual void OnRemoveFromCell()
        {
            throw new NotImplementedException();
        }

        public virtual void OnCellDirectionChanged(Direction direction)
        {
            throw new NotImplementedException();
        }

        public virtual bool UpdateDirection(Direction direction, bool isOut, bool reset)
        {
            throw new NotImplementedException();
        }

        public virtual bool CheckDependencies()
        {
            throw new NotImplementedException();
        }

        public virtual void ValidateDependencies()
        {
            throw new NotImplementedException();
        }

        protected virtual void UpdateView()
        {
            throw new NotImplementedException();
        }

        public void DelayUpdateView()
        {
            throw new NotImplementedException();
        }

        protected int GetFourDirectionIndex(Direction direction, int defaultIndex = 0)
        {
            int index = Array.IndexOf(fourDirections, direction);
            return index == -1 ? defaultIndex : index;
        }

        protected string[] GetFourDirectionNames()
        {
            string[] names = new string[fourDirections.Length];
            for (int i = 0; i < fourDirections.Length; i++)
            {
                names[i] = fourDirections[i].ToString();
            }
            return names;
        }

        protected bool isTrigger(ElementType type)
        {
            throw new NotImplementedException();
        }

        protected void SetSprite(Sprite sprite)
        {
            throw new NotImplementedException();
        }

        protected void AddIDFlag(int id, Transform parent, Vector3 localPosition, string flagName = "IDFlag")
        {
            throw new NotImplementedException();
        }

        protected void RemoveIDFlag(Transform parent, string flagName = "IDFlag")
        {
            throw new NotImplementedException();
        }
    }
}
