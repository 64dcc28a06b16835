/*
 * Splits a polygon, given as an ordered point list, into triangles by ear clipping and returns
 * vertex indices, three per triangle. Triangulate orders the vertices counter-clockwise using the
 * signed Area. It then walks the remaining vertices and cuts off each convex corner that Snip
 * finds free of other remaining vertices, using InsideTriangle, until only two vertices are left.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator 
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;
        // Fewer than three points yields an empty array.
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive area means counter-clockwise order and is kept as is; for example, the square
        // (0,0), (1,0), (1,1), (0,1) has area 1. Otherwise the order is reversed, so Snip's
        // convexity test can expect counter-clockwise corners.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;

        // Allows about two passes over the remaining vertices without a cut. If it runs out, the
        // triangles found so far are returned.
        int count = 2 * nv;

        int current = 0;
        int v2 = nv - 1;
        while (nv > 2)
        {
            if ((count--) <= 0)
            {
                return indices.ToArray();
            }

            // u, v2 and w are three consecutive positions in V, wrapping to 0 past the end.
            int u = v2;
            if (nv <= u)
                u = 0;
            v2 = u + 1;
            if (nv <= v2)
                v2 = 0;
            int w = v2 + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v2, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u];
                b = V[v2];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                current++;
                s = v2;
                // Removes the clipped middle vertex by shifting the rest of V left by one.
                for (t = v2 + 1; t < nv; t++)
                {
                    V[s] = V[t];
                    s++;
                }
                nv--;
                count = 2 * nv;
            }
        }

        // Reversing the whole list turns each triple a, b, c into c, b, a, which flips every
        // triangle's winding.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // This is the cross product of AB and AC; at or below Mathf.Epsilon the corner is reflex
        // or collinear and is not an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // P counts as inside, including on an edge, when it lies on or to the left of all three
        // edges of the triangle.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
