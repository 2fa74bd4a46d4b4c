/*
 * One tutorial step that fades in a word-wrapped caption, joins it by a thin black line to a point
 * on screen, and then completes itself. The point is either a fixed vector or the screen position
 * of a puzzle piece or patch chosen by index. Started places the label and line once. Update fades
 * them in over Time seconds and calls CompleteTask once that time has passed.
 */
using System;
using TitanUI;
using Microsoft.Xna.Framework;
using Cubism.Rendering;
using Microsoft.Xna.Framework.Graphics;

namespace Cubism.Logic.Tutorial
{
    class TutorialDescription : TutorialTask
    {
        string text;
        float fontSize;
        float size;
        float time;
        Vector2 coord;
        CoordClass coordType;
        int coordIndex;

        public string Text { get { return text; } set { text = value; } }
        public float FontSize { get { return fontSize; } set { fontSize = value; } }
        public float Size { get { return size; } set { size = value; } }
        public float Time { get { return time; } set { time = value; } }
        public Vector2 Coord { get { return coord; } set { coord = value; } }
        public CoordClass CoordType { get { return coordType; } set { coordType = value; } }
        public int CoordIndex { get { return coordIndex; } set { coordIndex = value; } }

        public enum CoordClass
        {
            Vector2,
            Piece,
            Patch
        }

        public TutorialDescription(Tutorial tutorial, string text, float fontSize, float size, float time, Vector2 coord, CoordClass coordType, int coordIndex)
            : base(tutorial)
        {
            this.text = text;
            this.fontSize = fontSize;
            this.size = size;
            this.time = time;
            this.coord = coord;
            this.coordType = coordType;
            this.coordIndex = coordIndex;
        }

        /// <summary>
        /// Resolves the target point in screen space. For Piece and Patch, coordIndex indexes the
        /// tutorial puzzle's collection and the renderer projects that element, so an index outside
        /// the collection throws.
        /// </summary>
        Vector2 GetCoord()
        {
            switch (coordType)
            {
                case CoordClass.Vector2:
                    return coord;
                case CoordClass.Piece:
                    return tutorial.PuzzleRenderer.GetScreenPosition(tutorial.Puzzle.Pieces[coordIndex]);
                case CoordClass.Patch:
                    return tutorial.PuzzleRenderer.GetScreenPosition(tutorial.Puzzle.Patches[coordIndex]);
                default:
                    return Vector2.Zero;
            }
        }

        Image line;
        Label label;
        float timer;

        public override void Started(Control control)
        {
            Vector2 center = control.Size * 0.5f;
            Vector2 target = GetCoord();

            // The label sits Size beyond the target, on the ray from the control's center through
            // the target, so the caption lies farther from the center than the point it marks.
            Vector2 diff = target - center;
            diff.Normalize();

            Vector2 labelCenter = target + diff * size;

            // An axis that leaves the control is mirrored across the target (2 * target - label),
            // which keeps the distance on that axis, so the line length stays Size. Example: width
            // 800, target X 780 and label X 880 becomes 680.
            if (labelCenter.X > control.Size.X || labelCenter.X < 0)
                labelCenter.X = labelCenter.X + (target.X - labelCenter.X) * 2;
            if (labelCenter.Y > control.Size.Y || labelCenter.Y < 0)
                labelCenter.Y = labelCenter.Y + (target.Y - labelCenter.Y) * 2;

            diff = labelCenter - target;
            line = new Image("Trans", control, (int)labelCenter.X, (int)labelCenter.Y, (int)size, 2);
            line.Handle = new Vector2(0, 1);
            // The direction is recomputed after mirroring, and the angle of -diff turns the line
            // from the label center back toward the target.
            line.Rotation = (float)Math.Atan2(-diff.Y, -diff.X);
            line.Color = new Vector4(0, 0, 0, 1);

            label = new Label("Font", control, (int)labelCenter.X, (int)labelCenter.Y, (int)(control.Size.X * 0.85f), 20, fontSize, text);
            label.HAlign = Label.HorizontalAlign.Middle;
            label.VAlign = Label.VerticalAlign.Middle;
            label.MidHandle = true;
            label.WordWrap = true;

            // Both elements start invisible, and Update raises their opacity from zero.
            line.Opacity = 0;
            label.Opacity = 0;

            timer = 0;
        }

        public override void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Opacity rises linearly and is capped at 1; with Time 2, one second in gives 0.5.
            float coef = timer / time;
            if (coef > 1)
                coef = 1;

            label.Opacity = coef;
            line.Opacity = coef;

            if (timer > time)
                CompleteTask();
        }

        public override bool IsControlAllowed { get { return false; } }

        public override bool ShouldClearLayer { get { return false; } }
    }
}
