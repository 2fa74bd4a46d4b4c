// Stand-in for the maker's GUI library TitanUI: a focusable whole number between Min and Max with arrows; left/right while focused change it by 1
// (from the thumbstick too unless ThumbstickAllowed is false).
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class SimpleNumeric : Control
    {
        public delegate void EventHandler(SimpleNumeric numeric, decimal value);

        public event EventHandler ValueChanged;

        private readonly string font;
        private readonly float fontSize;
        private readonly string leftDesign;
        private readonly string rightDesign;
        private readonly int arrowWidth;
        private decimal value;

        public SimpleNumeric(Control parent, int x, int y, int width, int height, string design, string font, float fontSize,
            string leftDesign, string rightDesign, int arrowWidth)
            : base(design, parent, x, y, width, height)
        {
            this.font = font;
            this.fontSize = fontSize;
            this.leftDesign = leftDesign;
            this.rightDesign = rightDesign;
            this.arrowWidth = arrowWidth;
            this.Max = 100;
            this.ThumbstickAllowed = true;
        }

        public decimal Min { get; set; }

        public decimal Max { get; set; }

        public bool ThumbstickAllowed { get; set; }

        public decimal Value
        {
            get { return this.value; }
            set
            {
                decimal next = Math.Clamp(value, this.Min, this.Max);
                if (next != this.value)
                {
                    this.value = next;
                    if (this.ValueChanged != null)
                    {
                        this.ValueChanged(this, next);
                    }
                }
            }
        }

        internal override bool Focusable
        {
            get { return true; }
        }

        internal override bool Adjust(int direction, bool fromThumbstick)
        {
            if (fromThumbstick && !this.ThumbstickAllowed)
            {
                return false;
            }
            this.Value += direction;
            return true;
        }

        internal override void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            base.DrawSelf(renderer, rect, color);
            this.DrawFrame(renderer, this.leftDesign, new Rectangle(rect.X, rect.Y, this.arrowWidth, rect.Height), color);
            this.DrawFrame(renderer, this.rightDesign, new Rectangle(rect.Right - this.arrowWidth, rect.Y, this.arrowWidth, rect.Height), color);
            Label.DrawText(this, renderer, this.font, this.fontSize, this.value.ToString(), rect, Label.HorizontalAlign.Middle, Label.VerticalAlign.Middle, false, color);
        }
    }
}
