// Stand-in for the maker's GUI library TitanUI: the base of every control: place, size, handle, colour, opacity,
// its design's animations, focus and click events, and children that it updates, loads and draws.
using System;
using System.Collections.Generic;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI.Animations;
using TitanUI.Designs;

namespace TitanUI
{
    public class Control
    {
        public delegate void EventButton(Control control, int x, int y, MouseButton mouseButton);
        public delegate void EventCoords(Control control, int x, int y);

        public event EventButton Click;
        public event EventCoords Enter;
        public event EventCoords Exit;

        internal readonly List<Control> Children = new List<Control>();
        private readonly string designName;
        private Design design;
        private Animation animation;
        private EventType animationEvent;
        private float animationTime;
        private Vector2 animationOffset;
        private Vector2 animationScale = new Vector2(1, 1);
        private float animationOpacity = 1;
        private string animationFrame;

        public Control(string design, Control parent, int x, int y, int width, int height)
        {
            this.Parent = parent;
            this.Gui = parent != null ? parent.Gui : this as Gui;
            this.Position = new Vector2(x, y);
            this.Size = new Vector2(width, height);
            this.designName = design;
            if (parent != null)
            {
                parent.Children.Add(this);
            }
            if (!string.IsNullOrEmpty(design))
            {
                this.Design = this.Gui.Skin.Designs[design];
            }
        }

        internal Gui Gui { get; private set; }

        public Control Parent { get; private set; }

        public Vector2 Position { get; set; }

        public Vector2 Size { get; set; }

        /// <summary>The point (in pixels from the top left) that Position places; MidHandle makes it the middle.</summary>
        public Vector2 Handle { get; set; }

        public bool MidHandle { get; set; }

        public float Rotation { get; set; }

        /// <summary>The colour the control is drawn with (Image and Button show it as Color; design animations set it).</summary>
        internal Vector4 Tint { get; set; } = new Vector4(1, 1, 1, 1);

        public float Opacity { get; set; } = 1;

        public bool Visible { get; set; } = true;

        public object Data { get; set; }

        public string DesignName
        {
            get { return this.designName; }
        }

        public Design Design
        {
            get { return this.design; }
            set
            {
                this.design = value;
                this.Play(this.Gui.HoverControl == this ? EventType.GainFocus : EventType.Normal);
            }
        }

        public void Remove()
        {
            if (this.Parent == null)
            {
                return;
            }
            this.Parent.Children.Remove(this);
            if (this.Gui.HoverControl != null && this.Gui.HoverControl.IsWithin(this))
            {
                this.Gui.Focus(null);
            }
            this.Parent = null;
        }

        public void ToFront()
        {
            this.Parent.Children.Remove(this);
            this.Parent.Children.Add(this);
        }

        /// <summary>Gives this control the focus (the Gui itself: no control has it).</summary>
        public void Activate()
        {
            this.Gui.Focus(this == this.Gui ? null : this);
        }

        internal virtual bool Focusable
        {
            get { return false; }
        }

        /// <summary>Whether this control and what is under it take part (Screen: only while it is the active one).</summary>
        internal virtual bool IsShown
        {
            get { return this.Visible; }
        }

        /// <summary>Left (-1) or right (1) pressed while focused; true when the control used it.</summary>
        internal virtual bool Adjust(int direction, bool fromThumbstick)
        {
            return false;
        }

        internal virtual void OnClick()
        {
            if (this.Click != null)
            {
                Vector2 center = this.Center();
                this.Click(this, (int)center.X, (int)center.Y, MouseButton.Left);
            }
        }

        internal void RaiseEnter()
        {
            if (this.Enter != null)
            {
                this.Enter(this, 0, 0);
            }
        }

        internal void RaiseExit()
        {
            if (this.Exit != null)
            {
                this.Exit(this, 0, 0);
            }
        }

        internal bool IsWithin(Control ancestor)
        {
            for (Control c = this; c != null; c = c.Parent)
            {
                if (c == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        internal Vector2 TopLeft()
        {
            Vector2 origin = this.MidHandle ? this.Size / 2 : this.Handle;
            Vector2 parentTopLeft = this.Parent != null ? this.Parent.TopLeft() : Vector2.Zero;
            return parentTopLeft + this.Position + this.animationOffset - origin;
        }

        internal Vector2 Center()
        {
            return this.TopLeft() + this.Size / 2;
        }

        internal void CollectFocusable(List<Control> list)
        {
            if (!this.IsShown)
            {
                return;
            }
            if (this.Focusable)
            {
                list.Add(this);
            }
            foreach (Control child in this.Children)
            {
                child.CollectFocusable(list);
            }
        }

        // Animations

        internal void Play(EventType eventType)
        {
            Animation next = this.design != null ? this.design[eventType] : null;
            if (next == null)
            {
                return;
            }
            this.animation = next;
            this.animationEvent = eventType;
            this.animationTime = 0;
            this.Apply(0);
            if (next.Time <= 0)
            {
                this.Apply(1);
                this.animation = null;
            }
        }

        internal void ResetAnimation()
        {
            this.animation = null;
            this.animationOffset = Vector2.Zero;
            this.animationScale = new Vector2(1, 1);
            this.animationOpacity = 1;
        }

        internal virtual void AnimationEnded(EventType eventType)
        {
        }

        private void Apply(float t)
        {
            List<AnimationNode> nodes = this.animation.Nodes;
            string frame = null;
            if (nodes.Count > 0)
            {
                int i = 0;
                while (i + 1 < nodes.Count && nodes[i + 1].Time <= t)
                {
                    i++;
                }
                AnimationNode a = nodes[i];
                AnimationNode b = i + 1 < nodes.Count ? nodes[i + 1] : a;
                float f = b.Time > a.Time ? Math.Clamp((t - a.Time) / (b.Time - a.Time), 0, 1) : 0;

                Vector2? position = Lerp(a.Position, b.Position, f);
                if (position.HasValue)
                {
                    this.animationOffset = new Vector2(position.Value.X * this.Size.X, position.Value.Y * this.Size.Y);
                }
                Vector2? scale = Lerp(a.Scale, b.Scale, f);
                if (scale.HasValue)
                {
                    this.animationScale = scale.Value;
                }
                if (a.Opacity.HasValue || b.Opacity.HasValue)
                {
                    float from = a.Opacity ?? b.Opacity.Value;
                    this.animationOpacity = from + ((b.Opacity ?? from) - from) * f;
                }
                if (a.ColorValue.HasValue || b.ColorValue.HasValue)
                {
                    this.Tint = Vector4.Lerp(a.ColorValue ?? b.ColorValue.Value, b.ColorValue ?? a.ColorValue.Value, f);
                }
                // The frame the node being moved to names, so a focused control shows its focus frame at once.
                frame = !string.IsNullOrEmpty(b.Frame) ? b.Frame : a.Frame;
            }
            if (string.IsNullOrEmpty(frame))
            {
                frame = this.animation.Frame;
            }
            if (!string.IsNullOrEmpty(frame))
            {
                this.animationFrame = frame;
            }
        }

        private static Vector2? Lerp(Vector2? a, Vector2? b, float f)
        {
            if (a.HasValue && b.HasValue)
            {
                return Vector2.Lerp(a.Value, b.Value, f);
            }
            return a ?? b;
        }

        // Update, load and draw the tree

        internal virtual void UpdateTree(GameTime gameTime, float elapsed)
        {
            if (!this.Visible)
            {
                return;
            }
            if (this.animation != null)
            {
                this.animationTime += elapsed;
                if (this.animationTime < this.animation.Time)
                {
                    this.Apply(this.animationTime / this.animation.Time);
                }
                else if (this.animation.PlayType == Animation.AnimationPlayType.Loop)
                {
                    this.animationTime %= this.animation.Time;
                    this.Apply(this.animationTime / this.animation.Time);
                }
                else
                {
                    this.Apply(1);
                    this.animation = null;
                    this.AnimationEnded(this.animationEvent);
                }
            }
            foreach (Control child in this.Children.ToArray())
            {
                child.UpdateTree(gameTime, elapsed);
            }
        }

        internal virtual void LoadTree(GraphicsDevice device, ContentTracker content)
        {
            foreach (Control child in this.Children.ToArray())
            {
                child.LoadTree(device, content);
            }
        }

        internal void DrawTree(GuiRenderer renderer, Vector2 parentTopLeft, float parentOpacity)
        {
            if (!this.Visible)
            {
                return;
            }
            Vector2 origin = this.MidHandle ? this.Size / 2 : this.Handle;
            Vector2 topLeft = parentTopLeft + this.Position + this.animationOffset - origin;
            float opacity = parentOpacity * this.Opacity * this.animationOpacity;
            float width = this.Size.X * this.animationScale.X;
            float height = this.Size.Y * this.animationScale.Y;
            Rectangle rect = new Rectangle((int)(topLeft.X + (this.Size.X - width) / 2), (int)(topLeft.Y + (this.Size.Y - height) / 2), (int)width, (int)height);
            Vector4 color = this.Tint;
            color.W *= opacity;
            // Only what can be seen: not fully transparent and not wholly off the screen.
            if (color.W > 0.002f && rect.X < this.Gui.Size.X && rect.Y < this.Gui.Size.Y && rect.Right > 0 && rect.Bottom > 0)
            {
                this.DrawSelf(renderer, rect, new Color(color));
            }
            foreach (Control child in this.Children.ToArray())
            {
                child.DrawTree(renderer, topLeft, opacity);
            }
        }

        /// <summary>Draws the design's current frame (the animation's frame, else the design's name).</summary>
        internal virtual void DrawSelf(GuiRenderer renderer, Rectangle rect, Color color)
        {
            this.DrawFrame(renderer, this.animationFrame ?? this.designName, rect, color);
        }

        internal void DrawFrame(GuiRenderer renderer, string frame, Rectangle rect, Color color)
        {
            if (!string.IsNullOrEmpty(frame))
            {
                renderer.Batch.Draw(this.Gui.Skin.GetFrame(frame), rect, color);
            }
        }
    }
}
