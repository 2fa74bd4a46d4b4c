/*
 * Selector control that shows one piece type at a time as a 3D preview, with its name underneath.
 * The base receives the number of types, and ShapeChanged keeps the label in step with the
 * selection. After LoadContent, the control's image comes from RenderTexture, which draws the
 * selected type into an off-screen 256 by 256 target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cubism.Rendering;
using Cubism.Logic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TitanUI;

namespace Cubism.Menus
{
    class PieceTypeSelector : ObjectSelector
    {
        PieceTypeRenderer pieceTypeRenderer;
        List<PieceType> pieceTypes;
        RenderTarget2D renderTarget;
        Label label;

        public PieceTypeSelector(string design, Control parent, int x, int y, int width, int height, float fontSize, List<PieceType> pieceTypes)
            : base(design, parent, x, y, width, height, pieceTypes.Count)
        {
            this.pieceTypes = pieceTypes;
            pieceTypeRenderer = new PieceTypeRenderer();
            pieceTypeRenderer.AddPieceTypes(pieceTypes); 
            label = new Label("Font", this, 0, height - 25, width, 20, fontSize, "");
            label.HAlign = Label.HorizontalAlign.Middle;

            ShapeChanged += new ShapeChangedEvent(PieceTypeSelector_ShapeChanged);
            // Fills the label for the first entry right away, so an empty list fails here on index
            // 0.
            PieceTypeSelector_ShapeChanged(0);
        }

        void PieceTypeSelector_ShapeChanged(int index)
        {
            label.Text = pieceTypes[index].Name;
        }

        public void LoadContent(GraphicsDevice device, GameEngine.ContentLoader.ContentTracker content)
        {
            pieceTypeRenderer.LoadContent(device, content);
            renderTarget = new RenderTarget2D(device, 256, 256, 1, SurfaceFormat.Color);

            // LoadContent must run before the control draws, because the render target and the
            // draw delegate are only set here.
            DrawTextureMethod = new Image.DrawTexture(RenderTexture);
        }

        private Texture2D RenderTexture(Control control, GraphicsDevice device)
        {
            Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, -20), new Vector3(0, 0, 0), Vector3.Up);
            // The camera sits 20 units in front of the origin and looks at it, with a 40 degree
            // field of view and aspect 1 to match the square target.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(40), 1, 1, 100);

            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;

            device.SetRenderTarget(0, renderTarget);
            // Clears to a transparent color so the piece appears without a background.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.TransparentWhite, 1, 0);

            pieceTypeRenderer.SetFrontLight(new Vector3(0, 0, -1), Color.White, new Vector3(0, 0, 1), Color.White, Color.Black);
            pieceTypeRenderer.TextureEnabled = false;
            pieceTypeRenderer.DoNotRenderNormalMapOnSides = false;

            pieceTypeRenderer.Render(pieceTypes[SelectedIndex], device, Matrix.Identity, view, projection);

            device.SetRenderTarget(0, null);

            // Turns alpha blending back on and depth testing off, undoing the settings changed
            // above.
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.DepthBufferEnable = false;
            device.RenderState.DepthBufferWriteEnable = false;

            return renderTarget.GetTexture();
        }
    }
}
