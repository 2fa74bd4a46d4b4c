/*
 * Tests puzzle logic without the game running: generation, the completion check, picking with rays
 * from the pointer, saving and loading, and one tutorial step. All tests share one GraphicsDevice
 * at 1280x720 and generate with the Irregular piece type and fixed seeds, so results repeat.
 * Positions are compared after rounding to two decimals, so float noise from matrix products
 * breaks neither equality nor dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cubism.Logic;
using Cubism.Logic.Puzzles;
using Cubism.Logic.Tutorial;
using Cubism.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Cubism.Tests
{
    public class PuzzleRuleTests
    {
        /// <summary>
        /// Built once for the class, when the class is first used, with a null game and a 1280x720
        /// back buffer. The rendering helpers take their viewport from this device.
        /// </summary>
        internal static readonly GraphicsDevice Device = new GraphicsDeviceManager(null) { PreferredBackBufferWidth = 1280, PreferredBackBufferHeight = 720 }.GraphicsDevice;

        // The game's "Irregular" piece type (MainMenu).
        internal static PieceType Irregular()
        {
            // The arguments match the game's definition and are used as they stand.
            return new PieceType("Irregular", 10, 400, 400, 400, 10, 400, 400, 400, 10, 400, 400, 400, 10, 400, 400, 400, 0, 0, 0, 0, 0, 0, 0, 0, false);
        }

        // A renderer that has set the plane's corners (where generated pieces are laid) as Game.Initialize does.
        internal static PuzzleRenderer Renderer()
        {
            // The plane's corners must be set before generation, because pieces are laid out
            // between them.
            PuzzleRenderer renderer = new PuzzleRenderer(1280, 720, null, null, 0, false);
            renderer.CalcMinMaxPositions(Device, 64);
            return renderer;
        }

        internal static PuzzleRenderer Generate(Puzzle puzzle, int seed)
        {
            PuzzleRenderer renderer = Renderer();
            // Generation runs on a pool thread with a 20-second limit, so a generation that never
            // ends fails the test instead of hanging it.
            Assert.True(Task.Run(() => puzzle.InitPuzzle(Irregular(), seed, 0f, false)).Wait(20000), "the generation did not end");
            // Refresh is called after generation so the renderer draws and projects the new
            // pieces.
            renderer.Refresh(puzzle);
            return renderer;
        }

        private static Vector3 Round(Vector3 v)
        {
            // For example, 1.9999998 rounds to 2.00, so a patch cell and the matching piece cell
            // give the same key.
            return new Vector3((float)Math.Round(v.X, 2), (float)Math.Round(v.Y, 2), (float)Math.Round(v.Z, 2));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GenerationCoversEveryCellOnceAndEnds(bool pyramid)
        {
            Puzzle puzzle = pyramid ? new Pyramid(3) : new Cube(2, 1, 1);
            // Both a three-level pyramid and a 2x1x1 cube must end and give one piece per patch.
            Generate(puzzle, 8532);

            Assert.Equal(puzzle.Patches.Count, puzzle.Pieces.Count);
            Dictionary<Vector3, int> covered = new Dictionary<Vector3, int>();
            foreach (Patch patch in puzzle.Patches)
            {
                for (int i = 0; i < 16; i++)
                {
                    // Every one of the 16 cells of every patch gets a key with count 0.
                    covered[Round(Piece.GetCellGlobalPosition(i, patch.World))] = 0;
                }
            }
            foreach (Piece piece in puzzle.Pieces)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (piece.GridBlocked(i))
                    {
                        // Each blocked piece cell, placed by its original patch's world, adds one.
                        // A cell outside every patch has no key and throws, which also fails the
                        // test.
                        covered[Round(Piece.GetCellGlobalPosition(i, piece.OriginalPatch.World))]++;
                    }
                }
            }
            // Exactly one on every cell means no gap and no overlap.
            Assert.All(covered.Values, count => Assert.Equal(1, count));
        }

        [Fact]
        public void IsCompleteOnlyWhenEveryPieceLiesOnItsOwnPatch()
        {
            Puzzle puzzle = new Cube(1, 1, 1);
            Generate(puzzle, 57384);
            foreach (Piece piece in puzzle.Pieces)
            {
                // Both Patch and World are set, because a piece counts as lying on its patch only
                // with both.
                piece.Patch = piece.OriginalPatch;
                piece.World = piece.OriginalPatch.World;
            }
            Assert.True(puzzle.IsComplete());

            Piece first = puzzle.Pieces[0];
            first.Patch = null;
            // A single piece off its patch makes the whole puzzle incomplete.
            Assert.False(puzzle.IsComplete());
            first.Patch = first.OriginalPatch;

            // A block added where a neighbour's block is: the two meet, every cell is still covered.
            int free = Enumerable.Range(0, 16).First(i => !first.GridBlocked(i));
            first.SetGrid(free, true);
            Assert.False(puzzle.IsComplete());
            first.SetGrid(free, false);

            // Removing one of a piece's blocks leaves a hole, and that also makes the puzzle
            // incomplete. The block is not put back, because nothing below needs it.
            int block = Enumerable.Range(0, 16).First(i => first.GridBlocked(i));
            first.SetGrid(block, false);
            Assert.False(puzzle.IsComplete());
        }

        [Fact]
        public void PickingFindsThePieceAndThePatchUnderThePointer()
        {
            Puzzle puzzle = new Cube(1, 1, 1);
            PuzzleRenderer renderer = Generate(puzzle, 57384);
            renderer.Distance = 15; // yaw and pitch 0: the eye on -Z, looking at the shape
            Viewport viewport = Device.Viewport;
            Vector2 middle = new Vector2(640, 360);

            Piece piece = puzzle.Pieces[3];
            // A piece still on the plane is drawn with the static view, so its centre is projected
            // with StaticView. Pointing there must pick that piece.
            Vector3 onPiece = viewport.Project(piece.World.Translation, renderer.Projection, renderer.StaticView, Matrix.Identity);
            Assert.Same(piece, puzzle.PickPiece(new Vector2(onPiece.X, onPiece.Y), viewport, renderer.StaticView, renderer.View, renderer.Projection));
            // No piece on the plane lies under the screen middle, so picking there finds nothing.
            Assert.Null(puzzle.PickPiece(middle, viewport, renderer.StaticView, renderer.View, renderer.Projection));

            // Looking along +Z from -Z, the middle ray hits the near side of the 1x1x1 cube, the
            // patch centred at (0, 0, -2).
            Patch patch = puzzle.PickPatch(middle, viewport, renderer.View, renderer.Projection);
            Assert.Equal(new Vector3(0, 0, -2), Round(patch.World.Translation));
            piece.Patch = patch;
            piece.World = patch.World;
            // Once the piece lies on that patch it is picked through the moving view at the screen
            // middle.
            Assert.Same(piece, puzzle.PickPiece(middle, viewport, renderer.StaticView, renderer.View, renderer.Projection));
            // Turned twice on the patch (B B): its box is still found.
            piece.World = Matrix.CreateRotationZ(MathHelper.Pi) * patch.World;
            Assert.Same(piece, puzzle.PickPiece(middle, viewport, renderer.StaticView, renderer.View, renderer.Projection));

            // The plane is drawn over the shape: a piece on it in front of the shape is the one picked.
            Piece onPlane = puzzle.Pieces[4];
            onPlane.World = puzzle.GetWorldOnPlane(Vector3.Zero, onPlane.Rotation);
            Assert.Same(onPlane, puzzle.PickPiece(middle, viewport, renderer.StaticView, renderer.View, renderer.Projection));

            // Near the top edge the ray misses the shape, so no patch is returned.
            Assert.Null(puzzle.PickPatch(new Vector2(640, 40), viewport, renderer.View, renderer.Projection));
        }

        [Fact]
        public void SavedPatchLoadsEnabledAndPickable()
        {
            MemoryStream stream = new MemoryStream();
            // Saved with an empty piece list: a patch with no piece on it.
            new Patch(Matrix.CreateTranslation(0, 0, -2)).Save(new BinaryWriter(stream), new List<Piece>());
            stream.Position = 0;
            Patch loaded = new Patch();
            loaded.Load(new BinaryReader(stream), new List<Piece>());

            float distance;
            // A ray from z = -10 going toward +Z (Vector3.Backward) meets the loaded patch at z =
            // -2, 8 units away. The loaded patch must also have 8 Connected entries.
            Assert.True(loaded.Intersect(new Ray(new Vector3(0, 0, -10), Vector3.Backward), out distance));
            Assert.Equal(8f, distance, 3);
            Assert.Equal(8, loaded.Connected.Length);
        }

        [Fact]
        public void TutorialSetViewTurnsTheViewToItsYawAndPitch()
        {
            PuzzleRenderer renderer = Renderer();
            // Started with null: setting the view needs nothing from the argument and copies the
            // task's yaw and pitch into the renderer.
            new TutorialSetView(new Tutorial { PuzzleRenderer = renderer }, 0.5f, 0.25f).Started(null);
            Assert.Equal((0.5f, 0.25f), (renderer.Yaw, renderer.Pitch));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SavedPuzzleLoadsAsItWas(bool freeForm)
        {
            Puzzle puzzle = new Cube(1, 1, 1);
            Generate(puzzle, 57384);
            if (freeForm)
            {
                // As Game does: a free form puzzle starts bare and is dealt pieces of its own.
                puzzle.InitPuzzle(Irregular(), 5, 0f, true);
                puzzle.SetNewFreeFormPieces(new Cube(1, 1, 1), 77);
            }
            // Every header field is set to a value other than its default, so a field that is not
            // saved or loaded shows up as a difference.
            puzzle.GameType = freeForm ? GameType.FreeForm : GameType.Puzzle;
            puzzle.Title = "1x1x1";
            puzzle.Info = "Puzzle; Colored";
            puzzle.Texture = "Colored";
            puzzle.ShowTexture = true;
            puzzle.Yaw = 0.5f;
            puzzle.Pitch = 0.25f;
            puzzle.Distance = 20f;
            Piece placed = puzzle.Pieces[1];
            // A rotation of 2 is paired with a half turn about Z, the same pairing as the B B case
            // in the picking test.
            placed.Rotation = 2;
            placed.Patch = puzzle.Patches[2];
            placed.World = Matrix.CreateRotationZ(MathHelper.Pi) * puzzle.Patches[2].World;

            MemoryStream stream = new MemoryStream();
            puzzle.Save(new BinaryWriter(stream));
            stream.Position = 0;
            // Load is static and builds a new puzzle, with new pieces and patches, from the
            // stream.
            Puzzle loaded = Puzzle.Load(new BinaryReader(stream));

            // Level and FreeFormSeed are compared as generation left them, together with the
            // fields set above.
            Assert.Equal((puzzle.Title, puzzle.Info, puzzle.Texture, puzzle.ShowTexture, puzzle.GameType, puzzle.Level, puzzle.FreeFormSeed),
                (loaded.Title, loaded.Info, loaded.Texture, loaded.ShowTexture, loaded.GameType, loaded.Level, loaded.FreeFormSeed));
            Assert.Equal((0.5f, 0.25f, 20f), (loaded.Yaw, loaded.Pitch, loaded.Distance));
            Assert.Equal(puzzle.Pieces.Count, loaded.Pieces.Count);
            for (int p = 0; p < puzzle.Pieces.Count; p++)
            {
                Piece before = puzzle.Pieces[p];
                Piece after = loaded.Pieces[p];
                // Patches are compared by index because the loaded ones are new objects. A piece
                // off every patch gives -1 on both sides.
                Assert.Equal(puzzle.Patches.IndexOf(before.Patch), loaded.Patches.IndexOf(after.Patch));
                Assert.Equal((before.Color, before.Rotation, before.Position), (after.Color, after.Rotation, after.Position));
                for (int i = 0; i < 16; i++)
                {
                    Assert.Equal(before.GridBlocked(i), after.GridBlocked(i));
                    // Global cell positions are compared only for pieces lying on a patch, such as
                    // the one placed above with its half turn.
                    if (before.Patch != null)
                    {
                        Assert.Equal(Round(before.GetCellGlobalPosition(i)), Round(after.GetCellGlobalPosition(i)));
                    }
                }
            }
        }
    }
}
