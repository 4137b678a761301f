/*
 * One grid cell in the level editor, holding at most one property per property type. Assigning
 * model rebuilds the properties from its JSON data. AddProperty parents a property, places it on
 * its layer, applies the panel's visibility setting and tells the grid; removal runs the reverse
 * steps and can strip the property from the model data. Serialize collects the properties back
 * into JSON, and direction changes are passed on to every property.
 */
namespace LevelEditor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;

    public class LECellView : MonoBehaviour
    {
        private LECellModel _model;
        private Direction _direction = Direction.None;
        /// <summary>
        /// Keyed by the property's runtime type, which is why adding a second property of the same
        /// type replaces the first.
        /// </summary>
        private readonly Dictionary<Type, LECellProperty> _properties = new Dictionary<Type, LECellProperty>();
        private SpriteRenderer _tile;

        // Setting the model builds the cell's properties from its data.
        public LECellModel model
        {
            get { return _model; }
            set
            {
                _model = value;
                // Clears the old properties without telling the grid or touching the new model's
                // data. Then every known type is tried: each one is created, kept if it can read
                // the data, and destroyed otherwise.
                RemoveAllProperties(false, true, false);
                if (_model != null && _model.data != null && LECellViewManager.Current != null)
                {
                    Type[] types = LECellViewManager.Current.GetAllPropertyTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        LECellProperty property = LECellViewManager.Current.CreateCellProperty(types[i]);
                        if (property.CanDeserialize(_model.data) && property.Deserialize(_model.data))
                        {
                            AddProperty(property);
                        }
                        else
                        {
                            // DestroyImmediate removes the rejected object at once rather than at
                            // the end of the frame.
                            DestroyImmediate(property.gameObject);
                        }
                    }
                }
            }
        }

        public Direction direction
        {
            get { return _direction; }
            set
            {
                // Setting the same direction again does not notify the properties.
                if (_direction == value)
                {
                    return;
                }
                _direction = value;
                // A copy is iterated so that properties added or removed by a handler do not break
                // the loop.
                foreach (LECellProperty property in new List<LECellProperty>(_properties.Values))
                {
                    property.OnCellDirectionChanged(value);
                }
            }
        }

        // The direction the cell's own arrow gives; None when the cell follows the cell leading into it.
        public Direction assignedDirection
        {
            get
            {
                LEDirection directionProperty = GetProperty<LEDirection>();
                return directionProperty != null ? directionProperty.direction : Direction.None;
            }
        }

        public bool isDisable
        {
            get { return HasProperty<LEDisable>(); }
        }

        public bool isVisible
        {
            get { return tile.enabled; }
        }

        private SpriteRenderer tile
        {
            // Adds the tile SpriteRenderer on first access and reuses it after that.
            get
            {
                if (_tile == null)
                {
                    _tile = gameObject.AddComponent<SpriteRenderer>();
                }
                return _tile;
            }
        }

        void Awake()
        {
            SetTileVisible(true);
        }

        public void AddProperty(LECellProperty property)
        {
            Type type = property.GetType();
            // Any property of the same type is removed first, with grid notification, model
            // cleanup and destruction.
            RemoveProperty(type);
            _properties.Add(type, property);
            property.cellView = this;
            Transform tf = property.transform;
            tf.SetParent(transform, false);
            // The z is the layer offset from LECellViewManager, for example -0.01 for the first
            // listed type, or 0 when no manager exists.
            tf.localPosition = new Vector3(0f, 0f, LECellViewManager.Current != null ? LECellViewManager.Current.GetPropertyZOrder(type) : 0f);
            if (OperationManager.Current != null)
            {
                // Hidden at once if the editor currently hides this property type.
                property.gameObject.SetActive(OperationManager.Current.IsPropertyVisible(type));
            }
            property.OnAddToCell();
            // Only grid properties are reported to the grid; panel copies stay out of it.
            if (!property.isUI && LevelEditorController.current != null)
            {
                LevelEditorController.current.grid.OnPropertyAddToCell(property, this);
            }
        }

        public T GetProperty<T>() where T : LECellProperty
        {
            return GetProperty(typeof(T)) as T;
        }

        public LECellProperty GetProperty(Type propertyType)
        {
            LECellProperty property;
            // Null when the cell has no property of exactly that type. A subclass instance is
            // keyed by its own type, so it is not found under its base type.
            _properties.TryGetValue(propertyType, out property);
            return property;
        }

        public bool HasProperty<T>() where T : LECellProperty
        {
            return HasProperty(typeof(T));
        }

        public bool HasProperty(Type propertyType)
        {
            return _properties.ContainsKey(propertyType);
        }

        public void RemoveProperty(Type propertyType)
        {
            LECellProperty property;
            if (!_properties.TryGetValue(propertyType, out property))
            {
                return;
            }
            RemoveProperty(property, true, true, true);
        }

        public void RemoveAllProperties(bool notifyGrid, bool destroy, bool updateModel)
        {
            // Iterates a copy because RemoveProperty changes the dictionary.
            foreach (LECellProperty property in new List<LECellProperty>(_properties.Values))
            {
                RemoveProperty(property, notifyGrid, destroy, updateModel);
            }
        }

        public void SetPropertyVisible(Type propertyType, bool visible)
        {
            LECellProperty property;
            if (_properties.TryGetValue(propertyType, out property))
            {
                property.gameObject.SetActive(visible);
            }
        }

        public void SetTileVisible(bool visible)
        {
            tile.enabled = visible;
        }

        // Writes every property into cellData (the model's data when null); clone writes into a copy instead.
        public MTJSONObject Serialize(MTJSONObject cellData, bool clone = false)
        {
            if (cellData == null)
            {
                // Without a model, a fresh dictionary is filled.
                cellData = _model != null ? _model.data : MTJSONObject.CreateDict();
            }
            if (clone)
            {
                // Cloning leaves the source untouched, including the model's own data when
                // cellData was null.
                cellData = cellData.Clone();
            }
            foreach (LECellProperty property in _properties.Values)
            {
                property.Serialize(cellData);
            }
            return cellData;
        }

        private void RemoveProperty(LECellProperty property, bool notifyGrid, bool destroy, bool updateModel)
        {
            Type type = property.GetType();
            // OnRemoveFromCell runs while cellView is still set, and the grid is told before the
            // property leaves the dictionary.
            property.OnRemoveFromCell();
            if (notifyGrid && !property.isUI && LevelEditorController.current != null)
            {
                LevelEditorController.current.grid.OnPropertyRemoveFromCell(property, this);
            }
            _properties.Remove(type);
            // updateModel strips the property's keys from the model data. The model setter passes
            // false so that the new data is kept.
            if (updateModel && _model != null && _model.data != null)
            {
                property.RemoveSelfFromCellData(_model.data);
            }
            property.cellView = null;
            if (destroy)
            {
                Destroy(property.gameObject);
            }
            // Removing a direction or teleporter makes the grid recompute every cell's direction,
            // run as a coroutine on the grid.
            if (notifyGrid && (type == typeof(LEDirection) || type == typeof(LETeleporter)) && LevelEditorController.current != null)
            {
                LEGrid grid = LevelEditorController.current.grid;
                grid.StartCoroutine(grid.UpdateAllCellDirections());
            }
        }
    }
}
