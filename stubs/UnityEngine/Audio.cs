// Stand-in for Unity's audio (AudioSource, AudioClip, UnityEngine.Audio's AudioMixer): no sound output here, the parts keep state, a source tells the host each clip it starts and the mixer prints the levels it is set to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        [NonSerialized] private bool playing;
        [NonSerialized] private float playStart;
        [NonSerialized] private float oneShotEnd = -1f;

        public static event Action<AudioSource, AudioClip> Started;

        public AudioClip clip { get; set; }

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float spatialBlend { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get
            {
                var now = Time.realtimeSinceStartup;
                // The end of play is the clip length in real seconds, whatever the pitch, whereas
                // in Unity a pitch of 2 ends a clip in half its length.
                if (playing && (clip == null || (!loop && now >= playStart + clip.length)))
                {
                    playing = false;
                }
                return playing || now < oneShotEnd;
            }
        }

        public void Play()
        {
            playing = clip != null;
            playStart = Time.realtimeSinceStartup;
            if (playing)
            {
                Started?.Invoke(this, clip);
            }
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = -1f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                oneShotEnd = Mathf.Max(oneShotEnd, Time.realtimeSinceStartup + clip.length);
                Started?.Invoke(this, clip);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(string path)
        {
            this.path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }

        internal string path { get; }
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        private AudioMixer()
        {
        }

        public static AudioMixer Create(params string[] groupPaths)
        {
            var mixer = new AudioMixer { name = "AudioMixer" };
            mixer.groups.AddRange(groupPaths.Select(p => new AudioMixerGroup(p)));
            return mixer;
        }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            Console.WriteLine("AudioMixer " + name + " set to " + value + " dB");
            // Any name is accepted and kept, where Unity returns false for a name that is not an
            // exposed parameter; GetFloat here fails until that name is set.
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.path == subPath || g.path.StartsWith(subPath + "/")).ToArray();
        }
    }
}
