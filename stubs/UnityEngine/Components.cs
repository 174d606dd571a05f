// Stands in for Unity's asset and rendering components (UnityEngine): sprites, fonts, audio,
// renderers, 3D text, particle systems and legacy animation. They hold the state the game sets;
// nothing is drawn, and a played sound is printed.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            System.Console.WriteLine("Audio: play " + clip.name);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A view of the system's main settings: setting a property sets it on the system.
        public struct MainModule
        {
            private ParticleSystem m_System;

            public MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startSize
            {
                get { return m_System.m_StartSize; }
                set { m_System.m_StartSize = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return m_System.m_StartSpeed; }
                set { m_System.m_StartSpeed = value; }
            }
        }

        // A view of the system's velocity over lifetime: setting a property sets it on the system.
        public struct VelocityOverLifetimeModule
        {
            private ParticleSystem m_System;

            public VelocityOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float xMultiplier
            {
                get { return m_System.m_VelocityXMultiplier; }
                set { m_System.m_VelocityXMultiplier = value; }
            }
        }

        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private float m_VelocityXMultiplier = 1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public VelocityOverLifetimeModule velocityOverLifetime
        {
            get { return new VelocityOverLifetimeModule(this); }
        }

        public void Play()
        {
        }
    }

    public class Animation : Behaviour
    {
        private bool m_IsPlaying;
        private string m_Clip;

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        public bool IsPlaying(string name)
        {
            return m_IsPlaying && m_Clip == name;
        }

        public void Play()
        {
            m_IsPlaying = true;
            m_Clip = null;
        }

        public void Play(string animation)
        {
            m_IsPlaying = true;
            m_Clip = animation;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        // Sets the animations back to their start; no frames are kept here.
        public void Rewind()
        {
        }
    }
}
