// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a loaded scene, known by name.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }

        public bool isLoaded
        {
            get { return _name != null && SceneManager.IsLoaded(_name); }
        }

        public bool IsValid()
        {
            return _name != null;
        }

        /// <summary>
        /// Scenes are equal by name here, so two loaded copies of one scene count as the same;
        /// Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene lhs, Scene rhs) { return lhs._name == rhs._name; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs._name != rhs._name; }
        public override bool Equals(object other) { return other is Scene s && s._name == _name; }
        public override int GetHashCode() { return _name != null ? _name.GetHashCode() : 0; }
    }
}
