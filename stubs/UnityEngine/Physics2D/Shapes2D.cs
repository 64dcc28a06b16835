// Stand-in for the UnityEngine engine (2D physics geometry helpers); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One convex piece of a collider in world space: a convex polygon (counter-clockwise), a
    /// segment (2 points) or a point (1 point), grown by a radius. A box is 4 points, a circle is
    /// 1 point with a radius, a capsule is a segment with a radius.
    /// </summary>
    internal sealed class ShapePart
    {
        public readonly Vector2[] v;
        public readonly float r;
        public Vector2 min;
        public Vector2 max;

        public ShapePart(Vector2[] vertices, float radius)
        {
            v = vertices;
            r = radius;
            if (v.Length >= 3 && Shapes2D.SignedArea(v) < 0f) Array.Reverse(v);
            ComputeBounds();
        }

        void ComputeBounds()
        {
            min = v[0]; max = v[0];
            for (int i = 1; i < v.Length; i++)
            {
                min = Vector2.Min(min, v[i]);
                max = Vector2.Max(max, v[i]);
            }
            min -= new Vector2(r, r);
            max += new Vector2(r, r);
        }

        public void Translate(Vector2 delta)
        {
            for (int i = 0; i < v.Length; i++) v[i] += delta;
            min += delta;
            max += delta;
        }

        public Vector2 Center
        {
            get
            {
                Vector2 sum = Vector2.zero;
                for (int i = 0; i < v.Length; i++) sum += v[i];
                return sum / v.Length;
            }
        }
    }

    /// <summary>Plain geometry on ShapeParts: containment, distance/penetration, rays and casts.</summary>
    internal static class Shapes2D
    {
        const float Epsilon = 1e-6f;
        /// <summary>Rays are clamped to this length so float.MaxValue distances stay finite.</summary>
        public const float MaxRayLength = 1e6f;

        public static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        public static float SignedArea(Vector2[] pts)
        {
            float area = 0f;
            for (int i = 0; i < pts.Length; i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length];
                area += a.x * b.y - b.x * a.y;
            }
            return area * 0.5f;
        }

        public static bool IsConvex(Vector2[] pts)
        {
            if (pts.Length < 4) return true;
            int sign = 0;
            for (int i = 0; i < pts.Length; i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length], c = pts[(i + 2) % pts.Length];
                float cr = Cross(b - a, c - b);
                if (Math.Abs(cr) < Epsilon) continue;
                int s = cr > 0 ? 1 : -1;
                if (sign == 0) sign = s;
                else if (s != sign) return false;
            }
            return true;
        }

        /// <summary>Splits a simple polygon into convex parts: itself when convex, else ear-clipped triangles.</summary>
        public static void AddPolygon(List<ShapePart> parts, Vector2[] pts, float radius)
        {
            List<Vector2> clean = new List<Vector2>();
            for (int i = 0; i < pts.Length; i++)
            {
                if (clean.Count == 0 || (pts[i] - clean[clean.Count - 1]).sqrMagnitude > Epsilon * Epsilon) clean.Add(pts[i]);
            }
            if (clean.Count > 1 && (clean[0] - clean[clean.Count - 1]).sqrMagnitude <= Epsilon * Epsilon) clean.RemoveAt(clean.Count - 1);
            if (clean.Count == 0) return;
            Vector2[] poly = clean.ToArray();
            if (poly.Length < 3 || IsConvex(poly))
            {
                parts.Add(new ShapePart(poly, radius));
                return;
            }
            if (SignedArea(poly) < 0f) Array.Reverse(poly);
            List<Vector2> rest = new List<Vector2>(poly);
            int guard = rest.Count * rest.Count;
            while (rest.Count > 3 && guard-- > 0)
            {
                bool clipped = false;
                for (int i = 0; i < rest.Count; i++)
                {
                    Vector2 a = rest[(i + rest.Count - 1) % rest.Count], b = rest[i], c = rest[(i + 1) % rest.Count];
                    if (Cross(b - a, c - b) <= Epsilon) continue;
                    bool containsOther = false;
                    for (int j = 0; j < rest.Count && !containsOther; j++)
                    {
                        Vector2 p = rest[j];
                        if (p == a || p == b || p == c) continue;
                        containsOther = Cross(b - a, p - a) >= 0f && Cross(c - b, p - b) >= 0f && Cross(a - c, p - c) >= 0f;
                    }
                    if (containsOther) continue;
                    parts.Add(new ShapePart(new[] { a, b, c }, radius));
                    rest.RemoveAt(i);
                    clipped = true;
                    break;
                }
                if (!clipped) break;
            }
            if (rest.Count >= 3) parts.Add(new ShapePart(rest.ToArray(), radius));
        }

        public static Vector2 ClosestPointOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < Epsilon * Epsilon) return a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        static bool InsideCorePolygon(ShapePart part, Vector2 p)
        {
            if (part.v.Length < 3) return false;
            for (int i = 0; i < part.v.Length; i++)
            {
                Vector2 a = part.v[i], b = part.v[(i + 1) % part.v.Length];
                if (Cross(b - a, p - a) < 0f) return false;
            }
            return true;
        }

        /// <summary>Closest point of the part's core (polygon, segment or point) to p; 0 distance when inside.</summary>
        public static Vector2 ClosestCorePoint(ShapePart part, Vector2 p)
        {
            if (InsideCorePolygon(part, p)) return p;
            if (part.v.Length == 1) return part.v[0];
            Vector2 best = part.v[0];
            float bestD = float.MaxValue;
            int edges = part.v.Length == 2 ? 1 : part.v.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 c = ClosestPointOnSegment(p, part.v[i], part.v[(i + 1) % part.v.Length]);
                float d = (c - p).sqrMagnitude;
                if (d < bestD) { bestD = d; best = c; }
            }
            return best;
        }

        public static bool ContainsPoint(ShapePart part, Vector2 p)
        {
            if (p.x < part.min.x || p.y < part.min.y || p.x > part.max.x || p.y > part.max.y) return false;
            Vector2 c = ClosestCorePoint(part, p);
            float reach = part.r + 1e-5f;
            return (c - p).sqrMagnitude <= reach * reach;
        }

        static void Project(ShapePart part, Vector2 axis, out float lo, out float hi)
        {
            lo = hi = Vector2.Dot(part.v[0], axis);
            for (int i = 1; i < part.v.Length; i++)
            {
                float d = Vector2.Dot(part.v[i], axis);
                if (d < lo) lo = d;
                if (d > hi) hi = d;
            }
        }

        static void AddAxes(ShapePart part, List<Vector2> axes)
        {
            if (part.v.Length < 2) return;
            int edges = part.v.Length == 2 ? 1 : part.v.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 e = part.v[(i + 1) % part.v.Length] - part.v[i];
                if (e.sqrMagnitude < Epsilon * Epsilon) continue;
                axes.Add(new Vector2(e.y, -e.x).normalized);
                if (part.v.Length == 2) axes.Add(e.normalized);
            }
        }

        /// <summary>
        /// Separation between two parts (negative = penetration depth) and the unit normal pointing
        /// from a towards b along which b must move by -separation to stop overlapping.
        /// </summary>
        public static void Separation(ShapePart a, ShapePart b, out float separation, out Vector2 normal)
        {
            // Closest features of the cores (valid when the cores do not intersect).
            float bestD = float.MaxValue;
            Vector2 pa = a.v[0], pb = b.v[0];
            for (int i = 0; i < a.v.Length; i++)
            {
                Vector2 c = ClosestCorePoint(b, a.v[i]);
                float d = (c - a.v[i]).sqrMagnitude;
                if (d < bestD) { bestD = d; pa = a.v[i]; pb = c; }
            }
            for (int i = 0; i < b.v.Length; i++)
            {
                Vector2 c = ClosestCorePoint(a, b.v[i]);
                float d = (c - b.v[i]).sqrMagnitude;
                if (d < bestD) { bestD = d; pa = c; pb = b.v[i]; }
            }
            float dist = Mathf.Sqrt(bestD);

            // Separating-axis test on the cores. Edge normals, segment directions and the
            // closest-feature direction together decide exactly whether the cores intersect; the
            // axis of least overlap then gives the push direction.
            List<Vector2> axes = new List<Vector2>(10);
            AddAxes(a, axes);
            AddAxes(b, axes);
            if (dist > Epsilon) axes.Add((pb - pa) / dist);
            bool separated = false;
            float minOverlap = float.MaxValue;
            Vector2 minAxis = Vector2.up;
            Vector2 centerDelta = b.Center - a.Center;
            for (int i = 0; i < axes.Count; i++)
            {
                Vector2 axis = axes[i];
                float aLo, aHi, bLo, bHi;
                Project(a, axis, out aLo, out aHi);
                Project(b, axis, out bLo, out bHi);
                if (Math.Min(aHi, bHi) - Math.Max(aLo, bLo) < -Epsilon) { separated = true; break; }
                // Push b the short way out along this axis.
                float pushPos = aHi - bLo;   // move b along +axis
                float pushNeg = bHi - aLo;   // move b along -axis
                float push; Vector2 dir;
                if (pushPos < pushNeg || (pushPos == pushNeg && Vector2.Dot(centerDelta, axis) >= 0f)) { push = pushPos; dir = axis; }
                else { push = pushNeg; dir = -axis; }
                if (push < minOverlap) { minOverlap = push; minAxis = dir; }
            }

            if (separated)
            {
                separation = dist - a.r - b.r;
                normal = (pb - pa) / dist;
                return;
            }
            if (axes.Count == 0)
            {
                // Two coincident points (circles with the same centre).
                separation = -(a.r + b.r);
                normal = Vector2.up;
                return;
            }
            separation = -minOverlap - a.r - b.r;
            normal = minAxis;
        }

        /// <summary>Ray against a convex polygon core (Cyrus-Beck). Origin assumed outside.</summary>
        static bool RayPolygon(Vector2[] poly, Vector2 o, Vector2 d, float maxT, out float t, out Vector2 n)
        {
            float tEnter = 0f, tExit = maxT;
            t = 0f; n = Vector2.zero;
            bool entered = false;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
                Vector2 e = b - a;
                if (e.sqrMagnitude < Epsilon * Epsilon) continue;
                Vector2 outward = new Vector2(e.y, -e.x).normalized;
                float denom = Vector2.Dot(outward, d);
                float num = Vector2.Dot(outward, a - o);
                if (Math.Abs(denom) < 1e-12f)
                {
                    if (num < 0f) return false;
                    continue;
                }
                float ti = num / denom;
                if (denom < 0f)
                {
                    if (ti > tEnter || !entered) { if (ti > tEnter) tEnter = ti; n = outward; entered = true; }
                }
                else if (ti < tExit) tExit = ti;
                if (tEnter > tExit) return false;
            }
            if (!entered) return false;
            t = tEnter;
            return true;
        }

        static bool RayCircle(Vector2 c, float r, Vector2 o, Vector2 d, float maxT, out float t, out Vector2 n)
        {
            t = 0f; n = Vector2.zero;
            if (r <= 0f) return false;
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d);
            float cc = m.sqrMagnitude - r * r;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            if (t < 0f) t = 0f;
            if (t > maxT) return false;
            n = (o + d * t - c).normalized;
            return true;
        }

        /// <summary>
        /// Ray (unit direction d) against a part, up to maxT. A ray starting inside hits at t = 0
        /// with the normal facing back along the ray.
        /// </summary>
        public static bool Raycast(ShapePart part, Vector2 o, Vector2 d, float maxT, out float t, out Vector2 n)
        {
            t = 0f; n = -d;
            if (ContainsPoint(part, o)) return true;
            // Quick reject on the bounding box.
            Vector2 end = o + d * maxT;
            if (Math.Max(o.x, end.x) < part.min.x || Math.Min(o.x, end.x) > part.max.x ||
                Math.Max(o.y, end.y) < part.min.y || Math.Min(o.y, end.y) > part.max.y) return false;

            bool hit = false;
            float bestT = float.MaxValue;
            Vector2 bestN = Vector2.zero;
            float ti; Vector2 ni;
            if (part.v.Length >= 3 && RayPolygon(part.v, o, d, maxT, out ti, out ni) && ti < bestT) { hit = true; bestT = ti; bestN = ni; }
            if (part.r > 0f)
            {
                for (int i = 0; i < part.v.Length; i++)
                {
                    if (RayCircle(part.v[i], part.r, o, d, maxT, out ti, out ni) && ti < bestT) { hit = true; bestT = ti; bestN = ni; }
                }
                int edges = part.v.Length == 1 ? 0 : (part.v.Length == 2 ? 1 : part.v.Length);
                for (int i = 0; i < edges; i++)
                {
                    Vector2 a = part.v[i], b = part.v[(i + 1) % part.v.Length];
                    Vector2 e = b - a;
                    if (e.sqrMagnitude < Epsilon * Epsilon) continue;
                    Vector2 off = new Vector2(e.y, -e.x).normalized * part.r;
                    Vector2[] slab = { a + off, a - off, b - off, b + off };
                    if (SignedArea(slab) < 0f) Array.Reverse(slab);
                    if (RayPolygon(slab, o, d, maxT, out ti, out ni) && ti < bestT) { hit = true; bestT = ti; bestN = ni; }
                }
            }
            else if (part.v.Length == 2)
            {
                // A thin segment: intersect the ray with the line segment.
                Vector2 a = part.v[0], b = part.v[1];
                Vector2 e = b - a;
                float denom = Cross(d, e);
                if (Math.Abs(denom) > 1e-12f)
                {
                    float tr = Cross(a - o, e) / denom;
                    float s = Cross(a - o, d) / denom;
                    if (tr >= 0f && tr <= maxT && s >= 0f && s <= 1f && tr < bestT)
                    {
                        hit = true; bestT = tr;
                        Vector2 nn = new Vector2(e.y, -e.x).normalized;
                        bestN = Vector2.Dot(nn, d) > 0f ? -nn : nn;
                    }
                }
            }
            if (!hit || bestT > maxT) return false;
            t = bestT; n = bestN;
            return true;
        }

        /// <summary>Convex hull (counter-clockwise, monotone chain).</summary>
        public static Vector2[] ConvexHull(List<Vector2> points)
        {
            points.Sort((p, q) => p.x != q.x ? p.x.CompareTo(q.x) : p.y.CompareTo(q.y));
            List<Vector2> unique = new List<Vector2>();
            foreach (Vector2 p in points)
                if (unique.Count == 0 || (unique[unique.Count - 1] - p).sqrMagnitude > Epsilon * Epsilon) unique.Add(p);
            if (unique.Count < 3) return unique.ToArray();
            Vector2[] hull = new Vector2[unique.Count * 2];
            int k = 0;
            for (int i = 0; i < unique.Count; i++)
            {
                while (k >= 2 && Cross(hull[k - 1] - hull[k - 2], unique[i] - hull[k - 2]) <= 0f) k--;
                hull[k++] = unique[i];
            }
            for (int i = unique.Count - 2, lower = k + 1; i >= 0; i--)
            {
                while (k >= lower && Cross(hull[k - 1] - hull[k - 2], unique[i] - hull[k - 2]) <= 0f) k--;
                hull[k++] = unique[i];
            }
            Vector2[] result = new Vector2[Math.Max(1, k - 1)];
            Array.Copy(hull, result, result.Length);
            return result;
        }

        /// <summary>
        /// Sweeps `moving` along unit direction d up to maxT against the static part `target`.
        /// Returns the travel t at first touch and the target's surface normal there.
        /// </summary>
        public static bool Cast(ShapePart moving, ShapePart target, Vector2 d, float maxT, out float t, out Vector2 n)
        {
            List<Vector2> diff = new List<Vector2>(moving.v.Length * target.v.Length);
            for (int i = 0; i < target.v.Length; i++)
                for (int j = 0; j < moving.v.Length; j++)
                    diff.Add(target.v[i] - moving.v[j]);
            ShapePart sum = new ShapePart(ConvexHull(diff), moving.r + target.r);
            return Raycast(sum, Vector2.zero, d, maxT, out t, out n);
        }

        /// <summary>Centre of the overlap (or gap) between two boxes: a plain contact point.</summary>
        public static Vector2 ContactPoint(Vector2 minA, Vector2 maxA, Vector2 minB, Vector2 maxB)
        {
            // Unity builds contact points from the collision manifold, up to two of them and on
            // the collider surfaces. This stub gives a single point, the centre of the overlap of
            // the two bounding boxes, which can lie off both surfaces.
            float x = (Math.Max(minA.x, minB.x) + Math.Min(maxA.x, maxB.x)) * 0.5f;
            float y = (Math.Max(minA.y, minB.y) + Math.Min(maxA.y, maxB.y)) * 0.5f;
            return new Vector2(x, y);
        }

        public static ShapePart Box(Vector2 center, Vector2 size, float angleDegrees)
        {
            Vector2 h = size * 0.5f;
            Vector2[] corners = { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            float rad = angleDegrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(rad), s = Mathf.Sin(rad);
            for (int i = 0; i < 4; i++)
            {
                Vector2 p = corners[i];
                corners[i] = center + new Vector2(p.x * c - p.y * s, p.x * s + p.y * c);
            }
            // The radius here is always 0, so boxes keep sharp corners. Unity's BoxCollider2D can
            // round its corners by a non-zero edgeRadius.
            return new ShapePart(corners, 0f);
        }

        public static ShapePart Capsule(Vector2 center, Vector2 size, CapsuleDirection2D direction, float angleDegrees)
        {
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float radius = (vertical ? size.x : size.y) * 0.5f;
            float half = Math.Max(0f, (vertical ? size.y : size.x) * 0.5f - radius);
            Vector2 axis = vertical ? Vector2.up : Vector2.right;
            float rad = angleDegrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(rad), s = Mathf.Sin(rad);
            axis = new Vector2(axis.x * c - axis.y * s, axis.x * s + axis.y * c);
            if (half <= 0f) return new ShapePart(new[] { center }, radius);
            return new ShapePart(new[] { center - axis * half, center + axis * half }, radius);
        }
    }
}
