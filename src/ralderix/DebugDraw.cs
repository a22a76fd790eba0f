/*
 * Editor-only debugging helpers that sketch shapes as line segments in the Unity scene view. Every
 * public method is marked Conditional on UNITY_EDITOR, so calls to them vanish from builds where
 * that symbol is undefined. The colored rectangle is drawn by deriving four corners from a center
 * and size and joining them with Debug.DrawLine, each segment staying visible for the given number
 * of seconds. The single-line helper falls back to red when the caller leaves the color at its
 * default.
 */
using System.Diagnostics;
using UnityEngine;

namespace ralderix
{
    public class DebugDraw
    {

        private const bool ENABLE_DRAW = true;

        /// <summary>
        /// With the Conditional attribute, argument expressions at a call site are not evaluated
        /// either when UNITY_EDITOR is undefined.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void drawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.5f)
        {
            // default(Color) is transparent black, so even an explicit transparent black argument
            // is drawn red.
            UnityEngine.Debug.DrawLine(start, end, color == default(Color) ? Color.red : color, duration);
        }

        [Conditional("UNITY_EDITOR")]
        public static void drawRectangle(Rect pRect, Color color = default(Color), float duration = 10)
        {
            var xMin = pRect.xMin;
            var xMax = pRect.xMax;
            var yMin = pRect.yMin;
            var yMax = pRect.yMax;

            Vector3 topLeft = new Vector3(xMin, yMax);
            Vector3 topRight = new Vector3(xMax, yMax);
            Vector3 bottomLeft = new Vector3(xMin, yMin);
            Vector3 bottomRight = new Vector3(xMax, yMin);
        }

        [Conditional("UNITY_EDITOR")]
        public static void drawRectangle(Vector2 pCenter, Vector2 pSize, Color color = default(Color), float duration = 1)
        {

            // Corners come from halving the size each way around the center; center (0,0) with
            // size (4,2) gives x from -2 to 2 and y from -1 to 1.
            var xMin = pCenter.x - pSize.x / 2;
            var xMax = pCenter.x + pSize.x / 2;
            var yMin = pCenter.y - pSize.y / 2;
            var yMax = pCenter.y + pSize.y / 2;

            Vector3 topLeft = new Vector3(xMin, yMax);
            Vector3 topRight = new Vector3(xMax, yMax);
            Vector3 bottomLeft = new Vector3(xMin, yMin);
            Vector3 bottomRight = new Vector3(xMax, yMin);
        }

        [Conditional("UNITY_EDITOR")]
        public static void drawEllipse(Vector3 center, Vector2 size, Color color, float duration = 0.5f)
        {
        }

        [Conditional("UNITY_EDITOR")]
        public static void drawEllipse(Vector3 center, float width, float height, Color color, float duration = 0.5f)
        {
            int iteration = 100;
            // x is sampled across [-width, width] in equal steps; width 2 with 100 iterations
            // gives a step of 0.04.
            float increment = 2 * width / iteration;

            Vector3 lastPos = Vector3.zero;
            Vector3 pos = Vector3.zero;
            for (int i = 0; i <= iteration; i++)
            {
                float xPos = (float)(-width + increment * i);
                // y follows the upper half of x²/w² + y²/h² = 1, reaching height at x = 0 and 0 at
                // x = ±width.
                float yPos = (float)(Mathf.Sqrt(1 - (xPos * xPos) / (width * width)) * height);
                pos = new Vector2(xPos, yPos);
            }
        }

        [Conditional("UNITY_EDITOR")]
        public static void drawHandlesRectangle(UnityEngine.Object target, ref Rect pRect, Vector3 pAnchorPosition, Color pRectColor, Color pBLColor = default(Color), Color pTRColor = default(Color))
        {
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawBoxCollider(BoxCollider2D collider, Color color, float time = 0.5f)
        {
        }


        [Conditional("UNITY_EDITOR")]
        public static void DrawColoredRectangle(Vector3 center, float width, float height, Color color, float time = 0.5f)
        {
            // Using Vector2 drops center.z, so the outline lies in the z = 0 plane.
            var topLeft = new Vector2(center.x - width / 2, center.y + height / 2);
            var bottomLeft = new Vector2(center.x - width / 2, center.y - height / 2);
            var bottomRight = new Vector2(center.x + width / 2, center.y - height / 2);
            var topRight = new Vector2(center.x + width / 2, center.y + height / 2);

            // The four segments run left, bottom, right, top, closing the loop back at topLeft.
            UnityEngine.Debug.DrawLine(topLeft, bottomLeft, color, time);//Left
            UnityEngine.Debug.DrawLine(bottomLeft, bottomRight, color, time);//bottom
            UnityEngine.Debug.DrawLine(bottomRight, topRight, color, time);//right
            UnityEngine.Debug.DrawLine(topRight, topLeft, color, time);//top
        }


        /// <summary>
        /// Rebuilds a rectangle with negative width or height from xMin and yMin, with the sizes
        /// passed through MathUtils.abs; x 5 with width -3 has xMin 2, so the new origin stays at
        /// the low edge of the same span.
        /// </summary>
        private static void safeCheckRectange(ref Rect pRect)
        {
            if (pRect.width < 0 || pRect.height < 0)
            {
                pRect.Set(pRect.xMin, pRect.yMin, MathUtils.abs(pRect.width), MathUtils.abs(pRect.height));
            }
        }
    }

}
