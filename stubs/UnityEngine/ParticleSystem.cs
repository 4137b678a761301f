// Stand-in for Unity's ParticleSystem (UnityEngine): emits nothing; keeps play state and the module settings scripts set.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only a constant; Unity's MinMaxCurve also has curve and random-between-two modes
        /// and converts implicitly from a float.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }

        /// <summary>
        /// Holds a single color; Unity's MinMaxGradient also has gradient and random-between modes.
        /// </summary>
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _owner;

            internal MainModule(ParticleSystem owner)
            {
                _owner = owner;
            }

            public MinMaxGradient startColor
            {
                get { return _owner._startColor; }
                set { _owner._startColor = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _owner;

            internal EmissionModule(ParticleSystem owner)
            {
                _owner = owner;
            }

            public bool enabled
            {
                get { return _owner._emissionEnabled; }
                set { _owner._emissionEnabled = value; }
            }
        }

        private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        private float _duration = 5f;
        private bool _emissionEnabled = true;
        private bool _isPlaying;
        private bool _isPaused;

        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float gravityModifier { get; set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            SetState(true, false, withChildren);
        }

        private void SetState(bool playing, bool paused, bool withChildren)
        {
            _isPlaying = playing;
            _isPaused = paused;
            if (withChildren)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                    ps.SetState(playing, paused, false);
        }
    }
}
