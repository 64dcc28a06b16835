// Stand-in for the UnityEngine engine (2D physics settings and queries); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Settings, collision-ignore tables and scene queries (rays, lines, shape casts, overlaps)
    /// against the live colliders. The step itself (Simulate) is in Physics2DSimulation.cs.
    /// </summary>
    public static partial class Physics2D
    {
        internal const int AllLayers = -1;

        const float OverlapTolerance = 1e-5f;

        // Project settings of the engine; a start may set them to the game's own values.
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        /// <summary>Solid colliders this close count as touching (contacts, IsTouchingLayers).</summary>
        internal const float ContactOffset = 0.01f;

        // ---------------------------------------------------------------- ignore tables

        static readonly Dictionary<Collider2D, HashSet<Collider2D>> s_IgnoredPairs =
            new Dictionary<Collider2D, HashSet<Collider2D>>(ReferenceEqualityComparer.Instance);

        static readonly int[] s_LayerCollisionMasks = NewLayerMatrix();

        static int[] NewLayerMatrix()
        {
            int[] masks = new int[32];
            for (int i = 0; i < 32; i++) masks[i] = AllLayers;
            return masks;
        }

        /// <summary>
        /// Applies the project's layer collision matrix from the data folder's LayerCollisionMatrix.txt
        /// (rows: a layer, then the layers it meets), as the engine applies its settings; called by
        /// Application.SetPaths. Without the file every layer meets every other.
        /// </summary>
        internal static void LoadLayerCollisionMatrix(string dataPath)
        {
            for (int i = 0; i < 32; i++) s_LayerCollisionMasks[i] = AllLayers;
            string file = Path.Combine(dataPath, "LayerCollisionMatrix.txt");
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0) continue;
                int layer = int.Parse(fields[0]), meets = 0;
                for (int i = 1; i < fields.Length; i++) meets |= 1 << int.Parse(fields[i]);
                for (int other = 0; other < 32; other++) IgnoreLayerCollision(layer, other, (meets & (1 << other)) == 0);
            }
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            SetIgnored(collider1, collider2, ignore);
            SetIgnored(collider2, collider1, ignore);
        }

        static void SetIgnored(Collider2D a, Collider2D b, bool ignore)
        {
            HashSet<Collider2D> set;
            if (!s_IgnoredPairs.TryGetValue(a, out set))
            {
                if (!ignore) return;
                set = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
                s_IgnoredPairs[a] = set;
            }
            if (ignore) set.Add(b);
            else
            {
                set.Remove(b);
                if (set.Count == 0) s_IgnoredPairs.Remove(a);
            }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null)) return false;
            HashSet<Collider2D> set;
            return s_IgnoredPairs.TryGetValue(collider1, out set) && set.Contains(collider2);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            CheckLayer(layer1);
            CheckLayer(layer2);
            if (ignore)
            {
                s_LayerCollisionMasks[layer1] &= ~(1 << layer2);
                s_LayerCollisionMasks[layer2] &= ~(1 << layer1);
            }
            else
            {
                s_LayerCollisionMasks[layer1] |= 1 << layer2;
                s_LayerCollisionMasks[layer2] |= 1 << layer1;
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            CheckLayer(layer1);
            CheckLayer(layer2);
            return (s_LayerCollisionMasks[layer1] & (1 << layer2)) == 0;
        }

        /// <summary>The layers that collide with the given layer (layer collision matrix row).</summary>
        public static int GetLayerCollisionMask(int layer)
        {
            CheckLayer(layer);
            return s_LayerCollisionMasks[layer];
        }

        static void CheckLayer(int layer)
        {
            if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31.");
        }

        /// <summary>Pairs that never collide: ignored by IgnoreCollision or by the layer matrix.</summary>
        internal static bool PairIgnored(Collider2D a, Collider2D b)
        {
            return GetIgnoreCollision(a, b) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        /// <summary>Forgets the ignore entries of destroyed colliders.</summary>
        static void PruneDestroyed()
        {
            List<Collider2D> dead = null;
            foreach (KeyValuePair<Collider2D, HashSet<Collider2D>> pair in s_IgnoredPairs)
            {
                if (pair.Key == null) (dead ?? (dead = new List<Collider2D>())).Add(pair.Key);
                else pair.Value.RemoveWhere(c => c == null);
            }
            if (dead != null) foreach (Collider2D c in dead) s_IgnoredPairs.Remove(c);
        }

        // ---------------------------------------------------------------- helpers

        // Colliders register while enabled on an active object (OnEnable/OnDisable).
        static readonly List<Collider2D> s_Registered = new List<Collider2D>();
        static readonly HashSet<Collider2D> s_RegisteredSet = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);

        internal static void Register(Collider2D c)
        {
            if (s_RegisteredSet.Add(c)) s_Registered.Add(c);
        }

        internal static void Unregister(Collider2D c)
        {
            if (s_RegisteredSet.Remove(c)) s_Registered.RemoveAll(x => ReferenceEquals(x, c));
        }

        /// <summary>The registered colliders that take part now (destroyed ones are dropped).</summary>
        internal static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>(s_Registered.Count);
            for (int i = s_Registered.Count - 1; i >= 0; i--)
            {
                Collider2D c = s_Registered[i];
                if (c == null)
                {
                    s_RegisteredSet.Remove(c);
                    s_Registered.RemoveAt(i);
                }
            }
            foreach (Collider2D c in s_Registered)
                if (c.IsLive) list.Add(c);
            return list;
        }

        /// <summary>True when the contact filter leaves this collider out (triggers, layers).</summary>
        internal static bool FilteredOut(Collider2D c, ContactFilter2D filter)
        {
            return c == null || filter.FiltersOut(c);
        }

        internal static ContactFilter2D MaskFilter(int layerMask)
        {
            return ContactFilter2D.FromMask(layerMask, queriesHitTriggers);
        }

        internal static void PartsBounds(List<ShapePart> parts, out Vector2 min, out Vector2 max)
        {
            min = parts[0].min;
            max = parts[0].max;
            for (int i = 1; i < parts.Count; i++)
            {
                min = Vector2.Min(min, parts[i].min);
                max = Vector2.Max(max, parts[i].max);
            }
        }

        static bool BoxesOverlap(Vector2 minA, Vector2 maxA, Vector2 minB, Vector2 maxB, float margin)
        {
            return minA.x <= maxB.x + margin && minB.x <= maxA.x + margin && minA.y <= maxB.y + margin && minB.y <= maxA.y + margin;
        }

        /// <summary>
        /// Smallest separation between two part lists (negative = overlap), the normal from a to b
        /// and a plain contact point between the two closest pieces.
        /// </summary>
        internal static bool Separation(List<ShapePart> a, List<ShapePart> b, out float separation, out Vector2 normal, out Vector2 point)
        {
            separation = float.MaxValue;
            normal = Vector2.up;
            point = Vector2.zero;
            bool any = false;
            foreach (ShapePart pa in a)
            {
                foreach (ShapePart pb in b)
                {
                    float s; Vector2 n;
                    Shapes2D.Separation(pa, pb, out s, out n);
                    if (s < separation)
                    {
                        any = true;
                        separation = s;
                        normal = n;
                        point = Shapes2D.ContactPoint(pa.min, pa.max, pb.min, pb.max);
                    }
                }
            }
            return any;
        }

        internal static int CopyResults<T>(List<T> found, T[] results)
        {
            if (results == null) return 0;
            int count = Math.Min(found.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = found[i];
            return count;
        }

        static T First<T>(List<T> list) where T : class
        {
            return list.Count > 0 ? list[0] : null;
        }

        // ---------------------------------------------------------------- rays and lines

        /// <summary>All hits of a ray, sorted by distance.</summary>
        internal static List<RaycastHit2D> RayHits(Vector2 origin, Vector2 direction, float distance, ContactFilter2D filter)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            float maxT = Math.Max(0f, Math.Min(distance, Shapes2D.MaxRayLength));
            if (float.IsNaN(maxT)) maxT = 0f;
            Vector2 end = origin + d * maxT;
            Vector2 rayMin = Vector2.Min(origin, end), rayMax = Vector2.Max(origin, end);
            foreach (Collider2D c in LiveColliders())
            {
                if (FilteredOut(c, filter)) continue;
                List<ShapePart> parts = c.GetParts();
                if (parts.Count == 0) continue;
                Vector2 min, max;
                PartsBounds(parts, out min, out max);
                if (!BoxesOverlap(min, max, rayMin, rayMax, 0f)) continue;
                bool found = false;
                float bestT = float.MaxValue;
                Vector2 bestN = Vector2.zero;
                foreach (ShapePart part in parts)
                {
                    float t; Vector2 n;
                    if (Shapes2D.Raycast(part, origin, d, maxT, out t, out n) && t < bestT) { found = true; bestT = t; bestN = n; }
                }
                if (!found) continue;
                if (bestT <= 0f && !queriesStartInColliders) continue;
                RaycastHit2D hit = new RaycastHit2D();
                hit.m_Collider = c;
                hit.m_Point = origin + d * bestT;
                hit.m_Normal = bestN;
                hit.m_Distance = bestT;
                hit.m_Fraction = maxT > 0f ? bestT / maxT : 0f;
                hits.Add(hit);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = RayHits(origin, direction, distance, MaskFilter(layerMask));
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            return CopyResults(RayHits(origin, direction, distance, MaskFilter(layerMask)), results);
        }

        static List<RaycastHit2D> LineHits(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 delta = end - start;
            return RayHits(start, delta, delta.magnitude, MaskFilter(layerMask));
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            List<RaycastHit2D> hits = LineHits(start, end, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            return LineHits(start, end, layerMask).ToArray();
        }

        // ---------------------------------------------------------------- shape casts

        /// <summary>
        /// Sweeps the given parts along direction up to distance and returns each collider first
        /// met, sorted by distance. `self` and (when ignoreSiblings) colliders of the same body are
        /// left out. Colliders already overlapped at the start are hit at distance 0.
        /// </summary>
        internal static List<RaycastHit2D> CastParts(List<ShapePart> moving, Vector2 direction, float distance, ContactFilter2D filter,
            Collider2D self, bool ignoreSiblings)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (moving.Count == 0) return hits;
            Rigidbody2D selfBody = self != null ? self.attachedRigidbody : null;
            Vector2 d = direction.sqrMagnitude > 1e-12f ? direction.normalized : Vector2.zero;
            float maxT = d == Vector2.zero ? 0f : Math.Max(0f, Math.Min(distance, Shapes2D.MaxRayLength));
            if (float.IsNaN(maxT)) maxT = 0f;
            Vector2 startMin, startMax;
            PartsBounds(moving, out startMin, out startMax);
            Vector2 sweepMin = Vector2.Min(startMin, startMin + d * maxT), sweepMax = Vector2.Max(startMax, startMax + d * maxT);

            foreach (Collider2D c in LiveColliders())
            {
                if (ReferenceEquals(c, self)) continue;
                if (FilteredOut(c, filter)) continue;
                if (ignoreSiblings && selfBody != null && c.attachedRigidbody == selfBody) continue;
                List<ShapePart> parts = c.GetParts();
                if (parts.Count == 0) continue;
                Vector2 min, max;
                PartsBounds(parts, out min, out max);
                if (!BoxesOverlap(min, max, sweepMin, sweepMax, OverlapTolerance)) continue;

                bool found = false;
                float bestT = float.MaxValue;
                Vector2 bestN = Vector2.zero, bestPoint = Vector2.zero;
                foreach (ShapePart m in moving)
                {
                    foreach (ShapePart target in parts)
                    {
                        float t; Vector2 n;
                        if (maxT <= 0f)
                        {
                            float sep;
                            Shapes2D.Separation(target, m, out sep, out n);
                            if (sep > OverlapTolerance) continue;
                            t = 0f;
                        }
                        else if (!Shapes2D.Cast(m, target, d, maxT, out t, out n)) continue;
                        else if (t <= 0f)
                        {
                            // Overlapping at the start is a hit at 0; merely touching counts
                            // only when moving into the surface, not along or away from it.
                            float sep;
                            Shapes2D.Separation(target, m, out sep, out n);
                            if (sep > -OverlapTolerance && Vector2.Dot(d, n) >= -1e-4f) continue;
                        }
                        if (t < bestT)
                        {
                            found = true;
                            bestT = t;
                            bestN = n;
                            Vector2 shift = d * t;
                            bestPoint = Shapes2D.ContactPoint(m.min + shift, m.max + shift, target.min, target.max);
                        }
                    }
                }
                if (!found) continue;
                if (bestT <= 0f && !queriesStartInColliders) continue;
                RaycastHit2D hit = new RaycastHit2D();
                hit.m_Collider = c;
                hit.m_Point = bestPoint;
                hit.m_Normal = bestN;
                hit.m_Distance = bestT;
                hit.m_Fraction = maxT > 0f ? bestT / maxT : 0f;
                hits.Add(hit);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static List<ShapePart> One(ShapePart part)
        {
            List<ShapePart> list = new List<ShapePart>(1);
            list.Add(part);
            return list;
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            ShapePart circle = new ShapePart(new[] { origin }, radius);
            return CastParts(One(circle), direction, distance, MaskFilter(layerMask), null, false).ToArray();
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = CastParts(One(Shapes2D.Box(origin, size, angle)), direction, distance, MaskFilter(layerMask), null, false);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        // ---------------------------------------------------------------- overlaps

        /// <summary>Live colliders overlapping or touching the parts.</summary>
        static List<Collider2D> OverlapParts(List<ShapePart> shape, ContactFilter2D filter)
        {
            List<Collider2D> found = new List<Collider2D>();
            if (shape.Count == 0) return found;
            Vector2 qMin, qMax;
            PartsBounds(shape, out qMin, out qMax);
            foreach (Collider2D c in LiveColliders())
            {
                if (FilteredOut(c, filter)) continue;
                List<ShapePart> parts = c.GetParts();
                if (parts.Count == 0) continue;
                Vector2 min, max;
                PartsBounds(parts, out min, out max);
                if (!BoxesOverlap(min, max, qMin, qMax, OverlapTolerance)) continue;
                float sep; Vector2 n, point;
                if (Separation(shape, parts, out sep, out n, out point) && sep <= OverlapTolerance) found.Add(c);
            }
            return found;
        }

        static List<Collider2D> PointHits(Vector2 point, int layerMask)
        {
            ContactFilter2D filter = MaskFilter(layerMask);
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in LiveColliders())
            {
                if (FilteredOut(c, filter)) continue;
                foreach (ShapePart part in c.GetParts())
                {
                    if (Shapes2D.ContainsPoint(part, point)) { found.Add(c); break; }
                }
            }
            return found;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            // This stub returns the first match in registration order, whereas Unity returns the
            // overlapping collider with the lowest z position.
            return First(PointHits(point, layerMask));
        }

        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
        {
            return CopyResults(PointHits(point, layerMask), results);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            // As with OverlapPoint, this stub returns the first match in registration order, while
            // Unity picks the collider with the lowest z position.
            return First(OverlapParts(One(new ShapePart(new[] { point }, radius)), MaskFilter(layerMask)));
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            return CopyResults(OverlapParts(One(new ShapePart(new[] { point }, radius)), MaskFilter(layerMask)), results);
        }

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask)
        {
            return CopyResults(OverlapParts(One(Shapes2D.Box(point, size, angle)), MaskFilter(layerMask)), results);
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            // This stub returns the first match in registration order; Unity instead returns the
            // overlapping collider with the lowest z position.
            return First(OverlapParts(One(Shapes2D.Box((min + max) * 0.5f, max - min, 0f)), MaskFilter(layerMask)));
        }

        public static Collider2D[] OverlapCapsuleAll(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, int layerMask)
        {
            return OverlapParts(One(Shapes2D.Capsule(point, size, direction, angle)), MaskFilter(layerMask)).ToArray();
        }

        // ---------------------------------------------------------------- contacts of the last step

        static Dictionary<Collider2D, List<Collider2D>> s_Touching =
            new Dictionary<Collider2D, List<Collider2D>>(ReferenceEqualityComparer.Instance);

        static readonly List<Collider2D> s_NoColliders = new List<Collider2D>();

        /// <summary>The live colliders that were in contact with c at the last step.</summary>
        internal static List<Collider2D> TouchingList(Collider2D c)
        {
            List<Collider2D> list;
            if (c == null || !c.IsLive || !s_Touching.TryGetValue(c, out list)) return s_NoColliders;
            List<Collider2D> live = new List<Collider2D>(list.Count);
            foreach (Collider2D other in list)
                if (other != null && other.IsLive) live.Add(other);
            return live;
        }
    }
}
