// Stands in for MonoBehaviour, coroutines and yield instructions: working replacement driven by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Behaviour base class whose Invoke, coroutine and enable-state calls only add, mark or remove
    /// entries in EngineLoop's shared lists, which EngineLoop then runs. The yield instruction
    /// classes just carry the wait data that loop reads.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled, dying;

        // OnEnable/OnDisable follow "enabled, awake and in an active hierarchy".
        internal void UpdateEnabledState()
        {
            bool on = awoken && enabledField && !dying && !destroyed && go != null && go.activeInHierarchy;
            if (on == enabledCalled) return;
            enabledCalled = on;
            EngineLoop.Call(this, on ? "OnEnable" : "OnDisable");
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (!destroyed) EngineLoop.invokes.Add(new EngineLoop.InvokeEntry { target = this, method = methodName, due = Time.timeD + time, repeat = repeatRate });
        }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
        public bool IsInvoking() { return EngineLoop.invokes.Exists(i => i.target == this); }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Exists(i => i.target == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(c);
            EngineLoop.Advance(c);
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        public void StopAllCoroutines() { Stop(c => true); }

        void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in EngineLoop.coroutines)
                if (c.owner == this && match(c)) c.done = true;
            EngineLoop.coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int waitFrame;
        internal bool waitAtEndOfFrame, done;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
        }
    }
}
