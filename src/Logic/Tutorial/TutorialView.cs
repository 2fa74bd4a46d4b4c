/*
 * Tutorial step that lets the player look at the puzzle without changing it. It keeps the text
 * without a background, sets the renderer's pitch and yaw to 45°, disables every piece and sets
 * the pointer's Data while active. On completion it clears Data and enables all pieces again, and
 * game control stays allowed throughout.
 */
using TitanUI;

using Microsoft.Xna.Framework;

namespace Cubism.Logic.Tutorial
{
    class TutorialView : TutorialText
    {
        public TutorialView(Tutorial tutorial, string text, float fontSize)
            : base(tutorial, text, fontSize) {
                Completed += new CompleteEvent(TutorialView_Completed);
        }

        void TutorialView_Completed(TutorialTask task) {
            tutorial.Pointer.Data = null;
            foreach (Piece p in tutorial.Puzzle.Pieces) {
                p.Enabled = true;
            }
        }

        public override void Started(Control control) {
            base.Started(control);
            RemoveBackground();

            tutorial.Pointer.Data = new object();

            tutorial.PuzzleRenderer.Pitch = MathHelper.ToRadians(45f);
            tutorial.PuzzleRenderer.Yaw = MathHelper.ToRadians(45f);
            foreach (Piece p in tutorial.Puzzle.Pieces) {
                p.Enabled = false;
            }
        }

        public override bool IsControlAllowed {
            get {
                return true;
            }
        }
    }
}
