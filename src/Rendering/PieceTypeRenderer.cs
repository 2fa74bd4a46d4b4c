/*
 * Builds and draws a small preview of each piece type. For each type it creates a Cube built with
 * (1, 1, 1) and that type, places the first four pieces flat around the origin, drops the last two
 * and stores the rest by type. LoadContent must run before Render, since it creates the inner
 * PieceRenderer, and a type must be added before it is rendered. Pieces are drawn without
 * textures, normal maps or color tinting.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Cubism.Logic;

namespace Cubism.Rendering
{
    class PieceTypeRenderer : Renderer<PieceType>
    {
        PieceRenderer pieceRenderer;
        Dictionary<PieceType, List<Piece>> pieces;

        public PieceTypeRenderer() {
            this.pieces = new Dictionary<PieceType, List<Piece>>();
        }

        public void AddPieceType(PieceType pieceType, int seed)
        {
            Cube cube = new Cube(1, 1, 1);
            cube.InitPuzzle(pieceType, seed, 0, false);
            float dist = 3;
            // The four pieces go to the corners (-3,-3), (3,-3), (3,3) and (-3,3) at z 0. Each is
            // turned about z by its own Rotation in quarter turns.
            cube.Pieces[0].World = GetWorldOnPlane(new Vector3(-dist, -dist, 0), cube.Pieces[0].Rotation);
            cube.Pieces[1].World = GetWorldOnPlane(new Vector3(dist, -dist, 0), cube.Pieces[1].Rotation);
            cube.Pieces[2].World = GetWorldOnPlane(new Vector3(dist, dist, 0), cube.Pieces[2].Rotation);
            cube.Pieces[3].World = GetWorldOnPlane(new Vector3(-dist, dist, 0), cube.Pieces[3].Rotation);

            // The last two pieces are removed, so only the ones before them are stored; with six
            // pieces this keeps exactly the four placed above.
            cube.Pieces.RemoveAt(cube.Pieces.Count - 1);
            cube.Pieces.RemoveAt(cube.Pieces.Count - 1);

            // Dictionary.Add throws if the same piece type is added twice.
            pieces.Add(pieceType, cube.Pieces);
        }

        public void AddPieceTypes(List<PieceType> pieceTypes)
        {
            for (int i = 0; i < pieceTypes.Count; i++) {
                // Seeds start at 2 and rise with the list index, so each type gets a different
                // seed; the third type uses seed 4.
                AddPieceType(pieceTypes[i], 2 + i);
            }
        }

        Matrix GetWorldOnPlane(Vector3 pos, int rotation)
        {
            // Scale 1 leaves the size unchanged. A rotation of 2 gives a half turn, PiOver2 times
            // 2, before the piece is moved to pos.
            return Matrix.CreateScale(1f) * Matrix.CreateRotationZ(MathHelper.PiOver2 * rotation) *
                Matrix.CreateTranslation(pos);
        }


        public override void LoadContent(GraphicsDevice device, GameEngine.ContentLoader.ContentTracker content)
        {
            base.LoadContent(device, content);
            pieceRenderer = new PieceRenderer();
            pieceRenderer.LoadContent(device, content);
            pieceRenderer.TextureEnabled = false;
            pieceRenderer.NormalTextureEnabled = false;
            pieceRenderer.UseColorTinting = false;
        }

        public void Render(PieceType pieceType, GraphicsDevice device, Matrix world, Matrix view, Matrix projection) {
            // The base call sets the matrices and vertex declaration on this renderer's effect,
            // and the inner renderer draws the stored pieces with the same matrices. An unknown
            // piece type throws KeyNotFoundException.
            base.Render(null, device, world, view, projection);

            pieceRenderer.Render(pieces[pieceType], device, world, view, projection);
        }
    }

    class PiecePlaneRenderer
    {
        public PiecePlaneRenderer() {
        }
    }
}
