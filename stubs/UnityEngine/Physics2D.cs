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
            Vector3 c = transform.position;
            return System.Math.Abs(point.x - c.x) <= HalfSize.x && System.Math.Abs(point.y - c.y) <= HalfSize.y;
        }

        internal bool Overlaps(Vector3 at, Collider2D other)
        {
            Vector3 o = other.transform.position;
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

        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Engine.behaviours.OfType<Collider2D>().Where(c => c.live && c.enabled).ToList();
            foreach (Rigidbody2D body in Engine.behaviours.OfType<Rigidbody2D>().ToList())
            {
                if (!body.live || body.isKinematic)
                    continue;
                Transform t = body.transform;
                Vector3 from = t.position;
                body.velocity = body.velocity + new Vector2(0, gravity * body.gravityScale * dt);
                Vector3 to = from + (Vector3)(body.velocity * dt);
                t.position = to;
                Collider2D own = body.GetComponent<Collider2D>();
                if (own == null || !own.live || !own.enabled)
                    continue;
                foreach (Collider2D other in colliders)
                {
                    if (other.gameObject == body.gameObject || !other.live || !other.enabled)
                        continue;
                    if (!own.Overlaps(to, other) || own.Overlaps(from, other))
                        continue;
                    body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                    other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = body.gameObject });
                    if (!body.isKinematic)
                    {
                        t.position = from;
                        body.velocity = Vector2.zero;
                    }
                    break;
                }
            }
        }
    }
}
