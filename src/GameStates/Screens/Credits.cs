/*
 * Shows a static credits page of four centred text lines, two headings each followed by a name in
 * a larger size. The labels are created in Initialize and are not kept in fields, since nothing
 * changes them afterwards, and every other lifecycle override is empty. The show and hide
 * animations match the other menu screens, entering from one side and leaving by the other.
 */
#region Using Statements
using Cubism.GameStates;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.ContentLoader;
using TitanUI;
using TitanUI.Animations;
#endregion

namespace Cubism.GameStates.Screens
{
    class Credits : Screen
    {
        public Credits(Screen screen)
            : base(screen)
        {
            Design[EventType.Show] = new Animation(0.3f);
            Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3f, 0)));
            Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0, 0), 1));

            Design[EventType.Hide] = new Animation(0.3f);
            Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0, 0), 1));
            Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3f, 0), 0));
        }

        protected override void Initialize()
        {
            // Rows are placed relative to the vertical centre: this heading's top is at Size.Y / 2
            // - 70, its name at - 40, and the second pair at + 40 and + 70, leaving a 30-pixel
            // step inside each pair and 80 between the pairs.
            Label labelDesign = new Label("Font", this, 0, (int)(Size.Y / 2 - 10) - 60, (int)Size.X, 20, 30f, "Design, Programming & Graphics");
            labelDesign.HAlign = Label.HorizontalAlign.Middle;
            labelDesign.VAlign = Label.VerticalAlign.Middle;

            // The names use 36 against 30 for the headings, so they render larger.
            Label labelDesigner = new Label("Font", this, 0, (int)(Size.Y / 2 - 10) - 30, (int)Size.X, 20, 36f, "Sam Porter");
            labelDesigner.HAlign = Label.HorizontalAlign.Middle;
            labelDesigner.VAlign = Label.VerticalAlign.Middle;

            Label labelSound = new Label("Font", this, 0, (int)(Size.Y / 2 - 10) + 50, (int)Size.X, 20, 30f, "Sound & Music");
            labelSound.HAlign = Label.HorizontalAlign.Middle;
            labelSound.VAlign = Label.VerticalAlign.Middle;

            Label labelComposer = new Label("Font", this, 0, (int)(Size.Y / 2 - 10) + 80, (int)Size.X, 20, 36f, "Chris Vale");
            labelComposer.HAlign = Label.HorizontalAlign.Middle;
            labelComposer.VAlign = Label.VerticalAlign.Middle;

        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {            
        }

    }
}
