/*
 * Checks two GameSettings rules. Profiles written through a shared save device come back with
 * their options, per-mode choices and saved games. GetLevel builds a level for each game type from
 * the settings' textures, piece types, puzzles and levels. The first test needs a fresh HOME and a
 * device placed in MainMenu before any profile is saved. The second test works on an in-memory
 * profile until SavePuzzle writes a game.
 */
using System;
using System.IO;
using System.Reflection;
using Cubism.GameStates;
using Cubism.Logic;
using Cubism.Logic.Levels;
using Cubism.Logic.Profiles;
using Cubism.Logic.Puzzles;
using GameEngine.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Cubism.Tests
{
    public class SettingsRuleTests
    {
        [Fact]
        public void ProfileKeepsItsValuesAndGamesAcrossSaveAndLoad()
        {
            // A save device chosen as MainMenu.Initialize chooses it, in a fresh home.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("cubism-home").FullName);
            SharedSaveDevice device = new SharedSaveDevice("Cubism");
            device.PromptForDevice();
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero);
            device.Update(time);
            device.Update(time);
            // The device goes into MainMenu's private static storageManagerStatic field through
            // reflection, since no menu runs in this test to set it there.
            typeof(MainMenu).GetField("storageManagerStatic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, device);

            GameSettings settings = new GameSettings();
            settings.FileExtension = ".profile";
            // With no stored file, FindProfile yields a new profile named Ann. Making it active is
            // what lets the SavePuzzle call below count as one of its saved games.
            settings.ActiveProfile = settings.FindProfile("Ann", false, ControllerSensitivity.Medium);
            Profile profile = settings.ActiveProfile;
            profile.OptionsSettings.SoundVolume = 0.5f;
            profile.OptionsSettings.MusicVolume = 0.25f;
            profile.OptionsSettings.CursorSpeed = 0.375f;
            profile.OptionsSettings.InvertYAxis = true;
            profile[GameType.Levels].Level = 5;
            profile[GameType.Levels].Puzzle = 7;
            profile[GameType.Puzzle].Texture = 3;
            profile[GameType.FreeForm].PieceType = 2;
            // A one-cell cube with a fixed seed keeps the saved game small and its piece count
            // repeatable.
            Puzzle puzzle = new Cube(1, 1, 1);
            PuzzleRuleTests.Generate(puzzle, 8532);
            puzzle.Title = "1x1x1";
            puzzle.Info = "Puzzle; Colored";
            settings.SavePuzzle(puzzle, new Texture2D(PuzzleRuleTests.Device, 4, 4));

            // A second lookup reads the file back as a new instance. Although Low is passed here,
            // the stored cursor speed of 0.375 is expected over the sensitivity argument.
            Profile loaded = settings.FindProfile("Ann", false, ControllerSensitivity.Low);
            Assert.NotSame(profile, loaded);
            Assert.Equal("Ann", loaded.Name);
            OptionsSettings options = loaded.OptionsSettings;
            Assert.Equal((0.5f, 0.25f, 0.375f, true), (options.SoundVolume, options.MusicVolume, options.CursorSpeed, options.InvertYAxis));
            Assert.Equal((5, 7), (loaded[GameType.Levels].Level, loaded[GameType.Levels].Puzzle));
            Assert.Equal((3, 2), (loaded[GameType.Puzzle].Texture, loaded[GameType.FreeForm].PieceType));
            Assert.Equal(1, loaded.SavedGamesCount);
            // The saved game's thumbnail keeps the 4 by 4 size of the texture given to SavePuzzle,
            // and LoadGame(0) rebuilds a puzzle with as many pieces as the original.
            Profile.ProfileSavedGame game = loaded.GetProfileSavedGames(PuzzleRuleTests.Device)[0];
            Assert.Equal(("1x1x1", "Puzzle; Colored", 4), (game.Title, game.Info, game.Texture.Width));
            Assert.Equal(puzzle.Pieces.Count, loaded.LoadGame(0).Pieces.Count);

            // No file: a new profile with the gamer's defaults.
            Assert.Null(Profile.Load("Bob.profile"));
            // For a name with no file, the invert flag comes from the argument, and High
            // sensitivity is expected to give a cursor speed of 0.5.
            Profile fresh = settings.FindProfile("Bob", true, ControllerSensitivity.High);
            Assert.Equal(("Bob", true, 0.5f, 0), (fresh.Name, fresh.OptionsSettings.InvertYAxis, fresh.OptionsSettings.CursorSpeed, fresh.SavedGamesCount));
        }

        [Fact]
        public void GetLevelSetsUpEachGameType()
        {
            GameSettings settings = new GameSettings();
            // Texture index 1 is Colored, so a Texture value of 1 later resolves to that name.
            settings.Addtexture("No texture", null, null, 0);
            settings.Addtexture("Colored", "Textures/Colored", "Textures/Colored_normal", 1);
            settings.PieceTypes.Add(PuzzleRuleTests.Irregular());
            settings.PieceTypes.Add(PuzzleRuleTests.Irregular());
            settings.Puzzles.Add(new Cube(1, 1, 1));
            settings.Puzzles.Add(new Pyramid(3));
            Level tutorial = new Level(new Cube(1, 1, 1), settings.PieceTypes[0], "Colored", 234533, 0, false, "Getting started...");
            Level first = new Level(new Cube(1, 1, 1), settings.PieceTypes[0], "Colored", 8532, 0.6666667f, true, "First one");
            settings.LevelManager.AddLevel("Tutorial", tutorial);
            settings.LevelManager.AddLevel("Level 1", first);
            settings.ActiveProfile = new Profile("Tester", false, ControllerSensitivity.Medium);
            PuzzleRuleTests.Renderer();

            // Index 1 is the second level added, so GetLevel returns that same Level object.
            settings[GameType.Levels].Level = 1;
            Assert.Same(first, settings.GetLevel(GameType.Levels));

            settings[GameType.Puzzle].Puzzle = 1;
            settings[GameType.Puzzle].PieceType = 1;
            settings[GameType.Puzzle].Texture = 1;
            settings[GameType.Puzzle].Level = 4;
            settings[GameType.Puzzle].ShowTexture = true;
            // For Puzzle mode, the Puzzle, PieceType and Texture indices pick the existing objects
            // rather than copies. Level 4 is carried onto the puzzle, and Info joins the mode with
            // the texture name.
            Level puzzleLevel = settings.GetLevel(GameType.Puzzle);
            puzzleLevel.InitPuzzle(false);
            Puzzle puzzle = puzzleLevel.Puzzle;
            Assert.Same(settings.Puzzles[1], puzzle);
            Assert.Same(settings.PieceTypes[1], puzzle.PieceType);
            Assert.Equal(("Colored", 4, true, "Puzzle: Colored"), (puzzle.Texture, puzzle.Level, puzzle.ShowTexture, puzzle.Info));
            // Without the free-form flag, InitPuzzle gives the puzzle one piece per patch.
            Assert.Equal(puzzle.Patches.Count, puzzle.Pieces.Count);

            puzzle.Title = "Pyramid";
            settings.SavePuzzle(puzzle, new Texture2D(PuzzleRuleTests.Device, 4, 4));
            // PuzzleToLoad 0 selects the only saved game. The level it returns holds a new puzzle
            // instance restored with the same title, texture, patch count and show-texture flag.
            settings.PuzzleToLoad = 0;
            Level loaded = settings.GetLevel(GameType.LoadPuzzle);
            Assert.NotSame(puzzle, loaded.Puzzle);
            Assert.Equal(("Pyramid", "Colored", 4, "Puzzle: Colored", true), (loaded.Puzzle.Title, loaded.Texture, loaded.Seed, loaded.ShortInfo, loaded.ShowTexture));
            Assert.Equal(puzzle.Patches.Count, loaded.Puzzle.Patches.Count);

            settings[GameType.FreeForm].Puzzle = 1;
            Level freeLevel = settings.GetLevel(GameType.FreeForm);
            // InitPuzzle(true) leaves the free-form puzzle with no pieces and no texture. Its
            // piece type follows whatever PieceType index the FreeForm slot holds by default.
            freeLevel.InitPuzzle(true);
            Assert.Same(settings.Puzzles[1], freeLevel.Puzzle);
            Assert.Same(settings.PieceTypes[settings[GameType.FreeForm].PieceType], freeLevel.Puzzle.PieceType);
            Assert.Equal(((string)null, "Free form", 0), (freeLevel.Puzzle.Texture, freeLevel.Puzzle.Info, freeLevel.Puzzle.Pieces.Count));
        }
    }
}
