/*
 * Base for one tutorial step. Started receives the control to build UI on, Update runs every
 * frame, and a subclass calls CompleteTask to raise Completed. Both IsControlAllowed and
 * ShouldClearLayer default to true.
 */
using Microsoft.Xna.Framework;

using Cubism.Rendering;

namespace Cubism.Logic.Tutorial
{
    class TutorialTask
    {
        public delegate void CompleteEvent(TutorialTask task);
        public event CompleteEvent Completed;
        protected Tutorial tutorial;

        public TutorialTask(Tutorial tutorial) {
            this.tutorial = tutorial;
        }

        protected void CompleteTask() {
            // When no handler is attached, completing the task does nothing.
            if (Completed != null) Completed(this);
        }

        public virtual void Started(TitanUI.Control control) {

        }

        public virtual bool IsControlAllowed {
            get { return true; }
        }

        public virtual void Update(GameTime gameTime) {

        }

        public virtual bool ShouldClearLayer { get { return true; } }
    }
}
