// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Quaternion, arithmetic handed to System.Numerics.
namespace Microsoft.Xna.Framework
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        internal System.Numerics.Quaternion N
        {
            get { return new System.Numerics.Quaternion(this.X, this.Y, this.Z, this.W); }
        }

        public static Quaternion CreateFromRotationMatrix(Matrix m)
        {
            System.Numerics.Quaternion q = System.Numerics.Quaternion.CreateFromRotationMatrix(m.N);
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }
}
