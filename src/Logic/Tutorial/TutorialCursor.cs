using TitanUI;

namespace Cubism.Logic.Tutorial
{
    class TutorialCursor : TutorialText
    {
        public TutorialCursor(Tutorial tutorial, string text, float fontSize)
            : base(tutorial, text, fontSize) {
                Completed += new CompleteEvent(TutorialCursor_Completed);
        }

        /// <summary>
        /// Started disables every piece, so completing the step enables them all again; otherwise
        /// they stay out of reach afterwards.
        /// </summary>
        void TutorialCursor_Completed(TutorialTask task) {
            foreach (Piece p in tutorial.Puzzle.Pieces) {
                p.Enabled = true;
            }
        }

        public override void Started(Control control) {
            base.Started(control);
            RemoveBackground();

            // The cursor moves freely, the pieces are out of reach.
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
