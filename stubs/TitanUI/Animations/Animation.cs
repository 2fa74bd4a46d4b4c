// Stand-in for the maker's GUI library TitanUI (TitanUI.Animations): an animation is a time and nodes spread over it (0..1).
using System.Collections.Generic;

namespace TitanUI.Animations
{
    public class Animation
    {
        public enum AnimationPlayType
        {
            Once,
            Loop
        }

        private readonly List<AnimationNode> nodes = new List<AnimationNode>();

        public Animation(float time, string frame = "", AnimationPlayType playType = AnimationPlayType.Once)
        {
            this.Time = time;
            this.Frame = frame;
            this.PlayType = playType;
        }

        internal float Time { get; private set; }

        internal string Frame { get; private set; }

        internal AnimationPlayType PlayType { get; private set; }

        public List<AnimationNode> Nodes
        {
            get { return this.nodes; }
        }

        public void AddNode(AnimationNode node)
        {
            this.nodes.Add(node);
        }
    }
}
