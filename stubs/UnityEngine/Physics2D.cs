// Stand-in for the Unity engine: 2D colliders, rigidbodies, queries, trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Layers known to NameToLayer/GetMask: Unity's built-in ones and the project's.
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Trigger"; names[9] = "Player"; names[10] = "Ground"; names[11] = "Enemy";
        }

        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        internal virtual Vector3 LocalSize => Vector3.zero;

        // Axis-aligned: centre at the transformed offset, size scaled by the absolute lossy scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Bounds here come from scale only and ignore rotation, and the queries and
                // contact test below treat every collider, circles included, as this box; Unity's
                // bounds enclose the rotated shape, and its queries use the true shape.
                Vector3 size = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.ToWorld(offset), size);
            }
        }

        internal Rigidbody2D attachedBody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentT)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if ((object)rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector3 LocalSize => new Vector3(size.x, size.y, 0f);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalSize => new Vector3(radius * 2f, radius * 2f, 0f);
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 force;
        const float mass = 1f;

        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }

        // ForceMode2D.Force: applied over the next physics step.
        public void AddForce(Vector2 force) => this.force += force;

        internal bool dynamic => !isKinematic;

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                // Gravity is fixed at 9.81 downward and mass at 1 here, unlike Unity, which uses
                // Physics2D.gravity, gravityScale and the body's own mass.
                velocity += (new Vector2(0f, -9.81f) + force / mass) * dt;
            }
            force = Vector2.zero;
            // Bodies pass through each other here, since contacts only send messages, unlike
            // Unity, where dynamic bodies are pushed apart.
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collision2D
    {
        internal Collider2D other;
        public Collider2D collider => other;
        public GameObject gameObject => other.gameObject;
        public Transform transform => other.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => (object)collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => (object)hit.collider != null;
    }

    public static class Physics2D
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        // Unity's project setting: whether a ray that starts inside a collider hits it (at distance 0).
        public static bool queriesStartInColliders { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default;
        }

        // Nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(origin, direction, distance, layerMask).ToArray();

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            float minX = Math.Min(pointA.x, pointB.x), maxX = Math.Max(pointA.x, pointB.x);
            float minY = Math.Min(pointA.y, pointB.y), maxY = Math.Max(pointA.y, pointB.y);
            var found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (b.min.x <= maxX && b.max.x >= minX && b.min.y <= maxY && b.max.y >= minY) found.Add(c);
            }
            return found.ToArray();
        }

        internal static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in EngineHost.objects)
            {
                if (!go.live || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled) list.Add(col);
            }
            return list;
        }

        // Slab test of the ray against each collider's bounds; a ray starting inside hits at distance 0.
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            if (distance < 0f) distance = Mathf.Infinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
                Vector2 normal = Vector2.zero;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = origin[axis], dir = d[axis], lo = b.min[axis], hi = b.max[axis];
                    if (Math.Abs(dir) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                    if (near > tEnter)
                    {
                        tEnter = near;
                        normal = Vector2.zero;
                        normal[axis] = dir > 0 ? -1f : 1f;
                    }
                    tExit = Math.Min(tExit, far);
                }
                if (miss || tEnter > tExit || tExit < 0f) continue;
                float t = Math.Max(tEnter, 0f);
                if (t > distance) continue;
                if (tEnter < 0f)
                {
                    if (!queriesStartInColliders) continue;
                    normal = -d;
                }
                hits.Add(new RaycastHit2D
                {
                    collider = c, normal = normal, distance = t
                });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // The frame's physics: bodies move, then trigger enter/exit and collision enter messages.
        static Dictionary<long, (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<long, (Collider2D, Collider2D, bool)>();

        internal static void Reset()
        {
            contacts.Clear();
            queriesStartInColliders = true;
        }

        internal static void Step()
        {
            // Physics advances by the frame's deltaTime here, once per Step call, unlike Unity,
            // which steps on a fixed timestep.
            float dt = Time.deltaTime;
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.live)
                    foreach (Component c in go.components.ToArray())
                        if (c is Rigidbody2D rb && !rb.destroyed) rb.Step(dt);

            // Colliders destroyed this frame take no part: in Unity the next physics step comes after
            // the end-of-frame destroys.
            List<Collider2D> cols = Colliders(-1).FindAll(c => !EngineHost.DestroyPending(c));
            int n = cols.Count;
            var bounds = new Bounds[n];
            var body = new Rigidbody2D[n];
            for (int i = 0; i < n; i++) { bounds[i] = cols[i].bounds; body[i] = cols[i].attachedBody; }

            // Only pairs with a trigger or a dynamic body can give messages.
            var active = new List<int>();
            for (int i = 0; i < n; i++) if (cols[i].isTrigger || (body[i]?.dynamic ?? false)) active.Add(i);
            var now = new Dictionary<long, (Collider2D, Collider2D, bool)>();
            foreach (int i in active)
                for (int j = 0; j < n; j++)
                {
                    if (i == j || (j < i && active.Contains(j))) continue;
                    Collider2D a = cols[i], b = cols[j];
                    // A trigger pair gives messages here even when neither collider has a
                    // Rigidbody2D, unlike Unity, which needs a body on at least one of them.
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool collision = !trigger && ((body[i]?.dynamic ?? false) || (body[j]?.dynamic ?? false));
                    if (!trigger && !collision) continue;
                    if ((object)a.go == b.go || ((object)body[i] != null && (object)body[i] == body[j])) continue;
                    Bounds p = bounds[i], q = bounds[j];
                    if (!(p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = (a, b, trigger);
                }

            var previous = contacts;
            contacts = now;
            foreach (var pair in now)
            {
                if (previous.ContainsKey(pair.Key)) continue;
                var (a, b, trigger) = pair.Value;
                if (trigger)
                {
                    EngineHost.SendToObject(a.go, "OnTriggerEnter2D", b);
                    EngineHost.SendToObject(b.go, "OnTriggerEnter2D", a);
                }
                else
                {
                    EngineHost.SendToObject(a.go, "OnCollisionEnter2D", new Collision2D { other = b });
                    EngineHost.SendToObject(b.go, "OnCollisionEnter2D", new Collision2D { other = a });
                }
            }
            // Only trigger exits are sent here, unlike Unity, which also sends OnTriggerStay2D,
            // OnCollisionStay2D and OnCollisionExit2D.
            foreach (var pair in previous)
            {
                var (a, b, trigger) = pair.Value;
                if (!trigger || now.ContainsKey(pair.Key)) continue;
                EngineHost.SendToObject(a.go, "OnTriggerExit2D", b);
                EngineHost.SendToObject(b.go, "OnTriggerExit2D", a);
            }
        }
    }
}
