// Stand-in for the engine's 2D physics (UnityEngine), seen from above with no gravity: bodies
// with mass and linear drag, a distance joint, and box colliders that send trigger and
// collision messages. Boxes are tested by their world-aligned bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float drag;
        public Vector2 velocity;

        /// <summary>
        /// A kinematic body is kept still: forces and velocity do not move it.
        /// </summary>
        public bool isKinematic;

        internal Vector2 force;

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }
    }

    /// <summary>
    /// Holds the body at the distance that it had from connectedBody when the joint was enabled
    /// or connected.
    /// </summary>
    public class DistanceJoint2D : Behaviour
    {
        private Rigidbody2D connected;

        public float distance;

        public Rigidbody2D connectedBody
        {
            get => connected;
            set
            {
                connected = value;
                OnEnabledChanged();
            }
        }

        internal override void OnEnabledChanged()
        {
            if (enabled && connected != null)
            {
                distance = Vector3.Distance(transform.position, connected.transform.position);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        /// <summary>
        /// The other side's collider.
        /// </summary>
        public Collider2D collider { get; internal set; }
    }

    internal static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            touching.Clear();
        }

        /// <summary>
        /// Moves each body that is not kept still, holds it on its joint, stops it at a solid
        /// contact, then sends the messages of what its colliders began, went on or ended
        /// touching.
        /// </summary>
        internal static void Step(float dt)
        {
            List<(BoxCollider2D box, Rigidbody2D body)> colliders = new List<(BoxCollider2D, Rigidbody2D)>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Component c in Engine.Registered())
            {
                if (c is BoxCollider2D box && Engine.IsLive(box))
                {
                    colliders.Add((box, box.GetComponentInParent<Rigidbody2D>()));
                }
                else if (c is Rigidbody2D body && !body.isKinematic && Engine.IsLive(body))
                {
                    // Kinematic bodies never enter this moving list, so a velocity set on one
                    // never moves it; in Unity a kinematic body still moves by its velocity. Their
                    // colliders still block and trigger the bodies that do move.
                    bodies.Add(body);
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(string, BoxCollider2D, BoxCollider2D, Rigidbody2D)> sends = new List<(string, BoxCollider2D, BoxCollider2D, Rigidbody2D)>();
            foreach (Rigidbody2D body in bodies)
            {
                Vector3 start = body.transform.position;
                body.velocity = (body.velocity + body.force / body.mass * dt) * (1f / (1f + body.drag * dt));
                body.force = Vector2.zero;
                Vector2 moved = (Vector2)start + body.velocity * dt;
                DistanceJoint2D joint = body.GetComponent<DistanceJoint2D>();
                if (joint != null && Engine.IsLive(joint) && joint.connectedBody != null)
                {
                    Vector2 anchor = joint.connectedBody.transform.position;
                    Vector2 radial = (moved - anchor).normalized;
                    moved = anchor + radial * joint.distance;
                    body.velocity -= radial * (body.velocity.x * radial.x + body.velocity.y * radial.y);
                }
                body.transform.position = new Vector3(moved.x, moved.y, start.z);

                List<BoxCollider2D> own = colliders.FindAll(c => c.body == body).ConvertAll(c => c.box);
                List<BoxCollider2D> others = colliders.FindAll(c => c.body != body).ConvertAll(c => c.box);
                bool blocked = false;
                foreach (BoxCollider2D a in own)
                {
                    foreach (BoxCollider2D b in others)
                    {
                        if (!a.isTrigger && !b.isTrigger && Overlap(a, b))
                        {
                            blocked = true;
                            if (!touching.Contains((a, b)))
                            {
                                // Solid contacts send only this enter message. The stub never
                                // sends OnCollisionStay2D or OnCollisionExit2D, which Unity does
                                // send.
                                sends.Add(("OnCollisionEnter2D", a, b, body));
                            }
                            now.Add((a, b));
                        }
                    }
                }
                if (blocked)
                {
                    // A blocked body goes back to where it began the step and stops dead, with
                    // none of the bounce, slide or push apart that Unity's solver would give.
                    body.transform.position = start;
                    body.velocity = Vector2.zero;
                }
                foreach (BoxCollider2D a in own)
                {
                    foreach (BoxCollider2D b in others)
                    {
                        if ((a.isTrigger || b.isTrigger) && Overlap(a, b))
                        {
                            sends.Add((touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", a, b, body));
                            now.Add((a, b));
                        }
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                // A pair with a collider that is no longer live gets no exit here. Unity, with
                // callbacks on disable turned on by default, sends OnTriggerExit2D when a collider
                // is disabled.
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && Engine.IsLive(a) && Engine.IsLive(b))
                {
                    sends.Add(("OnTriggerExit2D", (BoxCollider2D)a, (BoxCollider2D)b, a.GetComponentInParent<Rigidbody2D>()));
                }
            }
            touching = now;

            foreach ((string message, BoxCollider2D a, BoxCollider2D b, Rigidbody2D body) in sends)
            {
                bool collision = message == "OnCollisionEnter2D";
                Engine.SendToObject(a.gameObject, message, collision ? new Collision2D { collider = b } : b);
                Engine.SendToObject(b.gameObject, message, collision ? new Collision2D { collider = a } : a);
                if (body != null && body.gameObject != a.gameObject)
                {
                    Engine.SendToObject(body.gameObject, message, collision ? new Collision2D { collider = b } : b);
                }
            }
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            (Vector2 ca, Vector2 ha) = Bounds(a);
            (Vector2 cb, Vector2 hb) = Bounds(b);
            return Mathf.Abs(ca.x - cb.x) < ha.x + hb.x && Mathf.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        /// <summary>
        /// The centre and half size of the box's world-aligned bounds.
        /// </summary>
        private static (Vector2, Vector2) Bounds(BoxCollider2D box)
        {
            Transform t = box.transform;
            Vector3 scale = t.lossyScale;
            Vector2 center = t.position + t.rotation * Vector3.Scale(scale, box.offset);
            Vector2 half = new Vector2(box.size.x * Mathf.Abs(scale.x), box.size.y * Mathf.Abs(scale.y)) / 2f;
            Vector2 right = t.rotation * new Vector3(1, 0, 0);
            float cos = Mathf.Abs(right.x);
            float sin = Mathf.Abs(right.y);
            return (center, new Vector2(cos * half.x + sin * half.y, sin * half.x + cos * half.y));
        }
    }
}
