// Stand-in for the Unity engine: plain physics, no solver. Rigidbodies integrate their velocities,
// wheel torque speeds a body up along the wheel's forward axis, box colliders overlap (trigger and
// collision messages) and take raycasts. Not Unity's code; written from what the scripts rely on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = transform.TransformPoint(c);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }
    }

    /// <summary>Its motorTorque speeds its body up along its forward axis; rpm follows that speed.</summary>
    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float rpm { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public float mass = 1f;
        public bool freezeRotation;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<long> s_Touching = new HashSet<long>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }
        static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>Active box colliders on the mask, nearest first; a box the ray starts in is not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            // Only BoxColliders are tested, so a WheelCollider or any other collider type is never
            // hit here, unlike Unity.
            foreach (BoxCollider box in Colliders())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 s = box.transform.lossyScale;
                if (s.x == 0 || s.y == 0 || s.z == 0) continue;
                Vector3 o = box.transform.InverseTransformPoint(origin);
                Vector3 d = box.transform.InverseTransformPoint(origin + dir) - o;
                Vector3 half = new Vector3(Math.Abs(box.size.x), Math.Abs(box.size.y), Math.Abs(box.size.z)) * 0.5f;
                Vector3 min = box.center - half, max = box.center + half;
                if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z) continue;
                float near = 0, far = maxDistance;
                if (!Slab(o.x, d.x, min.x, max.x, ref near, ref far) || !Slab(o.y, d.y, min.y, max.y, ref near, ref far)
                    || !Slab(o.z, d.z, min.z, max.z, ref near, ref far)) continue;
                hits.Add(new RaycastHit { collider = box, distance = near, point = origin + dir * near });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        static List<BoxCollider> Colliders()
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (GameObject go in Engine.sceneObjects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is BoxCollider b && b.enabled) list.Add(b);
            return list;
        }

        /// <summary>One fixed step: integrate bodies, then send trigger and collision messages.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.sceneObjects.ToArray())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (!rb || !go.activeInHierarchy) continue;
                WheelCollider[] wheels = go.GetComponentsInChildren<WheelCollider>();
                foreach (WheelCollider w in wheels)
                    rb.velocity += w.transform.forward * (w.motorTorque / Math.Max(rb.mass, 1e-4f) * dt);
                // No gravity or drag is applied. In Unity, a Rigidbody with default settings falls
                // under gravity.
                go.transform.position += rb.velocity * dt;
                if (!rb.freezeRotation && rb.angularVelocity.sqrMagnitude > 0)
                    go.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * go.transform.rotation;
                foreach (WheelCollider w in wheels)
                    w.rpm = Vector3.Dot(rb.velocity, w.transform.forward) / (2f * Mathf.PI * w.radius) * 60f;
            }

            List<BoxCollider> boxes = Colliders();
            int n = boxes.Count;
            Vector3[] min = new Vector3[n], max = new Vector3[n];
            // These bounds are world-axis-aligned boxes around each possibly rotated box. A turned
            // box therefore overlaps sooner here than the oriented box Unity tests.
            for (int i = 0; i < n; i++) boxes[i].WorldBounds(out min[i], out max[i]);
            HashSet<long> touching = new HashSet<long>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra && ra == rb)) continue;
                    if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y
                        || min[i].z > max[j].z || min[j].z > max[i].z) continue;
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || a.destroyed || b.destroyed) continue;
                    long key = (long)Math.Min(a.id, b.id) << 32 | (uint)Math.Max(a.id, b.id);
                    bool before = s_Touching.Contains(key);
                    // Trigger messages go out even when neither box has a Rigidbody. Unity sends
                    // trigger events only when at least one side has one.
                    if (a.isTrigger || b.isTrigger)
                    {
                        touching.Add(key);
                        // Only the first overlapping step sends OnTriggerEnter. No OnTriggerStay
                        // or OnTriggerExit is sent, nor OnCollisionExit below, though Unity sends
                        // all of these.
                        if (before) continue;
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else if (ra || rb)
                    {
                        touching.Add(key);
                        Vector3 lo = new Vector3(Math.Max(min[i].x, min[j].x), Math.Max(min[i].y, min[j].y), Math.Max(min[i].z, min[j].z));
                        Vector3 hi = new Vector3(Math.Min(max[i].x, max[j].x), Math.Min(max[i].y, max[j].y), Math.Min(max[i].z, max[j].z));
                        ContactPoint[] contact = { new ContactPoint { point = (lo + hi) * 0.5f } };
                        string message = before ? "OnCollisionStay" : "OnCollisionEnter";
                        Send(a, message, new Collision { collider = b, contacts = contact });
                        Send(b, message, new Collision { collider = a, contacts = contact });
                        ra = a.attachedRigidbody;
                        rb = b.attachedRigidbody;
                        // Only a body overlapping a box without a body is pushed apart. Two
                        // overlapping bodies get the messages but stay inside each other, where
                        // Unity's solver would separate them.
                        if (ra && !rb) PushOut(ra, min[i], max[i], min[j], max[j]);
                        else if (rb && !ra) PushOut(rb, min[j], max[j], min[i], max[i]);
                    }
                }
            s_Touching = touching;
        }

        /// <summary>A body overlapping a static box: moved out along the shortest axis, that speed dropped.</summary>
        static void PushOut(Rigidbody body, Vector3 bMin, Vector3 bMax, Vector3 sMin, Vector3 sMax)
        {
            float[] push = { sMax.x - bMin.x, sMin.x - bMax.x, sMax.y - bMin.y, sMin.y - bMax.y, sMax.z - bMin.z, sMin.z - bMax.z };
            int best = 0;
            for (int k = 1; k < 6; k++) if (Math.Abs(push[k]) < Math.Abs(push[best])) best = k;
            Vector3 axis = best < 2 ? Vector3.right : best < 4 ? Vector3.up : Vector3.forward;
            body.transform.position += axis * push[best];
            float along = Vector3.Dot(body.velocity, axis);
            if (along * push[best] < 0) body.velocity -= axis * along;
        }

        static void Send(Collider to, string message, object arg)
        {
            Engine.SendMessage(to.gameObject, message, arg);
            Rigidbody rb = to.attachedRigidbody;
            if (rb && rb.gameObject != to.gameObject) Engine.SendMessage(rb.gameObject, message, arg);
        }

        internal static void Reset() { s_Touching.Clear(); }
    }
}
