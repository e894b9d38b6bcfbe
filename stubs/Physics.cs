// Stand-in for Unity's physics: axis-aligned box colliders, CharacterController.Move, triggers, raycasts and
// mouse picking, kept as small as the scripts in src/ need. Plain C#, headless. Not Unity (nor PhysX).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal abstract Vector3 Middle { get; }
        internal abstract Vector3 Size { get; }

        /// <summary>The world-space box around the collider (its local box turned, scaled and moved).</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = Middle + Vector3.Scale(Size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1));
                var p = transform.TransformPoint(corner);
                for (int a = 0; a < 3; a++) { min[a] = Math.Min(min[a], p[a]); max[a] = Math.Max(max[a], p[a]); }
            }
            return (min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        internal override Vector3 Middle => center;
        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public Vector3 center;
        internal override Vector3 Middle => center;
        /// <summary>
        /// The capsule is treated as the box around it, so its rounded ends count as solid corners,
        /// unlike Unity's true capsule shape.
        /// </summary>
        internal override Vector3 Size => new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius);
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
        public Collider collider;
        public Transform transform;
        public Vector3 normal;
        public Vector3 moveDirection;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Transform transform;
        public Vector3 impactForceSum;
    }

    public class CharacterController : Collider
    {
        const float Eps = 1e-4f;
        public float radius = 0.5f;
        public float height = 2;
        public Vector3 center;
        internal override Vector3 Middle => center;
        internal override Vector3 Size => new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius);

        /// <summary>Moves axis by axis, stopping at solid colliders; reports what it touched.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            var hits = new List<(Collider, Vector3)>();
            var solids = Physics.Colliders().Where(c => !c.isTrigger && !Physics.Under(c.transform, transform) && !Physics.Ignored(this, c))
                                .Select(c => (c, c.Bounds())).ToList();
            // Unity sweeps the capsule and slides along surfaces, honouring slope limit and step
            // offset. Here each axis is clipped against boxes on its own, with no stepping or
            // slope handling.
            for (int axis = 0; axis < 3; axis++)
            {
                float want = motion[axis], d = want;
                if (d == 0) continue;
                var (min, max) = Bounds();
                float mid = (min[axis] + max[axis]) / 2;
                Collider hit = null;
                foreach (var (c, (cmin, cmax)) in solids)
                {
                    bool across = true;
                    for (int a = 0; a < 3; a++)
                        if (a != axis && !(min[a] < cmax[a] - Eps && max[a] > cmin[a] + Eps)) across = false;
                    if (!across) continue;
                    // A mover already sunk into a collider on the side it comes from is pushed back out, as Unity does.
                    if (want > 0 && mid <= cmin[axis] && max[axis] + d > cmin[axis]) { d = cmin[axis] - max[axis]; hit = c; }
                    if (want < 0 && mid >= cmax[axis] && min[axis] + d < cmax[axis]) { d = cmax[axis] - min[axis]; hit = c; }
                }
                var p = transform.position;
                p[axis] += d;
                transform.position = p;
                if (hit == null) continue;
                flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                var normal = Vector3.zero;
                normal[axis] = motion[axis] > 0 ? -1 : 1;
                hits.Add((hit, normal));
            }
            foreach (var (c, normal) in hits)
            {
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit
                { gameObject = c.gameObject, collider = c, transform = c.transform, normal = normal, moveDirection = motion.normalized },
                    SendMessageOptions.DontRequireReceiver);
                // Unity sends only OnControllerColliderHit for a character controller's moves.
                // These OnCollisionEnter messages to both objects have no Unity counterpart.
                gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = c.gameObject, collider = c, transform = c.transform, impactForceSum = -normal },
                    SendMessageOptions.DontRequireReceiver);
                c.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = gameObject, collider = this, transform = transform, impactForceSum = normal },
                    SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(GameObject, GameObject), (Collider, Collider)> touching = new Dictionary<(GameObject, GameObject), (Collider, Collider)>();
        static GameObject pressed;

        internal static void Reset() { ignored.Clear(); touching.Clear(); pressed = null; }

        internal static List<Collider> Colliders() => Engine.Live<Collider>().Where(c => c.enabled).ToList();

        internal static bool Under(Transform t, Transform ancestor) => t != null && (t == ancestor || Under(t.parent, ancestor));

        internal static bool Ignored(Collider a, Collider b) => ignored.Contains((a.id, b.id)) || ignored.Contains((b.id, a.id));

        public static void IgnoreCollision(Collider a, Collider b)
        {
            if (a != null && b != null) ignored.Add((a.id, b.id));
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] || a.max[i] <= b.min[i]) return false;
            return true;
        }

        static bool Controlled(Transform t) => t != null && (t.GetComponent<CharacterController>() != null || Controlled(t.parent));

        /// <summary>Sends OnTriggerEnter/Stay/Exit for trigger overlaps that involve a character controller.</summary>
        internal static void Triggers()
        {
            var cols = Colliders().Select(c => (c, b: c.Bounds())).ToList();
            var now = new Dictionary<(GameObject, GameObject), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i].c, b = cols[j].c;
                    if (!a.isTrigger && !b.isTrigger || a.transform.root == b.transform.root) continue;
                    if (!Controlled(a.transform) && !Controlled(b.transform) || !Overlap(cols[i].b, cols[j].b)) continue;
                    // Keying by GameObject pair means several overlapping collider pairs between
                    // the same two objects give one message each way. Unity reports each collider
                    // pair.
                    var key = a.gameObject.id < b.gameObject.id ? (a.gameObject, b.gameObject) : (b.gameObject, a.gameObject);
                    if (!now.ContainsKey(key)) now[key] = (a, b);
                }
            foreach (var pair in now)
                Send(touching.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value);
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key)) Send("OnTriggerExit", pair.Value);
            touching = now;
        }

        static void Send(string message, (Collider a, Collider b) pair)
        {
            if (pair.a.destroyed || pair.b.destroyed) return;
            pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
            pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
        }

        static float Hit(Ray ray, (Vector3 min, Vector3 max) box)
        {
            float near = 0, far = float.MaxValue;
            for (int a = 0; a < 3; a++)
            {
                if (Math.Abs(ray.direction[a]) < 1e-6f)
                {
                    if (ray.origin[a] < box.min[a] || ray.origin[a] > box.max[a]) return -1;
                    continue;
                }
                float t1 = (box.min[a] - ray.origin[a]) / ray.direction[a], t2 = (box.max[a] - ray.origin[a]) / ray.direction[a];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0. Unity's raycasts do not detect
            // colliders that contain the origin.
            return near <= far ? near : -1;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            var ray = new Ray(origin, direction);
            // Triggers are skipped here, while Unity's Raycast hits triggers by default.
            return Colliders().Where(c => !c.isTrigger).Any(c => { float t = Hit(ray, c.Bounds()); return t >= 0 && t <= distance; });
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c =>
            {
                var (min, max) = c.Bounds();
                var near = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(near, position) <= radius;
            }).ToArray();

        /// <summary>Sends the OnMouse* messages to the collider under the mouse, seen from Camera.main.</summary>
        internal static void Mouse()
        {
            GameObject over = null;
            if (Camera.main != null)
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                over = Colliders().Select(c => (c, t: Hit(ray, c.Bounds()))).Where(h => h.t >= 0)
                                  .OrderBy(h => h.t).Select(h => h.c.gameObject).FirstOrDefault();
            }
            const SendMessageOptions quiet = SendMessageOptions.DontRequireReceiver;
            // OnMouseEnter and OnMouseExit are never sent, unlike Unity.
            if (over != null) over.SendMessage("OnMouseOver", quiet);
            if (Input.GetMouseButtonDown(0) && over != null) { pressed = over; over.SendMessage("OnMouseDown", quiet); }
            else if (Input.GetKey("mouse 0") && pressed != null) pressed.SendMessage("OnMouseDrag", quiet);
            if (Input.GetKeyUp("mouse 0") && pressed != null)
            {
                pressed.SendMessage("OnMouseUp", quiet);
                if (over == pressed) pressed.SendMessage("OnMouseUpAsButton", quiet);
                pressed = null;
            }
        }
    }
}
