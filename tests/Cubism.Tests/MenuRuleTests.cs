/*
 * Tests menu controls and menu rules. The control tests build a standalone Gui and feed it pad
 * presses by invoking the console device's private Tick, with no game running. The rule tests run
 * the whole game and use Raise to set the Levels level and call the top state's private screen
 * manager handler. Raise does this inside the game's own input handling, then the test checks the
 * drawn frame. Guide.SimulateTrialMode is cleared only inside try blocks that restore it to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cubism.GameStates;
using Cubism.Logic;
using Cubism.Menus;
using GameEngine.Core;
using GameEngine.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using TitanUI;
using Xunit;

namespace Cubism.Tests
{
    public class MenuRuleTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static Gui NewGui()
        {
            return new Gui(new Skin("Content\\Gui", 1024, 1024), 1280, 720, ControlMethod.GamePad);
        }

        // Pad One presses and releases the button over two updates of the Gui; the device ticks before each, as Game.Run does.
        private static void Press(Gui gui, string button)
        {
            // Tick is private, so it is called through reflection. The queued commands reach the
            // pad state only when Tick runs.
            MethodInfo tick = typeof(ConsoleDevice).GetMethod("Tick", BindingFlags.NonPublic | BindingFlags.Static);
            ConsoleDevice.Enqueue("ls 0 0", button);
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0), TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
            // Each of the two iterations ticks the device and then updates the Gui once, with a
            // fixed 1/60 s frame time, so the Gui sees the button go down and then come up.
            for (int i = 0; i < 2; i++)
            {
                tick.Invoke(null, null);
                gui.Update(time);
            }
        }

        [Fact]
        public void ObjectSelectorWrapsAround()
        {
            Gui gui = NewGui();
            // The selector has three shapes and starts at index 0, and ShapeChanged reports each
            // new index.
            ObjectSelector selector = new ObjectSelector("", gui, 640, 360, 200, 200, 3);
            List<int> changes = new List<int>();
            selector.ShapeChanged += changes.Add;
            // Traced: the first a gives 1, the second gives 2, and the third wraps to 0. Setting
            // SelectedIndex to -1 then selects the last shape, 2, and also raises the event,
            // giving {1, 2, 0, 2}.
            selector.Button.Activate();
            Press(gui, "a");
            Press(gui, "a");
            Press(gui, "a");
            selector.SelectedIndex = -1;
            Assert.Equal(new[] { 1, 2, 0, 2 }, changes);
        }

        [Fact]
        public void ListSelectorSelectsTheFocusedItem()
        {
            Gui gui = NewGui();
            ListSelector<int> list = new ListSelector<int>("Background", gui, 640, 360, 600, 600);
            for (int i = 0; i < 3; i++)
            {
                // The last argument is the item's value, here equal to its index, so SelectedItem
                // and ItemSelected report that index.
                list.AddItem("Button", 300, 150, "Level " + i, 24, "", 20f, null, null, 0.5625f, i);
            }
            List<int> chosen = new List<int>();
            list.ItemSelected += chosen.Add;

            // Activating index 2 focuses the third item, so SelectedItem is 2. up moves focus to
            // 1, and a raises ItemSelected once with 1.
            list.ActivateItem(2);
            Assert.Equal(2, list.SelectedItem);
            Press(gui, "up");
            Assert.Equal(1, list.SelectedItem);
            Press(gui, "a");
            Assert.Equal(new[] { 1 }, chosen);
            // Only indexes 0 to 2 exist, so activating 3 focuses nothing and SelectedItem falls
            // back to -1.
            list.ActivateItem(3);
            Assert.Equal(-1, list.SelectedItem);
        }

        private static List<GameState> States()
        {
            // The private list of running game states, read from the static framework through
            // reflection. The last entry is the top state.
            return (List<GameState>)PlayHelper.Field(MainMenu.FrameWorkStatic, "states");
        }

        private static GameSettings Settings()
        {
            // The settings are read from the first state on the stack.
            return (GameSettings)PlayHelper.Field(States()[0], "gameSettings");
        }

        // Sets the level in Levels mode, then raises the top state's screen manager event, on the game thread (while it handles LB).
        private static string Raise(GameRunner game, string message, int level)
        {
            GameState state = States().Last();
            MethodInfo handler = state.GetType().GetMethod("screenManager_EventHappened", Private);
            // The handler runs only while the game handles an LB press, so the level change and
            // the event happen on the game thread between frames and not concurrently from the
            // test thread.
            InputManager.GamePadButtonEvent run = (button, pad) =>
            {
                if (button == GamePadButton.LeftShoulder)
                {
                    Settings()[GameType.Levels].Level = level;
                    handler.Invoke(state, new object[] { message });
                }
            };
            state.InputManager.GamePadDown += run;
            try
            {
                return game.Do("lb");
            }
            finally
            {
                // It is detached in finally, so a later LB press or a later Raise does not fire it
                // again.
                state.InputManager.GamePadDown -= run;
            }
        }

        [Fact]
        public void TrialNextStopsAtTheLastTrialLevelUntilBought()
        {
            using (GameRunner game = new GameRunner())
            {
                // "Levels" opens the given level, and "Next" from 11 opens 12. "Next" from 12, the
                // last trial level, must stop on the unlock message without loading Level 13.
                Assert.Contains("text \"Level 11\"", Raise(game, "Levels", 11));
                Assert.Contains("text \"Level 12\"", Raise(game, "Next", 11));
                string screen = Raise(game, "Next", 12);
                Assert.Contains("Please unlock full version", screen);
                Assert.DoesNotContain("text \"Level 13\"", screen);
                try
                {
                    // Clearing trial mode while the message shows lets the game go on to Level 13
                    // within the wait. The Levels setting then reads 13.
                    Guide.SimulateTrialMode = false;
                    screen = game.Do("wait 30");
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
                Assert.Contains("text \"Level 13\"", screen);
                Assert.Equal(13, Settings()[GameType.Levels].Level);
            }
        }

        [Fact]
        public void BuyingOnTheMenuNagScreenOpensLevelsPastTheTrial()
        {
            using (GameRunner game = new GameRunner())
            {
                // In the trial, asking for Level 13 from the menus shows the nag screen with its
                // Unlock game button.
                string screen = Raise(game, "Levels", 13);
                Assert.Contains("The demo only has 12 levels", screen);
                Assert.Contains("Unlock game", screen);
                try
                {
                    // Once the game counts as bought, the nag screen closes back to the main menu,
                    // and the same request now opens Level 13.
                    Guide.SimulateTrialMode = false;
                    screen = game.Do("wait 30");
                    Assert.DoesNotContain("The demo only has", screen);
                    Assert.DoesNotContain("Unlock game", screen);
                    Assert.Contains("text \"Start\"", screen);
                    Assert.Contains("text \"Level 13\"", Raise(game, "Levels", 13));
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }
    }
}
