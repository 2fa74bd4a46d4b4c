// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Vector2, arithmetic handed to System.Numerics.
namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(); }
        }

        internal System.Numerics.Vector2 N
        {
            get { return new System.Numerics.Vector2(this.X, this.Y); }
        }

        internal static Vector2 From(System.Numerics.Vector2 v)
        {
            return new Vector2(v.X, v.Y);
        }

        public float Length()
        {
            return this.N.Length();
        }

        public float LengthSquared()
        {
            return this.N.LengthSquared();
        }

        public void Normalize()
        {
            this = From(System.Numerics.Vector2.Normalize(this.N));
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float amount)
        {
            return From(System.Numerics.Vector2.Lerp(a.N, b.N, amount));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }
}
