// Stand-in for the maker's GUI library TitanUI: a text in the skin's font (scaled to the font size), aligned in its box, wrapped if asked.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class Label : Control
    {
        public enum HorizontalAlign
        {
            Left,
            Middle
        }

        public enum VerticalAlign
        {
            Top,
            Middle,
            Bottom
        }

        private readonly string font;
        private readonly float fontSize;

        public Label(string font, Control parent, int x, int y, int width, int height, float fontSize, string text = "")
            : base("", parent, x, y, width, height)
        {
            this.font = font;
            this.fontSize = fontSize;
            this.Text = text;
        }

        public string Text { get; set; }

        public HorizontalAlign HAlign { get; set; }

        public VerticalAlign VAlign { get; set; }

        public bool WordWrap { get; set; }

        internal override void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            DrawText(this, renderer, this.font, this.fontSize, this.Text, rect, this.HAlign, this.VAlign, this.WordWrap, color);
        }

        /// <summary>One DrawString a line.</summary>
        internal static void DrawText(Control control, GuiRenderer renderer, string fontName, float fontSize, string text, Rectangle rect,
            HorizontalAlign hAlign, VerticalAlign vAlign, bool wordWrap, Color color)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            SpriteFont font = control.Gui.Skin.GetFont(fontName);
            float scale = fontSize / font.LineSpacing;
            List<string> lines = new List<string>();
            foreach (string paragraph in text.Split('\n'))
            {
                if (!wordWrap || rect.Width <= 0)
                {
                    lines.Add(paragraph);
                    continue;
                }
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string longer = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && font.MeasureString(longer).X * scale > rect.Width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = longer;
                    }
                }
                lines.Add(line);
            }

            float lineHeight = font.LineSpacing * scale;
            float y = rect.Y;
            if (vAlign == VerticalAlign.Middle)
            {
                y += (rect.Height - lines.Count * lineHeight) / 2;
            }
            else if (vAlign == VerticalAlign.Bottom)
            {
                y += rect.Height - lines.Count * lineHeight;
            }
            foreach (string line in lines)
            {
                float x = rect.X;
                if (hAlign == HorizontalAlign.Middle)
                {
                    x += (rect.Width - font.MeasureString(line).X * scale) / 2;
                }
                renderer.Batch.DrawString(font, line, new Vector2(x, y), color, 0, Vector2.Zero, new Vector2(scale, scale), SpriteEffects.None, 0);
                y += lineHeight;
            }
        }
    }
}
