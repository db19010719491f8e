// Stand-in of Unity's physics: not the engine. Colliders are boxes aligned to the axes; bodies fall
// with gravity, move by their velocity and are pushed out of solid colliders.
namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Impulse on a body of mass 1.
        public void AddForce(float x, float y, float z, ForceMode mode) => velocity += new Vector3(x, y, z);
    }

    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal abstract Vector3 HalfSize { get; }
        internal abstract Vector3 Center { get; }
        internal Vector3 Min => transform.position + Center - HalfSize;
        internal Vector3 Max => transform.position + Center + HalfSize;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        internal override Vector3 HalfSize => size / 2;
        internal override Vector3 Center => center;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2;
        public float radius { get; set; } = 0.5f;
        internal override Vector3 HalfSize => new Vector3(radius, height / 2, radius);
        internal override Vector3 Center => center;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        const float Gravity = 9.81f, Skin = 1e-3f;
        internal static readonly HashSet<(Collider, Collider)> Contacts = new();

        static List<Collider> Colliders() => Engine.Scene.Where(g => g.activeSelf)
            .SelectMany(g => g.Components.OfType<Collider>()).ToList();

        static bool Moves(Collider c) => c.GetComponent<Rigidbody>() is Rigidbody rb && !rb.isKinematic;

        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.Scene.Where(g => g.activeSelf).Select(g => g.GetComponent<Rigidbody>()).Where(rb => rb != null && !rb.isKinematic))
            {
                rb.velocity += new Vector3(0, -Gravity * dt, 0);
                // No friction or drag is applied here, so a body sliding on the ground keeps its
                // horizontal speed; Unity's default material has friction.
                rb.transform.position += rb.velocity * dt;
            }

            var colliders = Colliders();
            var touching = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    if (!Overlap(a, b)) continue;
                    touching.Add((a, b));
                    if (a.isTrigger || b.isTrigger) continue;
                    if (Moves(a)) PushOut(a, b);
                    if (Moves(b)) PushOut(b, a);
                }

            // Messages only when two colliders start to touch.
            var started = touching.Where(p => !Contacts.Contains(p)).ToList();
            Contacts.Clear();
            Contacts.UnionWith(touching);
            foreach (var (a, b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter", b);
                    SendAll(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    // Sent here even when both bodies are kinematic; Unity by default reports no
                    // collision between two kinematic bodies.
                    SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }

        static void SendAll(GameObject go, string message, object arg)
        {
            foreach (var b in go.Components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, arg);
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            for (int k = 0; k < 3; k++)
                if (aMin[k] > bMax[k] || bMin[k] > aMax[k]) return false;
            return true;
        }

        // Pushes the body out along the axis of least overlap and stops it on that axis.
        static void PushOut(Collider body, Collider other)
        {
            Vector3 aMin = body.Min, aMax = body.Max, bMin = other.Min, bMax = other.Max;
            int axis = -1;
            float push = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float up = bMax[k] - aMin[k], down = aMax[k] - bMin[k];
                if (up <= 0 || down <= 0) return;
                if (Math.Min(up, down) < Math.Abs(push))
                {
                    axis = k;
                    push = up < down ? up : -down;
                }
            }
            var position = body.transform.position;
            position[axis] += push;
            body.transform.position = position;
            var rb = body.GetComponent<Rigidbody>();
            var velocity = rb.velocity;
            velocity[axis] = 0;
            rb.velocity = velocity;
        }

        // The nearest collider the ray enters, triggers included; one the ray starts inside is missed.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool hit = false;
            foreach (var c in Colliders())
            {
                Vector3 min = c.Min, max = c.Max;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int k = 0; k < 3; k++)
                {
                    float o = ray.origin[k], d = ray.direction[k];
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o < min[k] || o > max[k]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[k] - o) / d, t2 = (max[k] - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (exit < enter || enter < -Skin || enter > maxDistance) continue;
                float distance = Math.Max(enter, 0);
                if (!hit || distance < hitInfo.distance) hitInfo = new RaycastHit { distance = distance, collider = c };
                hit = true;
            }
            return hit;
        }
    }
}
