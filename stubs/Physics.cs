// Plain stand-in for the Unity engine, which is not on these machines: 2D physics with axis-aligned
// boxes, done simply.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// Axis-aligned; the offset turns with the object.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Vector2 Min
        {
            get { return Center() - size * 0.5f; }
        }

        internal Vector2 Max
        {
            get { return Center() + size * 0.5f; }
        }

        Vector3 Center()
        {
            return transform.position + Transform.Turn(offset, transform.rotation.eulerAngles.z);
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector2 min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
            return min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> Touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// The nearest box on a layer in the mask that the ray enters within the distance, triggers
        /// included; a box that holds the ray's start is passed over.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = new Ray2D(origin, direction).direction;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = distance;
            foreach (BoxCollider2D box in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector2 min = box.Min, max = box.Max;
                float enter = 0, leave = nearest;
                // A box that holds the start is skipped. Unity, with its default query settings,
                // reports such a collider.
                bool holdsStart = origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y;
                if (!holdsStart && Slab(origin.x, d.x, min.x, max.x, ref enter, ref leave) && Slab(origin.y, d.y, min.y, max.y, ref enter, ref leave))
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        static bool Slab(float start, float step, float min, float max, ref float enter, ref float leave)
        {
            if (step == 0)
            {
                return start > min && start < max;
            }
            float a = (min - start) / step, b = (max - start) / step;
            enter = Math.Max(enter, Math.Min(a, b));
            leave = Math.Min(leave, Math.Max(a, b));
            return enter <= leave;
        }

        /// <summary>
        /// Moves the bodies, a solid one not into another solid box, then sends the trigger
        /// messages for each pair of a trigger and a body's box.
        /// </summary>
        internal static void Simulate()
        {
            List<BoxCollider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = Engine.Scene().SelectMany(g => g.Components.OfType<Rigidbody2D>()).ToList();
            foreach (Rigidbody2D body in bodies)
            {
                // There is no gravity here, though Unity's bodies fall by default. Blocked solids
                // get no OnCollisionEnter2D or other collision messages, which Unity would send.
                Vector2 step = body.velocity * Time.deltaTime;
                Move(body, new Vector3(step.x, 0, 0), colliders);
                Move(body, new Vector3(0, step.y, 0), colliders);
            }
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (BoxCollider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (BoxCollider2D b in colliders)
                {
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        now.Add(a.Id < b.Id ? (a, b) : (b, a));
                    }
                }
            }
            foreach ((BoxCollider2D, BoxCollider2D) pair in now)
            {
                if (!Touching.Contains(pair))
                {
                    Tell(pair, "OnTriggerEnter2D");
                }
                Tell(pair, "OnTriggerStay2D");
            }
            foreach ((BoxCollider2D, BoxCollider2D) pair in Touching.Except(now))
            {
                Tell(pair, "OnTriggerExit2D");
            }
            Touching = now;
        }

        static void Move(Rigidbody2D body, Vector3 step, List<BoxCollider2D> colliders)
        {
            body.transform.position += step;
            BoxCollider2D own = body.GetComponent<BoxCollider2D>();
            if (own != null && !own.isTrigger && colliders.Any(c => c.gameObject != body.gameObject && !c.isTrigger && own.Overlaps(c)))
            {
                body.transform.position -= step;
            }
        }

        static void Tell((BoxCollider2D, BoxCollider2D) pair, string message)
        {
            foreach (MonoBehaviour script in pair.Item1.gameObject.Components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(script, message, pair.Item2);
            }
            foreach (MonoBehaviour script in pair.Item2.gameObject.Components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(script, message, pair.Item1);
            }
        }

        static List<BoxCollider2D> Colliders()
        {
            return Engine.Scene().SelectMany(g => g.Components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
        }
    }
}
