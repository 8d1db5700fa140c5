// Stands in for the SuperSplines asset (Spline, SplineMesh): a Catmull-Rom spline through the control
// points (the child transforms, in order), with positions and orientations by normalized arc length.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    /// <summary>The control points; when empty, the child transforms in order.</summary>
    public Transform[] splineNodes = new Transform[0];
    const int SamplesPerSegment = 20;

    List<Vector3> ControlPoints()
    {
        var pts = new List<Vector3>();
        if (splineNodes != null && splineNodes.Length > 0) foreach (Transform t in splineNodes) pts.Add(t.position);
        else foreach (Transform t in transform) pts.Add(t.position);
        return pts;
    }

    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t, t3 = t2 * t;
        return 0.5f * ((2 * p1) + (-1 * p0 + p2) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (-1 * p0 + 3 * p1 - 3 * p2 + p3) * t3);
    }

    /// <summary>Dense samples along the curve with their cumulative lengths.</summary>
    void Sample(out List<Vector3> points, out List<float> lengths)
    {
        List<Vector3> c = ControlPoints();
        points = new List<Vector3>();
        lengths = new List<float>();
        if (c.Count == 0) { points.Add(transform.position); lengths.Add(0); return; }
        if (c.Count == 1) { points.Add(c[0]); lengths.Add(0); return; }
        for (int s = 0; s < c.Count - 1; s++)
        {
            Vector3 p0 = c[Mathf.Max(s - 1, 0)], p1 = c[s], p2 = c[s + 1], p3 = c[Mathf.Min(s + 2, c.Count - 1)];
            for (int i = s == 0 ? 0 : 1; i <= SamplesPerSegment; i++)
            {
                Vector3 p = CatmullRom(p0, p1, p2, p3, i / (float)SamplesPerSegment);
                lengths.Add(points.Count == 0 ? 0 : lengths[lengths.Count - 1] + Vector3.Distance(points[points.Count - 1], p));
                points.Add(p);
            }
        }
    }

    public float Length { get { List<Vector3> p; List<float> l; Sample(out p, out l); return l[l.Count - 1]; } }

    /// <summary>The point at fraction t (0..1) of the length.</summary>
    public Vector3 GetPositionOnSpline(float t)
    {
        List<Vector3> p; List<float> l;
        Sample(out p, out l);
        float target = Mathf.Clamp01(t) * l[l.Count - 1];
        for (int i = 1; i < p.Count; i++)
            if (l[i] >= target)
            {
                float seg = l[i] - l[i - 1];
                return seg <= 0 ? p[i] : Vector3.Lerp(p[i - 1], p[i], (target - l[i - 1]) / seg);
            }
        return p[p.Count - 1];
    }

    /// <summary>Facing along the curve at fraction t.</summary>
    public Quaternion GetOrientationOnSpline(float t)
    {
        const float d = 0.001f;
        Vector3 a = GetPositionOnSpline(Mathf.Clamp01(t - d)), b = GetPositionOnSpline(Mathf.Clamp01(t + d));
        return Quaternion.LookRotation(b - a, Vector3.up);
    }

    /// <summary>The fraction t of the point nearest to the given one, searched in iterations of refinement.</summary>
    public float GetClosestPoint(Vector3 point, int iterations)
    {
        int steps = 10;
        float best = 0, lo = 0, hi = 1;
        for (int it = 0; it < Mathf.Max(1, iterations); it++)
        {
            float bestDist = float.MaxValue;
            for (int i = 0; i <= steps; i++)
            {
                float t = lo + (hi - lo) * i / steps;
                float dist = (GetPositionOnSpline(t) - point).sqrMagnitude;
                if (dist < bestDist) { bestDist = dist; best = t; }
            }
            float w = (hi - lo) / steps;
            lo = Mathf.Max(0, best - w); hi = Mathf.Min(1, best + w);
        }
        return best;
    }
}

public class SplineMesh : MonoBehaviour
{
    public int segmentCount = 100;
}
