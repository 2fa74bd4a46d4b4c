// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Vector4, arithmetic handed to System.Numerics.
namespace Microsoft.Xna.Framework
{
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        internal System.Numerics.Vector4 N
        {
            get { return new System.Numerics.Vector4(this.X, this.Y, this.Z, this.W); }
        }

        internal static Vector4 From(System.Numerics.Vector4 v)
        {
            return new Vector4(v.X, v.Y, v.Z, v.W);
        }

        public static Vector4 Lerp(Vector4 a, Vector4 b, float amount)
        {
            return From(System.Numerics.Vector4.Lerp(a.N, b.N, amount));
        }

        public static Vector4 operator *(Vector4 a, float s) { return From(a.N * s); }
    }
}
