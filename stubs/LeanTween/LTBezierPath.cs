// Stand-in for LeanTween's paths (Dented Pixel's tweening library, global namespace): LeanTweenPath, the scene
// component that holds a path's points, and LTBezierPath, a chain of cubic Bezier curves through them. The
// points come in fours (start, control, control, end) per curve; point(ratio) shares the ratio among the
// curves by their lengths (measured by sampling).
using System;
using UnityEngine;

public class LeanTweenPath : MonoBehaviour
{
    [SerializeField] private Vector3[] mPoints = new Vector3[0];

    public Vector3[] vec3
    {
        get { return mPoints; }
    }
}

public class LTBezierPath
{
    private const int SAMPLES_PER_CURVE = 20;

    private readonly Vector3[] mPoints;
    private readonly float[] mCurveLengths;
    private readonly float mLength;

    public LTBezierPath(Vector3[] pts)
    {
        mPoints = pts;
        mCurveLengths = new float[pts.Length / 4];
        for (int i = 0; i < mCurveLengths.Length; i++)
        {
            Vector3 previous = curvePoint(i, 0f);
            for (int s = 1; s <= SAMPLES_PER_CURVE; s++)
            {
                Vector3 next = curvePoint(i, (float)s / SAMPLES_PER_CURVE);
                Vector3 step = next - previous;
                mCurveLengths[i] += (float)Math.Sqrt(step.x * step.x + step.y * step.y + step.z * step.z);
                previous = next;
            }
            mLength += mCurveLengths[i];
        }
    }

    public Vector3 point(float ratio)
    {
        if (mCurveLengths.Length == 0)
        {
            return mPoints.Length > 0 ? mPoints[0] : Vector3.zero;
        }
        float distance = Math.Max(0f, Math.Min(ratio, 1f)) * mLength;
        for (int i = 0; i < mCurveLengths.Length; i++)
        {
            if (distance <= mCurveLengths[i] || i == mCurveLengths.Length - 1)
            {
                float t = mCurveLengths[i] > 0f ? Math.Min(distance / mCurveLengths[i], 1f) : 1f;
                return curvePoint(i, t);
            }
            distance -= mCurveLengths[i];
        }
        return mPoints[mPoints.Length - 1];
    }

    private Vector3 curvePoint(int pCurve, float pT)
    {
        Vector3 p0 = mPoints[pCurve * 4];
        Vector3 p1 = mPoints[pCurve * 4 + 1];
        Vector3 p2 = mPoints[pCurve * 4 + 2];
        Vector3 p3 = mPoints[pCurve * 4 + 3];
        float u = 1f - pT;
        return p0 * (u * u * u) + p1 * (3f * u * u * pT) + p2 * (3f * u * pT * pT) + p3 * (pT * pT * pT);
    }
}
