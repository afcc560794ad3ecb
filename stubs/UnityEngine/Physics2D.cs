// Stand-in for Unity's 2D physics: trigger colliders only. Enabled colliders on active objects
// overlap as boxes and circles at their transform's position; the start of an overlap sends
// OnTriggerEnter2D to both objects, the later-made one first, each later step of it OnTriggerStay2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 Center => (Vector2)transform.position + offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = ca.Center - cb.Center;
                return d.x * d.x + d.y * d.y <= (ca.radius + cb.radius) * (ca.radius + cb.radius);
            }
            if (a is CircleCollider2D) return Overlap(b, a);
            var box = (BoxCollider2D)a;
            var min = box.Center - new Vector2(box.size.x / 2, box.size.y / 2);
            var max = box.Center + new Vector2(box.size.x / 2, box.size.y / 2);
            if (b is BoxCollider2D other)
            {
                var c = other.Center;
                return Math.Abs(c.x - box.Center.x) <= (box.size.x + other.size.x) / 2 && Math.Abs(c.y - box.Center.y) <= (box.size.y + other.size.y) / 2;
            }
            var circle = (CircleCollider2D)b;
            var p = circle.Center;
            float dx = p.x - Math.Max(min.x, Math.Min(p.x, max.x)), dy = p.y - Math.Max(min.y, Math.Min(p.y, max.y));
            return dx * dx + dy * dy <= circle.radius * circle.radius;
        }

        static bool Live(Collider2D c) => !c.destroyed && c.isActiveAndEnabled;

        internal static void Step()
        {
            var colliders = Engine.World().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Neither isTrigger nor a Rigidbody2D is checked. Unity sends trigger messages
                    // only when one of the pair is a trigger and one has a Rigidbody2D.
                    if (a.gameObject == b.gameObject || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (!Live(a) || !Live(b) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Engine.SendMessage(b.gameObject, message, a);
                    if (Live(a) && Live(b)) Engine.SendMessage(a.gameObject, message, b);
                }
            // Pairs that no longer overlap are just dropped, with no OnTriggerExit2D, which Unity
            // would send.
            touching = now;
        }
    }
}
