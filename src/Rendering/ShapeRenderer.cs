/*
 * Renders a puzzle's patches into a 256 by 256 texture off screen. StartRender stores a puzzle and
 * camera matrices and turns rendering on, and every Render call after that redraws the texture
 * until StopRender. RenderTexture can also be called directly. It swaps in its own depth buffer
 * and render target, lights the patches relative to the camera, restores the device's depth buffer
 * and returns the texture, which the Texture property also keeps. LoadContent must run first.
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
    class ShapeRenderer : Renderer<Puzzle>
    {
        RenderTarget2D renderTarget;
        DepthStencilBuffer depthStencilBuffer;
        PatchRenderer patchRenderer;
        bool shouldRender = false;
        Matrix view;
        Matrix projection;
        Puzzle puzzle;

        public ShapeRenderer()
            : base()
        {
            patchRenderer = new PatchRenderer();
        }

        public override void LoadContent(GraphicsDevice device, GameEngine.ContentLoader.ContentTracker content)
        {
            base.LoadContent(device, content);

            // The render target and its depth buffer share the 256 by 256 size so that they can be
            // bound together in RenderTexture.
            renderTarget = new RenderTarget2D(device, 256, 256, 1, SurfaceFormat.Color,
                RenderTargetUsage.DiscardContents);
            depthStencilBuffer = new DepthStencilBuffer(device, 256, 256, DepthFormat.Depth24);
            patchRenderer.LoadContent(device, content);
        }

        public void StartRender(Puzzle puzzle, Matrix view, Matrix projection) {
            this.puzzle = puzzle;
            this.view = view;
            this.projection = projection;
            shouldRender = true;
        }

        public void StopRender() {
            shouldRender = false;
        }

        public override void Render(List<Puzzle> objects, GraphicsDevice device, Matrix world, Matrix view, Matrix projection)
        {
            // This uses the puzzle and matrices saved by StartRender and ignores the objects and
            // matrices passed to this call.
            if (shouldRender) {
                RenderTexture(device, puzzle, this.view, this.projection);
            }
        }

        Texture2D texture;
        public Texture2D Texture {
            get { return texture; }
        }

      

        public Texture2D RenderTexture(GraphicsDevice device, Puzzle puzzle, Matrix view, Matrix projection) {
            // Alpha blending is off while drawing into the target and is set to true again at the
            // end.
            device.RenderState.AlphaBlendEnable = false;
            // The device's current depth buffer is kept so it can be put back once the target is
            // released.
            DepthStencilBuffer prev = device.DepthStencilBuffer;
            device.DepthStencilBuffer = depthStencilBuffer;
            device.SetRenderTarget(0, renderTarget);
            // The target is cleared to light grey with alpha 0 and the depth to 1, so texels that
            // no patch covers stay transparent.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
                new Color(211, 211, 211, 0), 1, 0);
            base.Render(null, device, Matrix.Identity, view, projection);

            // The lights are set in camera terms and turned into world space with the inverse
            // view. The front light follows +z turned 22.5° in yaw and -22.5° in pitch, and the
            // back light follows -z with the opposite angles.
            Matrix inverseView = Matrix.Invert(view);
            Vector3 frontLightDirection = Vector3.TransformNormal(new Vector3(0, 0, 1),
                (Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(22.5f), MathHelper.ToRadians(-22.5f), 0) *
                inverseView));
            Vector3 backLightDirection = Vector3.TransformNormal(new Vector3(0, 0, -1),
                (Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(-22.5f), MathHelper.ToRadians(22.5f), 0) *
                inverseView));
            // The patches use low darkness, a white front light, a cornflower blue back light and
            // white ambient light at half strength.
            patchRenderer.DarkStrength = 0.05f;
            patchRenderer.SetFrontLight(frontLightDirection, Color.White, backLightDirection, Color.CornflowerBlue,
                new Color(Color.White.ToVector4() * 0.5f));

            patchRenderer.Render(puzzle.Patches, device, Matrix.Identity, view, projection);

            // The target is released from slot 0 before GetTexture reads its contents.
            device.SetRenderTarget(0, (RenderTarget2D)null);
            texture = renderTarget.GetTexture();

            device.DepthStencilBuffer = prev;
            device.RenderState.AlphaBlendEnable = true;

            return texture;
        }
    }
}
