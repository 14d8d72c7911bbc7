// Stands in for Unity's player loop and Time: working replacement, a deterministic frame loop with a fixed 1/60 s step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame advances time by exactly this step, where Unity measures each frame's real
        /// duration.
        /// </summary>
        public const float FrameStep = 1f / 60f;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal sealed class InvokeEntry { public MonoBehaviour target; public string method; public double due; public float repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static bool endOfFrame;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Rounds up to whole frames. For example, 0.5 s gives 0.5 / (1/60) = 30; less 0.001 that
        /// is 29.999, so 30 frames run. Without the 0.001, a float result just above 30 would round
        /// up to 31.
        /// </summary>
        public static void RunSeconds(float unscaledSeconds)
        {
            Step((int)Math.Ceiling(unscaledSeconds / FrameStep - 1e-3));
        }

        // The editor's scene build: the inactive root of a built scene counts as active (as authored)
        // for the step, and nothing wakes.
        public static void InEditor(GameObject root, Action step)
        {
            root.activeSelfField = true;
            try { step(); }
            finally { root.activeSelfField = false; }
        }

        // Destroys every object, clears the scenes and puts Time back to its defaults.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentField == null) Object.DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.Reset();
            SceneManager.Reset();
            Application.isQuitting = false;
            Exceptions.Clear();
        }

        static void Frame()
        {
            Time.Advance(FrameStep);
            SceneManager.ProcessLoads();
            RunStarts();
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-7)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try { Dispatch("FixedUpdate"); }
                finally { Time.inFixedStep = false; }
            }
            RunStarts();
            Dispatch("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Dispatch("LateUpdate");
            ResumeCoroutines(true);
            foreach (var d in destroys.ToArray())
            {
                if (d.due > Time.timeD + 1e-7) continue;
                destroys.Remove(d);
                Object.DestroyNow(d.obj);
            }
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.enabledCalled || mb.destroyed) continue;
                    mb.started = again = true;
                    Call(mb, "Start");
                }
            }
        }

        static void Dispatch(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.enabledCalled && !mb.destroyed) Call(mb, message);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.due > Time.timeD + 1e-7 || !invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
                if (!i.target.destroyed && !CallWith(i.target, i.method, null))
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        static void ResumeCoroutines(bool atEndOfFrame)
        {
            endOfFrame = atEndOfFrame;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c, atEndOfFrame)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            endOfFrame = false;
        }

        static bool Ready(Coroutine c, bool atEndOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return atEndOfFrame && !(c.waitAtEndOfFrame && c.waitFrame == Time.frameCount);
            if (atEndOfFrame) return false;
            switch (c.wait)
            {
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                case WaitForSeconds _: return c.waitFrame < Time.frameCount && Time.timeD + 1e-7 >= c.resumeAt;
                case WaitForSecondsRealtime _: return Time.unscaledTimeD + 1e-7 >= c.resumeAt;
                default: return c.waitFrame < Time.frameCount;
            }
        }

        // Runs the routine to its next yield and records what it waits for.
        internal static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
            c.wait = y;
            c.waitFrame = Time.frameCount;
            c.waitAtEndOfFrame = endOfFrame;
            if (y is WaitForSeconds ws) c.resumeAt = Time.timeD + ws.seconds;
            if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.unscaledTimeD + wr.seconds;
        }

        /// <summary>
        /// Unlike Unity, which only logs, each exception is also kept in Exceptions for a test to
        /// inspect. A TargetInvocationException from a reflected call is unwrapped first, so the
        /// list holds the exception the script threw.
        /// </summary>
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        // Calls the parameterless messages by name, as Unity does; an IEnumerator result runs as a coroutine.
        internal static void Call(object target, params string[] messages)
        {
            foreach (string m in messages) CallWith(target, m, null);
        }

        internal static bool CallWith(object target, string message, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
            return true;
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static bool inFixedStep;
        static float delta, unscaledDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time => (float)(inFixedStep ? fixedTimeD : timeD);
        public static float fixedTime => (float)fixedTimeD;
        public static float unscaledTime => (float)unscaledTimeD;
        /// <summary>
        /// Counts only the simulated unscaled frame steps, where Unity's realtimeSinceStartup is
        /// real wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledTimeD;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            unscaledDelta = step;
            delta = step * timeScale;
            timeD += delta;
            unscaledTimeD += step;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            delta = unscaledDelta = 0f;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
