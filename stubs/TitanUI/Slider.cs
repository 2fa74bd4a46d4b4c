// Stand-in for the maker's GUI library TitanUI: a focusable slider, Value 0..1; left/right while focused change it by its step; the knob is drawn at the value.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class Slider : Control
    {
        public delegate void EventHandler(Slider slider, float value);

        public event EventHandler ValueChanged;

        private readonly string knobDesign;
        private readonly float step;
        private float value;

        public Slider(string design, Control parent, int x, int y, int width, int height, string knobDesign, float step)
            : base(design, parent, x, y, width, height)
        {
            this.knobDesign = knobDesign;
            this.step = step;
        }

        public float Value
        {
            get { return this.value; }
            set
            {
                float next = Math.Clamp(value, 0, 1);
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
            this.Value += direction * this.step;
            return true;
        }

        internal override void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            base.DrawSelf(renderer, rect, color);
            int knob = rect.Height;
            this.DrawFrame(renderer, this.knobDesign, new Rectangle(rect.X + (int)(this.value * (rect.Width - knob)), rect.Y, knob, knob), color);
        }
    }
}
