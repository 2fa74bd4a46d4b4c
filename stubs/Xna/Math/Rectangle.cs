// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Rectangle (integer screen rectangle).
namespace Microsoft.Xna.Framework
{
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        public int Left { get { return this.X; } }
        public int Right { get { return this.X + this.Width; } }
        public int Top { get { return this.Y; } }
        public int Bottom { get { return this.Y + this.Height; } }
    }
}
