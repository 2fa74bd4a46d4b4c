// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Ray with its plane and box intersections.
namespace Microsoft.Xna.Framework
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            this.Position = position;
            this.Direction = direction;
        }

        // Distance along the ray to the plane, null when parallel or behind the start.
        public float? Intersects(Plane plane)
        {
            float along = Vector3.Dot(plane.Normal, this.Direction);
            if (System.Math.Abs(along) < 1e-5f)
            {
                return null;
            }
            float t = -(plane.D + Vector3.Dot(plane.Normal, this.Position)) / along;
            if (t < -1e-5f)
            {
                return null;
            }
            return System.Math.Max(t, 0f);
        }

        public void Intersects(ref Plane plane, out float? result)
        {
            result = this.Intersects(plane);
        }

        // Slab test: distance to the box (0 when the start is inside), null on a miss.
        public void Intersects(ref BoundingBox box, out float? result)
        {
            result = null;
            float near = float.MinValue;
            float far = float.MaxValue;
            float[] start = { this.Position.X, this.Position.Y, this.Position.Z };
            float[] dir = { this.Direction.X, this.Direction.Y, this.Direction.Z };
            float[] min = { box.Min.X, box.Min.Y, box.Min.Z };
            float[] max = { box.Max.X, box.Max.Y, box.Max.Z };
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(dir[i]) < 1e-6f)
                {
                    if (start[i] < min[i] || start[i] > max[i])
                    {
                        return;
                    }
                    continue;
                }
                float t1 = (min[i] - start[i]) / dir[i];
                float t2 = (max[i] - start[i]) / dir[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far || far < 0)
                {
                    return;
                }
            }
            result = System.Math.Max(near, 0f);
        }
    }
}
