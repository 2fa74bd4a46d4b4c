// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Vector3, arithmetic handed to System.Numerics.
namespace Microsoft.Xna.Framework
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public Vector3(float value) : this(value, value, value)
        {
        }

        public Vector3(Vector2 xy, float z) : this(xy.X, xy.Y, z)
        {
        }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 Right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 Left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }
        public static Vector3 Backward { get { return new Vector3(0, 0, 1); } }

        internal System.Numerics.Vector3 N
        {
            get { return new System.Numerics.Vector3(this.X, this.Y, this.Z); }
        }

        internal static Vector3 From(System.Numerics.Vector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        public float Length()
        {
            return this.N.Length();
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 v)
        {
            return From(System.Numerics.Vector3.Normalize(v.N));
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return System.Numerics.Vector3.Dot(a.N, b.N);
        }

        public static Vector3 Min(Vector3 a, Vector3 b)
        {
            return From(System.Numerics.Vector3.Min(a.N, b.N));
        }

        public static Vector3 Max(Vector3 a, Vector3 b)
        {
            return From(System.Numerics.Vector3.Max(a.N, b.N));
        }

        public static void Subtract(ref Vector3 a, ref Vector3 b, out Vector3 result)
        {
            result = a - b;
        }

        public static Vector3 Transform(Vector3 v, Matrix m)
        {
            return From(System.Numerics.Vector3.Transform(v.N, m.N));
        }

        public static void Transform(ref Vector3 v, ref Matrix m, out Vector3 result)
        {
            result = Transform(v, m);
        }

        public static Vector3 TransformNormal(Vector3 v, Matrix m)
        {
            return From(System.Numerics.Vector3.TransformNormal(v.N, m.N));
        }

        public static void TransformNormal(ref Vector3 v, ref Matrix m, out Vector3 result)
        {
            result = TransformNormal(v, m);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator /(Vector3 a, float s) { return new Vector3(a.X / s, a.Y / s, a.Z / s); }

        // Equality and hash let Vector3 key the puzzle's dictionaries.
        public override bool Equals(object obj) { return obj is Vector3 v && v.X == this.X && v.Y == this.Y && v.Z == this.Z; }
        public override int GetHashCode() { return System.HashCode.Combine(this.X, this.Y, this.Z); }
    }
}
