// Stand-in for Unity's physics: sphere and box colliders, rigidbodies moved by velocity, raycasts,
// and trigger / collision messages. No push-back between bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public abstract class Collider : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isTrigger;
        public Vector3 center;
        internal bool Counts => enabled && !destroyed && gameObject.activeInHierarchy;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        /// <summary>Distance along the ray to the surface, or -1; a ray starting inside does not hit.</summary>
        internal abstract float Cast(Vector3 origin, Vector3 dir);
        internal abstract Vector3 Closest(Vector3 p);
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override float Cast(Vector3 origin, Vector3 dir)
        {
            Vector3 oc = origin - WorldCenter;
            float r = WorldRadius, c = oc.sqrMagnitude - r * r;
            if (c <= 0) return -1;
            float b = Vector3.Dot(oc, dir), disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        Vector3 Half { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f; } }
        Vector3 Local(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - WorldCenter);

        internal override float Cast(Vector3 origin, Vector3 dir)
        {
            Vector3 o = Local(origin), d = Quaternion.Inverse(transform.rotation) * dir, h = Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -h[i] || o[i] > h[i]) return -1; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near > 0 ? near : -1;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 o = Local(p), h = Half;
            var c = new Vector3(Mathf.Clamp(o.x, -h.x, h.x), Mathf.Clamp(o.y, -h.y, h.y), Mathf.Clamp(o.z, -h.z, h.z));
            return WorldCenter + transform.rotation * c;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool useGravity = true;
        /// <summary>A force over one physics step, for a body of mass 1.</summary>
        public void AddForce(Vector3 force) => velocity += force * Engine.step;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Engine.colliders.Where(c => c.Counts).ToList())
            {
                float t = c.Cast(origin, dir);
                if (t >= 0 && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider s) return (b.Closest(s.WorldCenter) - s.WorldCenter).magnitude < s.WorldRadius;
            if (b is SphereCollider) return Overlap(b, a);
            // Two box colliders never overlap here, so box-only pairs raise no message; Unity
            // detects box-box contact.
            return false;
        }

        /// <summary>One physics step: bodies move, then trigger and collision messages go out.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.rigidbodies.ToList())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                rb.transform.position += rb.velocity * dt;
            }
            List<Collider> all = Engine.colliders.Where(c => c.Counts).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (!Overlap(a, b)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        // Only OnTriggerEnter is sent, once per new pair; unlike Unity, no
                        // OnTriggerStay follows during overlap and no OnTriggerExit when the pair
                        // parts.
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        // Solid contacts send OnCollisionStay on every overlapping step and never
                        // OnCollisionEnter or OnCollisionExit, which Unity sends on first contact
                        // and on parting.
                        Send(a.gameObject, "OnCollisionStay", new Collision { collider = b });
                        Send(b.gameObject, "OnCollisionStay", new Collision { collider = a });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (go.destroyed) return;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList()) Engine.Call(m, message, arg);
        }
    }
}
