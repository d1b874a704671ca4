// Stand-in for UnityEngine's ParticleSystem and ParticleSystemRenderer: nothing is simulated or drawn; the modules write through to the system that owns them, which keeps the values and its play state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private Particle[] m_Particles = new Particle[0];
        private MinMaxCurve m_StartSpeed = 5f;
        private MinMaxCurve m_StartSize = 1f;
        private MinMaxCurve m_StartLifetime = 5f;
        private MinMaxGradient m_StartColor = Color.white;
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_RateOverTime = 10f;
        private Burst[] m_Bursts = new Burst[0];
        private Vector3 m_ShapeScale = Vector3.one;
        private Vector3 m_ShapePosition;
        private MinMaxCurve m_InheritVelocityCurve;
        private List<Component> m_TriggerColliders = new List<Component>();

        public uint randomSeed { get; set; }
        public bool isPlaying => m_Playing;
        /// <summary>
        /// Counts only what SetParticles stored, because nothing is emitted or simulated here; in
        /// Unity the count follows live particles as they spawn and die.
        /// </summary>
        public int particleCount => m_Particles.Length;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public InheritVelocityModule inheritVelocity => new InheritVelocityModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        private IEnumerable<ParticleSystem> systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in systems(withChildren))
            {
                if (ps.gameObject.activeInHierarchy)
                    ps.m_Playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in systems(withChildren))
                ps.m_Playing = false;
        }

        /// <summary>
        /// Pause only clears the play flag, just as Stop does; Unity's Pause also freezes the
        /// particles where they are and reports the system as paused.
        /// </summary>
        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in systems(withChildren))
                ps.m_Playing = false;
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in systems(withChildren))
                ps.m_Particles = new Particle[0];
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Mathf.Min(particles.Length, m_Particles.Length);
            System.Array.Copy(m_Particles, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new Particle[Mathf.Clamp(size, 0, particles.Length)];
            System.Array.Copy(particles, m_Particles, m_Particles.Length);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public MinMaxCurve(float constant)
            {
                constantMin = 0f;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }

            public Burst(float time, MinMaxCurve count)
            {
                this.time = time;
                this.count = count;
            }

            public Burst(float time, short count) : this(time, new MinMaxCurve(count))
            {
            }

            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount))
            {
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public MinMaxCurve startSpeed
            {
                get => m_ParticleSystem.m_StartSpeed;
                set => m_ParticleSystem.m_StartSpeed = value;
            }

            public MinMaxCurve startSize
            {
                get => m_ParticleSystem.m_StartSize;
                set => m_ParticleSystem.m_StartSize = value;
            }

            public MinMaxCurve startLifetime
            {
                get => m_ParticleSystem.m_StartLifetime;
                set => m_ParticleSystem.m_StartLifetime = value;
            }

            public MinMaxGradient startColor
            {
                get => m_ParticleSystem.m_StartColor;
                set => m_ParticleSystem.m_StartColor = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get => m_ParticleSystem.m_EmissionEnabled;
                set => m_ParticleSystem.m_EmissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => m_ParticleSystem.m_RateOverTime;
                set => m_ParticleSystem.m_RateOverTime = value;
            }

            public void SetBurst(int index, Burst burst)
            {
                Burst[] bursts = m_ParticleSystem.m_Bursts;
                if (index >= bursts.Length)
                {
                    System.Array.Resize(ref bursts, index + 1);
                    m_ParticleSystem.m_Bursts = bursts;
                }
                bursts[index] = burst;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal ShapeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public Vector3 scale
            {
                get => m_ParticleSystem.m_ShapeScale;
                set => m_ParticleSystem.m_ShapeScale = value;
            }

            public Vector3 position
            {
                get => m_ParticleSystem.m_ShapePosition;
                set => m_ParticleSystem.m_ShapePosition = value;
            }
        }

        public struct InheritVelocityModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal InheritVelocityModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public MinMaxCurve curve
            {
                get => m_ParticleSystem.m_InheritVelocityCurve;
                set => m_ParticleSystem.m_InheritVelocityCurve = value;
            }
        }

        public struct TriggerModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal TriggerModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public void SetCollider(int index, Component collider)
            {
                List<Component> colliders = m_ParticleSystem.m_TriggerColliders;
                while (colliders.Count <= index)
                    colliders.Add(null);
                colliders[index] = collider;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        private Material m_TrailMaterial;

        /// <summary>
        /// An unset trail material gives a new Material with no shader here, made once and then
        /// kept, where Unity returns null.
        /// </summary>
        public Material trailMaterial
        {
            get
            {
                if (m_TrailMaterial == null)
                    m_TrailMaterial = new Material((Shader)null);
                return m_TrailMaterial;
            }
            set => m_TrailMaterial = value;
        }
    }
}
