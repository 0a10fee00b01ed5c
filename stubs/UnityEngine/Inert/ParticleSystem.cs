// Stands in for Unity's ParticleSystem: no particles are emitted headless. The main module keeps
// its duration (read back for timing, 5 seconds by default as in Unity) and start colour.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _duration = 5f;
        private MinMaxGradient _startColor = new MinMaxGradient { colorMin = Color.white, colorMax = Color.white };

        public ParticleSystem()
        {
        }

        /// <summary>A view of this system's settings; writes through it change the system.</summary>
        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public MinMaxGradient startColor
            {
                get { return _system._startColor; }
                set { _system._startColor = value; }
            }
        }

        /// <summary>A colour range the start colour is picked from.</summary>
        public struct MinMaxGradient
        {
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
        }
    }
}
