// Stand-in for Unity's AudioSource, AudioClip and AudioSettings: a plain stand-in; keeps what it is told (playing from Play until Stop) and plays nothing.
namespace UnityEngine
{
    public enum AudioSpeakerMode { Raw = 0, Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
    }

    public static class AudioSettings
    {
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);

        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;

        private static AudioConfiguration configuration = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo };

        public static AudioConfiguration GetConfiguration() => configuration;

        // As in Unity, a reset raises OnAudioConfigurationChanged with deviceWasChanged false.
        public static bool Reset(AudioConfiguration config)
        {
            configuration = config;
            OnAudioConfigurationChanged?.Invoke(false);
            return true;
        }
    }

    public class AudioClip : Object
    {
        [SerializeField] private int m_Samples;
        [SerializeField] private int m_Frequency = 44100;
        public int samples => m_Samples;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float m_Time;
        [System.NonSerialized] private int m_TimeSamples;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        /// <summary>
        /// Here time and timeSamples are separate fields that never advance while playing, where in
        /// Unity they follow playback and setting one moves the other.
        /// </summary>
        public float time { get => m_Time; set => m_Time = value; }
        public int timeSamples { get => m_TimeSamples; set => m_TimeSamples = value; }
        public bool isPlaying => playing;

        public void Play() => playing = true;

        /// <summary>
        /// PlayDelayed and PlayScheduled ignore their timing and set isPlaying at once, where Unity
        /// starts playback only after the delay or at the scheduled time.
        /// </summary>
        public void PlayDelayed(float delay) => playing = true;

        public void PlayScheduled(double time) => playing = true;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        public void Stop() => playing = false;
    }
}
