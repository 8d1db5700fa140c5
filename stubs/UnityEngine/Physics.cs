// Stands in for the Unity engine (UnityEngine): colliders and the Physics queries (Raycast, OverlapSphere,
// SphereCastAll) tested against enabled colliders' axis-aligned bounds on active objects, with layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r));
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>After each fixed step: a trigger collider that starts or stops overlapping another
        /// (non-trigger) collider sends OnTriggerEnter or OnTriggerExit to the scripts of both objects.</summary>
        internal static void SendTriggerMessages()
        {
            // Pairs are found by bounds overlap alone, and no Rigidbody is looked for, whereas
            // Unity sends trigger messages only when one of the two objects has a Rigidbody.
            // Trigger-against-trigger pairs are skipped here.
            var all = new List<Collider>(Colliders(~0));
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider t in all)
            {
                if (!t.isTrigger) continue;
                Bounds tb = t.bounds;
                foreach (Collider c in all)
                {
                    if (c.isTrigger || c.gameObject == t.gameObject || !tb.Intersects(c.bounds)) continue;
                    var pair = new KeyValuePair<Collider, Collider>(t, c);
                    now.Add(pair);
                    if (s_touching.Contains(pair)) continue;
                    Engine.SendMessage(t.gameObject, "OnTriggerEnter", c);
                    if (!c.m_destroyed) Engine.SendMessage(c.gameObject, "OnTriggerEnter", t);
                }
            }
            foreach (var pair in s_touching)
            {
                if (now.Contains(pair) || pair.Key.m_destroyed || pair.Value.m_destroyed) continue;
                Engine.SendMessage(pair.Key.gameObject, "OnTriggerExit", pair.Value);
                Engine.SendMessage(pair.Value.gameObject, "OnTriggerExit", pair.Key);
            }
            s_touching = now;
        }

        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                    if (c is Collider && !c.m_destroyed && ((Collider)c).enabled) yield return (Collider)c;
            }
        }

        /// <summary>
        /// Every collider is tested as its axis-aligned bounds grown by radius, not as its real
        /// shape as in Unity. A sphere or a rotated box can therefore be hit at the empty corners
        /// of its box.
        /// </summary>
        static bool Cast(Ray ray, float radius, float maxDistance, int layerMask, List<RaycastHit> hits, bool nearestOnly)
        {
            RaycastHit best = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.extents += new Vector3(radius, radius, radius);
                float d;
                if (!b.IntersectRay(ray, out d) || d > maxDistance) continue;
                var hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                if (hits != null) hits.Add(hit);
                if (d < best.distance) best = hit;
            }
            if (hits != null && nearestOnly) { hits.Clear(); if (best.collider != null) hits.Add(best); }
            return best.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            bool any = Cast(ray, 0, distance, layerMask, hits, true);
            hitInfo = any ? hits[0] : new RaycastHit();
            return any;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            // This also measures to the axis-aligned bounds, where Unity measures to the
            // collider's real shape, so a sphere is found from slightly farther off diagonally.
            foreach (Collider c in Colliders(layerMask)) if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            return found.ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Cast(new Ray(origin, direction), radius, distance, layerMask, hits, false);
            return hits.ToArray();
        }
    }
}
