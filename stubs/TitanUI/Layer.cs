// Stand-in for the maker's GUI library TitanUI: a layer only holds controls (enumerable over them); without a size it takes its parent's.
using System.Collections.Generic;

namespace TitanUI
{
    public class Layer : Control
    {
        public Layer(Control parent)
            : this(parent, 0, 0, (int)parent.Size.X, (int)parent.Size.Y)
        {
        }

        public Layer(Control parent, int x, int y, int width, int height)
            : base("", parent, x, y, width, height)
        {
        }

        /// <summary>Over a copy, so the controls can be removed while going through them.</summary>
        public IEnumerator<Control> GetEnumerator()
        {
            return new List<Control>(this.Children).GetEnumerator();
        }
    }
}
