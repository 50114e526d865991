// Plain stand-in for the Unity engine's math (UnityEngine): vectors, rotations, rays, boxes, Mathf,
// Random, and Debug.DrawRay, which draws nothing.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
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

        public static readonly Vector3 one = new Vector3(1f, 1f, 1f);
        public static readonly Vector3 up = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);

        /// <summary>
        /// Any index other than 0 or 1 gives z in this stub, where Unity throws
        /// IndexOutOfRangeException for an index outside 0 to 2.
        /// </summary>
        public float this[int index]
        {
            get { return index == 0 ? x : index == 1 ? y : z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        /// <summary>
        /// Here any nonzero vector, however short, is scaled to length 1, while Unity returns the
        /// zero vector for any vector shorter than a small epsilon.
        /// </summary>
        public Vector3 normalized
        {
            get { return magnitude > 0f ? this * (1f / magnitude) : this; }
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

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        /// <summary>The point t of the way from a to b, t clamped to 0..1.</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp(t, 0f, 1f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>A rotation; nothing here turns, so the identity is the only one.</summary>
    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>A whole number from min up to, not including, max.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public struct Color
    {
        public float r;
        public float a;

        public static readonly Color red = new Color { r = 1f, a = 1f };
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public struct Ray
    {
        private Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            dir = direction.normalized;
            this.origin = origin;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return dir; }
            set { dir = value.normalized; }
        }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 center { get; }

        public Vector3 extents { get; }

        /// <summary>The squared distance from point to the box, 0 inside it.</summary>
        public float SqrDistance(Vector3 point)
        {
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Max(Math.Abs(point[i] - center[i]) - extents[i], 0f);
                sum += gap * gap;
            }
            return sum;
        }

        /// <summary>Whether the ray meets the box, and how far along it.</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0f;
            float far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float low = center[i] - extents[i] - ray.origin[i];
                float high = center[i] + extents[i] - ray.origin[i];
                if (ray.direction[i] == 0f)
                {
                    if (low > 0f || high < 0f) far = -1f;
                    continue;
                }
                float t1 = low / ray.direction[i];
                float t2 = high / ray.direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }
}
