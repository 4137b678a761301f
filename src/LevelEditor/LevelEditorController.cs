namespace LevelEditor
{
    using System;
    using UnityEngine;

    public class LevelEditorController : MonoBehaviour
    {
        public class LevelModel
        {
            public event Action<LEGridModel> GridInitEnd;
        }

        public static LevelEditorController current { get; private set; }
        public static LevelModel levelModel { get; private set; }
        public static int editLevel { get; set; }
        public static bool isAppQuitting { get; private set; }
        public static LevelConfig testLevelConf { get; set; }
        public static int testLevelSeed { get; set; }

        public LEGrid grid;

        public Rect gridScreenRect
        {
            get { throw new NotImplementedException(); }
        }

        public Rect gridCameraRect
        {
            get { throw new NotImplementedException(); }
        }

        void Awake()
        {
            current = this;
        }

        void OnApplicationQuit()
        {
            isAppQuitting = true;
        }
    }
}
