// Stand-in for the maker's GUI library TitanUI (TitanUI.Designs): a design holds an animation for each event.
using System.Collections.Generic;
using TitanUI.Animations;

namespace TitanUI.Designs
{
    public class Design
    {
        private readonly Dictionary<EventType, Animation> animations = new Dictionary<EventType, Animation>();

        public Animation this[EventType eventType]
        {
            get
            {
                Animation animation;
                this.animations.TryGetValue(eventType, out animation);
                return animation;
            }
            set { this.animations[eventType] = value; }
        }
    }
}
