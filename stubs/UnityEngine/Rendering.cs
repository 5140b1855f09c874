// Stand-in for Unity's rendering parts (SpriteRenderer, Sprite, TrailRenderer, ParticleSystem, Camera, Gizmos, ColorUtility, AnimationCurve): nothing is drawn here, they keep state.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        /// <summary>
        /// Unity's Sprite.Create builds a sprite from a texture, a rect and a pivot, but this one
        /// takes only a name.
        /// </summary>
        public static Sprite Create(string name)
        {
            return new Sprite { name = name };
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled { get; set; } = true;

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Component
    {
        public float time { get; set; } = 5f;
    }

    public class ParticleSystem : Component
    {
        private bool playing;
        private float m_StartSize = 1f;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startSize
            {
                get { return system.m_StartSize; }
                set { system.m_StartSize = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public float aspect => (float)Screen.window.width / Screen.window.height;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// The body is empty here, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        private static int ToByte(float value)
        {
            return (int)Math.Round(Mathf.Clamp01(value) * 255f);
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; }

        public float value { get; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>
        /// This interpolates linearly between neighbouring keys. Unity instead uses each key's
        /// tangents, which are flat for keys built from only a time and a value, so values between
        /// keys differ from Unity's.
        /// </summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (var i = 1; i < m_Keys.Length; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    var a = m_Keys[i - 1];
                    var b = m_Keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
