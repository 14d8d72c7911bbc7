// Stands in for UnityEngine.Physics2D, PhysicsJobOptions2D and RaycastHit2D: plain stand-in (no physics engine; Linecast meets collider
// boxes, every other query answers "no hit", settings keep their values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct PhysicsJobOptions2D
    {
        public bool useMultithreading;
        public bool useConsistencySorting;
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        static readonly HashSet<(Collider2D, Collider2D)> s_IgnoredPairs = new HashSet<(Collider2D, Collider2D)>();
        static readonly int[] s_LayerIgnoreMasks = new int[32];

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static PhysicsJobOptions2D jobOptions { get; set; } = new PhysicsJobOptions2D { useConsistencySorting = true };

        // Working: the line meets the box (bounds) of each enabled collider on an active object of the mask's layers; the nearest wins.
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = default;
            Vector2 d = end - start;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float near = 0f, far = 1f;
                for (int a = 0; a < 2; a++)
                {
                    if (Math.Abs(d[a]) < 1e-9f) { if (start[a] < b.min[a] || start[a] > b.max[a]) near = 2f; continue; }
                    float t0 = (b.min[a] - start[a]) / d[a], t1 = (b.max[a] - start[a]) / d[a];
                    near = Math.Max(near, Math.Min(t0, t1));
                    far = Math.Min(far, Math.Max(t0, t1));
                }
                if (near > far || (hit.collider != null && near >= hit.fraction)) continue;
                // The hit's normal stays at zero, where Unity gives the surface normal at the
                // point of contact.
                hit = new RaycastHit2D { collider = c, fraction = near, point = start + d * near, distance = d.magnitude * near };
            }
            return hit;
        }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D[0]; }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return default; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D[0]; }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) { s_IgnoredPairs.Add((collider1, collider2)); s_IgnoredPairs.Add((collider2, collider1)); }
            else { s_IgnoredPairs.Remove((collider1, collider2)); s_IgnoredPairs.Remove((collider2, collider1)); }
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) { return s_IgnoredPairs.Contains((collider1, collider2)); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_LayerIgnoreMasks[layer1] |= 1 << layer2; s_LayerIgnoreMasks[layer2] |= 1 << layer1; }
            else { s_LayerIgnoreMasks[layer1] &= ~(1 << layer2); s_LayerIgnoreMasks[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_LayerIgnoreMasks[layer1] & (1 << layer2)) != 0; }
    }
}
