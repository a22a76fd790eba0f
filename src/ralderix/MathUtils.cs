using System;
using System.Collections.Generic;
using UnityEngine;

namespace ralderix
{
    /// <summary>Random numbers, angles in degrees and radians, and the ellipse tests of the battle's attack ranges.</summary>
    public static class MathUtils
    {
        private const float DEG_TO_RAD = (float)(Math.PI / 180);
        private const float RAD_TO_DEG = (float)(180 / Math.PI);
        private static readonly System.Random sRandom = new System.Random();

        /// <summary>A whole number from pMin to pMax, both included.</summary>
        public static int random(int pMin, int pMax)
        {
            // Next excludes its upper bound, hence the +1. Reversed bounds are swapped, so
            // random(3, 1) gives 1, 2 or 3. pMax or pMin at int.MaxValue wraps the +1 to
            // int.MinValue, and Next then throws.
            return pMin <= pMax ? sRandom.Next(pMin, pMax + 1) : sRandom.Next(pMax, pMin + 1);
        }

        public static float random(float pMin, float pMax)
        {
            // NextDouble is below 1, so pMax itself is never returned. Reversed bounds give a
            // value in (pMax, pMin].
            return pMin + (float)sRandom.NextDouble() * (pMax - pMin);
        }

        /// <summary>One of the items, or the default when there is none.</summary>
        public static T random<T>(List<T> pItems)
        {
            return pItems == null || pItems.Count == 0 ? default(T) : pItems[sRandom.Next(pItems.Count)];
        }

        public static bool randomBoolean()
        {
            return sRandom.Next(2) == 0;
        }

        /// <summary>True with the chance pChance out of pTotal (a percentage by default).</summary>
        public static bool randomChance(float pChance, float pTotal = 100f)
        {
            // A chance of zero or less is never true, and a chance of pTotal or more is always
            // true. For example, 25 gives true a quarter of the time.
            return pChance > 0 && sRandom.NextDouble() * pTotal < pChance;
        }

        public static int floorToInt(float pValue)
        {
            // This floors rather than truncates: -1.5 gives -2.
            return (int)Math.Floor(pValue);
        }

        public static float abs(this float pValue)
        {
            return Math.Abs(pValue);
        }

        public static bool approximately(this float pA, float pB)
        {
            // The tolerance is absolute, so it is too coarse for very small magnitudes.
            return Math.Abs(pA - pB) < 1e-5f;
        }

        public static float max(float pA, float pB)
        {
            return Math.Max(pA, pB);
        }

        public static float min(float pA, float pB)
        {
            return Math.Min(pA, pB);
        }

        public static float pow(float pBase, float pExponent)
        {
            return (float)Math.Pow(pBase, pExponent);
        }

        public static float sqrt(float pValue)
        {
            return (float)Math.Sqrt(pValue);
        }

        public static float sinDeg(float pDegrees)
        {
            return (float)Math.Sin(pDegrees * DEG_TO_RAD);
        }

        public static float cosDeg(float pDegrees)
        {
            return (float)Math.Cos(pDegrees * DEG_TO_RAD);
        }

        public static float sinRad(float pRadians)
        {
            return (float)Math.Sin(pRadians);
        }

        public static float cosRad(float pRadians)
        {
            return (float)Math.Cos(pRadians);
        }

        /// <summary>The angle of the point (pX, pY), in radians (atan2).</summary>
        public static float atanRad(float pY, float pX)
        {
            return (float)Math.Atan2(pY, pX);
        }

        public static float atanDeg(float pY, float pX)
        {
            return atanRad(pY, pX) * RAD_TO_DEG;
        }

        /// <summary>The direction from pFrom to pTo, in degrees, in the x-y plane.</summary>
        public static float angleDeg(Vector3 pFrom, Vector3 pTo)
        {
            return atanDeg(pTo.y - pFrom.y, pTo.x - pFrom.x);
        }

        public static float distance(Vector2 pA, Vector2 pB)
        {
            float dx = pB.x - pA.x, dy = pB.y - pA.y;
            return sqrt(dx * dx + dy * dy);
        }

        public static float distance(Vector3 pA, Vector3 pB)
        {
            float dx = pB.x - pA.x, dy = pB.y - pA.y, dz = pB.z - pA.z;
            return sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>Whether the whole rectangle lies inside the ellipse of half-axes pA, pB around pCenter.</summary>
        public static bool rectInsideEllipse(Vector2 pCenter, float pA, float pB, Rect pRect)
        {
            // All four corners inside means the whole rectangle is inside, since an ellipse is
            // convex.
            return insideEllipse(pCenter, pA, pB, pRect.xMin, pRect.yMin) && insideEllipse(pCenter, pA, pB, pRect.xMax, pRect.yMin)
                && insideEllipse(pCenter, pA, pB, pRect.xMin, pRect.yMax) && insideEllipse(pCenter, pA, pB, pRect.xMax, pRect.yMax);
        }

        /// <summary>
        /// Whether the rectangle touches the part of the ellipse (half-axes pA, pB around pCenter) between the
        /// angles pStartDeg and pEndDeg, measured from the facing direction (mirrored when facing left).
        /// pDrawDebug asks for a drawing, and nothing is drawn here.
        /// </summary>
        public static bool intersectOrOverlapEllipseRectangle(Vector2 pCenter, float pA, float pB, Rect pRect, float pStartDeg = 0, float pEndDeg = 360, bool pFaceToRight = true, bool pDrawDebug = false)
        {
            // A centre inside the rectangle counts as a hit whatever the sector.
            if (pRect.Contains(pCenter))
            {
                return true;
            }
            // the rectangle's point nearest the centre, its corners and its edges' midpoints
            float nearX = Math.Max(pRect.xMin, Math.Min(pCenter.x, pRect.xMax));
            // Clamping the centre into the rectangle gives its point nearest the centre.
            float nearY = Math.Max(pRect.yMin, Math.Min(pCenter.y, pRect.yMax));
            float[] xs = { nearX, pRect.xMin, pRect.xMax, pRect.xMin, pRect.xMax, pRect.center.x, pRect.center.x, pRect.xMin, pRect.xMax, nearX, nearX, pRect.xMin, pRect.xMax };
            float[] ys = { nearY, pRect.yMin, pRect.yMin, pRect.yMax, pRect.yMax, pRect.yMin, pRect.yMax, pRect.center.y, pRect.center.y, pRect.yMin, pRect.yMax, nearY, nearY };
            for (int i = 0; i < xs.Length; i++)
            {
                if (insideEllipse(pCenter, pA, pB, xs[i], ys[i]) && insideSector(pCenter, xs[i], ys[i], pStartDeg, pEndDeg, pFaceToRight))
                {
                    return true;
                }
            }
            // the sector's edge rays, from the centre out to the ellipse
            if (pEndDeg - pStartDeg < 360 && pA > 0 && pB > 0)
            {
                foreach (float edge in new[] { pStartDeg, pEndDeg })
                {
                    float c = cosDeg(edge), s = sinDeg(edge);
                    // t is the ellipse's radius along this angle. With pA=2 and pB=1 it is 2 at 0°
                    // and 1 at 90°.
                    float t = 1 / sqrt(c * c / (pA * pA) + s * s / (pB * pB));
                    // When facing left, x is mirrored, matching insideSector.
                    Vector2 end = new Vector2(pCenter.x + (pFaceToRight ? c : -c) * t, pCenter.y + s * t);
                    if (checkLineIntersect(pCenter, end, pRect) || pRect.Contains(end))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Whether the segment from pStart to pEnd crosses an edge of the rectangle.</summary>
        public static bool checkLineIntersect(Vector2 pStart, Vector2 pEnd, Rect pRect)
        {
            return segmentsCross(pStart.x, pStart.y, pEnd.x, pEnd.y, pRect.xMin, pRect.yMin, pRect.xMax, pRect.yMin)
                || segmentsCross(pStart.x, pStart.y, pEnd.x, pEnd.y, pRect.xMax, pRect.yMin, pRect.xMax, pRect.yMax)
                || segmentsCross(pStart.x, pStart.y, pEnd.x, pEnd.y, pRect.xMax, pRect.yMax, pRect.xMin, pRect.yMax)
                || segmentsCross(pStart.x, pStart.y, pEnd.x, pEnd.y, pRect.xMin, pRect.yMax, pRect.xMin, pRect.yMin);
        }

        private static bool insideEllipse(Vector2 pCenter, float pA, float pB, float pX, float pY)
        {
            // With a zero or negative half-axis, no point is inside.
            if (pA <= 0 || pB <= 0)
            {
                return false;
            }
            float dx = (pX - pCenter.x) / pA, dy = (pY - pCenter.y) / pB;
            return dx * dx + dy * dy <= 1;
        }

        private static bool insideSector(Vector2 pCenter, float pX, float pY, float pStartDeg, float pEndDeg, bool pFaceToRight)
        {
            // A full turn covers every angle. The centre itself has no angle and counts as inside.
            if (pEndDeg - pStartDeg >= 360 || (pX == pCenter.x && pY == pCenter.y))
            {
                return true;
            }
            float angle = atanDeg(pY - pCenter.y, pFaceToRight ? pX - pCenter.x : pCenter.x - pX);
            // C# % keeps the sign, so the value is wrapped into [0, 360). An angle of -30 with a
            // start of 0 gives 330.
            float fromStart = ((angle - pStartDeg) % 360 + 360) % 360;
            return fromStart <= pEndDeg - pStartDeg;
        }

        private static bool segmentsCross(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3, float pX4, float pY4)
        {
            float d1 = cross(pX3, pY3, pX4, pY4, pX1, pY1), d2 = cross(pX3, pY3, pX4, pY4, pX2, pY2);
            float d3 = cross(pX1, pY1, pX2, pY2, pX3, pY3), d4 = cross(pX1, pY1, pX2, pY2, pX4, pY4);
            // The strict signs mean touching at an endpoint or lying collinear does not count as
            // crossing.
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }

        private static float cross(float pAx, float pAy, float pBx, float pBy, float pPx, float pPy)
        {
            // The sign tells which side of the line A to B the point P lies on; zero means on the
            // line.
            return (pBx - pAx) * (pPy - pAy) - (pBy - pAy) * (pPx - pAx);
        }
    }
}
