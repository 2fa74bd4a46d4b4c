// Stand-in for the maker's GUI library TitanUI (TitanUI.Animations): one key of an animation; only the values it was given are animated.
using Microsoft.Xna.Framework;

namespace TitanUI.Animations
{
    public class AnimationNode
    {
        private Vector4? color;

        public AnimationNode(float time, float opacity)
        {
            this.Time = time;
            this.Opacity = opacity;
        }

        public AnimationNode(float time, Vector2 position)
        {
            this.Time = time;
            this.Position = position;
        }

        public AnimationNode(float time, Vector2 position, float opacity)
            : this(time, position)
        {
            this.Opacity = opacity;
        }

        public AnimationNode(float time, Vector2 scale, string frame)
        {
            this.Time = time;
            this.Scale = scale;
            this.Frame = frame;
        }

        public AnimationNode(float time, Vector4 color)
        {
            this.Time = time;
            this.color = color;
        }

        internal float Time { get; private set; }

        /// <summary>Offset as a part of the control's size (screens slide by it).</summary>
        internal Vector2? Position { get; private set; }

        internal Vector2? Scale { get; private set; }

        internal float? Opacity { get; private set; }

        internal string Frame { get; private set; }

        internal Vector4? ColorValue
        {
            get { return this.color; }
        }

        public Vector4 Color
        {
            get { return this.color ?? new Vector4(1, 1, 1, 1); }
            set { this.color = value; }
        }
    }
}
