// Engine stand-in: plain physics. Bodies integrate forces, torques, gravity and drag each step; colliders
// are world-space bounds; a body stops on top of the colliders below it; wheel colliders are grounded when
// their suspension ray hits; trigger and collision messages come from bounds starting or ending to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public bool detectCollisions = true;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 centerOfMass;
        /// <summary>
        /// Angular drag is fixed at 0.05 here, unlike Unity, where angularDrag is a settable
        /// property with 0.05 as its default.
        /// </summary>
        const float angularDrag = 0.05f;
        float maxAngularVelocity = 7f;
        Vector3 force, torque;
        bool sleeping;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        Vector3 WorldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public void AddForce(Vector3 f) { sleeping = false; force += f; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f)); }
        public void AddTorque(Vector3 t) { sleeping = false; torque += t; }
        public void AddRelativeTorque(Vector3 t) { AddTorque(transform.TransformDirection(t)); }
        public void AddForceAtPosition(Vector3 f, Vector3 pos) { AddForce(f); AddTorque(Vector3.Cross(pos - WorldCenterOfMass, f)); }
        /// <summary>An impulse away from the explosion, falling off to nothing at its radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            var d = position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float k = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            var dir = (d.sqrMagnitude > 1e-6f ? d.normalized : Vector3.up) + Vector3.up * upwardsModifier * 0.1f;
            sleeping = false;
            // The whole velocity change is applied at once and scaled by 1/mass. Unity's default
            // ForceMode.Force instead spreads the force over the step. The upwards modifier here
            // only tilts the direction by a tenth of its value, while Unity moves the apparent
            // explosion centre down.
            velocity += dir.normalized * explosionForce * k / Mass;
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - WorldCenterOfMass); }
        public void SetMaxAngularVelocity(float a) { maxAngularVelocity = a; }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public bool IsSleeping() { return sleeping; }

        float Mass { get { return mass <= 0 ? 1f : mass; } }
        // A plain inertia: the body's collider bounds as a solid box.
        internal float Inertia
        {
            get
            {
                var b = Physics.BodyBounds(this);
                var e = b.HasValue ? b.Value.extents : Vector3.one * 0.5f;
                return Mathf.Max(Mass * (e.sqrMagnitude * 4f) / 12f, 0.01f);
            }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping) { force = torque = Vector3.zero; return; }
            velocity += (force / Mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            if (freezeRotation) angularVelocity = Vector3.zero;
            else
            {
                // Torque is divided by one scalar inertia on every axis, unlike Unity, which uses
                // a per-axis inertia tensor.
                angularVelocity += torque / Inertia * dt;
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
            force = torque = Vector3.zero;
            var t = transform;
            t.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * t.rotation;
        }
    }

    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal bool Live { get { return _enabled && !IsDead && gameObject.activeInHierarchy; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            var b = bounds;
            return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
        }
        // The world bounds of a local box, rotated and scaled with the transform.
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            var t = transform;
            var s = Vector3.Scale(t.lossyScale, size) * 0.5f;
            var r = t.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            var ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                                  Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                                  Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return BoxBounds(center, size); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is treated as an axis-scaled box of side 2 × radius for settling, contacts
        /// and rays. Unity tests a true sphere, scaled by the largest axis of the scale.
        /// </summary>
        public override Bounds bounds { get { return BoxBounds(center, Vector3.one * radius * 2f); } }
    }
    // The on-foot player's collider, a box of height and radius about center: Move slides it by a motion
    // and sets it on the top of a solid collider below its middle that it sinks into, keeping the
    // velocity it moved at and whether it stands on something.
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f, radius = 0.5f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        public override Bounds bounds { get { return BoxBounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
        /// <summary>
        /// Move returns nothing and only lifts the controller onto ground below it, so it passes
        /// through walls. Unity's Move sweeps a capsule, slides it along obstacles and returns
        /// CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var start = transform.position;
            transform.position = start + motion;
            isGrounded = Physics.Settle(transform, bounds, c => c == this || Physics.Ignored(this, c));
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
        }
    }

    public struct JointSpring { public float spring; }
    public struct WheelFrictionCurve { public float stiffness; }
    public struct WheelHit
    {
        public Vector3 point, normal;
        public float force;
    }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public JointSpring suspensionSpring = new JointSpring { spring = 5500 };
        public float mass = 1f;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1 };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };
        public override Bounds bounds { get { return BoxBounds(center, Vector3.one * radius * 2f); } }
        public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
        /// <summary>Grounded when a ray from the wheel centre down the suspension (suspensionDistance + radius) hits a collider.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!Live) return false;
            var t = transform;
            var body = attachedRigidbody;
            var ray = new Ray(t.TransformPoint(center), -t.up);
            RaycastHit rh;
            if (!Physics.RaycastSkipping(ray, out rh, suspensionDistance + radius, Physics.DefaultRaycastLayers, c => c.isTrigger || (body != null && c.attachedRigidbody == body)))
                return false;
            hit.point = rh.point; hit.normal = rh.normal;
            // Each of four wheels carries a quarter of the body's weight.
            hit.force = (body != null ? body.mass : mass) * -Physics.gravity.y * 0.25f;
            return true;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public Collider collider;
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<long> ignoredLayers = new HashSet<long>();
        static readonly List<KeyValuePair<Collider, Collider>> ignoredPairs = new List<KeyValuePair<Collider, Collider>>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggered = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            ignoredLayers.Clear(); ignoredPairs.Clear(); touching.Clear(); triggered.Clear();
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore)
        {
            long k = Math.Min(a, b) * 64L + Math.Max(a, b);
            if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
        }
        static bool GetIgnoreLayerCollision(int a, int b) { return ignoredLayers.Contains(Math.Min(a, b) * 64L + Math.Max(a, b)); }
        /// <summary>
        /// There is no flag to turn ignoring off, so a pair stays ignored until Reset. Unity takes
        /// an optional third argument that can undo it.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b) { ignoredPairs.Add(new KeyValuePair<Collider, Collider>(a, b)); }
        internal static bool Ignored(Collider a, Collider b)
        {
            if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) return true;
            return ignoredPairs.Any(p => (p.Key == a && p.Value == b) || (p.Key == b && p.Value == a));
        }

        static List<Collider> Colliders() { return Host.FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.Live).ToList(); }
        static bool Solid(Collider c) { return !c.isTrigger && !(c is WheelCollider); }

        internal static Bounds? BodyBounds(Rigidbody body)
        {
            Bounds? b = null;
            foreach (var c in body.GetComponentsInChildren<Collider>())
                if (Solid(c) && c.Live && c.attachedRigidbody == body) { if (b.HasValue) { var x = b.Value; x.Encapsulate(c.bounds); b = x; } else b = c.bounds; }
            return b;
        }

        // ---- the step ----
        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0) return;
            var bodies = Host.FindAll(typeof(Rigidbody)).Cast<Rigidbody>().ToList();
            var colliders = Colliders();
            foreach (var body in bodies)
            {
                if (body.IsDead) continue;
                body.Integrate(dt);
                if (body.isKinematic || !body.detectCollisions) continue;
                bool onGround = SettleOnGround(body, colliders);
                int wheels = 0; float stiffness = 0;
                foreach (var w in body.GetComponentsInChildren<WheelCollider>())
                    if (w.attachedRigidbody == body && w.isGrounded) { wheels++; stiffness += Mathf.Clamp01(w.sidewaysFriction.stiffness); }
                if (wheels > 0)
                {
                    // Grounded wheels hold the body sideways (their sideways friction) and keep it upright.
                    var right = body.transform.right;
                    body.velocity -= right * Vector3.Dot(body.velocity, right) * Mathf.Clamp01(0.5f * stiffness / wheels);
                    onGround = true;
                }
                if (onGround)
                {
                    var local = body.transform.InverseTransformDirection(body.angularVelocity);
                    local.x *= 0.5f; local.z *= 0.5f;
                    body.angularVelocity = body.transform.TransformDirection(local);
                }
            }
            Contacts(bodies, colliders);
        }

        /// <summary>Lifts a body (or a character) that sinks into a solid collider below it onto that collider's top.</summary>
        static bool SettleOnGround(Rigidbody body, List<Collider> colliders)
        {
            var own = BodyBounds(body);
            if (!own.HasValue) return false;
            bool grounded = Settle(body.transform, own.Value, c => c.attachedRigidbody == body || GetIgnoreLayerCollision(body.gameObject.layer, c.gameObject.layer), colliders);
            if (grounded && body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
            return grounded;
        }
        /// <summary>Lifts what has the bounds b onto the top of a solid collider below its middle that it sinks into.</summary>
        internal static bool Settle(Transform t, Bounds b, Func<Collider, bool> skip, List<Collider> colliders = null)
        {
            bool grounded = false;
            float lift = 0;
            foreach (var c in colliders ?? Colliders())
            {
                if (!Solid(c) || skip(c)) continue;
                var cb = c.bounds;
                if (b.max.x <= cb.min.x || b.min.x >= cb.max.x || b.max.z <= cb.min.z || b.min.z >= cb.max.z) continue;
                float top = cb.max.y;
                // Only what lies below the body's middle holds it up.
                if (b.min.y <= top + 0.01f && b.center.y >= top)
                {
                    grounded = true;
                    lift = Mathf.Max(lift, top - b.min.y);
                }
            }
            if (lift > 0) t.position += new Vector3(0, lift, 0);
            return grounded;
        }

        static bool Overlap(Bounds a, Bounds b, float eps)
        {
            return a.min.x <= b.max.x + eps && a.max.x >= b.min.x - eps && a.min.y <= b.max.y + eps && a.max.y >= b.min.y - eps
                && a.min.z <= b.max.z + eps && a.max.z >= b.min.z - eps;
        }

        static void Contacts(List<Rigidbody> bodies, List<Collider> colliders)
        {
            var nowTouching = new HashSet<(Collider, Collider)>();
            var nowTriggered = new HashSet<(Collider, Collider)>();
            var moving = colliders.Where(c => c.attachedRigidbody != null || c is CharacterController).ToList();
            foreach (var a in moving)
            {
                if (a is WheelCollider) continue;
                var ab = a.bounds;
                var abody = a.attachedRigidbody;
                foreach (var b in colliders)
                {
                    if (a == b || b is WheelCollider) continue;
                    var bbody = b.attachedRigidbody;
                    if (abody != null && bbody == abody) continue;
                    if (!Overlap(ab, b.bounds, 0.02f) || Ignored(a, b)) continue;
                    var key = Key(a, b);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (nowTriggered.Add(key) && !triggered.Contains(key)) { SendBoth(a, b, "OnTriggerEnter"); }
                    }
                    else if (nowTouching.Add(key) && !touching.Contains(key))
                    {
                        if (abody != null && !abody.detectCollisions) continue;
                        var va = abody != null ? abody.velocity : Vector3.zero;
                        var vb = bbody != null ? bbody.velocity : Vector3.zero;
                        CollisionMessage(a, b, va - vb);
                        CollisionMessage(b, a, vb - va);
                    }
                }
            }
            foreach (var key in triggered)
                if (!nowTriggered.Contains(key) && key.Item1 && key.Item2) SendBoth(key.Item1, key.Item2, "OnTriggerExit");
            touching = nowTouching;
            triggered = nowTriggered;
        }
        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }
        static void SendBoth(Collider a, Collider b, string message)
        {
            SendTo(a, b, message);
            SendTo(b, a, message);
        }
        static void SendTo(Collider self, Collider other, string message)
        {
            if (!self) return;
            Host.Send(self.gameObject, message, other);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Host.Send(body.gameObject, message, other);
        }
        static void CollisionMessage(Collider self, Collider other, Vector3 relative)
        {
            if (!self || !other) return;
            var p = other.ClosestPointOnBounds(self.bounds.center);
            var n = self.bounds.center - p;
            var col = new Collision
            {
                relativeVelocity = relative,
                collider = other,
                contacts = new[] { new ContactPoint { point = p, normal = n.sqrMagnitude > 1e-8f ? n.normalized : Vector3.up } }
            };
            var body = self.attachedRigidbody;
            var target = body != null ? body.gameObject : self.gameObject;
            Host.Send(target, "OnCollisionEnter", col);
        }

        // ---- queries ----
        internal static RaycastHit Hit(Collider c, Ray ray, float d)
        {
            var p = ray.GetPoint(d);
            var b = c.bounds;
            var n = Vector3.up;
            float best = float.MaxValue;
            void Face(float dist, Vector3 normal) { if (dist < best) { best = dist; n = normal; } }
            Face(Mathf.Abs(p.y - b.max.y), Vector3.up); Face(Mathf.Abs(p.y - b.min.y), Vector3.down);
            Face(Mathf.Abs(p.x - b.max.x), Vector3.right); Face(Mathf.Abs(p.x - b.min.x), Vector3.left);
            Face(Mathf.Abs(p.z - b.max.z), Vector3.forward); Face(Mathf.Abs(p.z - b.min.z), Vector3.back);
            return new RaycastHit { point = p, normal = n, collider = c };
        }
        internal static bool RaycastSkipping(Ray ray, out RaycastHit hit, float distance, int layerMask, Func<Collider, bool> skip)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                if (c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0 || (skip != null && skip(c))) continue;
                float d;
                // Rays are tested against world bounding boxes rather than collider shapes, and
                // the hit normal is that of the nearest box face. Unity reports the true surface
                // normal.
                if (c.bounds.IntersectRay(ray, out d) && d <= distance && d < best) { best = d; hit = Hit(c, ray, d); }
            }
            return hit.collider != null;
        }
        // As in Unity, a ray does not hit a collider that it starts inside.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return RaycastSkipping(ray, out hit, distance, layerMask, c => c.bounds.Contains(ray.origin)); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers); }
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c => (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
    }
}
