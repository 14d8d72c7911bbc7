// Stands in for UnityEngine.Object: working replacement (null-equality of destroyed objects, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objectName; }
            set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj)) EngineLoop.destroys.Add((obj, Time.timeD + t));
        }

        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.SetScene(SceneManager.dontDestroyHandle);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static Object[] FindObjectsOfType(Type type) { return FindAll(type, false).ToArray(); }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        // Destruction, as at the end of a frame: OnDisable, then OnDestroy, then the object reads as null.
        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var tree = go.Subtree();
                foreach (GameObject g in tree) g.dying = true;
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb) { mb.UpdateEnabledState(); mb.StopAllCoroutines(); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) EngineLoop.Call(mb, "OnDestroy");
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    EngineLoop.objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                if (c is MonoBehaviour mb)
                {
                    mb.dying = true;
                    mb.UpdateEnabledState();
                    mb.StopAllCoroutines();
                    if (mb.awoken) EngineLoop.Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                Forget(c);
            }
            else
            {
                if (obj is ScriptableObject) EngineLoop.Call(obj, "OnDisable", "OnDestroy");
                obj.destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Remove(mb);
                EngineLoop.invokes.RemoveAll(i => i.target == mb);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return t == null ? Clone(original, null, false, default, default)
                : Clone(original, null, true, t.position, t.rotation);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            Transform t = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return worldPositionStays && t != null ? Clone(original, parent, true, t.position, t.rotation) : Clone(original, parent, false, default, default);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, true, position, rotation); }

        // A copy of the object, its children and its components' fields; references into the copied hierarchy point to the copy.
        static T Clone<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                // Objects outside a hierarchy start as a member-wise copy, so any field that
                // CopyFields does not overwrite keeps the original's value and shares its arrays
                // and other references. That means every field of types other than
                // ScriptableObject, and a ScriptableObject's unserialized fields. Unity gives the
                // copy its own data, with unserialized fields at their initial values.
                Object copy = (Object)((Object)original).MemberwiseClone();
                copy.destroyed = false;
                map[original] = copy;
                if (original is ScriptableObject) CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) EngineLoop.Call(copy, "Awake", "OnEnable");
                return (T)copy;
            }
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CopyTree(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
                if (!(from is Transform)) CopyFields(from, to, map, 0);
            }
            root.name = source.name + "(Clone)";
            root.transform.SetParentRaw(parent);
            if (setPose) { root.transform.position = position; root.transform.rotation = rotation; }
            root.SetScene(parent != null ? parent.go.sceneHandle : SceneManager.activeHandle);
            root.RefreshActive();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(src.name, src.transform.GetType());
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.activeSelfField = src.activeSelfField;
            copy.transform.CopyLocal(src.transform);
            map[src] = copy;
            map[src.transform] = copy.transform;
            pairs.Add((src.transform, copy.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in src.transform.children)
                CopyTree(child.go, map, pairs).transform.SetParentRaw(copy.transform);
            return copy;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        // Game types copy what Unity serializes; stand-in types (native state in Unity) copy every field.
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool native = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!native && !JsonUtility.IsSerialized(f)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (value is string || value is Delegate || depth > 10) return value;
            if (t.IsValueType)
            {
                if (t.Assembly != engineAssembly || !Array.Exists(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => !f.FieldType.IsValueType)) return value;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, box, map, depth + 1);
                return box;
            }
            if (map.TryGetValue(value, out object seen)) return seen;
            if (value is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[value] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) && !(value is IList) && !(value is IDictionary)) return value;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[value] = copy;
            if (value is IList list && copy is IList nl)
                foreach (object e in list) nl.Add(CloneValue(e, map, depth + 1));
            else if (value is IDictionary dict && copy is IDictionary nd)
                foreach (DictionaryEntry e in dict) nd[CloneValue(e.Key, map, depth + 1)] = CloneValue(e.Value, map, depth + 1);
            else
                CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
