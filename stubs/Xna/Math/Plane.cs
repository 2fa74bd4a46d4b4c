// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Plane, arithmetic handed to System.Numerics.
namespace Microsoft.Xna.Framework
{
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d)
        {
            this.Normal = normal;
            this.D = d;
        }

        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            System.Numerics.Plane p = System.Numerics.Plane.CreateFromVertices(point1.N, point2.N, point3.N);
            this.Normal = Vector3.From(p.Normal);
            this.D = p.D;
        }
    }
}
