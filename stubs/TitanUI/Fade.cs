// Stand-in for the maker's GUI library TitanUI: a fade of the whole screen to or from a colour; Finished is raised once its time has passed.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TitanUI
{
    public class Fade
    {
        public delegate void EventHandler();

        public event EventHandler Finished;

        internal void RaiseFinished()
        {
            if (this.Finished != null)
            {
                this.Finished();
            }
        }
    }

    /// <summary>Runs one fade at a time (a new one takes the place of the last) and draws its colour over everything.</summary>
    public class Fader
    {
        private Fade fade;
        private Vector4 color;
        private float from;
        private float to;
        private float time;
        private float elapsed;

        internal float Alpha { get; private set; }

        internal Fade Start(Color color, float from, float to, float time)
        {
            this.fade = new Fade();
            this.color = color.ToVector4();
            this.from = from;
            this.to = to;
            this.time = time;
            this.elapsed = 0;
            this.Alpha = from;
            return this.fade;
        }

        internal void Update(float elapsedSeconds)
        {
            if (this.fade == null)
            {
                return;
            }
            this.elapsed += elapsedSeconds;
            float f = this.time > 0 ? Math.Min(this.elapsed / this.time, 1) : 1;
            this.Alpha = this.from + (this.to - this.from) * f;
            if (f >= 1)
            {
                Fade finished = this.fade;
                this.fade = null;
                finished.RaiseFinished();
            }
        }

        internal void Draw(GuiRenderer renderer, Vector2 size)
        {
            if (this.Alpha > 0)
            {
                Vector4 c = this.color;
                c.W = this.Alpha;
                renderer.Batch.Draw(renderer.Blank, new Rectangle(0, 0, (int)size.X, (int)size.Y), new Color(c));
            }
        }
    }
}
