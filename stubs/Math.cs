// Stand-in for the Unity engine: the vectors, rotation and bounds that the scripts use.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        /// <summary>True when the points lie within 1e-5 of each other in the plane and in depth.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => ((Vector2)(a - b)).magnitude < 1e-5f && Math.Abs(a.z - b.z) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);

        /// <summary>Moves from current towards target by at most maxDistanceDelta, landing on target exactly.</summary>
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            var distance = new Vector2(target.x - current.x, target.y - current.y).magnitude;
            if (distance <= maxDistanceDelta)
                return target;
            var part = maxDistanceDelta / distance;
            return new Vector2(current.x + (target.x - current.x) * part, current.y + (target.y - current.y) * part);
        }
    }

    /// <summary>
    /// This stub has no components, so identity holds no rotation values, whereas Unity's identity
    /// is the quaternion (0, 0, 0, 1).
    /// </summary>
    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public bool Contains(Vector3 point) =>
            Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2 && Math.Abs(point.z - center.z) <= size.z / 2;
    }
}
