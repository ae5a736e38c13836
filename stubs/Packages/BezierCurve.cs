// Stand-in for the Bezier curve asset (BezierCurve component): a curve through its control
// points, evaluated by de Casteljau's construction.
using UnityEngine;

/// <summary>
/// A Bezier curve of any degree. The control points are given in this object's local space, in
/// order: the first and last are the curve's ends, the ones between pull it (four points make a
/// cubic curve).
/// </summary>
public class BezierCurve : MonoBehaviour
{
    /// <summary>Control points in local space, in order.</summary>
    public Vector3[] points = new Vector3[0];

    /// <summary>
    /// The world-space point of the curve at t (clamped to 0..1): 0 is the first control point,
    /// 1 the last.
    /// </summary>
    public Vector3 GetPointAt(float t)
    {
        t = Mathf.Clamp01(t);

        // De Casteljau: repeatedly interpolate between neighbours until one point remains.
        Vector3[] work = (Vector3[])points.Clone();
        for (int n = work.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                work[i] = work[i] + (work[i + 1] - work[i]) * t;
            }
        }
        return transform.TransformPoint(work[0]);
    }
}
