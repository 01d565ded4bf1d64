// Stand-in for the Unity engine: plain physics (rigidbodies, box and sphere colliders, triggers, raycasts), cameras and the navmesh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool freezeRotation;
        public float drag;
        public RigidbodyConstraints constraints;

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>
        /// Gravity is never applied, unlike Unity, where a non-kinematic Rigidbody falls under
        /// Physics.gravity by default; a body here moves only by its own velocity, damped by drag.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic || dt <= 0f) return;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            transform.position += v * dt;
            if (freezeRotation || angularVelocity.sqrMagnitude < 1e-12f) return;
            Vector3 w = transform.InverseTransformDirection(angularVelocity);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            if (w.sqrMagnitude > 1e-12f) transform.rotation = transform.rotation * Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized);
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Vector3 Center { get { return transform.position; } }
        internal virtual Vector3 Half { get { return Vector3.zero; } }
        internal virtual float Radius { get { return -1f; } }
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        /// <summary>
        /// The box is treated as axis-aligned in world space, so rotation plays no part in its
        /// extent, raycasts or overlaps, whereas Unity's BoxCollider turns with its transform.
        /// </summary>
        internal override Vector3 Half { get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 min = Center - Half, max = Center + Half;
            // Because near starts at zero, a ray whose origin lies inside the box hits it at
            // distance 0; Unity's Physics.Raycast does not detect a collider the ray starts
            // inside.
            float near = 0f, far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - Center;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - Radius * Radius, disc = b * b - c;
            distance = 0;
            if (disc < 0) return false;
            float s = Mathf.Sqrt(disc);
            distance = -b - s >= 0 ? -b - s : -b + s;
            return distance >= 0;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default(RaycastHit);
            float best = maxDistance;
            foreach (Collider c in Live())
                if (c.Raycast(ray, out float d) && d <= best) { best = d; hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c }; }
            return hit.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }

        static List<Collider> Live()
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a.Radius >= 0 && b.Radius >= 0) return (a.Center - b.Center).magnitude <= a.Radius + b.Radius;
            if (a.Radius >= 0 || b.Radius >= 0)
            {
                Collider s = a.Radius >= 0 ? a : b, box = s == a ? b : a;
                Vector3 p = s.Center, min = box.Center - box.Half, max = box.Center + box.Half;
                Vector3 q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
                return (p - q).magnitude <= s.Radius;
            }
            Vector3 d = a.Center - b.Center, h = a.Half + b.Half;
            return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y && Mathf.Abs(d.z) <= h.z;
        }

        // One fixed step: moves the bodies, then sends the trigger and collision messages.
        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                if (!rb.destroyed) rb.Step(Time.fixedDeltaTime);
            var cs = Live().Select(c => (c, rb: c.attachedRigidbody, min: c.Center - c.Half - Vector3.one * Mathf.Max(c.Radius, 0), max: c.Center + c.Half + Vector3.one * Mathf.Max(c.Radius, 0))).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (a, ra, amin, amax) = cs[i];
                    var (b, rbB, bmin, bmax) = cs[j];
                    if ((ra == null && rbB == null) || (ra != null && ra == rbB)) continue;
                    if (amax.x < bmin.x || bmax.x < amin.x || amax.y < bmin.y || bmax.y < amin.y || amax.z < bmin.z || bmax.z < amin.z) continue;
                    if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rbB == null || rbB.isKinematic)) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in now)
                Contact(pair.Item1, pair.Item2, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Contact(pair.Item1, pair.Item2, "Exit");
            touching = now;
        }

        static void Contact(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            // OnCollisionExit is never sent here, whereas Unity sends it when two colliders stop
            // touching; trigger pairs do get OnTriggerExit.
            if (!trigger && phase == "Exit") return;
            Tell(a, b, trigger, phase);
            Tell(b, a, trigger, phase);
        }

        static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            Vector3 rel = (other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
            object arg = trigger ? (object)other : new Collision { collider = other, relativeVelocity = rel };
            foreach (GameObject g in targets)
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                    if (!m.destroyed && m.awoken && m.owner.activeInHierarchy) Engine.Send(m, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }

        internal static void Reset() { touching.Clear(); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                var cams = Engine.Running().OfType<Camera>().ToList();
                // Unity returns null when no enabled camera is tagged MainCamera; this falls back
                // to the first running camera instead.
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            float x = (p.x / Screen.width * 2f - 1f) * tan * aspect, y = (p.y / Screen.height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.forward + transform.right * x + transform.up * y);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
        public bool hit { get; internal set; }
    }

    public static class NavMesh
    {
        // The whole world is one flat navmesh at height zero.
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool ok = Mathf.Abs(source.y) <= maxDistance;
            hit = new NavMeshHit { position = ok ? new Vector3(source.x, 0f, source.z) : Vector3.zero, hit = ok };
            return ok;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public float baseOffset;
        public bool updateRotation = true;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool moving;

        public bool hasPath { get { return moving; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public Vector3 destination { get { return target; } set { SetDestination(value); } }
        public Vector3 steeringTarget { get { return target; } }
        public float remainingDistance { get { return moving ? Vector3.Distance(transform.position, target) : 0f; } }

        public bool SetDestination(Vector3 d)
        {
            if (!isOnNavMesh) return false;
            target = d;
            moving = true;
            return true;
        }

        /// <summary>
        /// No path is computed, unlike Unity's agent: it walks straight at the target, through
        /// anything, at full speed with no acceleration, and baseOffset is ignored.
        /// </summary>
        void Update()
        {
            if (!moving) return;
            Vector3 to = target - transform.position;
            float step = Mathf.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance);
            if (step <= 0f) return;
            transform.position += to.normalized * step;
            Vector3 flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(flat), Mathf.Clamp01(angularSpeed * Time.deltaTime / 90f));
        }
    }
}
