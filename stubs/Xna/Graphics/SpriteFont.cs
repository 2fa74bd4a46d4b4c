// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics.SpriteFont): a blank font of fixed metrics (every character LineSpacing/2 wide).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        private SpriteFont()
        {
        }

        public int LineSpacing { get; } = 32;

        // Width of the longest line, height of all lines.
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * this.LineSpacing / 2f, lines.Length * this.LineSpacing);
        }
    }
}
