using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Cubism.GameStates;
using Game = Cubism.GameStates.Game;
using Cubism.Logic;
using Cubism.Rendering;
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cubism.Tests
{
    /// <summary>
    /// Plays a running game as a player would: steers the drawn pointer with the left stick, turns the view with the right one,
    /// picks a piece up with A, turns it with RB until it fits and drops it on its own patch.
    /// </summary>
    static class PlayHelper
    {
        public static Game Game
        {
            get
            {
                // The state on top of the stack is the last one; the cast throws unless a game is
                // being played.
                IList states = (IList)Field(MainMenu.FrameWorkStatic, "states");
                return (Game)states[states.Count - 1];
            }
        }

        public static Puzzle Puzzle
        {
            get { return (Puzzle)Field(Game, "puzzle"); }
        }

        public static object Field(object owner, string name)
        {
            // Finds only fields declared on the owner's own type; a wrong name gives null here,
            // and the call then throws.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>The middle of the drawn pointer.</summary>
        public static Vector2 Pointer(string screen)
        {
            Match m = Regex.Match(screen, @"texture Menu/Pointer at \((-?\d+),(-?\d+)\) size \((\d+),(\d+)\)");
            Assert.True(m.Success, "no pointer drawn");
            float[] v = Enumerable.Range(1, 4).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
            // Top-left plus half the size: at (100,200) with size (32,32) this gives (116,216).
            return new Vector2(v[0] + v[2] / 2, v[1] + v[3] / 2);
        }

        /// <summary>Holds the left stick so that the pointer ends at the target, then runs the given commands.</summary>
        public static string MoveTo(GameRunner game, Vector2 target, params string[] then)
        {
            Vector2 d = target - Pointer(ConsoleDevice.Look());
            // Pointer pixels per frame at full stick; a CursorSpeed of 0.5 gives 11.
            float speed = 5f + 12f * ((GameSettings)Field(Game, "gameSettings")).ActiveProfile.OptionsSettings.CursorSpeed;
            int n = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(d.X), Math.Abs(d.Y)) / speed));
            // Both axes are scaled so they arrive in the same n frames and stay within [-1,1]. Y
            // is negated because screen Y grows downward. With d (110,-30) and speed 11: n is 10
            // and the stick is (1, 0.27).
            string stick = string.Format(CultureInfo.InvariantCulture, "ls {0} {1}", d.X / (n * speed), -d.Y / (n * speed));
            return game.Do(new[] { stick, "wait " + n, "ls 0 0" }.Concat(then).ToArray());
        }

        /// <summary>Puts the piece onto its own patch, turned so that it fits.</summary>
        public static string Place(GameRunner game, Piece piece)
        {
            Patch patch = piece.OriginalPatch;
            PuzzleRenderer renderer = (PuzzleRenderer)Field(Game, "puzzleRenderer");
            if (!Pickable(patch, renderer))
            {
                TurnTowards(game, renderer, patch.World.Forward);
            }
            Assert.True(Pickable(patch, renderer), "patch not in view");
            MoveTo(game, renderer.GetScreenPosition(piece), "a");
            Assert.True(piece.IsActive, "piece not picked up");
            MoveTo(game, renderer.GetScreenPosition(patch));
            // Stops once the piece fits; four presses without a fit fail the assert below.
            for (int i = 0; i < 4 && !Fits(piece); i++)
            {
                game.Do("rb");
            }
            Assert.True(Fits(piece), "piece does not fit its patch");
            return game.Do("a");
        }

        /// <summary>Turns the view (right stick) to the one of the eight corner views that looks most straight at the side.</summary>
        private static void TurnTowards(GameRunner game, PuzzleRenderer renderer, Vector3 normal)
        {
            float best = float.MinValue, yawTurn = 0, pitchTurn = 0;
            for (int k = 0; k < 8; k++)
            {
                float yaw = (float)(Math.PI / 4) * (2 * (k / 2) + 1), pitch = k % 2 == 0 ? (float)(Math.PI / 4) : -(float)(Math.PI / 4);
                // Wrapped into [-π, π] for the shorter way round: 5.5 becomes about -0.78.
                float dyaw = (float)Math.IEEERemainder(yaw - renderer.Yaw, MathHelper.TwoPi);
                // Alignment with the side, minus a small cost per radian of yaw, so near ties go
                // to the nearer view.
                float score = Vector3.Dot(normal, Vector3.Transform(Vector3.Forward, Matrix.CreateFromYawPitchRoll(yaw, pitch, 0))) - 0.01f * Math.Abs(dyaw);
                if (score > best)
                {
                    best = score;
                    yawTurn = dyaw;
                    pitchTurn = pitch - renderer.Pitch;
                }
            }
            // Taken as 0.05 radians per frame at full stick, sign reversed: a yaw turn of 1.57
            // waits 31 frames. Yaw turns first, then pitch.
            game.Do("rs " + -Math.Sign(yawTurn) + " 0", "wait " + (int)Math.Round(Math.Abs(yawTurn) / 0.05f),
                "rs 0 " + -Math.Sign(pitchTurn), "wait " + (int)Math.Round(Math.Abs(pitchTurn) / 0.05f), "rs 0 0");
        }

        private static bool Pickable(Patch patch, PuzzleRenderer renderer)
        {
            Vector2 at = renderer.GetScreenPosition(patch);
            // Inside the 1280x720 screen, and the patch picked there is this one, not one in front
            // of it.
            return at.X > 0 && at.Y > 0 && at.X < 1280 && at.Y < 720
                && Puzzle.PickPatch(at, Game.Graphics.GraphicsDevice.Viewport, renderer.View, renderer.Projection) == patch;
        }

        private static bool Fits(Piece piece)
        {
            return piece.Patch == piece.OriginalPatch && Enumerable.Range(0, 16).All(i =>
                (piece.GetCellGlobalPosition(i) - Piece.GetCellGlobalPosition(i, piece.OriginalPatch.World)).Length() < 0.01f);
        }
    }
}
