/*
 * Tutorial step that shows only an Ok button: it builds TutorialText's controls with empty text,
 * then removes the black background so the scene stays visible.
 */
using TitanUI;

namespace Cubism.Logic.Tutorial
{
    class TutorialOkButton : TutorialText
    {
        public TutorialOkButton(Tutorial tutorial)
            : base(tutorial, "", 1) {

        }

        public override void Started(TitanUI.Control control) {
            base.Started(control);
            RemoveBackground();
        }
    }
}
