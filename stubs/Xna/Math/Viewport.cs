// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Viewport with title-safe area, Project and Unproject (depth 0..1).
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        // The middle 90% of the viewport, as the Xbox 360 reports it.
        public Rectangle TitleSafeArea
        {
            get
            {
                int marginX = this.Width / 20;
                int marginY = this.Height / 20;
                return new Rectangle(this.X + marginX, this.Y + marginY, this.Width - 2 * marginX, this.Height - 2 * marginY);
            }
        }

        // World point to screen point (x, y in pixels, z the depth 0..1).
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            System.Numerics.Matrix4x4 all = (world * view * projection).N;
            System.Numerics.Vector4 clip = System.Numerics.Vector4.Transform(new System.Numerics.Vector4(source.N, 1f), all);
            Vector3 ndc = new Vector3(clip.X, clip.Y, clip.Z) / clip.W;
            return new Vector3(this.X + (ndc.X + 1f) * 0.5f * this.Width, this.Y + (1f - ndc.Y) * 0.5f * this.Height, ndc.Z);
        }

        // Screen point (x, y in pixels, z the depth 0..1) back to a world point.
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            System.Numerics.Matrix4x4 inverse;
            System.Numerics.Matrix4x4.Invert((world * view * projection).N, out inverse);
            float x = (source.X - this.X) / this.Width * 2f - 1f;
            float y = 1f - (source.Y - this.Y) / this.Height * 2f;
            System.Numerics.Vector4 point = System.Numerics.Vector4.Transform(new System.Numerics.Vector4(x, y, source.Z, 1f), inverse);
            return new Vector3(point.X, point.Y, point.Z) / point.W;
        }
    }
}
