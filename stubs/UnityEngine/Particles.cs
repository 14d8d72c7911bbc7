// Stand-in for Unity's ParticleSystem and its modules: a plain stand-in; keeps its settings, whether it plays and how many particles were emitted, and simulates nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] private float m_Radius = 1f;
        [SerializeField] private Vector3 m_ShapeRotation;
        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private int count;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public bool isPlaying => playing;
        /// <summary>
        /// Only Emit and Clear change this count. A playing system emits nothing by itself and no
        /// particle dies, whereas in Unity the count rises with the emission rate while playing and
        /// falls as lifetimes end.
        /// </summary>
        public int particleCount => count;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.playing = false;
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.count = 0;
        }

        public void Emit(int count) => this.count += Mathf.Max(0, count);

        private ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.m_StartColor; set => system.m_StartColor = value; }
            public MinMaxCurve startSpeed { get => system.m_StartSpeed; set => system.m_StartSpeed = value; }
            public MinMaxCurve startLifetime { get => system.m_StartLifetime; set => system.m_StartLifetime = value; }
            public bool loop { get => system.m_Loop; set => system.m_Loop = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get => system.m_RateOverTime; set => system.m_RateOverTime = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public float radius { get => system.m_Radius; set => system.m_Radius = value; }
            public Vector3 rotation { get => system.m_ShapeRotation; set => system.m_ShapeRotation = value; }
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_Constant;
            public MinMaxCurve(float constant) { m_Constant = constant; }
            public float constant { get => m_Constant; set => m_Constant = value; }
            public float Evaluate(float time) => m_Constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;
            public MinMaxGradient(Color color) { m_ColorMin = color; m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) { m_ColorMin = min; m_ColorMax = max; }
            public Color color { get => m_ColorMax; set => m_ColorMin = m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
