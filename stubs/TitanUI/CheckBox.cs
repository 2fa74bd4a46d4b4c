// Stand-in for the maker's GUI library TitanUI: a focusable check box; A toggles Checked; draws its checked (or unchecked) design's frame over its own.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class CheckBox : Control
    {
        public delegate void EventHandler(CheckBox checkBox, bool isChecked);

        public event EventHandler CheckedChanged;

        private readonly string checkedDesign;
        private readonly string uncheckedDesign;
        private bool isChecked;

        public CheckBox(string design, Control parent, int x, int y, int width, int height, string checkedDesign, string uncheckedDesign)
            : base(design, parent, x, y, width, height)
        {
            this.checkedDesign = checkedDesign;
            this.uncheckedDesign = uncheckedDesign;
        }

        public bool Checked
        {
            get { return this.isChecked; }
            set
            {
                if (value != this.isChecked)
                {
                    this.isChecked = value;
                    if (this.CheckedChanged != null)
                    {
                        this.CheckedChanged(this, value);
                    }
                }
            }
        }

        internal override bool Focusable
        {
            get { return true; }
        }

        internal override void OnClick()
        {
            this.Checked = !this.Checked;
            base.OnClick();
        }

        internal override void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            base.DrawSelf(renderer, rect, color);
            this.DrawFrame(renderer, this.isChecked ? this.checkedDesign : this.uncheckedDesign, rect, color);
        }
    }
}
