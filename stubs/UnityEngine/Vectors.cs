// Stand-in for UnityEngine (Unity engine): the value types of its maths: Vector2, Vector3, Quaternion
// (Unity's Euler order: z, then x, then y), Color, Rect, Bounds and Ray.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 one
        {
            get { return new Vector2(1f, 1f); }
        }

        internal float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public void Set(float newX, float newY)
        {
            x = newX;
            y = newY;
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        // Unity compares vectors with a tolerance.
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude < 1e-5f;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public bool Equals(Vector2 other)
        {
            return x.Equals(other.x) && y.Equals(other.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 && Equals((Vector2)other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")";
        }
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public static Vector3 down
        {
            get { return new Vector3(0f, -1f, 0f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public Vector3 normalized
        {
            get
            {
                float tLength = magnitude;
                return tLength > 1e-5f ? this / tLength : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public void Set(float newX, float newY, float newZ)
        {
            x = newX;
            y = newY;
            z = newZ;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static float Dot(Vector3 lhs, Vector3 rhs)
        {
            return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public bool Equals(Vector3 other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && Equals((Vector3)other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }
    }

    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 tAxis = axis.normalized;
            double tHalf = angle * Mathf.Deg2Rad * 0.5;
            float tSin = (float)Math.Sin(tHalf);
            return new Quaternion(tAxis.x * tSin, tAxis.y * tSin, tAxis.z * tSin, (float)Math.Cos(tHalf));
        }

        // Rotates about z, then x, then y (degrees), as Unity does.
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, new Vector3(0f, 1f, 0f)) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        internal static Quaternion Inverse(Quaternion rotation)
        {
            float tNorm = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
            if (tNorm <= 0f)
            {
                return identity;
            }
            return new Quaternion(-rotation.x / tNorm, -rotation.y / tNorm, -rotation.z / tNorm, rotation.w / tNorm);
        }

        // Degrees in [0, 360), z-x-y order.
        internal Vector3 eulerAngles
        {
            get
            {
                float tSinX = 2f * (w * x - y * z);
                float tX;
                float tY;
                float tZ;
                if (Math.Abs(tSinX) >= 0.99999f)
                {
                    tX = (float)(Math.Sign(tSinX) * Math.PI / 2);
                    tY = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
                    tZ = 0f;
                }
                else
                {
                    tX = (float)Math.Asin(tSinX);
                    tY = (float)Math.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y));
                    tZ = (float)Math.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z));
                }
                return new Vector3(Wrap(tX * Mathf.Rad2Deg), Wrap(tY * Mathf.Rad2Deg), Wrap(tZ * Mathf.Rad2Deg));
            }
        }

        private static float Wrap(float pDegrees)
        {
            float tResult = pDegrees % 360f;
            if (tResult < 0f)
            {
                tResult += 360f;
            }
            return tResult >= 359.9995f ? 0f : tResult;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Quaternion tPoint = new Quaternion(point.x, point.y, point.z, 0f);
            Quaternion tResult = rotation * tPoint * new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
            return new Vector3(tResult.x, tResult.y, tResult.z);
        }
    }

    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color cyan
        {
            get { return new Color(0f, 1f, 1f, 1f); }
        }

        public static Color clear
        {
            get { return new Color(0f, 0f, 0f, 0f); }
        }

        public static bool operator ==(Color lhs, Color rhs)
        {
            // This stub compares the channels exactly. Unity's == converts both colors to Vector4
            // and compares them with a small tolerance, so colors that differ only by rounding
            // count as equal in Unity but not here.
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Equals(Color other)
        {
            return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        }

        public override bool Equals(object other)
        {
            return other is Color && Equals((Color)other);
        }

        public override int GetHashCode()
        {
            return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
        }
    }

    [Serializable]
    public struct Rect
    {
        [SerializeField, Newtonsoft.Json.JsonProperty("x")] private float mX;
        [SerializeField, Newtonsoft.Json.JsonProperty("y")] private float mY;
        [SerializeField, Newtonsoft.Json.JsonProperty("width")] private float mWidth;
        [SerializeField, Newtonsoft.Json.JsonProperty("height")] private float mHeight;

        public Rect(float x, float y, float width, float height)
        {
            mX = x;
            mY = y;
            mWidth = width;
            mHeight = height;
        }

        public float x
        {
            get { return mX; }
            set { mX = value; }
        }

        public float y
        {
            get { return mY; }
            set { mY = value; }
        }

        public float width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }

        public float height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        public float xMin
        {
            // Unity's xMin is x and its xMax is x + width (likewise for y), with no reordering.
            // Here the smaller and larger of the two are taken. With x 10 and width -4, this gives
            // xMin 6 and xMax 10, where Unity gives 10 and 6. As a result, Contains and Overlaps
            // treat a rect with a negative size as normalized, while Unity's default overloads
            // find no point inside it.
            get { return Math.Min(mX, mX + mWidth); }
        }

        public float xMax
        {
            get { return Math.Max(mX, mX + mWidth); }
        }

        public float yMin
        {
            get { return Math.Min(mY, mY + mHeight); }
        }

        public float yMax
        {
            get { return Math.Max(mY, mY + mHeight); }
        }

        public Vector2 center
        {
            get { return new Vector2(mX + mWidth / 2f, mY + mHeight / 2f); }
        }

        public void Set(float x, float y, float width, float height)
        {
            mX = x;
            mY = y;
            mWidth = width;
            mHeight = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }

        public override string ToString()
        {
            return "(x:" + mX.ToString("F2") + ", y:" + mY.ToString("F2") + ", width:" + mWidth.ToString("F2") + ", height:" + mHeight.ToString("F2") + ")";
        }
    }

    [Serializable]
    public struct Bounds
    {
        private Vector3 mCenter;
        private Vector3 mExtents;

        public Bounds(Vector3 center, Vector3 size)
        {
            mCenter = center;
            mExtents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return mExtents * 2f; }
        }

        public Vector3 min
        {
            get { return mCenter - mExtents; }
        }

        public Vector3 max
        {
            get { return mCenter + mExtents; }
        }
    }

    public struct Ray
    {
        private Vector3 mOrigin;

        internal Ray(Vector3 origin)
        {
            mOrigin = origin;
        }

        public Vector3 origin
        {
            get { return mOrigin; }
        }
    }
}
