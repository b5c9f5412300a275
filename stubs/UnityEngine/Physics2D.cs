// Stand-in for Unity's 2D physics: colliders (treated as boxes), rigid bodies falling under
// gravity, and OnCollisionEnter2D when a moving body begins to overlap another collider.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        public bool OverlapPoint(Vector2 point)
        {
            if (!live || !enabled)
                return false;
            Vector3 c = transform.position;
            return System.Math.Abs(point.x - c.x) <= HalfSize.x && System.Math.Abs(point.y - c.y) <= HalfSize.y;
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector3 at = transform.position, o = other.transform.position;
            return System.Math.Abs(at.x - o.x) < HalfSize.x + other.HalfSize.x
                && System.Math.Abs(at.y - o.y) < HalfSize.y + other.HalfSize.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize { get { return size * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// A circle is tested as a square of side 2 × radius, so its corners count as overlapping
        /// where Unity's circle would not.
        /// </summary>
        internal override Vector2 HalfSize { get { return new Vector2(radius, radius); } }
    }

    public class Rigidbody2D : Behaviour
    {
        bool kinematic;
        public Vector2 velocity;
        public float gravityScale = 1;

        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (value)
                    velocity = Vector2.zero;
            }
        }

        public void AddForce(Vector2 force)
        {
            // Mass plays no part here, while Unity's default force mode divides by the body's
            // mass, so the two agree only for a mass of 1.
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        public static float gravity = -9.81f;

        // Pairs of colliders that touched in the last step: their contact has already begun.
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // Every falling body moves first, then contacts are found, so bodies falling together
        // land together. A contact begins when a pair touches that did not in the last step, even
        // if the body already overlapped it at the start of this step.
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Engine.behaviours.OfType<Collider2D>().Where(c => c.live && c.enabled).ToList();
            List<(Rigidbody2D body, Vector3 from)> moved = new List<(Rigidbody2D, Vector3)>();
            foreach (Rigidbody2D body in Engine.behaviours.OfType<Rigidbody2D>().ToList())
            {
                if (!body.live || body.isKinematic)
                    continue;
                Transform t = body.transform;
                moved.Add((body, t.position));
                body.velocity = body.velocity + new Vector2(0, gravity * body.gravityScale * dt);
                t.position = t.position + (Vector3)(body.velocity * dt);
            }
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            foreach ((Rigidbody2D body, Vector3 from) in moved)
            {
                Collider2D own = body.GetComponent<Collider2D>();
                if (body.isKinematic || own == null || !own.live || !own.enabled)
                    continue;
                foreach (Collider2D other in colliders)
                {
                    if (other.gameObject == body.gameObject || !other.live || !other.enabled || !own.Overlaps(other))
                        continue;
                    bool begins = !Touching(touching, own, other) && !Touching(contacts, own, other);
                    touching.Add((own, other));
                    if (begins)
                    {
                        body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                        other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = body.gameObject });
                    }
                    if (!body.isKinematic)
                    {
                        // A touching body is sent back to where the step began and stopped dead,
                        // rather than separated by Unity's contact solver.
                        body.transform.position = from;
                        body.velocity = Vector2.zero;
                    }
                    break;
                }
            }
            contacts = touching;
        }

        static bool Touching(HashSet<(Collider2D, Collider2D)> pairs, Collider2D a, Collider2D b)
        {
            return pairs.Contains((a, b)) || pairs.Contains((b, a));
        }
    }
}
