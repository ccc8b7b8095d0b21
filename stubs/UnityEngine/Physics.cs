// A plain stand-in for the Unity engine: bodies, axis-aligned boxes and a plain physics step, no more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;

        /// <summary>A force works over one 0.02 s step; a kinematic body ignores it.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
                velocity += force * (0.02f / mass);
        }

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        // Bodies are not turned by this stand-in.
        public void AddTorque(Vector3 torque) { }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (away.magnitude <= explosionRadius)
                AddForce(away * (explosionForce / Math.Max(away.magnitude, 0.01f)));
        }

        public void Sleep() => velocity = Vector3.zero;
    }

    /// <summary>An axis-aligned box around the object's position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class WheelCollider : Component
    {
        public float motorTorque;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>Moves the bodies, rests them on static boxes, then sends the enter messages.</summary>
        internal static void Step()
        {
            var live = Engine.objects.Where(g => g.activeSelf).ToList();
            var boxes = live.SelectMany(g => g.components.OfType<Collider>()).ToList();
            foreach (var body in live.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
            {
                var t = body.transform;
                foreach (var wheel in body.gameObject.components.OfType<WheelCollider>())
                    body.AddForce(t.rotation * Vector3.forward * wheel.motorTorque);
                if (body.useGravity)
                    body.velocity.y -= 9.81f * 0.02f;
                t.position += body.velocity * 0.02f;
                foreach (var own in body.gameObject.components.OfType<Collider>().Where(c => !c.isTrigger))
                    foreach (var ground in boxes.Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() == null && Overlap(own, c)))
                    {
                        // Overlaps are resolved here only by lifting a body onto a static box,
                        // unlike Unity, which pushes overlapping colliders apart in any direction.
                        t.position.y = ground.transform.position.y + ground.center.y + ground.size.y / 2 + own.size.y / 2 - own.center.y;
                        body.velocity.y = Math.Max(body.velocity.y, 0);
                    }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b)))
                        continue;
                    // Only enter messages are sent here; Unity also sends Stay and Exit messages.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            contacts = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            var d = a.transform.position + a.center - b.transform.position - b.center;
            var reach = (a.size + b.size) * 0.5f;
            return Math.Abs(d.x) <= reach.x + 1e-4f && Math.Abs(d.y) <= reach.y + 1e-4f && Math.Abs(d.z) <= reach.z + 1e-4f;
        }
    }
}
