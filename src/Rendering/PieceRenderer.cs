/*
 * Draws pieces with the renderer's shared effect, setting each piece's world and normal matrices
 * before rendering it in the first pass of the first technique. The base Render is called once per
 * batch before the per-piece loop.
 */
#region Using Statements
using System.Collections.Generic;

using Cubism.Helpers;
using Cubism.Logic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.ContentLoader;
#endregion

namespace Cubism.Rendering
{
    class PieceRenderer : Renderer<Piece>
    {

        List<WorldVertex> verticesList;
        List<short> indiciesList;

        public PieceRenderer()
        {
            verticesList = new List<WorldVertex>();
            indiciesList = new List<short>();
        }

        public override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            base.LoadContent(device, content);
        }

        public override void Render(System.Collections.Generic.List<Piece> objects, GraphicsDevice device, Matrix world, Matrix view, Matrix projection)
        {
            // An empty list returns before the base render runs.
            if (objects.Count == 0)
                return;

            base.Render(objects, device, world, view, projection);

            foreach (var piece in objects)
            {
                // Per-piece parameters are set before Begin so the pass applies them to this
                // piece's draw.
                effect.Parameters["NormalWorld"].SetValue(piece.NormalWorld);
                effect.Parameters["World"].SetValue(piece.DisplayWorld);
                // Begin and End bracket every piece, with the pass nested inside the effect as
                // this effect API requires, so each piece is drawn with its own matrices.
                effect.Begin();
                effect.Techniques[0].Passes[0].Begin();
                piece.Render(device);
                effect.Techniques[0].Passes[0].End();
                effect.End();
            }
        }
    }
}
