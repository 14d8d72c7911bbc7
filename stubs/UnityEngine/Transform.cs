// Stands in for Transform and RectTransform: working replacement (hierarchy, local/world position, scale, z rotation); RectTransform's layout values are plain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        float localZ;

        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Vector3 position
        {
            get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 lossyScale => parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);

        float worldZ => parentField == null ? localZ : parentField.worldZ + localZ;
        float parentZ => parentField == null ? 0f : parentField.worldZ;
        public Quaternion localRotation { get { return Quaternion.Euler(0f, 0f, localZ); } set { SetZ(ZOf(value)); } }
        public Quaternion rotation { get { return Quaternion.Euler(0f, 0f, worldZ); } set { SetZ(ZOf(value) - parentZ); } }
        public Vector3 localEulerAngles { get { return new Vector3(0f, 0f, Wrap(localZ)); } set { SetZ(value.z); } }
        public Vector3 eulerAngles { get { return new Vector3(0f, 0f, Wrap(worldZ)); } set { SetZ(value.z - parentZ); } }
        public Vector3 right => Turn(worldZ, new Vector3(1f, 0f, 0f));
        public Vector3 up => Turn(worldZ, new Vector3(0f, 1f, 0f));

        void SetZ(float z) { localZ = z; hasChanged = true; }
        static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }
        static float ZOf(Quaternion q) { return (float)(Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.y * q.y + q.z * q.z)) * 180.0 / Math.PI); }
        static Vector3 Turn(float degrees, Vector3 v)
        {
            double r = degrees * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
        static float Over(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = Turn(localZ, Vector3.Scale(localScl, p)) + localPos;
            return parentField == null ? local : parentField.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null) p = parentField.InverseTransformPoint(p);
            p = Turn(-localZ, p - localPos);
            return new Vector3(Over(p.x, localScl.x), Over(p.y, localScl.y), Over(p.z, localScl.z));
        }

        public void Translate(Vector3 translation) { position += Turn(worldZ, translation); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { SetZ(localZ + zAngle); }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Math.Max(0, Math.Min(index, parentField.children.Count)), this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parentField)
                if (t == this) { Debug.LogError("Cannot make a transform its own descendant."); return; }
            Vector3 pos = position, scale = lossyScale;
            float z = worldZ;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                localZ = z - parentZ;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Over(scale.x, ps.x), Over(scale.y, ps.y), Over(scale.z, ps.z));
            }
            if (p != null) go.SetScene(p.go.sceneHandle);
            go.RefreshActive();
        }

        internal void SetParentRaw(Transform p)
        {
            Detach();
            parentField = p;
            p?.children.Add(this);
            hasChanged = true;
        }

        internal void Detach()
        {
            parentField?.children.Remove(this);
            parentField = null;
        }

        internal virtual void CopyLocal(Transform from)
        {
            localPos = from.localPos;
            localScl = from.localScl;
            localZ = from.localZ;
        }

        // The GameObject swaps its Transform for a RectTransform in the same place of the hierarchy.
        internal void ReplaceWith(Transform t)
        {
            t.CopyLocal(this);
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = t;
            t.parentField = parentField;
            t.children.AddRange(children);
            foreach (Transform c in children) c.parentField = t;
            children.Clear();
            parentField = null;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }
}
