// Stands in for the Unity engine's 2D physics, plainly: a Rigidbody2D moves by its velocity each
// fixed step, and enabled colliders (circles, and boxes turned with their transform) that start to
// overlap get OnTriggerEnter2D when a trigger is involved, else OnCollisionEnter2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// WakeUp has an empty body in this stub, while Unity wakes a sleeping body; nothing sleeps
        /// here.
        /// </summary>
        public void WakeUp()
        {
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 center
        {
            get { return transform.TransformPoint(offset); }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>The box's corners in the world, turned and scaled with its transform.</summary>
        internal Vector2[] corners
        {
            get
            {
                float hx = size.x / 2, hy = size.y / 2;
                return new Vector2[]
                {
                    transform.TransformPoint(offset + new Vector2(-hx, -hy)),
                    transform.TransformPoint(offset + new Vector2(hx, -hy)),
                    transform.TransformPoint(offset + new Vector2(hx, hy)),
                    transform.TransformPoint(offset + new Vector2(-hx, hy))
                };
            }
        }
    }

    public sealed class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; private set; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    /// <summary>
    /// The motor has no effect in this stub because no joint is simulated, while Unity turns the
    /// connected body at motorSpeed when useMotor is set.
    /// </summary>
    public sealed class HingeJoint2D : Behaviour
    {
        public JointMotor2D motor;
        public bool useMotor;
    }

    static class Physics2DWorld
    {
        static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    // Only velocity moves a body here, and no gravity, drag or collision response
                    // changes it; a kinematic body stays put, while Unity still moves a kinematic
                    // body by its velocity.
                    if (c is Rigidbody2D body && !body.isKinematic && body.velocity != Vector2.zero)
                        body.position += body.velocity * dt;
                    if (c is Collider2D col && col.enabled && !col.destroyed)
                        colliders.Add(col);
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var started = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two colliders can start touching here, even with no Rigidbody2D on
                    // either, while Unity sends contact messages only when at least one of them
                    // has one.
                    if (a.gameObject == b.gameObject || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    if (!_touching.Contains((a, b)) && !_touching.Contains((b, a)))
                        started.Add((a, b));
                }
            }
            _touching.Clear();
            _touching.UnionWith(now);
            // Only the Enter messages are sent here, while Unity also sends the Stay and Exit
            // ones.
            foreach ((Collider2D a, Collider2D b) in started)
            {
                if (!a.isActiveAndEnabled || !b.isActiveAndEnabled)
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter2D", new Collision2D(b));
                    Tell(b, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
        }

        static void Tell(Collider2D self, string message, object other)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour m && m.isActiveAndEnabled)
                    Engine.Send(m, message, other);
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.worldRadius + cb.worldRadius;
                return (ca.center - cb.center).sqrMagnitude < r * r;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
                return BoxesOverlap(ba.corners, bb.corners);
            CircleCollider2D circle = a as CircleCollider2D ?? (CircleCollider2D)b;
            BoxCollider2D box = a as BoxCollider2D ?? (BoxCollider2D)b;
            return CircleBoxOverlap(circle.center, circle.worldRadius, box.corners);
        }

        /// <summary>Separating axes: the boxes overlap unless one of their edge normals parts them.</summary>
        static bool BoxesOverlap(Vector2[] a, Vector2[] b)
        {
            foreach (Vector2[] box in new[] { a, b })
            {
                for (int i = 0; i < 2; i++)
                {
                    Vector2 edge = box[i + 1] - box[i];
                    var axis = new Vector2(-edge.y, edge.x);
                    Project(a, axis, out float minA, out float maxA);
                    Project(b, axis, out float minB, out float maxB);
                    if (maxA <= minB || maxB <= minA)
                        return false;
                }
            }
            return true;
        }

        static void Project(Vector2[] corners, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 p in corners)
            {
                float d = p.x * axis.x + p.y * axis.y;
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        /// <summary>The circle's center, taken into the box's frame, against the nearest point of the box.</summary>
        static bool CircleBoxOverlap(Vector2 center, float radius, Vector2[] corners)
        {
            Vector2 origin = corners[0], ux = corners[1] - corners[0], uy = corners[3] - corners[0];
            float lx = ux.magnitude, ly = uy.magnitude;
            if (lx == 0 || ly == 0)
                return false;
            Vector2 d = center - origin;
            float px = Mathf.Clamp((d.x * ux.x + d.y * ux.y) / lx, 0, lx);
            float py = Mathf.Clamp((d.x * uy.x + d.y * uy.y) / ly, 0, ly);
            Vector2 nearest = origin + ux * (px / lx) + uy * (py / ly);
            return (center - nearest).sqrMagnitude < radius * radius;
        }
    }
}
