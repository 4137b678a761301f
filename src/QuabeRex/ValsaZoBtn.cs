/*
 * Shows the frame rate and total allocated memory in two Text fields, refreshing them every
 * UpdateInterval seconds of real time. Label strings are built once in Start and picked by index,
 * so values in range need no new string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

namespace QuabeRex {
    public class ValsaZoBtn : MonoBehaviour {
        [SerializeField]
        private Text _fpsText;
        [SerializeField]
        private Text _memText;
        public float UpdateInterval = 0.5f;

        private float _fLastInterval;//上一个记录点
        private int _iFrames;//自上一个记录点终到当前已经显示的帧数
        private int _fFps;//记录的fps值

        private int lastFps = -1;
        private int lastMem = -1;

        private string[] _fpsStrs = new string[61];
        private string[] _memStrs = new string[512];

        private void Start() {
            _fLastInterval = Time.realtimeSinceStartup;
            _iFrames = 0;

            for (int i = 0; i < _fpsStrs.Length; ++i) {
                _fpsStrs[i] = "FPS:" + i;
            }

            for (int i = 0; i < _memStrs.Length; ++i) {
                _memStrs[i] = "MEM:" + i;
            }
        }

        void Update() {
            _iFrames++;
            if (Time.realtimeSinceStartup > _fLastInterval + UpdateInterval) {
                // Example: 31 frames over 0.52 s gives 59.6, which rounds to 60. Anything above 60
                // is clamped so the index stays within the 61 prebuilt strings.
                _fFps = Mathf.RoundToInt(_iFrames / (Time.realtimeSinceStartup - _fLastInterval));
                if (_fFps > 60) {
                    _fFps = 60;
                }
                _iFrames = 0;
                _fLastInterval = Time.realtimeSinceStartup;
                _fpsText.text = _fpsStrs[_fFps];

                // Whole megabytes, truncated. Values of 512 and above fall back to building the
                // string.
                uint mem = Profiler.GetTotalAllocatedMemory() / 1024 / 1024;
                if (mem < _memStrs.Length) {
                    _memText.text = _memStrs[mem];
                }
                else {
                    _memText.text = "Mem:" + mem;
                }
            }
        }
    }
}
