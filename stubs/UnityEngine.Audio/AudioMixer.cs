// Stand-in for Unity's AudioMixer and AudioMixerSnapshot: a plain stand-in; keeps exposed parameter values and the snapshot last transitioned to, and mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [System.NonSerialized] private Dictionary<string, float> parameters;
        [System.NonSerialized] private Dictionary<string, AudioMixerSnapshot> snapshots;

        // Not Unity API: the snapshot this mixer was last told to transition to.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            (parameters ??= new Dictionary<string, float>())[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return parameters != null && parameters.TryGetValue(name, out value);
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            snapshots ??= new Dictionary<string, AudioMixerSnapshot>();
            if (!snapshots.TryGetValue(name, out AudioMixerSnapshot snapshot)) snapshots[name] = snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
            return snapshot;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null) audioMixer.currentSnapshot = this;
        }
    }
}
