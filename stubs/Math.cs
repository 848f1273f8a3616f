// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random):
// only the members that the game's scripts and the example host use. Rotation is about z only (2D).
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y);
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).x * (a - b).x + (a - b).y * (a - b).y + (a - b).z * (a - b).z < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        /// <summary>
        /// Prints only x and y, unlike Unity's Vector3, which prints z as well.
        /// </summary>
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    /// <summary>A rotation about the z axis, in degrees.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// z holds the angle in degrees itself, unlike Unity's Quaternion, whose z is a component
        /// of a unit quaternion. Euler ignores x and y.
        /// </summary>
        public float z;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public override string ToString() => $"rgba({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / System.Math.PI);
        public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
        public static float Abs(float f) => System.Math.Abs(f);
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
        public static int FloorToInt(float f) => (int)System.Math.Floor(f);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
        public static float Clamp01(float value) => System.Math.Clamp(value, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        /// <summary>
        /// Never returns 1, unlike Unity's Random.value, whose range includes 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();
    }
}
