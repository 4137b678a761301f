/*
 * Registry of the editor's cell property types and a factory for them, reachable through Current
 * while an instance is alive. The order of the type list decides both the order in which
 * LECellView tries types when loading a cell and each type's z offset.
 */
namespace LevelEditor
{
    using System;
    using UnityEngine;

    public class LECellViewManager : MonoBehaviour
    {
        // Every cell property, bottom layer first: the later a type stands, the nearer to the camera it is drawn.
        private static readonly Type[] _propertyTypes = new Type[]
        {
            typeof(LEDisable), typeof(LEConveyor), typeof(LERoad), typeof(LEDyeRug), typeof(LEJam), typeof(LECollection),
            typeof(LEElement), typeof(LECurtain), typeof(LEObstacle), typeof(LEDirection), typeof(LEExit),
            typeof(LEGenerator), typeof(LEShaft), typeof(LETeleporter), typeof(LEMoveToCamera), typeof(LENozzle),
        };

        private const float _zStep = 0.01f;

        /// <summary>
        /// Set by the latest Awake, and cleared on destroy only if it is still this instance.
        /// </summary>
        public static LECellViewManager Current { get; private set; }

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

        public Type[] GetAllPropertyTypes()
        {
            // Returns a copy, so callers cannot reorder the shared list.
            return (Type[])_propertyTypes.Clone();
        }

        public T CreateCellProperty<T>() where T : LECellProperty
        {
            return (T)CreateCellProperty(typeof(T));
        }

        public LECellProperty CreateCellProperty(Type propertyType)
        {
            // Each property gets a new GameObject of its own, named after its type.
            return (LECellProperty)new GameObject(propertyType.Name).AddComponent(propertyType);
        }

        public float GetPropertyZOrder<T>() where T : LECellProperty
        {
            return GetPropertyZOrder(typeof(T));
        }

        public float GetPropertyZOrder(Type propertyType)
        {
            // The index plus one, times the step, negated. LEDisable gives -0.01 and LENozzle,
            // sixteenth in the list, gives -0.16; a type that is not listed gives 0.
            return -(Array.IndexOf(_propertyTypes, propertyType) + 1) * _zStep;
        }
    }
}
