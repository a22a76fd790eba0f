// Stand-in for UnityEngine (Unity engine): Mathf, Random, Time (advanced by Player), Debug (prints to the
// console), Gizmos (nothing drawn), Screen, Input (no device: nothing pressed or touched), Application and the
// inspector attributes.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
        }
    }

    public static class Random
    {
        private static System.Random sRandom = new System.Random();

        // Max exclusive; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return sRandom.Next(minInclusive, maxExclusive);
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)(sRandom.NextDouble() * (maxInclusive - minInclusive));
        }

        // A uniformly random rotation.
        public static Quaternion rotation
        {
            get
            {
                double tU1 = sRandom.NextDouble();
                double tU2 = sRandom.NextDouble() * 2 * Math.PI;
                double tU3 = sRandom.NextDouble() * 2 * Math.PI;
                double tA = Math.Sqrt(1 - tU1);
                double tB = Math.Sqrt(tU1);
                return new Quaternion((float)(tA * Math.Sin(tU2)), (float)(tA * Math.Cos(tU2)), (float)(tB * Math.Sin(tU3)), (float)(tB * Math.Cos(tU3)));
            }
        }
    }

    public static class Time
    {
        private static float sTimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        internal static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float pSeconds)
        {
            frameCount++;
            unscaledDeltaTime = pSeconds;
            deltaTime = pSeconds * sTimeScale;
            unscaledTime += pSeconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            sTimeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        public static void LogWarning(object message)
        {
            // A null message prints only the prefix here, and the same holds for LogError. Unity
            // prints "Null" for a null message, as Log does.
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        // Nothing is drawn.
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size is returned here, whereas Unity reports the size of the current
        /// window or display.
        /// </summary>
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
        public int fingerId { get; }
    }

    // No input device here: no touch, no key, no button, the mouse at the corner.
    public static class Input
    {
        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds: there is no touch " + index);
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    /// <summary>
    /// With no members, only the value 0 exists here. Unity defines Auto and ForceSoftware.
    /// </summary>
    public enum CursorMode
    {
    }

    // BRALEVEX_DATA_DIR, when set, is the folder for saved data; otherwise ~/.bralevex. Read at every use.
    public static class Application
    {
        public const string DATA_DIR_VARIABLE = "BRALEVEX_DATA_DIR";

        /// <summary>
        /// Unity reads no environment variable and builds this path per platform from the company
        /// and product names.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string tDir = Environment.GetEnvironmentVariable(DATA_DIR_VARIABLE);
                if (string.IsNullOrEmpty(tDir))
                {
                    tDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bralevex");
                }
                return tDir;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // Inspector texts: there is no inspector here.
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here, whereas Unity keeps it in a readonly header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here, whereas Unity keeps it in a readonly tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    // AddComponent adds the required components first when they are missing.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;

        /// <summary>
        /// Only one required type can be given here. Unity also has constructors for two and three
        /// required types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
