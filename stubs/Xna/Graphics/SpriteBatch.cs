// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics.SpriteBatch): draws nothing; records each item drawn to the screen for ConsoleDevice.Look().
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch : GraphicsResource
    {
        // The items of the frame being drawn, one line each (see ConsoleDevice.Look).
        internal static readonly List<string> Frame = new List<string>();

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            this.GraphicsDevice = graphicsDevice;
        }

        public void Begin()
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            this.Record("texture " + (texture.Name ?? "(blank)"), destinationRectangle.X, destinationRectangle.Y, destinationRectangle.Width, destinationRectangle.Height, color);
        }

        // Rotation is not shown; the position is the top-left corner (position less the scaled origin).
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Vector2 size = spriteFont.MeasureString(text);
            string quoted = text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "");
            this.Record("text \"" + quoted + "\"", position.X - origin.X * scale.X, position.Y - origin.Y * scale.Y, size.X * scale.X, size.Y * scale.Y, color);
        }

        private static int Whole(float value)
        {
            return (int)System.Math.Round(value);
        }

        // Only what reaches the screen: items drawn into a render target are not recorded.
        private void Record(string item, float x, float y, float width, float height, Color color)
        {
            if (this.GraphicsDevice.RenderTarget == null)
            {
                Frame.Add(string.Format(CultureInfo.InvariantCulture, "{0} at ({1},{2}) size ({3},{4}) color ({5},{6},{7},{8})",
                    item, Whole(x), Whole(y), Whole(width), Whole(height), color.R, color.G, color.B, color.A));
            }
        }
    }

    public enum SpriteEffects
    {
        None
    }
}
