/*
 * Starts the whole game through GameRunner, drives its menus with console pad commands, and checks
 * the text and textures of the last drawn frame, the saved Guest profile, and static state such as
 * Guide.IsTrialMode and MediaPlayer.State. Each test gets a fresh temporary home unless it passes
 * one made by HomeWithProfile, which runs the game once to write a profile there. The trial tests
 * rely on Guide.SimulateTrialMode being true, so every test that clears it sets it back to true in
 * a finally block.
 */
using System;
using System.Linq;
using Cubism.Logic;
using Cubism.Logic.Profiles;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Cubism.Tests
{
    public class MenuJobTests
    {
        /// <summary>
        /// Reads focus from the draw list: an item is focused when the line just before its text
        /// line draws the Gui/Button_1 texture. Only the first matching text line is checked. The
        /// closing quote in the pattern keeps "Level 1" from matching "Level 10".
        /// </summary>
        internal static bool Focused(string screen, string text)
        {
            string[] lines = screen.Split('\n');
            // For example, the lines ["texture Gui/Button_1 at ...", "text \"Start\" ..."] give i
            // = 1 and true. i > 0 covers both a missing text (-1) and a text on the first line,
            // which has no line before it.
            int i = Array.FindIndex(lines, l => l.StartsWith("text \"" + text + "\""));
            return i > 0 && lines[i - 1].StartsWith("texture Gui/Button_1 ");
        }

        // A home whose Guest profile has the given change (saved through the game's Profile).
        private static string HomeWithProfile(Action<Profile> change)
        {
            // The runner is started so that HOME points at the new home before the profile is
            // saved. Leaving the using block ends that game run, so the next runner can start on
            // the same home.
            using (GameRunner game = new GameRunner())
            {
                Profile profile = new Profile("Guest", false, ControllerSensitivity.Low);
                change(profile);
                // Save reports failure as false, so a test never goes on with a home that lacks
                // the profile.
                Assert.True(profile.Save("Guest.profile"));
                return game.Home;
            }
        }

        // A home whose Guest profile has reached the given level.
        private static string HomeWithLevelReached(int level)
        {
            // The Levels entry's Puzzle field is the level reached: 1 lets Level 1 start, and 13
            // is one past the twelve trial levels.
            return HomeWithProfile(profile => profile[GameType.Levels].Puzzle = level);
        }

        [Fact]
        public void OptionsChangesAreKeptAfterARestart()
        {
            // The home is kept so that the second run reads what the first run wrote when it
            // exited.
            string home;
            using (GameRunner game = new GameRunner())
            {
                home = game.Home;
                // The float values checked below are what this pad sequence leaves behind. They
                // are compared to three decimal places, because the menu steps them as floats.
                game.Do("down", "a", "left", "left", "down", "left", "down", "right", "down", "a");
            }
            using (GameRunner game = new GameRunner(home))
            {
                // The reopened menu must draw Gui/Yes from the loaded settings. The profile file
                // itself is then read back for the exact values.
                Assert.Contains("texture Gui/Yes ", game.Do("down", "a"));
                OptionsSettings options = Profile.Load("Guest.profile").OptionsSettings;
                Assert.Equal(0.8f, options.SoundVolume, 3);
                Assert.Equal(0.9f, options.MusicVolume, 3);
                Assert.Equal(0.225f, options.CursorSpeed, 3);
                Assert.True(options.InvertYAxis);
            }
        }

        [Fact]
        public void MusicTurnedDownToNothingStaysPausedAfterARestart()
        {
            // The volume is 0 before the game starts, so this covers only the start-up path: the
            // music must not be Playing.
            using (GameRunner game = new GameRunner(HomeWithProfile(profile => profile.OptionsSettings.MusicVolume = 0f)))
            {
                Assert.NotEqual(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void CreditsShowAndBGoesBack()
        {
            using (GameRunner game = new GameRunner())
            {
                // The credits replace the main menu, so Start must be gone while they show, and b
                // must bring it back with the credits text gone.
                string screen = game.Do("down", "down", "a");
                Assert.Contains("text \"Sam Porter\"", screen);
                Assert.DoesNotContain("text \"Start\"", screen);
                screen = game.Do("b");
                Assert.DoesNotContain("Sam Porter", screen);
                Assert.Contains("text \"Start\"", screen);
            }
        }

        [Fact]
        public void LevelsListTutorialThenSeventyLevelsAndOnlyReachedOnesStart()
        {
            using (GameRunner game = new GameRunner())
            {
                string screen = game.Do("a", "a");
                Assert.True(Focused(screen, "Tutorial"));
                // With a fresh home no level has been reached, so pressing a on Level 1 must leave
                // the list showing, with Level 1 still focused.
                screen = game.Do("down", "a", "wait 30");
                Assert.True(Focused(screen, "Level 1"));
                Assert.Contains("text \"Tutorial\"", screen);
                // Seventy downs from Level 1 would pass Level 70 if the list had more items or
                // wrapped. Ending focused on Level 70 shows that the list stops there.
                screen = game.Do(Enumerable.Repeat("down", 70).ToArray());
                Assert.True(Focused(screen, "Level 70"));
                Assert.DoesNotContain("Level 71", screen);
                // Going back and reopening the list puts focus on Tutorial again. The tutorial
                // starts even with nothing reached.
                Assert.True(Focused(game.Do("b", "a"), "Tutorial"));
                Assert.Contains("text \"Welcome to Cubism.", game.Do("a", "wait 30"));
            }
        }

        [Fact]
        public void PauseResumesAndExitsToTheMenus()
        {
            using (GameRunner game = new GameRunner(HomeWithLevelReached(1)))
            {
                // a, a opens the level list, and down, a starts Level 1, which the profile has
                // reached.
                game.Do("a", "a", "down", "a", "wait 30");
                // The running Game state is kept before pausing, so that after exiting it can be
                // checked for a stopped sound and detached handlers.
                Cubism.GameStates.Game played = PlayHelper.Game;
                string screen = game.Do("start");
                Assert.True(Focused(screen, "Resume"));
                Assert.Contains("text \"Save\"", screen);
                Assert.Contains("text \"Exit\"", screen);
                screen = game.Do("a");
                Assert.DoesNotContain("text \"Paused\"", screen);
                Assert.Contains("text \"First one\"", screen);
                // The back button also opens the pause menu, with Resume focused.
                Assert.True(Focused(game.Do("back"), "Resume"));
                // Two downs reach Exit, which returns to the level list with Level 1 focused.
                screen = game.Do("down", "down", "a", "wait 30");
                Assert.DoesNotContain("text \"Paused\"", screen);
                Assert.True(Focused(screen, "Level 1"));
                // rotateSound is a private field read through reflection. It must be stopped once
                // the level is left.
                Assert.Equal(SoundState.Stopped, ((SoundEffectInstance)PlayHelper.Field(played, "rotateSound")).State);
                foreach (string gamersEvent in new[] { "TrialModeChanged", "ActiveGamePadChanged" })
                {
                    // The left Game must no longer be a target of either GamersManager event, or
                    // the old level would keep receiving them.
                    Delegate handlers = (Delegate)PlayHelper.Field(Cubism.GameStates.MainMenu.GamersManager, gamersEvent);
                    Assert.DoesNotContain(played, handlers.GetInvocationList().Select(d => d.Target));
                }
            }
        }

        /// <summary>
        /// Each row gives the word the nag screen must show and the pad path from the main menu to
        /// that mode.
        /// </summary>
        [Theory]
        [InlineData("puzzle mode", "a", "down", "a", "a")]
        [InlineData("free form mode", "a", "down", "down", "a", "a")]
        [InlineData("load puzzles", "a", "down", "down", "down", "a")]
        public void TrialModesReachTheNagScreenAndUnlockKeepsIt(string what, params string[] commands)
        {
            using (GameRunner game = new GameRunner())
            {
                string screen = game.Do(commands);
                Assert.Contains("Unlock full version to", screen);
                Assert.Contains(what, screen);
                Assert.True(Focused(screen, "Unlock"));
                // Neither x nor a on Unlock may leave the nag screen or end trial mode while
                // SimulateTrialMode stays true.
                Assert.True(Focused(game.Do("x"), "Unlock"));
                Assert.True(Focused(game.Do("a"), "Unlock"));
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void TrialStopsLevelsPastTwelveAndSaving()
        {
            using (GameRunner game = new GameRunner(HomeWithLevelReached(13)))
            {
                // From the list's first item, Tutorial, thirteen downs reach Level 13, which the
                // profile has reached but the trial refuses.
                string screen = game.Do(new[] { "a", "a" }.Concat(Enumerable.Repeat("down", 13)).Concat(new[] { "a", "wait 30" }).ToArray());
                Assert.Contains("The demo only has 12 levels", screen);
                Assert.True(Focused(screen, "Unlock"));
                // b closes the nag screen, and up then a starts Level 12, which the trial allows.
                screen = game.Do("b", "up", "a", "wait 30");
                Assert.DoesNotContain("The demo only has", screen);
                // Saving is refused in the trial: focus stays on Save and the profile holds no
                // saved game.
                screen = game.Do("start", "down", "a");
                Assert.True(Focused(screen, "Save"));
                Assert.Equal(0, Profile.Load("Guest.profile").SavedGamesCount);
            }
        }

        [Fact]
        public void TrialExitGoesThroughTheNagScreen()
        {
            using (GameRunner game = new GameRunner())
            {
                // In the trial, the fourth main menu item (Exit) opens the nag screen instead of
                // ending the program. Ended(0) checks without waiting.
                string screen = game.Do("down", "down", "down", "a");
                Assert.True(Focused(screen, "Unlock"));
                Assert.Contains("text \"Exit\"", screen);
                Assert.False(game.Ended(0));
                // left moves focus to the nag screen's Exit, and a must end the program within
                // three seconds.
                game.Do("left", "a");
                Assert.True(game.Ended(3000));
            }
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            // With the full version, the same path must end the program with no nag screen. The
            // flag is restored in finally for the trial tests.
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameRunner game = new GameRunner())
                {
                    game.Do("down", "down", "down", "a");
                    Assert.True(game.Ended(3000));
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
