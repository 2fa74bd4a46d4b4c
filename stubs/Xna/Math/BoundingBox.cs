// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): BoundingBox (axis-aligned box).
namespace Microsoft.Xna.Framework
{
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
