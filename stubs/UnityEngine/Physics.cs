// Stand-in for the Unity engine's 2D physics (UnityEngine): a plain step in which each simulated
// Rigidbody2D moves by its velocity (and gravity times gravityScale); when one of its circle
// colliders starts to touch another enabled collider, its behaviours get OnCollisionEnter2D; on
// any step that it touches one and moves into it, its velocity is reflected off the contact.
// Physics2D.Raycast finds the collider under a point.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool simulated = true;
    }

    public class Collider2D : Behaviour
    {
        internal Vector2 Center => transform.position;
        internal bool Usable => isActiveAndEnabled;

        // The point of this collider's outline nearest to p (a circle gives p itself when inside),
        // and whether p lies inside.
        internal virtual Vector2 Closest(Vector2 p, out bool inside)
        {
            inside = false;
            return Center;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.LossyScale.x), Math.Abs(transform.LossyScale.y));

        internal override Vector2 Closest(Vector2 p, out bool inside)
        {
            Vector2 d = p - Center;
            inside = d.magnitude <= WorldRadius;
            return inside ? p : Center + d.normalized * WorldRadius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Closest(Vector2 p, out bool inside)
        {
            Vector2 c = Center;
            Vector2 half = Vector2.Scale(size, transform.LossyScale) / 2f;
            Vector2 q = new Vector2(Mathf.Clamp(p.x, c.x - Math.Abs(half.x), c.x + Math.Abs(half.x)), Mathf.Clamp(p.y, c.y - Math.Abs(half.y), c.y + Math.Abs(half.y)));
            inside = q == p;
            if (inside)
            {
                float dx = Math.Abs(half.x) - Math.Abs(p.x - c.x), dy = Math.Abs(half.y) - Math.Abs(p.y - c.y);
                q = dx < dy ? new Vector2(c.x + Math.Sign(p.x - c.x) * Math.Abs(half.x), p.y) : new Vector2(p.x, c.y + Math.Sign(p.y - c.y) * Math.Abs(half.y));
            }
            return q;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Register(Component c)
        {
            if (c is Rigidbody2D body)
            {
                s_Bodies.Add(body);
            }
            else if (c is Collider2D collider)
            {
                s_Colliders.Add(collider);
            }
        }

        internal static void Unregister(Component c)
        {
            if (c is Rigidbody2D body)
            {
                s_Bodies.Remove(body);
            }
            else if (c is Collider2D collider)
            {
                s_Colliders.Remove(collider);
            }
        }

        internal static void Step(float dt)
        {
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in s_Bodies.ToArray())
            {
                if (body.m_Destroyed || !body.simulated || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
                // Only circle colliders on a moving body are tested, so a box collider on a body
                // never collides here, unlike Unity, where every collider shape on a body takes
                // part.
                foreach (CircleCollider2D circle in body.GetComponents<CircleCollider2D>())
                {
                    if (circle.Usable && circle.WorldRadius > 0f)
                    {
                        Collide(body, circle, contacts);
                    }
                }
            }
            s_Contacts = contacts;
        }

        static void Collide(Rigidbody2D body, CircleCollider2D circle, HashSet<(Collider2D, Collider2D)> contacts)
        {
            foreach (Collider2D other in s_Colliders.ToArray())
            {
                if (other.gameObject == body.gameObject || !other.Usable || (other is CircleCollider2D c && c.WorldRadius <= 0f))
                {
                    continue;
                }
                Vector2 centre = circle.Center;
                Vector2 nearest = other.Closest(centre, out bool inside);
                Vector2 normal = inside ? nearest - centre : centre - nearest;
                float distance = normal.magnitude;
                if (other is CircleCollider2D otherCircle)
                {
                    normal = centre - otherCircle.Center;
                    distance = normal.magnitude - otherCircle.WorldRadius;
                    inside = false;
                }
                if (!inside && distance > circle.WorldRadius)
                {
                    continue;
                }
                contacts.Add((circle, other));
                normal = normal.magnitude < 1e-5f ? -body.velocity.normalized : normal.normalized;
                if (Vector2.Dot(body.velocity, normal) < 0f)
                {
                    // The velocity's component into the contact is reversed in full, a perfectly
                    // elastic bounce; Unity's solver, with no bouncy physics material, stops that
                    // component instead.
                    body.velocity -= 2f * Vector2.Dot(body.velocity, normal) * normal;
                }
                if (s_Contacts.Contains((circle, other)))
                {
                    continue;
                }
                Collision2D collision = new Collision2D { collider = other };
                foreach (MonoBehaviour behaviour in body.GetComponents<MonoBehaviour>())
                {
                    // Only the moving body's behaviours get the message here; Unity also sends
                    // OnCollisionEnter2D to the other collider's object.
                    Engine.Call(Engine.HooksOf(behaviour).OnCollisionEnter2D, collision);
                }
            }
        }

        /// <summary>
        /// Direction and distance are ignored here: only a collider that contains origin is found,
        /// the first in registration order, whereas Unity's Raycast also finds colliders along the
        /// ray up to distance and returns the nearest.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            foreach (Collider2D collider in s_Colliders)
            {
                if (collider.Usable && (layerMask & (1 << collider.gameObject.layer)) != 0)
                {
                    collider.Closest(origin, out bool inside);
                    if (inside)
                    {
                        return new RaycastHit2D { collider = collider };
                    }
                }
            }
            return new RaycastHit2D();
        }
    }
}
