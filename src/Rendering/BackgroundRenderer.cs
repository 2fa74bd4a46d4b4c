/*
 * Draws an animated backdrop: a quad that fills the view, whose corner colors swing between four
 * given colors, behind translucent, flattened puzzle pieces that drift diagonally and wrap around
 * a fixed area. The constructor builds the quad and a projection from the screen aspect ratio.
 * LoadContent must run before Update or Render, because it creates the piece renderer and the
 * piece list. Update moves the pieces and recomputes the corner colors, and Render draws the quad
 * without depth writes and then the pieces with alpha blending. Each piece's Position is reused to
 * hold its size in X and its speed in Y.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Cubism.Logic;
using GameEngine.ContentLoader;

namespace Cubism.Rendering
{
    class BackgroundRenderer : Renderer<object>
    {
        PieceRenderer pieceRenderer;
        List<Piece> pieces;
        /// <summary>
        /// Built from the screen aspect in the constructor and used for the pieces in place of the
        /// projection passed to Render.
        /// </summary>
        Matrix projection;
        /// <summary>
        /// Base colors in corner order; Update blends each corner toward the next color in this
        /// array, wrapping from the last back to the first.
        /// </summary>
        Color[] colors;
        float scroll = 0;

        public BackgroundRenderer(Color col1, Color col2, Color col3, Color col4, float screenWidth, float screenHeight)
            : base()
        {
            vertices = new WorldVertex[4];
            indcies = new short[6];

            colors = new Color[4];

            colors[0] = col1;
            colors[1] = col2;
            colors[2] = col3;
            colors[3] = col4;

            // Quad at z = 1 spanning -1..1; with Render's camera at z = 2, 90° field of view and
            // aspect 1, the visible half-extent at distance 1 is tan(45°) = 1, so the quad exactly
            // fills the view.
            vertices[0] = new WorldVertex(new Vector3(1, 1, 1), new Vector2(0, 0), new Vector3(0, 0, -1), col1);
            vertices[1] = new WorldVertex(new Vector3(-1, 1, 1), new Vector2(1, 0), new Vector3(0, 0, -1), col2);
            vertices[2] = new WorldVertex(new Vector3(-1, -1, 1), new Vector2(1, 1), new Vector3(0, 0, -1), col3);
            vertices[3] = new WorldVertex(new Vector3(1, -1, 1), new Vector2(0, 1), new Vector3(0, 0, -1), col4);

            // Two triangles, 0-2-1 and 0-3-2, sharing the diagonal from corner 0 to corner 2.
            indcies[0] = 0;
            indcies[1] = 2;
            indcies[2] = 1;

            indcies[3] = 0;
            indcies[4] = 3;
            indcies[5] = 2;

            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), screenWidth / screenHeight, 0.1f, 100f);
                
        }

        public override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            base.LoadContent(device, content);

            pieceRenderer = new PieceRenderer();
            pieceRenderer.LoadContent(device, content);
            pieceRenderer.TextureEnabled = false;

            PieceType irregular = new PieceType("Irregular",           //Name
                                                10, 400, 400, 400, //Rot vel range
                                                10, 400, 400, 400, //Rot vel change
                                                10, 400, 400, 400, //Pos vel range
                                                10, 400, 400, 400, //Pos vel change
                                                0, 0, 0, 0, 0, 0,  //No glue

                                                false);

            PieceType cubical = new PieceType("Regular",           //Name
                                                10, 4000, 50000, 4000,  //Rot vel range
                                                10, 4000, 50000, 4000,  //Rot vel change
                                                10, 4000, 50000, 4000, //Pos vel range
                                                10, 4000, 50000, 4000, //Pos vel change
                                                1000, 500, 20, 10, 5, 2, //Glue

                                                true);

            pieces = new List<Piece>();
            Cube c = new Cube(1, 1, 1);
            for (int i = 0; i < 4; i++)
            {
                // Seeds 345 to 348 are fixed, so piece shapes repeat on every run; both piece
                // types use the same four seeds.
                pieces.AddRange(CreatePieces(c, 345 + i, irregular));
            }

            for (int i = 0; i < 4; i++)
            {
                pieces.AddRange(CreatePieces(c, 345 + i, cubical));
            }

            Vector2 min = new Vector2(-30, -30);
            Vector2 max = new Vector2(30, 30);

            Random random = new Random();
            foreach (Piece piece in pieces)
            {
                Color pieceCol = piece.Color;
                // Pulls each piece halfway toward the midpoint of the first two backdrop colors,
                // and alpha 32 of 255 makes it faint.
                pieceCol = Color.Lerp(pieceCol, Color.Lerp(colors[0], colors[1], 0.5f), 0.5f);
                pieceCol.A = 32;
                piece.Color = pieceCol;

                // Size falls in [1, 2.5) and speed in [0.5, 1.5); they are stored in Position.X
                // and Position.Y.
                float size = 1 + (float)random.NextDouble() * 1.5f;
                float speed = 0.5f + (float)random.NextDouble();

                piece.Position = new Vector2(size, speed);
                // Pieces start anywhere in a 60 by 60 square, but Update wraps at Y = ±20, so a
                // piece starting above 20 jumps to -20 on the first update.
                piece.WorldPosition = new Vector3(min.X + (max.X - min.X) * (float)random.NextDouble(),
                    min.Y + (max.Y - min.Y) * (float)random.NextDouble(), 0);
            }

        }

        public override void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            time *= 0.5f;

            Vector3 velocity = new Vector3(1, .5f, 0);

            Vector3 min = new Vector3(-30, -20, 0);
            Vector3 max = new Vector3(30, 20, 0);

            foreach (Piece piece in pieces)
            {
                Vector3 pos = piece.WorldPosition;
                // Per real second, a piece with speed 1 moves 0.5 × 0.25 = 0.125 units in X and
                // 0.0625 in Y.
                pos += velocity * time * piece.Position.Y * 0.25f;

                //Wrap
                if (pos.X > max.X)
                    pos.X = min.X;
                else if (pos.X < min.X)
                    pos.X = max.X;

                // On crossing an edge, a piece is placed exactly on the opposite edge and the
                // overshoot is dropped.
                if (pos.Y > max.Y)
                    pos.Y = min.Y;
                else if (pos.Y < min.Y)
                    pos.Y = max.Y;

                piece.WorldPosition = pos;
                piece.DisplayRotation += time * piece.Position.Y * 0.25f;

            }

            scroll += time;
            // Taking the remainder keeps the sine argument bounded; scrollAmount runs from 0 to 1.
            // For example, at scroll = π/2 it equals 1 and each corner shows the next color. One
            // cycle takes 2π of halved time, about 12.6 real seconds.
            float scrollAmount = 0.5f + (float)(Math.Sin(scroll % MathHelper.TwoPi) * 0.5f);

            vertices[0].color = Color.Lerp(colors[0], colors[1], scrollAmount);
            vertices[1].color = Color.Lerp(colors[1], colors[2], scrollAmount);
            vertices[2].color = Color.Lerp(colors[2], colors[3], scrollAmount);
            vertices[3].color = Color.Lerp(colors[3], colors[0], scrollAmount);
        }

        /// <summary>
        /// Seeds the shared puzzle with the given type, clears each piece's rotations and Patch,
        /// and returns the puzzle's own piece list.
        /// </summary>
        private List<Piece> CreatePieces(Puzzle puzzle, int seed, PieceType pieceType)
        {
            puzzle.InitPuzzle(pieceType, seed, 0, false);

            foreach (Piece piece in puzzle.Pieces)
            {
                piece.DisplayRotation = 0;
                piece.Rotation = 0;
                piece.Patch = null;
            }

            return puzzle.Pieces;
        }

        public override void Render(List<object> objects, GraphicsDevice device, Matrix world,
            Matrix view, Matrix projection)
        {
            if (effect.IsDisposed)
                return;

            device.RenderState.AlphaBlendEnable = false;
            NormalTextureEnabled = false;

            effect.Parameters["FrontLightDirection"].SetValue(new Vector3(0, 0, -1));
            effect.Parameters["FrontLightColor"].SetValue(new Vector4(1, 1, 1, 1));
            effect.Parameters["BackLightDirection"].SetValue(new Vector3(0, 0, 1));
            effect.Parameters["BackLightColor"].SetValue(new Vector4(0, 0, 0, 0));

            // With depth writes off, the backdrop quad cannot hide the pieces drawn after it.
            device.RenderState.DepthBufferWriteEnable = false;

            // The world, view and projection arguments are ignored here; this fixed camera is the
            // one that makes the quad fill the screen.
            base.Render(objects, device, Matrix.Identity, Matrix.CreateLookAt(new Vector3(0, 0, 2), new Vector3(0, 0 ,0), Vector3.Up),
                Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(90), 1, 0.5f, 5));
            effect.Parameters["World"].SetValue(Matrix.Identity);

            effect.Begin();
            effect.Techniques[0].Passes[0].Begin();

            // Draws 4 vertices as 2 triangles.
            device.DrawUserIndexedPrimitives<WorldVertex>(PrimitiveType.TriangleList, vertices, 0, 4, indcies, 0, 2);

            effect.Techniques[0].Passes[0].End();
            effect.End();

            device.RenderState.DepthBufferWriteEnable = true;

            // Overwrites the view argument with a camera 35 units behind the origin, inside the
            // 100-unit far plane.
            view = Matrix.CreateLookAt(new Vector3(0, 0, -35), new Vector3(0, 0, 0), Vector3.Up);

            pieceRenderer.TextureEnabled = false;
            pieceRenderer.UseColorTinting = false;
            pieceRenderer.NormalTextureEnabled = false;

            foreach (Piece piece in pieces)
            {
                // A scale of size × 0.5 gives pieces 0.5 to 1.25 units across, and a Z scale of
                // 0.01 flattens them into silhouettes.
                piece.World = Matrix.CreateScale(piece.Position.X * 0.5f, piece.Position.X * 0.5f, 0.01f)
                    * Matrix.CreateTranslation(piece.WorldPosition);

            }

            // Blending is turned on only while the translucent pieces draw, then turned off again.
            device.RenderState.AlphaBlendEnable = true;
            pieceRenderer.Render(pieces, device, Matrix.Identity, view, this.projection);
            device.RenderState.AlphaBlendEnable = false;


        }
    }
}
