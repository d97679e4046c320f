// A plain stand-in for Unity's physics (Rigidbody, colliders, triggers, simple AABB contacts); not Unity's code.
// Bodies integrate gravity and forces each fixed step; colliders are axis-aligned boxes (rotation ignored).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds b)
        {
            Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }

        public bool Contains(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y && p.z >= a0.z && p.z <= a1.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return new Vector3(Mathf.Clamp(p.x, a0.x, a1.x), Mathf.Clamp(p.y, a0.y, a1.y), Mathf.Clamp(p.z, a0.z, a1.z));
        }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private bool m_UseGravity = true;

        // Runtime state (not copied by Instantiate).
        private Vector3 _velocity, _angularVelocity, _pendingForce, _pendingAcceleration;
        internal Vector3 stepMove; // displacement from integration in the current step

        /// <summary>
        /// Fixed here, unlike Unity, where maxAngularVelocity is a settable property of each
        /// Rigidbody.
        /// </summary>
        public const float maxAngularVelocity = 7f;

        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: _pendingForce += force; break;
                case ForceMode.Acceleration: _pendingAcceleration += force; break;
                case ForceMode.Impulse: _velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: _velocity += force; break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            float dt = EngineLoop.FixedDeltaTime;
            switch (mode)
            {
                // Force and Impulse torque are divided by mass here, unlike Unity, which scales
                // torque by the body's inertia tensor.
                case ForceMode.Force: _angularVelocity += torque / m_Mass * dt; break;
                case ForceMode.Acceleration: _angularVelocity += torque * dt; break;
                case ForceMode.Impulse: _angularVelocity += torque / m_Mass; break;
                case ForceMode.VelocityChange: _angularVelocity += torque; break;
            }
            _angularVelocity = Vector3.ClampMagnitude(_angularVelocity, maxAngularVelocity);
        }

        // Pushes away from the centre (lowered by upwardsModifier), fading linearly to nothing at the
        // radius, in the given force mode (Force by default, as Unity's).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            Vector3 pos = transform.position;
            float distance = Vector3.Distance(pos, explosionPosition);
            float falloff = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius) return;
                falloff = Mathf.Clamp01(1f - distance / explosionRadius);
            }
            Vector3 dir = pos - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        /// <summary>
        /// Integration applies no linear or angular drag, unlike Unity, whose Rigidbody damps
        /// velocity and angular velocity by its drag settings.
        /// </summary>
        internal void Integrate(float dt, Vector3 gravity)
        {
            if (m_UseGravity) _velocity += gravity * dt;
            _velocity += (_pendingForce / m_Mass + _pendingAcceleration) * dt;
            _pendingForce = Vector3.zero;
            _pendingAcceleration = Vector3.zero;
            stepMove = _velocity * dt;
            Transform t = transform;
            if (stepMove.sqrMagnitude > 0f) t.position = t.position + stepMove;
            if (_angularVelocity.sqrMagnitude > 0f)
                t.rotation = Quaternion.Euler(_angularVelocity * (Mathf.Rad2Deg * dt)) * t.rotation;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // Local centre and half size before scaling.
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 WorldExtents(Vector3 absScale);

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                Vector3 abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds { center = t.TransformPoint(LocalCenter), extents = WorldExtents(abs) };
            }
        }

        /// <summary>
        /// This stub measures to the world bounding box, so for a SphereCollider it can return a
        /// corner point off the sphere, unlike Unity, which returns the nearest point on the
        /// collider's real shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 WorldExtents(Vector3 absScale)
        {
            Vector3 e = Vector3.Scale(m_Size, absScale) * 0.5f;
            return new Vector3(Mathf.Abs(e.x), Mathf.Abs(e.y), Mathf.Abs(e.z));
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 WorldExtents(Vector3 absScale)
        {
            float r = Mathf.Abs(m_Radius) * Mathf.Max(absScale.x, Mathf.Max(absScale.y, absScale.z));
            return new Vector3(r, r, r);
        }
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 impulse, Vector3 relativeVelocity)
        {
            collider = other;
            this.impulse = impulse;
            this.relativeVelocity = relativeVelocity;
            rigidbody = other.attachedRigidbody;
            gameObject = other.gameObject;
            transform = other.transform;
        }

        public Vector3 impulse { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public GameObject gameObject { get; private set; }
        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        public Transform transform { get; private set; }
    }

    /// <summary>
    /// LayerMask is a static class here, unlike Unity, where it is a struct holding a mask value
    /// that can be stored in fields and converted to and from int.
    /// </summary>
    public static class LayerMask
    {
        public static int NameToLayer(string layerName) { return EngineLoop.NameToLayer(layerName); }
        public static string LayerToName(int layer) { return EngineLoop.LayerToName(layer); }
    }

    public static class Physics
    {
        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        const float Skin = 1e-3f; // touching within this distance keeps a contact alive

        public static Vector3 gravity = DefaultGravity;

        // An unordered pair of colliders, compared by reference.
        readonly struct Pair : IEquatable<Pair>
        {
            readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object obj) { return obj is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        static HashSet<Pair> _triggers = new HashSet<Pair>(), _contacts = new HashSet<Pair>();

        /// <summary>
        /// This stub tests each collider's bounding box rather than its real shape and has no layer
        /// mask or trigger option, unlike Unity's OverlapSphere overloads.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var result = new List<Collider>();
            foreach (Collider c in EngineLoop.ActiveComponents<Collider>())
            {
                if (c == null || !c.enabled) continue;
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }

        internal static void ResetWorld()
        {
            gravity = DefaultGravity;
            _triggers.Clear();
            _contacts.Clear();
        }

        static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Send(Collider c, string method, object arg, Rigidbody rb)
        {
            if (c == null) return;
            GameObject go = c.gameObject;
            if (go != null) EngineLoop.SendMessage(go, method, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) EngineLoop.SendMessage(rb.gameObject, method, arg);
        }

        static float Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, int k)
        {
            return Mathf.Min(aMax[k], bMax[k]) - Mathf.Max(aMin[k], bMin[k]);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in EngineLoop.ActiveComponents<Rigidbody>())
            {
                if (rb == null) continue;
                rb.stepMove = Vector3.zero;
                if (!rb.isKinematic) rb.Integrate(dt, gravity);
            }

            var cols = new List<Collider>();
            foreach (Collider c in EngineLoop.ActiveComponents<Collider>())
                if (c != null && c.enabled) cols.Add(c);
            int n = cols.Count;
            var rbs = new Rigidbody[n];
            var mins = new Vector3[n];
            var maxs = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                rbs[i] = cols[i].attachedRigidbody;
                Bounds b = cols[i].bounds;
                mins[i] = b.min;
                maxs[i] = b.max;
            }

            var triggers = new HashSet<Pair>();
            var contacts = new HashSet<Pair>();
            for (int i = 0; i < n; i++)
            {
                if (rbs[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (rbs[j] != null && j < i) || ReferenceEquals(rbs[i], rbs[j])) continue;
                    // Cheap reject (with the contact skin).
                    if (mins[i].x > maxs[j].x + Skin || maxs[i].x < mins[j].x - Skin || mins[i].y > maxs[j].y + Skin
                        || maxs[i].y < mins[j].y - Skin || mins[i].z > maxs[j].z + Skin || maxs[i].z < mins[j].z - Skin) continue;
                    Collider a = cols[i], b = cols[j];
                    if (!Alive(a) || !Alive(b)) continue;
                    var pair = new Pair(a, b);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(mins[i], maxs[i], mins[j], maxs[j], 0) <= 0f || Overlap(mins[i], maxs[i], mins[j], maxs[j], 1) <= 0f
                            || Overlap(mins[i], maxs[i], mins[j], maxs[j], 2) <= 0f) continue;
                        triggers.Add(pair);
                        if (_triggers.Contains(pair)) continue;
                        Send(a, "OnTriggerEnter", b, rbs[i]);
                        if (Alive(a) && Alive(b)) Send(b, "OnTriggerEnter", a, rbs[j]);
                        continue;
                    }
                    bool dynA = !rbs[i].isKinematic, dynB = rbs[j] != null && !rbs[j].isKinematic;
                    if (dynA == dynB) continue; // two moving bodies pass through; two kinematic/static ones never touch
                    int m = dynA ? i : j, o = dynA ? j : i;
                    int touch = Solve(cols, rbs, mins, maxs, m, o, out Vector3 impulse, out Vector3 relVel);
                    // Merely touching keeps a contact alive; only a real hit starts one.
                    if (touch == 2 || (touch == 1 && _contacts.Contains(pair)))
                    {
                        contacts.Add(pair);
                        if (_contacts.Contains(pair)) continue;
                        Collider mc = cols[m], oc = cols[o];
                        Send(mc, "OnCollisionEnter", new Collision(oc, impulse, relVel), rbs[m]);
                        if (Alive(mc) && Alive(oc)) Send(oc, "OnCollisionEnter", new Collision(mc, impulse, relVel), rbs[o]);
                    }
                }
            }
            // Pairs missing from this step's sets are simply dropped, and no OnTriggerStay,
            // OnTriggerExit, OnCollisionStay or OnCollisionExit messages are ever sent, unlike
            // Unity.
            _triggers = triggers;
            _contacts = contacts;
        }

        // Resolves a contact between the moving body's collider m and the solid collider o.
        // Returns 0 when apart, 1 when only touching, 2 when it pushed the body out.
        static int Solve(List<Collider> cols, Rigidbody[] rbs, Vector3[] mins, Vector3[] maxs, int m, int o,
            out Vector3 impulse, out Vector3 relVel)
        {
            impulse = Vector3.zero;
            relVel = Vector3.zero;
            float ox = Overlap(mins[m], maxs[m], mins[o], maxs[o], 0);
            float oy = Overlap(mins[m], maxs[m], mins[o], maxs[o], 1);
            float oz = Overlap(mins[m], maxs[m], mins[o], maxs[o], 2);
            if (ox <= -Skin || oy <= -Skin || oz <= -Skin) return 0;
            Rigidbody body = rbs[m];
            relVel = body.velocity - (rbs[o] != null ? rbs[o].velocity : Vector3.zero);
            if (ox <= 0f || oy <= 0f || oz <= 0f) return 1; // touching, nothing to push

            // Axis: prefer one along which the body was still apart before this step's move (vertical
            // first, so sliding over seams between ground pieces does not catch on their edges);
            // otherwise, when it was inside already (a trigger turned solid around it), the axis it
            // moved along most; else the axis of least penetration.
            Vector3 move = body.stepMove;
            Vector3 pMin = mins[m] - move, pMax = maxs[m] - move;
            float[] pen = { ox, oy, oz };
            int axis = -1;
            if (Overlap(pMin, pMax, mins[o], maxs[o], 1) <= Skin) axis = 1;
            else
                for (int k = 0; k < 3; k += 2)
                    if (Overlap(pMin, pMax, mins[o], maxs[o], k) <= Skin && (axis < 0 || pen[k] < pen[axis])) axis = k;
            if (axis < 0)
            {
                axis = 0;
                for (int k = 1; k < 3; k++)
                    if (move.sqrMagnitude > 0f ? Mathf.Abs(move[k]) > Mathf.Abs(move[axis]) : pen[k] < pen[axis]) axis = k;
            }
            float prevCenter = (pMin[axis] + pMax[axis]) * 0.5f, otherCenter = (mins[o][axis] + maxs[o][axis]) * 0.5f;
            float sign = prevCenter >= otherCenter ? 1f : -1f;
            Vector3 normal = Vector3.zero;
            normal[axis] = sign;

            // Out through the side it came from, even when it is deeper than its own size.
            Vector3 push = normal * (sign > 0 ? maxs[o][axis] - mins[m][axis] : maxs[m][axis] - mins[o][axis]);
            Transform t = body.transform;
            t.position = t.position + push;
            for (int k = 0; k < cols.Count; k++)
                if (ReferenceEquals(rbs[k], body)) { mins[k] += push; maxs[k] += push; }

            Vector3 v = body.velocity;
            float into = Vector3.Dot(v, normal);
            if (into < 0f)
            {
                body.velocity = v - normal * into;
                impulse = normal * (-into * body.mass);
            }
            return 2;
        }
    }
}
