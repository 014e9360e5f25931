// Stand-in for MegaShapes (outside code), a small working replacement: a shape holds splines of
// cubic Bezier segments through their knots; points come back in the shape's own (local) space.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One knot: its point and its two handles, all in the shape's space.</summary>
[Serializable]
public class MegaKnot {
    public Vector3 p;
    public Vector3 inVec;
    public Vector3 outVec;

    public MegaKnot() { }

    public MegaKnot(Vector3 p, Vector3 inVec, Vector3 outVec) {
        this.p = p;
        this.inVec = inVec;
        this.outVec = outVec;
    }
}

/// <summary>
/// A curve through its knots: segment i runs from knot i (its out handle) to knot i+1 (its in
/// handle); a closed spline adds the segment from the last knot back to the first.
/// </summary>
[Serializable]
public class MegaSpline {
    const int SamplesPerSegment = 32;

    public List<MegaKnot> knots = new List<MegaKnot>();
    public bool closed;

    // Arc length at each sample (SamplesPerSegment per segment, plus the end). Rebuilt into a new
    // array, never changed in place, so a copied spline never shares a changing table.
    float[] table;
    int tableKnots = -1;
    bool tableClosed;

    public void AddKnot(Vector3 p, Vector3 inVec, Vector3 outVec) {
        knots.Add(new MegaKnot(p, inVec, outVec));
        table = null;
    }

    int SegmentCount {
        get {
            if (knots.Count < 2) {
                return 0;
            }
            return closed ? knots.Count : knots.Count - 1;
        }
    }

    public float Length {
        get {
            float[] t = Table();
            return t[t.Length - 1];
        }
    }

    /// <summary>Measures the curve again (needed after editing knots in place).</summary>
    internal float CalcLength() {
        table = null;
        return Length;
    }

    /// <summary>
    /// The point at alpha (0..1) along the curve: by arc length when normalized, else by equal
    /// shares per segment. A closed curve wraps alpha; an open one clamps it.
    /// </summary>
    internal Vector3 Interpolate(float alpha, bool normalized) {
        if (knots.Count == 0) {
            return Vector3.zero;
        }
        int segments = SegmentCount;
        if (segments == 0) {
            return knots[0].p;
        }
        if (closed) {
            alpha -= Mathf.Floor(alpha);
        } else {
            alpha = Mathf.Clamp01(alpha);
        }
        float u = normalized ? ParamAtDistance(alpha * Length) : alpha * segments;
        int seg = Math.Min((int)Mathf.Floor(u), segments - 1);
        return Evaluate(seg, u - seg);
    }

    /// <summary>The point at t (0..1) on segment seg.</summary>
    Vector3 Evaluate(int seg, float t) {
        MegaKnot a = knots[seg];
        MegaKnot b = knots[(seg + 1) % knots.Count];
        float s = 1.0f - t;
        return s * s * s * a.p + 3.0f * s * s * t * a.outVec + 3.0f * s * t * t * b.inVec + t * t * t * b.p;
    }

    // The curve parameter (segment index plus the fraction in it) at that arc length.
    float ParamAtDistance(float dist) {
        float[] t = Table();
        int last = t.Length - 1;
        if (dist <= 0.0f || t[last] <= 0.0f) {
            return 0.0f;
        }
        if (dist >= t[last]) {
            return (float)SegmentCount;
        }
        int lo = 0, hi = last;
        while (hi - lo > 1) {
            int mid = (lo + hi) / 2;
            if (t[mid] <= dist) {
                lo = mid;
            } else {
                hi = mid;
            }
        }
        float span = t[hi] - t[lo];
        float f = span > 0.0f ? (dist - t[lo]) / span : 0.0f;
        return (lo + f) / SamplesPerSegment;
    }

    float[] Table() {
        if (table != null && tableKnots == knots.Count && tableClosed == closed) {
            return table;
        }
        int segments = SegmentCount;
        float[] t = new float[segments * SamplesPerSegment + 1];
        if (segments > 0) {
            Vector3 prev = Evaluate(0, 0.0f);
            for (int i = 1; i < t.Length; i++) {
                int seg = (i - 1) / SamplesPerSegment;
                Vector3 p = Evaluate(seg, (float)(i - seg * SamplesPerSegment) / SamplesPerSegment);
                t[i] = t[i - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
        }
        table = t;
        tableKnots = knots.Count;
        tableClosed = closed;
        return t;
    }
}

/// <summary>A shape of splines. Points are in the shape's space: the knots as given, untransformed.</summary>
public class MegaShape : MonoBehaviour {
    public List<MegaSpline> splines = new List<MegaSpline>();
    /// <summary>When true, InterpCurve3D's alpha runs by arc length.</summary>
    public bool normalizedInterp = true;

    /// <summary>Adds an empty spline at the end of the list and returns it.</summary>
    public MegaSpline NewSpline() {
        MegaSpline spline = new MegaSpline();
        splines.Add(spline);
        return spline;
    }

    /// <summary>Measures every spline again.</summary>
    public void CalcLength() {
        foreach (MegaSpline spline in splines) {
            spline.CalcLength();
        }
    }

    public float GetCurveLength(int curve) {
        return splines[curve].Length;
    }

    /// <summary>The point at alpha (0..1) along that spline; type true means by arc length.</summary>
    public Vector3 InterpCurve3D(int curve, float alpha, bool type) {
        return splines[curve].Interpolate(alpha, type);
    }

    /// <summary>As above; twist is set to the twist there, always 0 since knots carry none.</summary>
    public Vector3 InterpCurve3D(int curve, float alpha, bool type, ref float twist) {
        twist = 0.0f;
        return splines[curve].Interpolate(alpha, type);
    }
}
