// Stands in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, EdgeCollider2D, Collision2D and ContactPoint2D: plain stand-in (shapes keep their values, bounds follow the transform; no contacts are computed).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
        public float density = 1f;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => gameObject != null ? GetComponentInParent<Rigidbody2D>() : null;

        public Bounds bounds => transform == null ? default : WorldBounds(transform);

        // The world-space box that holds the shape; a shapeless collider is a point at its offset.
        protected virtual Bounds WorldBounds(Transform t) { return new Bounds(t.TransformPoint(offset), Vector3.zero); }

        /// <summary>
        /// Tests against the axis-aligned bounds, not the shape, where Unity tests the shape
        /// itself: a circle of radius 0.5 at the origin has bounds from -0.5 to 0.5, so (0.45,
        /// 0.45), which lies about 0.64 from the centre and outside the circle, still gives true.
        /// </summary>
        public bool OverlapPoint(Vector2 point) { Bounds b = bounds; return b.Contains(new Vector3(point.x, point.y, b.center.z)); }
        /// <summary>
        /// Both touch checks always return false here because no contacts are computed, where Unity
        /// reports whether the colliders are actually in contact.
        /// </summary>
        public bool IsTouching(Collider2D collider) { return false; }
        public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;

        protected override Bounds WorldBounds(Transform t)
        {
            Vector3 scale = t.lossyScale;
            float r = t.eulerAngles.z * Mathf.Deg2Rad, c = Math.Abs(Mathf.Cos(r)), s = Math.Abs(Mathf.Sin(r));
            float hx = Math.Abs(size.x * scale.x) / 2f + edgeRadius, hy = Math.Abs(size.y * scale.y) / 2f + edgeRadius;
            return new Bounds(t.TransformPoint(offset), new Vector3(2f * (hx * c + hy * s), 2f * (hx * s + hy * c), 0f));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        protected override Bounds WorldBounds(Transform t)
        {
            Vector3 scale = t.lossyScale;
            float d = 2f * radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return new Bounds(t.TransformPoint(offset), new Vector3(d, d, 0f));
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius;

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { if (value != null && value.Length >= 2) m_Points = (Vector2[])value.Clone(); }
        }
        public int pointCount => m_Points.Length;

        protected override Bounds WorldBounds(Transform t)
        {
            Bounds b = new Bounds(t.TransformPoint(m_Points[0] + offset), Vector3.zero);
            foreach (Vector2 p in m_Points) b.Encapsulate(t.TransformPoint(p + offset));
            b.Expand(2f * edgeRadius);
            return b;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public float separation { get; set; }
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
    }

    // Built by the host or a test: "collider" is the other object's collider, "otherCollider" the receiver's own, as in Unity.
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public bool enabled { get; set; } = true;
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        public Collision2D() { }
        public Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity = default, params ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.relativeVelocity = relativeVelocity;
            if (contacts != null) this.contacts = contacts;
        }

        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public int contactCount => contacts.Length;
        public ContactPoint2D GetContact(int index) { return contacts[index]; }
        public int GetContacts(ContactPoint2D[] results)
        {
            int n = Math.Min(results.Length, contacts.Length);
            Array.Copy(contacts, results, n);
            return n;
        }
    }
}
