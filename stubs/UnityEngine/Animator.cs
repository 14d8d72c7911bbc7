// Stand-in for Unity's Animator, AnimatorStateInfo, RuntimeAnimatorController and AnimationClip: a plain stand-in; keeps the state it was told to play and the triggers set, and animates nothing (animation events are raised by the host or a test).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;
        public float length { get => m_Length; set => m_Length = value; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => this.name == name;
    }

    public class Animator : Behaviour
    {
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [System.NonSerialized] private AnimatorStateInfo state;
        [System.NonSerialized] private Dictionary<string, bool> triggers;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = new AnimatorStateInfo { name = stateName, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;

        public void SetTrigger(string name) => Triggers()[name] = true;

        public void ResetTrigger(string name) => Triggers()[name] = false;

        // A trigger reads back as a bool parameter: true from SetTrigger until ResetTrigger (no state machine consumes it).
        public bool GetBool(string name) => Triggers().TryGetValue(name, out bool value) && value;

        public void StopPlayback() { }

        public void Update(float deltaTime) { }

        private Dictionary<string, bool> Triggers() => triggers ??= new Dictionary<string, bool>();
    }
}
