// Stand-in for Unity's 2D physics world: the colliders of the loaded scenes, ray and box casts against their shapes, and the fixed step that moves bodies, stops dynamic ones at solid bounds and sends contact messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class PhysicsWorld
    {
        const float ContactOffset = 0.01f;
        const float Skin = 0.0001f;

        sealed class Contact
        {
            internal Collider2D A;
            internal Collider2D B;
            internal bool Trigger;
        }

        static readonly Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        static PhysicsWorld()
        {
            Engine.Resetting += () => s_Contacts.Clear();
        }

        internal static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Object o in Engine.s_Objects)
            {
                if (o is Collider2D c && Live(c))
                    list.Add(c);
            }
            return list;
        }

        static bool Live(Collider2D c)
        {
            return !c.m_Destroyed && c.m_Enabled && (object)c.m_GameObject != null && c.m_GameObject.m_LifeActive && !c.m_GameObject.IsAssetObject;
        }

        // Shapes

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static List<(Vector2[] points, bool closed)> ShapeOf(Collider2D c)
        {
            List<(Vector2[], bool)> parts = new List<(Vector2[], bool)>();
            foreach (Vector2[] outline in c.worldOutlines())
                parts.Add((outline, true));
            if (parts.Count == 0)
                parts.Add((c.worldLine(), false));
            return parts;
        }

        static IEnumerable<(Vector2 a, Vector2 b)> Segments(List<(Vector2[] points, bool closed)> shape)
        {
            foreach ((Vector2[] points, bool closed) in shape)
            {
                int count = closed ? points.Length : points.Length - 1;
                for (int i = 0; i < count; i++)
                    yield return (points[i], points[(i + 1) % points.Length]);
            }
        }

        static bool Inside(List<(Vector2[] points, bool closed)> shape, Vector2 p)
        {
            bool inside = false;
            foreach ((Vector2[] poly, bool closed) in shape)
            {
                if (!closed)
                    continue;
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    if ((poly[i].y > p.y) != (poly[j].y > p.y)
                        && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                        inside = !inside;
                }
            }
            return inside;
        }

        static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, out float t, out Vector2 normal)
        {
            Vector2 e = b - a;
            float denom = Cross(d, e);
            t = 0f;
            normal = Vector2.zero;
            if (Mathf.Abs(denom) < 1e-9f)
                return false;
            Vector2 w = a - o;
            t = Cross(w, e) / denom;
            float s = Cross(w, d) / denom;
            if (t < 0f || s < -1e-6f || s > 1f + 1e-6f)
                return false;
            normal = new Vector2(-e.y, e.x).normalized;
            if (Vector2.Dot(normal, d) > 0f)
                normal = -normal;
            return true;
        }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f)))
                return true;
            return (d1 == 0f && OnSegment(a, b, c)) || (d2 == 0f && OnSegment(a, b, d)) || (d3 == 0f && OnSegment(c, d, a)) || (d4 == 0f && OnSegment(c, d, b));
        }

        static bool OnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            return p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y);
        }

        internal static bool Overlap(List<(Vector2[] points, bool closed)> a, List<(Vector2[] points, bool closed)> b)
        {
            foreach ((Vector2 p, Vector2 q) in Segments(a))
            {
                foreach ((Vector2 r, Vector2 s) in Segments(b))
                {
                    if (SegmentsCross(p, q, r, s))
                        return true;
                }
            }
            foreach ((Vector2[] points, bool _) in a)
            {
                if (points.Length > 0 && Inside(b, points[0]))
                    return true;
            }
            foreach ((Vector2[] points, bool _) in b)
            {
                if (points.Length > 0 && Inside(a, points[0]))
                    return true;
            }
            return false;
        }

        // Queries

        internal static bool Passes(Collider2D c, int layerMask, bool useTriggers)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0 && (useTriggers || !c.isTrigger);
        }

        internal static bool Raycast(Collider2D c, Vector2 origin, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            List<(Vector2[] points, bool closed)> shape = ShapeOf(c);
            hit = default;
            if (Inside(shape, origin))
            {
                hit = new RaycastHit2D { collider = c, point = origin, normal = -direction, distance = 0f, fraction = 0f };
                return true;
            }
            float best = distance;
            bool found = false;
            foreach ((Vector2 a, Vector2 b) in Segments(shape))
            {
                if (RaySegment(origin, direction, a, b, out float t, out Vector2 normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hit = new RaycastHit2D { collider = c, point = origin + direction * t, normal = normal, distance = t, fraction = t / distance };
                }
            }
            return found;
        }

        internal static bool BoxCast(Collider2D c, Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            List<(Vector2[] points, bool closed)> shape = ShapeOf(c);
            Vector2 h = size * 0.5f;
            float rad = angle * Mathf.Deg2Rad;
            Vector2 ax = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)), ay = new Vector2(-ax.y, ax.x);
            Vector2[] box = { origin - ax * h.x - ay * h.y, origin + ax * h.x - ay * h.y, origin + ax * h.x + ay * h.y, origin - ax * h.x + ay * h.y };
            List<(Vector2[] points, bool closed)> boxShape = new List<(Vector2[], bool)> { (box, true) };
            hit = default;
            if (Overlap(boxShape, shape))
            {
                hit = new RaycastHit2D { collider = c, point = origin, normal = -direction, distance = 0f, fraction = 0f };
                return true;
            }
            float best = distance;
            bool found = false;
            foreach (Vector2 v in box)
            {
                foreach ((Vector2 a, Vector2 b) in Segments(shape))
                {
                    if (RaySegment(v, direction, a, b, out float t, out Vector2 normal) && t <= best)
                    {
                        best = t;
                        found = true;
                        hit = new RaycastHit2D { collider = c, point = v + direction * t, normal = normal, distance = t, fraction = t / distance };
                    }
                }
            }
            foreach ((Vector2[] points, bool _) in shape)
            {
                foreach (Vector2 p in points)
                {
                    foreach ((Vector2 a, Vector2 b) in Segments(boxShape))
                    {
                        if (RaySegment(p, -direction, a, b, out float t, out Vector2 normal) && t <= best)
                        {
                            best = t;
                            found = true;
                            hit = new RaycastHit2D { collider = c, point = p, normal = -normal, distance = t, fraction = t / distance };
                        }
                    }
                }
            }
            return found;
        }

        internal static int Collect(List<RaycastHit2D> hits, RaycastHit2D[] results)
        {
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            int count = Mathf.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        // The fixed step

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> colliders = Colliders();
            // In this stub only linear velocity is integrated: angularVelocity and rotation are
            // never advanced, and mass plays no part in collisions, so dynamic bodies do not push
            // one another as they do in Unity's physics.
            foreach (Object o in Engine.s_Objects.ToArray())
            {
                if (!(o is Rigidbody2D body) || body.m_Destroyed || !body.m_GameObject.m_LifeActive || body.m_GameObject.IsAssetObject || body.bodyType == RigidbodyType2D.Static)
                    continue;
                Vector2 v = body.linearVelocity;
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    v += Physics2D.gravity * body.gravityScale * dt;
                    v *= 1f / (1f + dt * body.linearDamping);
                    body.linearVelocity = v;
                    Move(body, colliders, v * dt);
                }
                else
                {
                    body.position += v * dt;
                }
            }
            UpdateContacts(colliders);
        }

        static bool Solid(Collider2D c) => !c.isTrigger && !c.usedByEffector;

        /// <summary>
        /// In this stub a dynamic body is stopped only by the axis-aligned bounds of other solid
        /// colliders, moving along y first and then x, and colliders whose bounds already overlap
        /// never push it out; Unity's solver uses the real shapes, separates overlapping bodies and
        /// applies friction and bounce.
        /// </summary>
        static void Move(Rigidbody2D body, List<Collider2D> colliders, Vector2 delta)
        {
            List<Collider2D> own = colliders.FindAll(c => Solid(c) && c.attachedRigidbody == body);
            List<Collider2D> others = colliders.FindAll(c => Solid(c) && c.attachedRigidbody != body && !own.Exists(m => Physics2D.GetIgnoreCollision(m, c)));
            for (int axis = 1; axis >= 0; axis--)
            {
                float move = delta[axis];
                if (move == 0f)
                    continue;
                float allowed = Mathf.Abs(move);
                foreach (Collider2D m in own)
                {
                    Bounds a = m.bounds;
                    foreach (Collider2D c in others)
                    {
                        if (!Physics2D.GetIgnoreCollision(m, c))
                            allowed = Mathf.Min(allowed, Room(a, c.bounds, axis, move > 0f));
                    }
                }
                Vector2 p = body.position;
                p[axis] += Mathf.Sign(move) * allowed;
                body.position = p;
                if (allowed < Mathf.Abs(move))
                {
                    Vector2 v = body.linearVelocity;
                    if (v[axis] * move > 0f)
                        v[axis] = 0f;
                    body.linearVelocity = v;
                }
            }
        }

        // How far bounds a may move along the axis before they meet b; bounds already overlapping do not stop it.
        static float Room(Bounds a, Bounds b, int axis, bool positive)
        {
            int other = 1 - axis;
            if (a.max[other] <= b.min[other] + Skin || a.min[other] >= b.max[other] - Skin)
                return float.PositiveInfinity;
            float gap = positive ? b.min[axis] - a.max[axis] : a.min[axis] - b.max[axis];
            return gap < -Skin ? float.PositiveInfinity : Mathf.Max(0f, gap);
        }

        // Contacts

        static bool Touching(Collider2D a, Collider2D b)
        {
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (ra == rb || Physics2D.GetIgnoreCollision(a, b))
                return false;
            bool trigger = a.isTrigger || b.isTrigger;
            bool moving = (ra != null && ra.bodyType != RigidbodyType2D.Static) || (rb != null && rb.bodyType != RigidbodyType2D.Static);
            bool dynamic = (ra != null && ra.bodyType == RigidbodyType2D.Dynamic) || (rb != null && rb.bodyType == RigidbodyType2D.Dynamic);
            if (trigger ? !moving : !dynamic)
                return false;
            // Solid contacts are judged from the bounds grown by ContactOffset rather than from
            // the shapes, so two rotated or round colliders can report a collision here where
            // Unity, which tests the shapes, would not.
            Bounds ba = a.bounds, bb = b.bounds;
            ba.Expand(ContactOffset);
            if (ba.max.x <= bb.min.x || ba.min.x >= bb.max.x || ba.max.y <= bb.min.y || ba.min.y >= bb.max.y)
                return false;
            return !trigger || Overlap(ShapeOf(a), ShapeOf(b));
        }

        internal static bool IsTouching(Rigidbody2D body, int layerMask)
        {
            foreach (Contact contact in s_Contacts.Values)
            {
                if ((contact.A.attachedRigidbody == body && (layerMask & (1 << contact.B.gameObject.layer)) != 0)
                    || (contact.B.attachedRigidbody == body && (layerMask & (1 << contact.A.gameObject.layer)) != 0))
                    return true;
            }
            return false;
        }

        static void UpdateContacts(List<Collider2D> colliders)
        {
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<Contact> began = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!Touching(a, b))
                        continue;
                    (int, int) key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    now.Add(key);
                    if (!s_Contacts.ContainsKey(key))
                    {
                        Contact contact = new Contact { A = a, B = b, Trigger = a.isTrigger || b.isTrigger };
                        s_Contacts[key] = contact;
                        began.Add(contact);
                    }
                }
            }
            List<Contact> ended = new List<Contact>();
            foreach (KeyValuePair<(int, int), Contact> pair in new List<KeyValuePair<(int, int), Contact>>(s_Contacts))
            {
                if (!now.Contains(pair.Key))
                {
                    s_Contacts.Remove(pair.Key);
                    ended.Add(pair.Value);
                }
            }
            foreach (Contact contact in ended)
                Send(contact, "Exit");
            foreach (Contact contact in began)
                Send(contact, "Enter");
            foreach (Contact contact in new List<Contact>(s_Contacts.Values))
            {
                if (!began.Contains(contact))
                    Send(contact, "Stay");
            }
        }

        static void Send(Contact contact, string phase)
        {
            Send(contact.A, contact.B, contact.Trigger, phase);
            Send(contact.B, contact.A, contact.Trigger, phase);
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self == null)
                return;
            object argument = other;
            if (!trigger)
            {
                // Each collision message carries a single contact point, the middle of the two
                // bounds' overlap, with an axis-aligned normal pointing from the other collider
                // toward this one; Unity fills Collision2D from the solver's contact points on the
                // actual shapes.
                Bounds a = self.bounds, b = other.bounds;
                Vector2 overlapMin = Vector2.Max(a.min, b.min), overlapMax = Vector2.Min(a.max, b.max);
                Vector2 d = (Vector2)(a.center - b.center);
                Vector2 normal = Mathf.Abs(overlapMax.x - overlapMin.x) * Mathf.Abs(d.y) >= Mathf.Abs(overlapMax.y - overlapMin.y) * Mathf.Abs(d.x)
                    ? new Vector2(0f, Mathf.Sign(d.y)) : new Vector2(Mathf.Sign(d.x), 0f);
                argument = new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = (overlapMin + overlapMax) * 0.5f, normal = normal } } };
            }
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                targets.Add(body.gameObject);
            foreach (GameObject target in targets)
            {
                foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = MessageOf(behaviour.GetType(), name);
                    if (m == null || behaviour == null)
                        continue;
                    try
                    {
                        m.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { argument } : null, null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, behaviour);
                    }
                }
            }
        }

        static MethodInfo MessageOf(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            Type argument = name.StartsWith("OnTrigger") ? typeof(Collider2D) : typeof(Collision2D);
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { argument }, null)
                    ?? t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                    break;
            }
            s_Messages[(type, name)] = found;
            return found;
        }
    }
}
