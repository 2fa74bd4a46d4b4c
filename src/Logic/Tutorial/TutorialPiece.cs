using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using TitanUI;

namespace Cubism.Logic.Tutorial
{
    class TutorialPiece : TutorialText
    {
        int pieceIndex;
        string pieceText;
        string patchText;
        float labelFontSize;
        bool pickUp;
        bool fit;

        Piece piece;
        Label pieceLabel;
        Label patchLabel;

        /// <summary>
        /// A step done with one piece: picked up where pickUp is set, else dropped onto its own patch
        /// and, where fit is set, turned so that it fits.
        /// </summary>
        public TutorialPiece(Tutorial tutorial, string text, float fontSize, int pieceIndex, string pieceText, string patchText, float labelFontSize, bool pickUp, bool fit)
            : base(tutorial, text, fontSize) {
            this.pieceIndex = pieceIndex;
            this.pieceText = pieceText;
            this.patchText = patchText;
            this.labelFontSize = labelFontSize;
            this.pickUp = pickUp;
            this.fit = fit;
            Completed += new CompleteEvent(TutorialPiece_Completed);
        }

        /// <summary>
        /// Started leaves only the chosen piece enabled, so completion enables every piece again.
        /// </summary>
        void TutorialPiece_Completed(TutorialTask task) {
            foreach (Piece p in tutorial.Puzzle.Pieces) {
                p.Enabled = true;
            }
        }

        public override void Started(Control control) {
            base.Started(control);
            RemoveOkButton();
            RemoveBackground();

            // Only this piece is in reach.
            piece = tutorial.Puzzle.Pieces[pieceIndex];
            foreach (Piece p in tutorial.Puzzle.Pieces) {
                p.Enabled = (p == piece);
            }

            pieceLabel = AddLabel(control, pieceText);
            // A null or empty patchText shows no patch label, and UpdateLabels then skips it.
            patchLabel = String.IsNullOrEmpty(patchText) ? null : AddLabel(control, patchText);
            UpdateLabels();
        }

        Label AddLabel(Control control, string labelText) {
            Label label = new Label("Font", control, 0, 0, 200, 20, labelFontSize, labelText);
            label.HAlign = Label.HorizontalAlign.Middle;
            label.VAlign = Label.VerticalAlign.Middle;
            label.MidHandle = true;
            return label;
        }

        void UpdateLabels() {
            // This runs every Update so the labels follow the piece and its patch on screen.
            pieceLabel.Position = tutorial.PuzzleRenderer.GetScreenPosition(piece);
            if (patchLabel != null)
                patchLabel.Position = tutorial.PuzzleRenderer.GetScreenPosition(piece.OriginalPatch);
        }

        bool IsStepDone() {
            // A pick-up step is done as soon as the piece becomes active.
            if (pickUp)
                return piece.IsActive;

            // Any other step needs the piece put down, no longer active, on its own original
            // patch.
            if (piece.IsActive || piece.Patch != piece.OriginalPatch)
                return false;

            if (!fit)
                return true;

            // A fit step also needs the whole puzzle to report no intersection points.
            List<Vector3> points;
            return tutorial.Puzzle.GetIntersectionPoints(out points).Count == 0;
        }

        public override void Update(GameTime gameTime) {
            UpdateLabels();

            if (IsStepDone())
                CompleteTask();
        }

        public override bool IsControlAllowed {
            get {
                return true;
            }
        }
    }
}
