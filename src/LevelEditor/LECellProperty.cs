/*
 * Base for one editable property of a level-editor cell, either drawn on the grid or shown in the
 * property panel (isUI). Subclasses name themselves, read and write their part of the cell's JSON
 * and build their panel rows. The base refreshes the view after each copy, load or add, but only
 * once Start has run, because before that Start does the first refresh itself. LECellView sets
 * cellView when the property joins a cell and clears it on removal. UpdateView uses cellView
 * together with LECellViewManager to keep the object on its layer's z.
 */
namespace LevelEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using QuabeRex.Utils;

    public abstract class LECellProperty : MonoBehaviour
    {
        /// <summary>
        /// The order fixes the dropdown index of each direction: Up 0, Down 1, Left 2, Right 3.
        /// </summary>
        protected static readonly Direction[] fourDirections = new Direction[]
        {
            Direction.Up, Direction.Down, Direction.Left, Direction.Right,
        };

        /// <summary>
        /// Option names for dropdowns, computed once and shared by all subclasses.
        /// </summary>
        protected static string[] _elementColorSgtring = Enum.GetNames(typeof(ElementColor));
        /// <summary>
        /// Index 0 is Closed and index 1 is Open.
        /// </summary>
        protected static string[] _alternaterStatusString = new string[] { "Closed", "Open" };
        protected static string[] _toyOccurrenceSgtring = Enum.GetNames(typeof(OccurrenceType));

        public bool isUI;
        public LECellView cellView { get; set; }

        /// <summary>
        /// Set by Start. Before that, the refreshes below are skipped and Start's own UpdateView
        /// covers them.
        /// </summary>
        protected bool _isStarted;

        protected virtual void Awake()
        {
            gameObject.name = PropertyName();
        }

        void Start()
        {
            _isStarted = true;
            UpdateView();
        }

        public abstract string PropertyName();

        public abstract bool Equals(LECellProperty other);

        public abstract bool CanDeserialize(MTJSONObject cellData);

        public abstract void RemoveSelfFromCellData(MTJSONObject cellData);

        /// <summary>
        /// The base copies nothing; it only refreshes the view once started and reports success.
        /// </summary>
        public virtual bool CopyFrom(LECellProperty other)
        {
            if (_isStarted)
            {
                UpdateView();
            }
            return true;
        }

        /// <summary>
        /// The base reads nothing; it only refreshes the view once started and reports success.
        /// </summary>
        public virtual bool Deserialize(MTJSONObject cellData)
        {
            if (_isStarted)
            {
                UpdateView();
            }
            return true;
        }

        /// <summary>
        /// The base writes nothing and reports success.
        /// </summary>
        public virtual bool Serialize(MTJSONObject cellData)
        {
            return true;
        }

        /// <summary>
        /// With includeTitle, the list starts with a text row named after the property, created
        /// under the panel's current root.
        /// </summary>
        public virtual List<RectTransform> GetPropertyInfoView(bool includeTitle)
        {
            List<RectTransform> viewList = new List<RectTransform>();
            if (includeTitle)
            {
                GameObject titleObj = PropertyViewManager.CreateChild(PropertyViewManager.Current.transform, PropertyName() + "Title");
                titleObj.AddComponent<Text>().text = PropertyName();
                viewList.Add(titleObj.transform as RectTransform);
            }
            return viewList;
        }

        public virtual void OnAddToCell()
        {
            if (_isStarted)
            {
                UpdateView();
            }
        }

        public virtual void OnRemoveFromCell()
        {
        }

        public virtual void OnCellDirectionChanged(Direction direction)
        {
        }

        /// <summary>
        /// The base takes no direction and returns false.
        /// </summary>
        public virtual bool UpdateDirection(Direction direction, bool isOut, bool reset)
        {
            return false;
        }

        public virtual bool CheckDependencies()
        {
            return true;
        }

        public virtual void ValidateDependencies()
        {
        }

        // Keeps the property on its layer of the cell (see LECellViewManager).
        protected virtual void UpdateView()
        {
            // Skipped for panel copies, for properties not in a cell and when no view manager
            // exists. The z comes from the property type's place in the manager's layer list.
            if (!isUI && cellView != null && LECellViewManager.Current != null)
            {
                TransformUtil.SetPositionZ(transform, LECellViewManager.Current.GetPropertyZOrder(GetType()), true);
            }
        }

        /// <summary>
        /// Defers UpdateView by one frame. An inactive object cannot run coroutines, so in that
        /// case nothing happens.
        /// </summary>
        public void DelayUpdateView()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateViewNextFrame());
            }
        }

        private IEnumerator UpdateViewNextFrame()
        {
            yield return null;
            UpdateView();
        }

        protected int GetFourDirectionIndex(Direction direction, int defaultIndex = 0)
        {
            // Directions outside the four, such as None, fall back to defaultIndex.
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
            return type == ElementType.JamJar || type == ElementType.PopcornBucket || type == ElementType.BubbleNozzle;
        }

        protected void SetSprite(Sprite sprite)
        {
            // Panel copies draw through a UI Image, disabled when the sprite is null, and grid
            // copies use a SpriteRenderer. Either component is added on first use.
            if (isUI)
            {
                Image image = GetComponent<Image>();
                if (image == null)
                {
                    image = gameObject.AddComponent<Image>();
                }
                image.sprite = sprite;
                image.enabled = sprite != null;
            }
            else
            {
                SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();
                if (spRenderer == null)
                {
                    spRenderer = gameObject.AddComponent<SpriteRenderer>();
                }
                spRenderer.sprite = sprite;
            }
        }

        protected void AddIDFlag(int id, Transform parent, Vector3 localPosition, string flagName = "IDFlag")
        {
            // Reuses an existing child with the flag name, so calling again moves and relabels
            // that one flag instead of adding another.
            Transform flag = parent.Find(flagName);
            if (flag == null)
            {
                GameObject flagObj = new GameObject(flagName);
                flagObj.AddComponent<TextMesh>();
                flag = flagObj.transform;
                flag.SetParent(parent, false);
            }
            flag.localPosition = localPosition;
            flag.GetComponent<TextMesh>().text = id.ToString();
        }

        protected void RemoveIDFlag(Transform parent, string flagName = "IDFlag")
        {
            // Does nothing when the parent has no such child. Destroy takes effect at the end of
            // the frame, so Find can still see the flag until then.
            Transform flag = parent.Find(flagName);
            if (flag != null)
            {
                Destroy(flag.gameObject);
            }
        }
    }
}
