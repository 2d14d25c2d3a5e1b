// Plain stand-in for the Unity engine (physics: colliders as boxes, spheres and capsules, ray and sphere casts,
// CharacterController moves, Rigidbody motion, trigger and collision messages), written from Unity's documented
// behaviour; Unity does not run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics reduces every collider to one Shape, either a box or a segment swept by a sphere,
    /// and answers ray and sphere casts, character moves and rigidbody motion from these shapes.
    /// Casts and sweeps loop over the enabled, undestroyed colliders of the scene objects. Step
    /// first moves non-kinematic bodies. It then tests each pair of live colliders where at least
    /// one has a body, and compares the result with the pairs stored from the previous step to
    /// choose enter, stay or exit messages.
    /// </summary>
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public int triangleIndex { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Physics.Shape s = GetShape();
                return new Bounds(s.c, 2f * new Vector3(Physics.Extent(s, Vector3.right), Physics.Extent(s, Vector3.up), Physics.Extent(s, Vector3.forward)));
            }
        }

        internal virtual Physics.Shape GetShape()
        {
            return Box(Vector3.zero, Vector3.one);
        }

        internal Physics.Shape Box(Vector3 center, Vector3 size)
        {
            return new Physics.Shape { c = transform.TransformPoint(center), q = transform.rotation, h = Abs(Vector3.Scale(transform.lossyScale, size)) * 0.5f };
        }

        // A segment along the local axis `direction`, swept by a sphere; height 0 with direction -1 is a sphere.
        internal Physics.Shape Capsule(Vector3 center, float radius, float height, int direction)
        {
            Vector3 s = Abs(transform.lossyScale);
            float r = radius * (direction < 0 ? Mathf.Max(s.x, Mathf.Max(s.y, s.z)) : Mathf.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]));
            Vector3 h = Vector3.zero;
            if (direction >= 0)
                h[direction] = Mathf.Max(0f, height * s[direction] * 0.5f - r);
            return new Physics.Shape { c = transform.TransformPoint(center), q = transform.rotation, h = h, r = r };
        }

        static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Physics.Shape GetShape()
        {
            return Box(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Physics.Shape GetShape()
        {
            return Capsule(center, radius, 0f, -1);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Physics.Shape GetShape()
        {
            return Capsule(center, radius, height, direction);
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }

        internal override Physics.Shape GetShape()
        {
            // Outside the triangle raycast, a mesh collider here is the rotated box of its mesh
            // bounds. As a result, overlaps, sweeps, sphere casts and rays against a convex mesh
            // see that box, unlike Unity, which uses the mesh itself.
            return sharedMesh == null ? base.GetShape() : Box(sharedMesh.bounds.center, sharedMesh.bounds.size);
        }

        // A ray against the mesh's triangles (both faces), as non-convex mesh colliders are hit.
        internal bool RaycastTriangles(Vector3 o, Vector3 d, out float distance, out Vector3 normal, out int triangle)
        {
            // Triangles seen from behind are hit too, with the normal turned toward the ray. Unity
            // by default (Physics.queriesHitBackfaces false) does not hit back faces of a mesh
            // collider.
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            triangle = -1;
            Vector3[] v = sharedMesh.vertices;
            int[] tris = sharedMesh.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = transform.TransformPoint(v[tris[i]]);
                Vector3 e1 = transform.TransformPoint(v[tris[i + 1]]) - a, e2 = transform.TransformPoint(v[tris[i + 2]]) - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-9f)
                    continue;
                Vector3 s = o - a, qv = Vector3.Cross(s, e1);
                float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(d, qv) / det, t = Vector3.Dot(e2, qv) / det;
                if (u < 0f || w < 0f || u + w > 1f || t < 0f || t >= distance)
                    continue;
                distance = t;
                triangle = i / 3;
                normal = Vector3.Cross(e1, e2).normalized;
                if (Vector3.Dot(normal, d) > 0f)
                    normal = -normal;
            }
            return triangle >= 0;
        }
    }

    // A box from the terrain's size at its position.
    public class TerrainCollider : Collider
    {
        /// <summary>
        /// Rays and sweeps meet the flat top of this box at the terrain's full height, not the
        /// heightmap surface Unity collides with.
        /// </summary>
        internal override Physics.Shape GetShape()
        {
            Terrain terrain = GetComponent<Terrain>();
            if (terrain == null || terrain.terrainData == null)
                return base.GetShape();
            Vector3 half = terrain.terrainData.size * 0.5f;
            return new Physics.Shape { c = terrain.GetPosition() + half, q = Quaternion.identity, h = half };
        }
    }

    // An upright capsule that moves only where Move takes it.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Physics.Shape GetShape()
        {
            Physics.Shape s = Capsule(center, radius, height, 1);
            s.h = new Vector3(0f, s.h.magnitude, 0f);
            s.q = Quaternion.identity;
            return s;
        }

        // The horizontal part slides along what it meets, then the vertical part lands on (or stops below) what is there.
        public CollisionFlags Move(Vector3 motion)
        {
            // There is no stepOffset, slopeLimit or skinWidth, so a ledge of any height stops the
            // horizontal part. Only a hit whose normal has y above 0.7 sets Below and isGrounded.
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            Vector3 rest = new Vector3(motion.x, 0f, motion.z);
            for (int i = 0; i < 3 && rest != Vector3.zero; i++)
                rest = Slide(rest, ref flags);
            Slide(new Vector3(0f, motion.y, 0f), ref flags);
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }

        Vector3 Slide(Vector3 motion, ref CollisionFlags flags)
        {
            float length = motion.magnitude;
            if (length < 1e-6f)
                return Vector3.zero;
            Vector3 dir = motion / length;
            bool hit = Physics.Sweep(this, dir, length, out float distance, out Vector3 normal);
            transform.position += dir * distance;
            if (!hit)
                return Vector3.zero;
            flags |= normal.y > 0.7f ? CollisionFlags.Below : normal.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
            Vector3 rest = dir * (length - distance);
            return rest - normal * Vector3.Dot(rest, normal);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        // As Unity: Force and Acceleration act over one simulation step, Force and Impulse divide by the mass.
        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            float scale = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1f / mass : 1f;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                scale *= Time.fixedDeltaTime;
            velocity += transform.rotation * force * scale;
        }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        // Unity's default contact offset: colliders this close count as touching.
        const float ContactOffset = 0.01f;
        const float Skin = 0.001f;
        static readonly Vector3[] Axes = { Vector3.right, Vector3.up, Vector3.forward };
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // A box (r = 0) or a segment c ± q*h swept by a sphere of radius r, in world units.
        internal struct Shape
        {
            public Vector3 c;
            public Quaternion q;
            public Vector3 h;
            public float r;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        }

        // The nearest collider in the mask that the ray (or sphere) enters; those it starts inside are not hit.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return false;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float t;
                Vector3 n;
                int triangle = -1;
                MeshCollider mesh = c as MeshCollider;
                if (radius == 0f && mesh != null && !mesh.convex && mesh.sharedMesh != null)
                {
                    if (!mesh.RaycastTriangles(origin, d, out t, out n, out triangle))
                        continue;
                }
                else if (!CastShape(c.GetShape(), origin, d, radius, out t, out n))
                    continue;
                if (t > maxDistance || (found && t >= hitInfo.distance))
                    continue;
                found = true;
                hitInfo = new RaycastHit { collider = c, point = origin + d * t - n * radius, normal = n, distance = t, triangleIndex = triangle };
            }
            return found;
        }

        static bool CastShape(Shape s, Vector3 o, Vector3 d, float radius, out float t, out Vector3 n)
        {
            // For a sphere cast, a box is grown by the radius along each of its axes. Its edges
            // and corners therefore stay square and can be hit where Unity's rounded sweep would
            // pass or hit later.
            if (s.r <= 0f)
                return CastBox(s.c, s.q, s.h + Vector3.one * radius, o, d, 0f, out t, out n);
            float r = s.r + radius;
            Vector3 a = s.c - s.q * s.h, b = s.c + s.q * s.h;
            t = float.PositiveInfinity;
            n = Vector3.zero;
            if ((o - Closest(a, b, o)).sqrMagnitude <= r * r)
                return false;
            Vector3 ab = b - a;
            if (ab.sqrMagnitude > 1e-12f)
            {
                Vector3 u = ab.normalized, oa = o - a;
                Vector3 po = oa - u * Vector3.Dot(oa, u), pd = d - u * Vector3.Dot(d, u);
                float qa = pd.sqrMagnitude, qb = Vector3.Dot(po, pd), disc = qb * qb - qa * (po.sqrMagnitude - r * r);
                if (qa > 1e-12f && disc >= 0f)
                {
                    float tt = (-qb - (float)Math.Sqrt(disc)) / qa, y = Vector3.Dot(oa + d * tt, u);
                    if (tt >= 0f && y >= 0f && y <= ab.magnitude)
                        t = tt;
                }
            }
            foreach (Vector3 p in new[] { a, b })
            {
                Vector3 oc = o - p;
                float qb = Vector3.Dot(oc, d), disc = qb * qb - oc.sqrMagnitude + r * r;
                if (disc >= 0f && -qb - (float)Math.Sqrt(disc) >= 0f)
                    t = Math.Min(t, -qb - (float)Math.Sqrt(disc));
            }
            if (float.IsPositiveInfinity(t))
                return false;
            Vector3 hit = o + d * t;
            n = (hit - Closest(a, b, hit)).normalized;
            return true;
        }

        // Slab test in the box's frame. A start up to `skin` inside a face still enters it at 0; a ray running
        // along a face within `skin` passes.
        static bool CastBox(Vector3 center, Quaternion q, Vector3 half, Vector3 o, Vector3 d, float skin, out float t, out Vector3 n)
        {
            Quaternion inv = Quaternion.Inverse(q);
            Vector3 lo = inv * (o - center), ld = inv * d;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            t = 0f;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-5f)
                {
                    if (Math.Abs(lo[i]) > half[i] - skin)
                        return false;
                    continue;
                }
                float t1 = (-half[i] - lo[i]) / ld[i], t2 = (half[i] - lo[i]) / ld[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (axis < 0 || near > far || near < -skin)
                return false;
            t = Math.Max(near, 0f);
            n = q * (Axes[axis] * -Math.Sign(ld[axis]));
            return true;
        }

        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // Half the width of the shape along a unit axis.
        internal static float Extent(Shape s, Vector3 n)
        {
            float e = s.r;
            for (int i = 0; i < 3; i++)
                e += Math.Abs(s.h[i] * Vector3.Dot(n, s.q * Axes[i]));
            return e;
        }

        // Separating-axis test on the world axes, the boxes' own axes and, for two round shapes, the line between
        // their nearest points; box corners count as square.
        static bool Overlap(Shape a, Shape b)
        {
            List<Vector3> axes = new List<Vector3>(Axes);
            foreach (Shape s in new[] { a, b })
            {
                if (s.r <= 0f)
                    axes.AddRange(new[] { s.q * Vector3.right, s.q * Vector3.up, s.q * Vector3.forward });
            }
            if (a.r > 0f && b.r > 0f)
            {
                Vector3 pb = Closest(b.c - b.q * b.h, b.c + b.q * b.h, a.c);
                Vector3 gap = pb - Closest(a.c - a.q * a.h, a.c + a.q * a.h, pb);
                if (gap.sqrMagnitude > 1e-12f)
                    axes.Add(gap.normalized);
            }
            foreach (Vector3 n in axes)
            {
                if (Math.Abs(Vector3.Dot(b.c - a.c, n)) > Extent(a, n) + Extent(b, n) + ContactOffset)
                    return false;
            }
            return true;
        }

        // How far the collider can move along dir (up to length) before a solid collider of another object; every
        // other shape counts as the box around it, grown by the mover's width along its axes.
        internal static bool Sweep(Collider self, Vector3 dir, float length, out float distance, out Vector3 normal)
        {
            Shape me = self.GetShape();
            distance = length;
            normal = Vector3.zero;
            foreach (Collider c in Colliders())
            {
                if (c.isTrigger || c.gameObject == self.gameObject)
                    continue;
                Shape s = c.GetShape();
                Vector3 half = s.h + Vector3.one * s.r;
                for (int i = 0; i < 3; i++)
                    half[i] += Extent(me, s.q * Axes[i]);
                if (CastBox(s.c, s.q, half, me.c, dir, Skin, out float t, out Vector3 n) && t < distance)
                {
                    distance = t;
                    normal = n;
                }
            }
            return normal != Vector3.zero;
        }

        internal static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in Host.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled && !col.destroyed)
                        all.Add(col);
                }
            }
            return all;
        }

        static bool Live(Collider c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        // A CharacterController counts as a body for collision messages here (Unity sends them only with a
        // Rigidbody): the gates and traps rely on it.
        static bool HasBody(Collider c)
        {
            return c.GetComponentInParent<Rigidbody>() != null || c is CharacterController;
        }

        static Vector3 Velocity(Collider c)
        {
            Rigidbody body = c.GetComponentInParent<Rigidbody>();
            return body != null ? body.velocity : c is CharacterController cc ? cc.velocity : Vector3.zero;
        }

        // Trigger and collision messages go to every script on the collider's object, disabled ones too (as Unity).
        static void Send(Collider receiver, string message, object arg)
        {
            foreach (Component c in receiver.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                    Host.Invoke(c, message, arg);
            }
        }

        static Collision Hit(Collider self, Collider other)
        {
            // A single contact is placed at the centre of the two bounding boxes' overlap, with
            // its normal pointing toward this collider's bounds centre, in place of Unity's
            // computed contact points.
            Bounds a = self.bounds, b = other.bounds;
            Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = point, normal = (a.center - point).normalized } },
                relativeVelocity = Velocity(self) - Velocity(other)
            };
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                foreach (Rigidbody body in go.GetComponents<Rigidbody>())
                    Move(body, dt);
            }
            List<Collider> all = Colliders();
            Shape[] shapes = all.ConvertAll(c => c.GetShape()).ToArray();
            bool[] bodies = all.ConvertAll(HasBody).ToArray();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !(bodies[i] || bodies[j]) || !Live(a) || !Live(b) || !Overlap(shapes[i], shapes[j]))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool was = contacts.TryGetValue((a, b), out bool wasTrigger) && wasTrigger == trigger;
                    now[(a, b)] = trigger;
                    if (trigger)
                    {
                        Send(a, was ? "OnTriggerStay" : "OnTriggerEnter", b);
                        Send(b, was ? "OnTriggerStay" : "OnTriggerEnter", a);
                    }
                    else if (!was)
                    {
                        // OnCollisionStay and OnCollisionExit are never sent, although Unity sends
                        // them while solid colliders keep touching and once they part.
                        Send(a, "OnCollisionEnter", Hit(a, b));
                        Send(b, "OnCollisionEnter", Hit(b, a));
                    }
                }
            }
            // Pairs that came apart; those whose object went inactive or away just end, as in Unity.
            foreach (KeyValuePair<(Collider, Collider), bool> pair in contacts)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                if (pair.Value && !now.ContainsKey(pair.Key) && Live(a) && Live(b))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            contacts = now;
        }

        // Moves by the velocity (gravity added); a solid collider of the body's object stops it at what it meets.
        static void Move(Rigidbody body, float dt)
        {
            // Unlike Unity, bodies get no drag, rotation, bounce or friction and never push one
            // another. A hit only removes the velocity component into the surface, and only one
            // collider on the body's own object is swept.
            if (body.isKinematic)
                return;
            if (body.useGravity)
                body.velocity += gravity * dt;
            Vector3 motion = body.velocity * dt;
            Collider own = body.GetComponent<Collider>();
            if (own == null || !own.enabled || own.isTrigger || motion == Vector3.zero)
            {
                body.transform.position += motion;
                return;
            }
            float length = motion.magnitude;
            if (Sweep(own, motion / length, length, out float distance, out Vector3 normal))
                body.velocity -= normal * Math.Min(0f, Vector3.Dot(body.velocity, normal));
            body.transform.position += motion / length * distance;
        }

        internal static void ResetState()
        {
            contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
