// Stand-in for Unity's physics, all with axis-aligned boxes: colliders, the CharacterController and
// Rigidbody sweeps, ray and sphere queries, trigger and collision messages, and the 2D push-apart
// that the room solver waits on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Behaviour {
        public bool isTrigger;
        /// The axis-aligned box around the rotated, scaled shape.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        (int, Vector3, Vector3) boundsKey = (-1, default, default);
        Bounds known;
        public override Bounds bounds {
            get {
                var key = (transform.version, center, size);
                if (key == boundsKey) return known;
                var half = Vector3.Scale(transform.lossyScale, size) / 2;
                var rotation = transform.rotation;
                var extents = Vector3.zero;
                for (int i = 0; i < 3; i++) {
                    var axis = Vector3.zero; axis[i] = half[i];
                    var a = rotation * axis;
                    extents += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
                }
                known = new Bounds(transform.TransformPoint(center), extents * 2);
                boundsKey = (transform.version, center, size);
                return known;
            }
        }
    }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
        /// <summary>
        /// The controller is a box of width and depth radius*2 and the full height, ignoring the
        /// transform's rotation and scale, unlike Unity's capsule.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2));

        /// Moves along each axis in turn, stopping at the first solid collider in the way.
        public CollisionFlags Move(Vector3 motion) {
            // The move is a box sweep along each axis that stops at contact. It does no climbing
            // of steps or slopes, uses no stepOffset, slopeLimit or skinWidth, and sends no
            // OnControllerColliderHit message, all of which Unity's controller does.
            var start = transform.position;
            var flags = CollisionFlags.None;
            var box = bounds;
            var solids = Physics.Solids(gameObject, box, motion);
            for (int axis = 0; axis < 3; axis++) {
                var step = Vector3.zero;
                step[axis] = Physics.Sweep(box, axis, motion[axis], solids, out var hit);
                if (hit != null) flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                transform.position += step;
                box.center += step;
            }
            collisionFlags = flags;
            velocity = (transform.position - start) / Time.deltaTime;
            return flags;
        }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public float mass = 1;
        public Vector3 velocity;
        [NonSerialized] internal HashSet<Collider> contacts = new HashSet<Collider>();
    }

    public class Collision {
        public Collider collider;
        public Vector3 impulse;
    }

    public struct RaycastHit {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers = true;
        static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;
        internal static IEnumerable<Collider> Colliders() => Engine.colliders.Where(c => c.enabled && Live(c));

        static IEnumerable<Collider> Queried() => Colliders().Where(c => queriesHitTriggers || !c.isTrigger);

        static (int, int) LayerPair(int layer1, int layer2) => (Math.Min(layer1, layer2), Math.Max(layer1, layer2));

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2)); else ignoredLayers.Remove(LayerPair(layer1, layer2));
        }

        /// The solid colliders, with their boxes, that a box could meet on its way; none of its own
        /// object, none on a layer that its own ignores.
        internal static List<(Collider, Bounds)> Solids(GameObject self, Bounds box, Vector3 motion) {
            var way = box;
            way.Encapsulate(new Bounds(box.center + motion, box.size + Vector3.one * 0.01f));
            return Colliders().Where(c => !c.isTrigger && c.gameObject != self
                && !ignoredLayers.Contains(LayerPair(self.layer, c.gameObject.layer)))
                .Select(c => (c, c.bounds)).Where(s => s.Item2.Intersects(way)).ToList();
        }

        /// How far a box may go along one axis before it meets a solid it does not already overlap.
        internal static float Sweep(Bounds box, int axis, float delta, List<(Collider, Bounds)> solids, out Collider hit) {
            hit = null;
            if (delta == 0) return 0;
            foreach (var (c, b) in solids) {
                if (box.Overlaps(b)) continue;
                bool facing = true;
                for (int i = 0; i < 3; i++)
                    if (i != axis && (box.min[i] >= b.max[i] - 1e-4f || b.min[i] >= box.max[i] - 1e-4f)) facing = false;
                float gap = delta > 0 ? b.min[axis] - box.max[axis] : box.min[axis] - b.max[axis];
                if (!facing || gap < -1e-3f) continue;
                gap = Math.Max(gap, 0);
                if (gap < Math.Abs(delta)) { delta = Math.Sign(delta) * gap; hit = c; }
            }
            return delta;
        }

        /// <summary>
        /// Rays, like OverlapSphere, test each collider's axis-aligned bounds rather than its true
        /// shape as Unity does, so a rotated box is hit at its bounding box.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
            hit = default;
            hit.distance = float.MaxValue;
            var dir = direction.normalized;
            var way = new Bounds(origin, Vector3.zero);
            way.Encapsulate(new Bounds(origin + dir * Math.Min(maxDistance, 1e6f), Vector3.zero));
            foreach (var c in Queried()) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (!b.Intersects(way) || b.Contains(origin) || !RayBox(origin, dir, b, out float t, out var normal)) continue;
                if (t <= maxDistance && t < hit.distance) hit = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
            }
            return hit.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
            Linecast(start, end, out _, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);

        /// Distance along the ray to where it enters the box, with the face's normal.
        internal static bool RayBox(Vector3 origin, Vector3 dir, Bounds b, out float t, out Vector3 normal) {
            float near = 0, far = float.MaxValue;
            int axis = -1;
            t = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(dir[i]) < 1e-9f) {
                    if (origin[i] < b.min[i] || origin[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0) return false;
            t = near;
            normal[axis] = -Math.Sign(dir[axis]);
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Queried().Where(c => {
            var b = c.bounds;
            var closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
            return (closest - position).sqrMagnitude <= radius * radius;
        }).ToArray();

        /// The physics part of a fixed step: 2D bodies, rigidbodies, then trigger messages.
        internal static void Step() {
            PushApart();
            foreach (var body in Engine.components.OfType<Rigidbody>().Where(b => !b.isKinematic && Live(b)).ToArray()) Fall(body);
            var now = new HashSet<(Collider, Collider)>();
            var triggers = Colliders().Where(c => c.isTrigger).Select(c => (collider: c, box: c.bounds)).ToList();
            var movers = Engine.components.Where(c => (c is CharacterController || c is Rigidbody) && Live(c))
                .SelectMany(c => c.gameObject.components.OfType<Collider>().Where(m => m.enabled && !m.destroyed)).Distinct().ToList();
            foreach (var mover in movers)
                foreach (var (trigger, box) in triggers)
                    if (trigger.gameObject != mover.gameObject && mover.bounds.Overlaps(box))
                        now.Add(mover.id < trigger.id ? (mover, trigger) : (trigger, mover));
            // Only OnTriggerEnter and OnTriggerExit are sent. Unity also sends OnTriggerStay every
            // physics step while the pair still overlaps.
            foreach (var (a, b) in now.Except(touching)) {
                Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching.Except(now).Where(p => !p.Item1.destroyed && !p.Item2.destroyed)) {
                Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
                Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
            }
            touching = now;
        }

        /// Falls with gravity; a new contact stops the body and sends OnCollisionEnter to both sides.
        static void Fall(Rigidbody body) {
            float dt = Time.fixedDeltaTime;
            body.velocity += gravity * dt;
            var before = body.velocity;
            var shape = body.gameObject.components.OfType<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger && !c.destroyed);
            if (shape == null) { body.transform.position += body.velocity * dt; return; }
            var box = shape.bounds;
            var solids = Solids(body.gameObject, box, body.velocity * dt);
            var contacts = new HashSet<Collider>();
            Collider fresh = null;
            for (int axis = 0; axis < 3; axis++) {
                var step = Vector3.zero;
                step[axis] = Sweep(box, axis, body.velocity[axis] * dt, solids, out var hit);
                body.transform.position += step;
                box.center += step;
                if (hit == null) continue;
                contacts.Add(hit);
                if (!body.contacts.Contains(hit)) fresh = hit;
                var v = body.velocity; v[axis] = 0; body.velocity = v;
            }
            body.contacts = contacts;
            if (fresh == null) return;
            var impulse = before * body.mass;
            // A new contact stops the body dead, whereas Unity's solver resolves the contact with
            // the colliders' friction and bounciness.
            body.velocity = Vector3.zero;
            Engine.SendToObject(body.gameObject, "OnCollisionEnter", new Collision { collider = fresh, impulse = impulse });
            Engine.SendToObject(fresh.gameObject, "OnCollisionEnter", new Collision { collider = shape, impulse = impulse });
        }

        /// Overlapping 2D boxes are pushed apart, half each, along the axis of least overlap.
        static void PushApart() {
            // 2D bodies are only pushed apart. gravityScale is ignored and nothing falls, unlike
            // Unity, which applies gravity to dynamic 2D bodies.
            var bodies = Engine.components.OfType<Rigidbody2D>().Where(Live).ToArray();
            var moved = new bool[bodies.Length];
            for (int i = 0; i < bodies.Length; i++)
                for (int j = i + 1; j < bodies.Length; j++) {
                    Bounds a = bodies[i].GetComponent<Collider2D>().bounds, b = bodies[j].GetComponent<Collider2D>().bounds;
                    float ox = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
                    float oy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
                    if (ox <= 1e-3f || oy <= 1e-3f) continue;
                    int axis = ox < oy ? 0 : 1;
                    var push = Vector3.zero;
                    push[axis] = (a.center[axis] >= b.center[axis] ? 1 : -1) * (axis == 0 ? ox : oy) / 2;
                    bodies[i].transform.position += push;
                    bodies[j].transform.position -= push;
                    moved[i] = moved[j] = true;
                }
            // A body counts as sleeping whenever it was not pushed in this step. Unity puts a body
            // to sleep only after it has stayed below its speed thresholds for a while.
            for (int i = 0; i < bodies.Length; i++) bodies[i].sleeping = !moved[i];
        }
    }

    public class Rigidbody2D : Component {
        public float gravityScale = 1;
        public bool freezeRotation;
        [NonSerialized] internal bool sleeping;
        public bool IsSleeping() => sleeping;
    }

    public class Collider2D : Behaviour {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The size is not scaled or rotated by the transform and z is always 0, unlike Unity,
        /// where a 2D collider's bounds follow the object's scale.
        /// </summary>
        public Bounds bounds => new Bounds(new Vector3(transform.position.x, transform.position.y, 0), size);
    }

    public class BoxCollider2D : Collider2D { }
}
