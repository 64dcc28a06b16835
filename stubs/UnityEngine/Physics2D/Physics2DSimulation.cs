// Stand-in for the UnityEngine engine (2D physics step and contact messages); not the engine's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        const int SolverIterations = 4;

        /// <summary>A live collider as seen during one step.</summary>
        sealed class StepCollider
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public List<ShapePart> parts;
            public Vector2 min, max;
            public bool trigger;

            public void Translate(Vector2 delta)
            {
                foreach (ShapePart p in parts) p.Translate(delta);
                min += delta;
                max += delta;
            }
        }

        /// <summary>A contact found at a step, between a and b (normal points from a to b).</summary>
        sealed class Contact
        {
            public Collider2D a, b;
            public Rigidbody2D bodyA, bodyB;
            public GameObject objA, objB, bodyObjA, bodyObjB;
            public bool trigger;
            public Vector2 normal;
            public Vector2 point;
            public float separation;
            public bool ended;
            public bool entered;
        }

        /// <summary>Unordered pair of colliders compared by reference.</summary>
        struct PairKey : IEquatable<PairKey>
        {
            readonly Collider2D a, b;
            public PairKey(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
            public bool Equals(PairKey o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object obj) { return obj is PairKey && Equals((PairKey)obj); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        static Dictionary<PairKey, Contact> s_Contacts = new Dictionary<PairKey, Contact>();

        /// <summary>
        /// One fixed step, called by the frame loop after FixedUpdate: moves the bodies, pushes
        /// dynamic bodies out of the solid colliders they were in contact with at the last step,
        /// then sends the trigger and collision messages for contacts that began, lasted or ended.
        /// </summary>
        public static bool Simulate(float step)
        {
            if (step <= 0f) return false;
            PruneDestroyed();

            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body == null || !body.simulated || body.gameObject == null || !body.gameObject.activeInHierarchy) continue;
                body.Integrate(step);
            }

            List<StepCollider> colliders = new List<StepCollider>();
            foreach (Collider2D c in LiveColliders())
            {
                StepCollider sc = new StepCollider();
                sc.collider = c;
                sc.body = c.attachedRigidbody;
                sc.parts = c.GetParts();
                if (sc.parts.Count == 0) continue;
                // Pieces of bodies are moved by the solver: work on copies, not the collider's own.
                if (sc.body != null) sc.parts = CopyParts(sc.parts);
                PartsBounds(sc.parts, out sc.min, out sc.max);
                sc.trigger = c.isTrigger;
                colliders.Add(sc);
            }

            Resolve(colliders);
            UpdateContacts(colliders);
            return true;
        }

        /// <summary>Sorted by left edge, pairs that overlap in x sit next to each other (sweep and prune).</summary>
        static void SortByMinX(List<StepCollider> list)
        {
            list.Sort((p, q) => p.min.x.CompareTo(q.min.x));
        }

        static List<ShapePart> CopyParts(List<ShapePart> parts)
        {
            List<ShapePart> copy = new List<ShapePart>(parts.Count);
            foreach (ShapePart p in parts) copy.Add(new ShapePart((Vector2[])p.v.Clone(), p.r));
            return copy;
        }

        static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        // ---------------------------------------------------------------- push-out

        static void Resolve(List<StepCollider> colliders)
        {
            Dictionary<Rigidbody2D, List<StepCollider>> byBody = new Dictionary<Rigidbody2D, List<StepCollider>>(ReferenceEqualityComparer.Instance);
            List<StepCollider> solids = new List<StepCollider>();
            foreach (StepCollider sc in colliders)
            {
                if (sc.body != null)
                {
                    List<StepCollider> list;
                    if (!byBody.TryGetValue(sc.body, out list)) byBody[sc.body] = list = new List<StepCollider>();
                    list.Add(sc);
                }
                if (!sc.trigger) solids.Add(sc);
            }

            for (int iteration = 0; iteration < SolverIterations; iteration++)
            {
                bool moved = false;
                SortByMinX(solids);
                for (int i = 0; i < solids.Count; i++)
                {
                    for (int j = i + 1; j < solids.Count && solids[j].min.x <= solids[i].max.x; j++)
                    {
                        StepCollider a = solids[i], b = solids[j];
                        bool dynA = IsDynamic(a.body), dynB = IsDynamic(b.body);
                        if (!dynA && !dynB) continue;
                        if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
                        if (!BoxesOverlap(a.min, a.max, b.min, b.max, 0f)) continue;
                        if (PairIgnored(a.collider, b.collider)) continue;
                        // A contact that begins during this step (none at the last step, or one still
                        // apart by the contact offset then) is solved from the next one.
                        Contact before;
                        if (!s_Contacts.TryGetValue(new PairKey(a.collider, b.collider), out before) || before.separation > OverlapTolerance) continue;

                        float sep; Vector2 n, point;
                        if (!Separation(a.parts, b.parts, out sep, out n, out point) || sep >= 0f) continue;

                        // n points from a to b; a moves against n, b along it.
                        float shareA = dynA && dynB ? 0.5f : (dynA ? 1f : 0f);
                        float shareB = 1f - shareA;
                        if (shareA > 0f)
                        {
                            MoveBody(a.body, n * (sep * shareA), byBody);
                            a.body.RemoveVelocityInto(n);
                        }
                        if (shareB > 0f)
                        {
                            MoveBody(b.body, -n * (sep * shareB), byBody);
                            b.body.RemoveVelocityInto(-n);
                        }
                        moved = true;
                    }
                }
                if (!moved) break;
            }
        }

        static void MoveBody(Rigidbody2D body, Vector2 delta, Dictionary<Rigidbody2D, List<StepCollider>> byBody)
        {
            RigidbodyConstraints2D frozen = body.constraints;
            if ((frozen & RigidbodyConstraints2D.FreezePositionX) != 0) delta.x = 0f;
            if ((frozen & RigidbodyConstraints2D.FreezePositionY) != 0) delta.y = 0f;
            if (delta == Vector2.zero) return;
            body.position = body.position + delta;
            List<StepCollider> list;
            if (byBody.TryGetValue(body, out list))
                foreach (StepCollider sc in list) sc.Translate(delta);
        }

        // ---------------------------------------------------------------- contacts and messages

        /// <summary>Whether the engine makes contacts between these two at all (body types and triggers).</summary>
        static bool MakesContact(StepCollider a, StepCollider b)
        {
            if (a.body == null && b.body == null) return false;
            if (a.body != null && ReferenceEquals(a.body, b.body)) return false;
            if (a.trigger || b.trigger)
            {
                bool movingA = a.body != null && a.body.bodyType != RigidbodyType2D.Static;
                bool movingB = b.body != null && b.body.bodyType != RigidbodyType2D.Static;
                return movingA || movingB;
            }
            // Solid contacts need a dynamic body (kinematic against static or kinematic makes none).
            return IsDynamic(a.body) || IsDynamic(b.body);
        }

        static void UpdateContacts(List<StepCollider> colliders)
        {
            Dictionary<PairKey, Contact> current = new Dictionary<PairKey, Contact>();
            float solidReach = ContactOffset * 2f;
            SortByMinX(colliders);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count && colliders[j].min.x <= colliders[i].max.x + solidReach; j++)
                {
                    StepCollider a = colliders[i], b = colliders[j];
                    if (!MakesContact(a, b)) continue;
                    bool trigger = a.trigger || b.trigger;
                    float reach = trigger ? OverlapTolerance : solidReach;
                    if (!BoxesOverlap(a.min, a.max, b.min, b.max, reach)) continue;
                    if (PairIgnored(a.collider, b.collider)) continue;
                    float sep; Vector2 n, point;
                    if (!Separation(a.parts, b.parts, out sep, out n, out point) || sep > reach) continue;

                    Contact contact = new Contact();
                    contact.a = a.collider; contact.b = b.collider;
                    contact.bodyA = a.body; contact.bodyB = b.body;
                    contact.objA = a.collider.gameObject; contact.objB = b.collider.gameObject;
                    contact.bodyObjA = a.body != null ? a.body.gameObject : null;
                    contact.bodyObjB = b.body != null ? b.body.gameObject : null;
                    contact.trigger = trigger;
                    contact.normal = n;
                    contact.point = point;
                    contact.separation = sep;
                    current[new PairKey(a.collider, b.collider)] = contact;
                }
            }

            Dictionary<Collider2D, List<Collider2D>> touching = new Dictionary<Collider2D, List<Collider2D>>(ReferenceEqualityComparer.Instance);
            foreach (Contact c in current.Values)
            {
                AddTouching(touching, c.a, c.b);
                AddTouching(touching, c.b, c.a);
            }

            List<Contact> exits = new List<Contact>(), enters = new List<Contact>(), stays = new List<Contact>();
            foreach (KeyValuePair<PairKey, Contact> pair in s_Contacts)
            {
                Contact now;
                if (!current.TryGetValue(pair.Key, out now) || now.trigger != pair.Value.trigger) exits.Add(pair.Value);
            }
            foreach (KeyValuePair<PairKey, Contact> pair in current)
            {
                Contact before;
                if (s_Contacts.TryGetValue(pair.Key, out before) && before.trigger == pair.Value.trigger)
                {
                    pair.Value.entered = true;
                    stays.Add(pair.Value);
                }
                else enters.Add(pair.Value);
            }

            s_Contacts = current;
            s_Touching = touching;

            foreach (Contact c in exits) Send(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", true);
            // A handler may switch a collider off meanwhile: its contacts then get their exit
            // (EndContacts) and no further enter or stay.
            foreach (Contact c in enters)
            {
                if (c.ended) continue;
                c.entered = true;
                Send(c, c.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", false);
            }
            foreach (Contact c in stays) if (!c.ended) Send(c, c.trigger ? "OnTriggerStay2D" : "OnCollisionStay2D", false);
        }

        /// <summary>
        /// A collider switched off (disabled, deactivated or destroyed): its contacts end now and
        /// both sides get the exit message, as the engine does.
        /// </summary>
        internal static void EndContacts(Collider2D collider)
        {
            List<KeyValuePair<PairKey, Contact>> ended = null;
            foreach (KeyValuePair<PairKey, Contact> pair in s_Contacts)
            {
                if (ReferenceEquals(pair.Value.a, collider) || ReferenceEquals(pair.Value.b, collider))
                    (ended ?? (ended = new List<KeyValuePair<PairKey, Contact>>())).Add(pair);
            }
            if (ended == null) return;
            foreach (KeyValuePair<PairKey, Contact> pair in ended)
            {
                pair.Value.ended = true;
                s_Contacts.Remove(pair.Key);
                RemoveTouching(pair.Value.a, pair.Value.b);
                RemoveTouching(pair.Value.b, pair.Value.a);
            }
            foreach (KeyValuePair<PairKey, Contact> pair in ended)
                if (pair.Value.entered) Send(pair.Value, pair.Value.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", true);
        }

        static void RemoveTouching(Collider2D c, Collider2D other)
        {
            List<Collider2D> list;
            if (s_Touching.TryGetValue(c, out list)) list.RemoveAll(x => ReferenceEquals(x, other));
        }

        static void AddTouching(Dictionary<Collider2D, List<Collider2D>> touching, Collider2D c, Collider2D other)
        {
            List<Collider2D> list;
            if (!touching.TryGetValue(c, out list)) touching[c] = list = new List<Collider2D>();
            list.Add(other);
        }

        /// <summary>
        /// Sends the message to both sides: each collider's object, and its body's object when
        /// that is another one. Destroyed sides get nothing.
        /// </summary>
        static void Send(Contact c, string message, bool exit)
        {
            if (c.objA != null && c.a != null)
            {
                object arg = c.trigger ? (object)c.b : MakeCollision(c, false, exit);
                Deliver(c.objA, c.bodyObjA, message, arg);
            }
            if (c.objB != null && c.b != null)
            {
                object arg = c.trigger ? (object)c.a : MakeCollision(c, true, exit);
                Deliver(c.objB, c.bodyObjB, message, arg);
            }
        }

        static void Deliver(GameObject colliderObject, GameObject bodyObject, string message, object arg)
        {
            colliderObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (bodyObject != null && !ReferenceEquals(bodyObject, colliderObject))
                bodyObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The Collision2D seen by one side: for side B the incoming collider is A, and so on.</summary>
        static Collision2D MakeCollision(Contact c, bool forB, bool exit)
        {
            Collision2D collision = new Collision2D();
            collision.m_Collider = forB ? c.a : c.b;
            collision.m_Rigidbody = forB ? c.bodyA : c.bodyB;
            if (!exit)
            {
                ContactPoint2D point = new ContactPoint2D();
                point.m_Point = c.point;
                // The normal points from the incoming collider towards the receiving one.
                point.m_Normal = forB ? c.normal : -c.normal;
                point.m_Collider = collision.m_Collider;
                collision.m_Contacts = new[] { point };
            }
            return collision;
        }
    }
}
