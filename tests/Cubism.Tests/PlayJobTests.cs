/*
 * Plays real levels through the pad: the tutorial, puzzle mode, free form and saved games.
 * PlayHelper reads the running Game's private fields and places pieces by steering the drawn
 * pointer. The tests check both the drawn frame and the Guest profile saved under the runner's
 * home. The tests other than the tutorial clear Guide.SimulateTrialMode and restore it in finally.
 */
using System.Linq;
using Cubism.GameStates;
using Cubism.Logic;
using Cubism.Logic.Levels;
using Cubism.Logic.Profiles;
using Cubism.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cubism.Tests
{
    public class PlayJobTests
    {
        private static Profile SavedProfile()
        {
            // Loaded from the home that HOME points at, which is the current runner's home.
            return Profile.Load("Guest.profile");
        }

        private static string Grids()
        {
            // Gives one 16-character string per piece, in piece order, joined by spaces. A piece
            // with only cells 0 and 5 blocked gives "1000010000000000". Two deals compare equal
            // only when every piece has the same blocked cells in the same order.
            return string.Join(" ", PlayHelper.Puzzle.Pieces.Select(p => string.Concat(Enumerable.Range(0, 16).Select(i => p.GridBlocked(i) ? "1" : "0"))));
        }

        [Fact]
        public void TutorialTasksRunInOrderAndItsPuzzlePlayedToCompleteThenNextRaisesTheLevelReached()
        {
            using (GameRunner game = new GameRunner())
            {
                game.Do("a");
                game.Do("a");
                // The third a starts the tutorial, which is the list's first item, and its first
                // message shows.
                Assert.Contains("text \"Welcome to Cubism.", game.Do("a"));
                // The long wait gives the next tutorial step time to draw its Pieces and Cube side
                // labels.
                string screen = game.Do("a", "wait 1000");
                Assert.Contains("text \"Pieces\"", screen);
                Assert.Contains("text \"Cube side\"", screen);
                Assert.Contains("text \"To navigate around", game.Do("a"));
                Assert.Contains("text \"Rotate and zoom", game.Do("a"));
                // The yaw is read before the right stick and right trigger are held, so a changed
                // yaw proves the view turned. The same tutorial text stays up after turning.
                PuzzleRenderer renderer = (PuzzleRenderer)PlayHelper.Field(PlayHelper.Game, "puzzleRenderer");
                float yaw = renderer.Yaw;
                Assert.Contains("text \"Rotate and zoom", game.Do("rs 1 0", "rt 1", "wait 20", "rs 0 0", "rt 0"));
                Assert.NotEqual(yaw, renderer.Yaw);
                Assert.Contains("text \"The cursor is used", game.Do("a"));
                screen = game.Do("a");
                Assert.Contains("text \"Move the cursor", screen);
                // The pointer's middle is taken from the drawn frame. Holding the left stick at
                // (1, -1) for ten frames must move it more than 20 pixels right and down, since
                // screen Y grows downward.
                Vector2 start = PlayHelper.Pointer(screen);
                screen = game.Do("ls 1 -1", "wait 10", "ls 0 0");
                Assert.Contains("text \"Move the cursor", screen);
                Assert.True(PlayHelper.Pointer(screen).X > start.X + 20 && PlayHelper.Pointer(screen).Y > start.Y + 20);
                // After a and a small stick move, the next step asks for the yellow piece and
                // labels it with "This piece".
                screen = game.Do("a", "ls 0.5 0.5", "wait 10", "ls 0 0");
                Assert.Contains("Select the yellow", screen);
                Assert.Contains("text \"This piece\"", screen);

                // A snapshot keeps the indexes fixed while pieces move. The order 0, 2, 3, 1, 4, 5
                // and the a presses between placements follow the tutorial's steps.
                Piece[] pieces = PlayHelper.Puzzle.Pieces.ToArray();
                Assert.Contains("text \"single piece onto the cube\"", PlayHelper.Place(game, pieces[0]));
                Assert.Same(pieces[0].OriginalPatch, pieces[0].Patch);
                game.Do("a");
                PlayHelper.Place(game, pieces[2]);
                game.Do("a");
                PlayHelper.Place(game, pieces[3]);
                game.Do("a");
                game.Do("a");
                PlayHelper.Place(game, pieces[1]);
                PlayHelper.Place(game, pieces[4]);
                // With one piece still off the cube the puzzle must not report completion. Placing
                // the last piece must bring the completion screen.
                Assert.DoesNotContain("Puzzle complete", ConsoleDevice.Look());
                screen = PlayHelper.Place(game, pieces[5]);
                Assert.Contains("text \"Puzzle complete\"", screen);
                Assert.Contains("text \"Menu\"", screen);
                Assert.Contains("text \"Retry\"", screen);
                // a on the completion screen returns to the level list, and the saved level
                // reached rises to 1.
                Assert.Contains("text \"Level 1\"", game.Do("a", "wait 30"));
                Assert.Equal(1, SavedProfile()[GameType.Levels].Puzzle);
            }
        }

        [Fact]
        public void PuzzleModePlaysTheChosenSettingsAndNextPlaysTheNextLevelNumber()
        {
            // Puzzle mode past its trial limit needs the full version. The flag is restored in
            // finally.
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameRunner game = new GameRunner())
                {
                    game.Do("a");
                    game.Do("down", "a");
                    game.Do("up", "up", "up", "left");
                    // Each step shows the chosen value in the returned frame: piece type Regular,
                    // shape 1x2x1, texture Dice (with its thumbnail at (760,60)), show texture On
                    // and level 2.
                    Assert.Contains("text \"Regular\"", game.Do("a"));
                    Assert.Contains("text \"1x2x1\"", game.Do("right", "a"));
                    game.Do("right", "a");
                    Assert.Contains("text \"Dice\"", game.Do("right", "a"));
                    Assert.Contains("texture Textures/Dice_thumb at (760,60)", game.Do("right", "right", "a"));
                    Assert.Contains("text \"On\"", game.Do("up", "up", "a"));
                    Assert.Contains("text \"2\"", game.Do("down", "right"));
                    // Starting shows Level : 2, and the Game's private level holds the same title,
                    // piece type, texture and flag.
                    Assert.Contains("text \"Level : 2\"", game.Do("down", "a", "wait 30"));
                    Level level = (Level)PlayHelper.Field(PlayHelper.Game, "level");
                    Assert.Equal("1x2x1", level.Puzzle.Title);
                    Assert.Equal("Regular", level.Puzzle.PieceType.Name);
                    Assert.Equal("Dice", level.Texture);
                    Assert.True(level.ShowTexture);

                    // Pausing and exiting returns to the settings, where a second round picks a
                    // 1x1x1 shape and starts level 2 again.
                    game.Do("start");
                    game.Do("down", "down", "a", "wait 30");
                    game.Do("up", "up", "up", "a");
                    game.Do("left", "left", "a");
                    Assert.Contains("text \"Level : 2\"", game.Do("down", "down", "down", "a", "wait 30"));
                    Assert.Equal("1x1x1", PlayHelper.Puzzle.Title);
                    string screen = null;
                    // The snapshot lets Place move pieces while the loop runs. The last Place
                    // returns the completion frame.
                    foreach (Piece piece in PlayHelper.Puzzle.Pieces.ToArray())
                    {
                        screen = PlayHelper.Place(game, piece);
                    }
                    Assert.Contains("text \"Puzzle complete\"", screen);
                    // a on the completion screen plays the next level number, 3.
                    Assert.Contains("text \"Level : 3\"", game.Do("a", "wait 30"));
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void FreeFormPlaysTheChosenPieceTypeAndShapeAndXYDealNewPieces()
        {
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameRunner game = new GameRunner())
                {
                    game.Do("a");
                    game.Do("down", "down", "a");
                    // Free form is the main menu's third item. Its settings pick the Hybrid piece
                    // type and the 1x2x1 shape before starting.
                    Assert.Contains("text \"Hybrid\"", game.Do("up", "up", "a"));
                    Assert.Contains("text \"1x2x1\"", game.Do("down", "a"));
                    game.Do("right", "a");
                    string screen = game.Do("a", "wait 30");
                    Assert.Contains("text \"Next\"", screen);
                    Assert.Contains("text \"Previous\"", screen);
                    Level level = (Level)PlayHelper.Field(PlayHelper.Game, "level");
                    Assert.Equal("1x2x1", level.Puzzle.Title);
                    Assert.Equal("Hybrid", level.Puzzle.PieceType.Name);
                    // y must deal a different set of pieces, and x must bring back exactly the
                    // first deal.
                    string first = Grids();
                    game.Do("y");
                    string second = Grids();
                    Assert.NotEqual(first, second);
                    game.Do("x");
                    Assert.Equal(first, Grids());
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void SavedGameIsListedLoadedAndDeleted()
        {
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameRunner game = new GameRunner())
                {
                    game.Do("a");
                    game.Do("down", "a");
                    // Puzzle mode is started straight away with its default settings.
                    game.Do("a", "wait 30");
                    string pieces = Grids();
                    Assert.Contains("text \"Paused\"", game.Do("start"));
                    // From pause, down focuses Save, and a writes one saved game to the profile.
                    Assert.Contains("text \"Game saved....\"", game.Do("down", "a"));
                    Assert.Equal(1, SavedProfile().SavedGamesCount);
                    game.Do("start");
                    game.Do("down", "down", "a", "wait 30");
                    game.Do("b");
                    // Back at the mode list, the fourth entry lists the saved game by its shape
                    // and info text.
                    string screen = game.Do("down", "down", "down", "a");
                    Assert.Contains("text \"1x1x1\"", screen);
                    Assert.Contains("text \"Puzzle: No texture\"", screen);
                    // Loading restores level 1 with every piece's blocked cells as they were when
                    // saved.
                    Assert.Contains("text \"Level : 1\"", game.Do("a", "wait 30"));
                    Assert.Equal(pieces, Grids());
                    game.Do("start");
                    game.Do("down", "down", "a", "wait 30");
                    // Back in the saved game list, x asks to delete the game, and left then a
                    // confirms. The game disappears from the list and the profile count returns to
                    // 0.
                    Assert.Contains("text \"Really delete saved game?\"", game.Do("x"));
                    Assert.DoesNotContain("text \"1x1x1\"", game.Do("left", "a"));
                    Assert.Equal(0, SavedProfile().SavedGamesCount);
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
