// Stands in for GameObject, Component and Behaviour: working replacement (components, active state, tags, lookups, messages).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject, Component and Behaviour with plain lists. Every new object
    /// registers itself with EngineLoop, and its components sit in one list that includes the
    /// Transform. Activation walks the child subtree, calling Awake, OnEnable and OnDisable through
    /// EngineLoop. Component lookups, Find and SendMessage scan those same lists.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, dying;
        internal int sceneHandle;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            sceneHandle = SceneManager.activeHandle;
            EngineLoop.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws a UnityException when a tag
        /// that is not defined in the tag manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene => new Scene(sceneHandle);
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !dying && activeSelfField && (transform.parentField == null || transform.parentField.go.activeInHierarchy);
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            RefreshActive();
        }

        // Awake on first activation, then OnEnable/OnDisable as the state in the hierarchy changed.
        internal void RefreshActive()
        {
            foreach (GameObject g in Subtree())
            {
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active && !mb.awoken && mb.go == g)
                    {
                        mb.awoken = true;
                        EngineLoop.Call(mb, "Awake");
                    }
                    mb.UpdateEnabledState();
                    if (!active) mb.StopAllCoroutines();
                }
            }
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children) list.Add(child.go);
            return list;
        }

        internal void SetScene(int handle)
        {
            foreach (GameObject g in Subtree()) g.sceneHandle = handle;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform t) transform = t;
            if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (transform.GetType() != componentType)
                {
                    var t = (Transform)Activator.CreateInstance(componentType, true);
                    t.go = this;
                    transform.ReplaceWith(t);
                    components[components.IndexOf(transform)] = t;
                    transform = t;
                }
                return transform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(componentType, true);
            JsonUtility.FillSerialized(c);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.awoken = true;
                EngineLoop.Call(mb, "Awake");
                mb.UpdateEnabledState();
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), true, false, false, false)); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return First<T>(Collect(typeof(T), includeInactive, true, false, true)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(Collect(typeof(T), includeInactive, true, false, false)); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return First<T>(Collect(typeof(T), includeInactive, false, true, true)); }

        internal List<Component> Collect(Type type, bool includeInactive, bool children, bool parents, bool firstOnly)
        {
            var found = new List<Component>();
            if (parents)
            {
                for (Transform t = transform; t != null; t = t.parentField)
                    if (Gather(t.go, type, includeInactive, found, firstOnly)) break;
            }
            else Walk(this, type, includeInactive, children, found, firstOnly);
            return found;
        }

        static bool Walk(GameObject g, Type type, bool includeInactive, bool children, List<Component> found, bool firstOnly)
        {
            if (Gather(g, type, includeInactive, found, firstOnly)) return true;
            if (children)
                foreach (Transform t in g.transform.children)
                    if (Walk(t.go, type, includeInactive, true, found, firstOnly)) return true;
            return false;
        }

        static bool Gather(GameObject g, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !g.activeInHierarchy) return false;
            foreach (Component c in g.components)
            {
                if (!type.IsInstanceOfType(c)) continue;
                found.Add(c);
                if (firstOnly) return true;
            }
            return false;
        }

        static T First<T>(List<Component> list) { return list.Count > 0 ? (T)(object)list[0] : default; }
        static T[] Cast<T>(List<Component> list)
        {
            var a = new T[list.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
            return a;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= EngineLoop.CallWith(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>
        /// Only an exact name match is found here, so a path such as "Parent/Child" finds nothing,
        /// while Unity's Find also accepts slash-separated hierarchy paths.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineLoop.objects)
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in EngineLoop.objects)
                if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb) mb.UpdateEnabledState();
            }
        }

        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }
}
