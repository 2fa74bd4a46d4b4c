/*
 * Tutorial step that turns the puzzle view to a fixed yaw and pitch when it starts and completes
 * on its first update, so it never waits for the player.
 */
#region Using Statements


using Microsoft.Xna.Framework;
using TitanUI;
#endregion

namespace Cubism.Logic.Tutorial
{
    class TutorialSetView : TutorialTask
    {
        float yaw;
        float pitch;

        public TutorialSetView(Tutorial tutorial, float yaw, float pitch)
            : base(tutorial)
        {
            this.yaw = yaw;
            this.pitch = pitch;
        }

        public override void Started(Control control)
        {
            tutorial.PuzzleRenderer.Yaw = yaw;
            tutorial.PuzzleRenderer.Pitch = pitch;
        }

        public override void Update(GameTime gameTime)
        {
            CompleteTask();
        }
    }
}
