// Stand-in for the Unity engine: plain holders for audio, Animator and ParticleSystem (nothing is played or drawn).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        // length = lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;

        // Playing from Play() until the clip's length has passed.
        public bool isPlaying => playing && clip != null && Time.realtimeNow - startedAt < clip.length;

        public void Play() { playing = true; startedAt = Time.realtimeNow; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        internal int state;

        public void Play(int stateNameHash) => state = stateNameHash;
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;

        // A stable hash of the name (CRC-32 of its UTF-8 bytes).
        public static int StringToHash(string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(name ?? "");
            return (int)Crc32.Compute(b, 0, b.Length);
        }
    }

    public sealed class ParticleSystem : Component
    {
        float rate = 10f;
        internal bool playing;

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Like Unity's, a handle: setting through a copy changes the system.
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value.constant; }
        }

        public EmissionModule emission => new EmissionModule { system = this };
        public void Play() => playing = true;
        public void Simulate(float t) { }
    }
}
