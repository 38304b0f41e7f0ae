// Stand-in for the Unity engine (UnityEngine): 2D physics, plainly. Each fixed step moves bodies by
// their velocity and reports overlaps of circles and (unrotated) boxes; there is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        // The body it moves with: on its own object or the nearest parent.
        internal Rigidbody2D attachedBody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Vector2 center { get { return transform.position; } }
        internal float scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }

        // What `self` sees of its contact with `other`: the normal points from other to self.
        internal Collision2D(Collider2D other, Collider2D self)
        {
            collider = other;
            Vector2 n = (self.center - other.center).normalized;
            // Unlike Unity, which reports points on the touching shapes, the single contact here
            // sits midway between the two collider centres, whatever their size or shape.
            contacts = new[] { new ContactPoint2D { point = (self.center + other.center) / 2f, normal = n } };
        }
    }

    public static class Physics2D
    {
        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Host.objects)
            {
                if (go.destroyed || !go.inScene || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
                    else if (c is Collider2D && ((Collider2D)c).enabled) colliders.Add((Collider2D)c);
                }
            }
            // Position changes by velocity alone, with no gravity, unlike a dynamic Unity body,
            // whose gravityScale defaults to 1.
            foreach (Rigidbody2D rb in bodies)
                if (rb.velocity != Vector2.zero) rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);

            var touching = new List<Collider2D[]>();
            var owners = new Rigidbody2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) owners[i] = colliders[i].attachedBody;
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (owners[i] == null && owners[j] == null) continue;
                    if (ReferenceEquals(owners[i], owners[j])) continue;
                    if (Overlap(colliders[i], colliders[j])) touching.Add(new[] { colliders[i], colliders[j] });
                }
            Host.Contacts(touching);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, a);
            Vector2 ca = a.center, cb = b.center;
            if (a is CircleCollider2D && b is CircleCollider2D)
                return (ca - cb).magnitude < ((CircleCollider2D)a).radius * a.scale + ((CircleCollider2D)b).radius * b.scale;
            Vector2 hb = Half((BoxCollider2D)b);
            if (a is CircleCollider2D)
            {
                float r = ((CircleCollider2D)a).radius * a.scale;
                float dx = Math.Max(Math.Abs(ca.x - cb.x) - hb.x, 0), dy = Math.Max(Math.Abs(ca.y - cb.y) - hb.y, 0);
                return dx * dx + dy * dy < r * r;
            }
            Vector2 ha = Half((BoxCollider2D)a);
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        static Vector2 Half(BoxCollider2D box)
        {
            Vector3 s = box.transform.lossyScale;
            return new Vector2(box.size.x * Math.Abs(s.x) / 2, box.size.y * Math.Abs(s.y) / 2);
        }
    }
}
