// Stand-in for Unity's physics queries: Physics.RaycastAll against BoxColliders, Physics2D.RaycastAll
// against BoxCollider2Ds (boxes turn, move and scale with their transforms), LayerMask's built-in
// layer names, and OnTriggerEnter2D when two 2D colliders, one a trigger, begin to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders add themselves to static lists in their constructors, and destroyed ones are
    /// pruned when a query runs. Both ray queries map the ray into the box's local space and clip
    /// it axis by axis in Cross. Physics2D hooks its trigger check into Engine's early update from
    /// its static constructor, so the check runs only once the class is first touched, usually by
    /// the first Collider2D created.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>
        /// Layers named in a project's settings give -1 here. Unity returns their index.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        /// <summary>Every layer but Ignore Raycast, as queries use by default.</summary>
        internal static bool Raycastable(int layer) => layer != 2;
    }

    public struct Ray2D
    {
        public Vector2 origin;
        Vector2 m_direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; m_direction = direction.normalized; }
        public Vector2 direction { get => m_direction; set => m_direction = value.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Collider() { Physics.colliders.Add(this); }

        internal bool Live => !destroyed && m_gameObject != null && !m_gameObject.isAsset && enabled && m_gameObject.activeInHierarchy;

        /// <summary>The collider's box in its transform's space.</summary>
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds => Physics.WorldBounds(transform, LocalBox);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider2D() { Physics2D.Register(this); }

        internal bool Live => !destroyed && m_gameObject != null && !m_gameObject.isAsset && enabled && m_gameObject.activeInHierarchy;
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds => Physics.WorldBounds(transform, LocalBox);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        /// <summary>Flat in z: any depth counts.</summary>
        internal override Bounds LocalBox => new Bounds(offset, new Vector3(size.x, size.y, float.PositiveInfinity));
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();

        /// <summary>Every hit of active enabled BoxColliders along the ray within maxDistance; a ray starting inside a box does not hit it.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            colliders.RemoveAll(c => c.destroyed);
            var hits = new List<RaycastHit>();
            foreach (Collider c in colliders.ToArray())
            {
                if (!c.Live || !LayerMask.Raycastable(c.gameObject.layer)) continue;
                if (Cross(c.transform, c.LocalBox, ray.origin, ray.direction, 3, out float enter, out _) && enter > 0 && enter <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = enter, point = ray.GetPoint(enter) });
            }
            // This stub sorts hits nearest first. Unity returns RaycastAll's hits in no set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>
        /// Where a ray (direction of length 1) enters and leaves a box given in a transform's space,
        /// as distances along the ray; only the first `axes` axes bound the box.
        /// </summary>
        internal static bool Cross(Transform t, Bounds box, Vector3 origin, Vector3 direction, int axes, out float enter, out float exit)
        {
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + direction) - o;
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            for (int i = 0; i < axes; i++)
            {
                float min = box.min[i], max = box.max[i];
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min || o[i] > max) return false;
                    continue;
                }
                float a = (min - o[i]) / d[i], b = (max - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            return enter <= exit && exit >= 0;
        }

        internal static Bounds WorldBounds(Transform t, Bounds box)
        {
            Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? box.min.x : box.max.x, (i & 2) == 0 ? box.min.y : box.max.y, (i & 4) == 0 ? box.min.z : box.max.z);
                if (float.IsInfinity(corner.z)) corner.z = 0;
                Vector3 p = t.TransformPoint(corner);
                for (int k = 0; k < 3; k++)
                {
                    min[k] = Math.Min(min[k], p[k]);
                    max[k] = Math.Max(max[k], p[k]);
                }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public static class Physics2D
    {
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D()
        {
            Engine.earlyUpdate.Add(Triggers);
            Engine.onReset.Add(touching.Clear);
        }

        internal static void Register(Collider2D c) => colliders.Add(c);

        static Collider2D[] Live()
        {
            colliders.RemoveAll(c => c.destroyed);
            return colliders.Where(c => c.Live).ToArray();
        }

        /// <summary>Every hit of active enabled 2D colliders along the ray, nearest first; one the ray starts in is hit at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live())
            {
                if (!LayerMask.Raycastable(c.gameObject.layer)) continue;
                Vector3 from = new Vector3(origin.x, origin.y, c.transform.position.z);
                if (Physics.Cross(c.transform, c.LocalBox, from, dir, 2, out float enter, out _) && enter <= distance)
                {
                    enter = Math.Max(enter, 0);
                    hits.Add(new RaycastHit2D { collider = c, distance = enter, point = origin + dir * enter });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Sends OnTriggerEnter2D to both objects of each pair that began to overlap since the last frame.</summary>
        static void Triggers()
        {
            Collider2D[] live = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // This stub needs no Rigidbody2D on either object, unlike Unity. Overlap is
                    // tested on the world-axis boxes around each collider, so turned boxes can
                    // trigger before their shapes actually touch.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            // A pair that stops overlapping is simply dropped here. Unity would send
            // OnTriggerExit2D, and this stub sends no exit or stay messages.
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
    }
}
