/*
 * Draws a puzzle in two passes: first patches, pieces placed on patches and intersection markers
 * under an orbiting camera, then loose pieces under a fixed camera on top. Refresh splits the
 * puzzle's pieces into the two lists that Render draws and sets the minimum zoom distance.
 * TurnYaw, TurnPitch and the Distance setter rebuild the orbit view. LoadContent swaps cube
 * textures, releasing the previously loaded file through static fields shared by every instance.
 * Render stores the viewport that GetScreenPosition later projects with, and CalcMinMaxPositions
 * maps the title-safe corners onto the z = 0 plane of the fixed view as static bounds.
 */
using System;
using System.Collections.Generic;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework.Graphics;
using Cubism.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Cubism.Rendering
{
    class PuzzleRenderer : Renderer<Puzzle>
    {
        // Projection matrix
        private Matrix projection;
        /// <summary>
        /// Limits that the Distance setter clamps to; Refresh replaces minDistance with a value
        /// derived from the puzzle size.
        /// </summary>
        private float maxDistance = 50.0f;
        private float minDistance = 9.0f;
        private Matrix rotation = Matrix.Identity;

        // Onderdeel renderers
        private PieceRenderer onPatchRenderer;
        /// <summary>
        /// Two separate PieceRenderer instances let the orbit-view pieces and the fixed-view pieces
        /// keep different light and texture settings within one Render.
        /// </summary>
        private PieceRenderer onPlaneRenderer;
        private PatchRenderer patchRenderer;
        private IntersectionRenderer interSectionRenderer;

        // Textures for rendering
        private TextureCube texture;
        /// <summary>
        /// These stay null when the content file is absent, and the renderers then receive null.
        /// </summary>
        private TextureCube normalTexture;

        // Texture file
        private string textureFile;
        private string normalTextureFile;
        /// <summary>
        /// Passed as NormalStrength to the two piece renderers and the patch renderer on every
        /// Render.
        /// </summary>
        private float normalMapStrength;
        /// <summary>
        /// Controls whether patches also get textures, normal map and tinting; pieces always render
        /// with textures enabled.
        /// </summary>
        private bool showTexture;

        // Statische view
        private Matrix staticView;
        /// <summary>
        /// Fixed camera at (0,0,-25) looking at the origin, used for loose pieces and by
        /// CalcMinMaxPositions.
        /// </summary>
        public Matrix StaticView
        {
            get
            {
                return staticView;
            }
        }

        // Keeps track of loading/unloading texturees
        private static string lastTextureFile = null;
        /// <summary>
        /// These fields are static, so they hold what the previous PuzzleRenderer loaded and let a
        /// new instance release a texture it replaces.
        /// </summary>
        private static string lastNormalTextureFile = null;

        /// <summary>
        /// distance is set straight to 15 without building the view, so View stays the default
        /// matrix until TurnYaw, TurnPitch or Distance is called.
        /// </summary>
        public PuzzleRenderer(int screenWidth, int screenHeight, string textureFile, string normalTextureFile, float normalMapStrength, bool showTexture)
        {
            // Save texture file
            this.textureFile = textureFile;
            this.normalTextureFile = normalTextureFile;
            this.normalMapStrength = normalMapStrength;
            this.showTexture = showTexture;

            // Set projection variable
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(75), (float)screenWidth / screenHeight, 1f, 1000f);

            // Create piece renderers
            onPatchRenderer = new PieceRenderer();
            onPlaneRenderer = new PieceRenderer();
            patchRenderer = new PatchRenderer();
            interSectionRenderer = new IntersectionRenderer(Color.Red, Color.Black);

            //Create Lists
            onPatches = new List<Piece>();
            notOnPatches = new List<Piece>();

            // Set static render components
            distance = 15.0f;

            // Set static view
            staticView = Matrix.CreateLookAt(new Vector3(0, 0, -25), new Vector3(0, 0, 0), new Vector3(0, 1, 0));
        }

        /// <summary>
        /// Order matters: a previous file is released only when its name differs and was not empty,
        /// and the new names are recorded before loading, so reloading the same file releases
        /// nothing.
        /// </summary>
        public override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            // Base
            base.LoadContent(device, content);

            // Load onderdeel renderers
            onPatchRenderer.LoadContent(device, content);
            onPlaneRenderer.LoadContent(device, content);
            patchRenderer.LoadContent(device, content);

            // Load textures if new
            if (textureFile != lastTextureFile && !String.IsNullOrEmpty(lastTextureFile)) content.Release(lastTextureFile);
            if (normalTextureFile != lastNormalTextureFile && !String.IsNullOrEmpty(lastNormalTextureFile)) content.Release(lastNormalTextureFile);

            // Remember id's
            lastTextureFile = textureFile;
            lastNormalTextureFile = normalTextureFile;

            // Load
            if (textureFile != null && System.IO.File.Exists("Content/" + textureFile + ".xnb"))
            {
                // Loaded only if the compiled .xnb exists under Content; otherwise the field keeps
                // its earlier value, null on first load.
                texture = ((ContentManager)content).Load<TextureCube>(textureFile);
            }
            if (!String.IsNullOrEmpty(normalTextureFile) && System.IO.File.Exists("Content/" + normalTextureFile + ".xnb"))
            {
                normalTexture = ((ContentManager)content).Load<TextureCube>(normalTextureFile);
            }

            // Assign texture to renderer
            onPatchRenderer.SetTexture("DiffuseTexture", texture);
            onPlaneRenderer.SetTexture("DiffuseTexture", texture);
            onPatchRenderer.SetNormalTexture("NormalTexture", normalTexture);
            onPlaneRenderer.SetNormalTexture("NormalTexture", normalTexture);
            if (showTexture)
            {
                patchRenderer.SetTexture("DiffuseTexture", texture);
                patchRenderer.SetNormalTexture("NormalTexture", normalTexture);
                // With no diffuse texture the patches fall back to their own colors. When
                // showTexture is false none of these are set, and patchRenderer keeps its previous
                // settings.
                patchRenderer.UsePatchColors = (texture == null);
            }

            // Load crossing point render
            interSectionRenderer.LoadContent(device, content);
        }

        /// <summary>
        /// Only the two piece renderers are detached; patchRenderer and the texture fields are left
        /// unchanged.
        /// </summary>
        public void UnloadContent()
        {
            // Assign textures to renderers
            onPatchRenderer.SetTexture("DiffuseTexture", null);
            onPlaneRenderer.SetTexture("DiffuseTexture", null);
            onPatchRenderer.SetNormalTexture("NormalTexture", null);
            onPlaneRenderer.SetNormalTexture("NormalTexture", null);
        }

        public override void Update(GameTime gameTime)
        {
            // Update components
            onPatchRenderer.Update(gameTime);
            onPlaneRenderer.Update(gameTime);
            patchRenderer.Update(gameTime);
            interSectionRenderer.Update(gameTime);
        }

        /// <summary>
        /// Replaces the intersection marker mesh that Render draws under the orbit view.
        /// </summary>
        public void SetIntersectionPoints(List<Vector3> intersectionPoints)
        {
            interSectionRenderer.CreateMesh(intersectionPoints);
        }

        /// <summary>
        /// Filled by Refresh and read by Render. Render never rereads puzzle.Pieces, so a piece
        /// moving between patch and plane shows up only after the next Refresh.
        /// </summary>
        private List<Piece> onPatches;
        private List<Piece> notOnPatches;
        public void Refresh(Puzzle puzzle)
        {
            onPatches.Clear();
            notOnPatches.Clear();
            foreach (Piece piece in puzzle.Pieces)
            {
                if (piece.Patch != null)
                {
                    onPatches.Add(piece);
                }
                else
                {
                    notOnPatches.Add(piece);
                }
            }
            UpdatePatchMesh();

            // Set distances
            Vector3 delta = puzzle.Max - puzzle.Min;
            // The zoom floor scales with the diagonal of the puzzle's bounding box: Min (-5,-5,-5)
            // and Max (5,5,5) give length 17.32 and minDistance 11.26. The current distance is not
            // re-clamped here; the new floor applies on the next Distance set.
            minDistance = delta.Length() * 0.65f;

        }

        public void UpdatePatchMesh()
        {
            patchRenderer.Refresh();
        }

        #region Aangepast voor 3D kubus justering

        float yaw; // naar rechts/links roteren
        float pitch; // naar boven/beneden roteren

        /// <summary>
        /// Setting Yaw or Pitch directly neither wraps nor clamps the angle and does not rebuild
        /// the view; the change shows after the next TurnYaw, TurnPitch or Distance set.
        /// </summary>
        public float Yaw
        {
            set { yaw = value; }
            get { return yaw; }
        }
        /// <summary>
        /// C# % keeps the sign of the dividend, so yaw stays within (-2π, 2π): turning from 6.0 by
        /// 0.5 gives 6.5 % 6.283 = 0.217, and -7.0 becomes about -0.717.
        /// </summary>
        public void TurnYaw(float value)
        {
            yaw += value;

            // Keep yaw between 0 and +- 360 degrees
            yaw = yaw % (float)(Math.PI * 2);

            CreateView();
        }

        public float Pitch
        {
            set { pitch = value; }
            get { return pitch; }
        }
        /// <summary>
        /// Clamped to ±88°, about ±1.536 rad, so the eye never sits straight above or below center,
        /// where the look direction would line up with the Up vector given to CreateLookAt.
        /// </summary>
        public void TurnPitch(float value)
        {
            pitch += value;

            // Set pitch
            float boundary = MathHelper.ToRadians(88.0f);
            if (pitch > boundary)
                pitch = boundary;
            else if (pitch < -boundary)
                pitch = -boundary;

            CreateView();
        }


        // Een object genaamd view, dat een "opstelling" bevat van zichtbare onderdelen.
        Matrix view;
        /// <summary>
        /// Exposes this scene's view transform.
        /// </summary>
        public Matrix View
        {
            get
            {
                return view;
            }
        }

        /// <summary>
        /// Exposes this scene's projection transform.
        /// </summary>
        public Matrix Projection
        {
            get
            {
                return projection;
            }
        }

        /// <summary>
        /// Translating the origin by -distance along z and then applying the yaw and pitch rotation
        /// puts the eye on a sphere of radius distance around the world origin. CreateLookAt then
        /// aims it at center with world up. With yaw and pitch both 0 and distance 15, the eye sits
        /// at (0,0,-15).
        /// </summary>
        private void CreateView()
        {
            view = Matrix.CreateTranslation(0, 0, -distance) *
                Matrix.CreateFromYawPitchRoll(yaw, pitch, 0f);

            // Get beyond the popping/z-fighting/bad clipping
            Vector3 tempPosition = Vector3.Transform(new Vector3(0, 0, 0), view);
            view = Matrix.CreateLookAt(tempPosition, center, Vector3.Up);
        }

        float distance;

        /// <summary>
        /// Gets or sets the distance between the eye and the puzzle center.
        /// </summary>
        public float Distance
        {
            // Clamps to [minDistance, maxDistance] before rebuilding the view: with minDistance
            // 11.26, setting 5 stores 11.26 and setting 80 stores 50.
            set
            {
                distance = value;
                if (distance < minDistance)
                    distance = minDistance;
                else if (distance > maxDistance)
                    distance = maxDistance;

                CreateView();
            }
            get { return distance; }
        }

        /// <summary>
        /// Gets or sets the position the camera is looking at.
        /// </summary>
        Vector3 center;
        /// <summary>
        /// Read only by CreateView, so a new center takes effect on the next view rebuild.
        /// </summary>
        public Vector3 Center
        {
            set { center = value; }
            get { return center; }
        }
        #endregion

        /// <summary>
        /// Projects the piece's origin with the view Render drew it under: the fixed view for loose
        /// pieces and the orbit view for pieces on a patch. It uses the viewport saved by the last
        /// Render, so Render must have run at least once; depth is dropped from the result.
        /// </summary>
        public Vector2 GetScreenPosition(Piece piece)
        {
            Vector3 pos = Vector3.Transform(Vector3.Zero, piece.DisplayWorld);
            Vector3 screenPos = new Vector3();
            if (piece.Patch == null)
                screenPos = lastViewPort.Project(pos, projection, staticView, Matrix.Identity);
            else
                screenPos = lastViewPort.Project(pos, projection, view, Matrix.Identity);
            return new Vector2(screenPos.X, screenPos.Y);
        }
        /// <summary>
        /// Same projection for a patch's origin, always through the orbit view.
        /// </summary>
        public Vector2 GetScreenPosition(Patch patch)
        {
            Vector3 pos = Vector3.Transform(Vector3.Zero, patch.World);
            Vector3 screenPos = lastViewPort.Project(pos, projection, view, Matrix.Identity);
            return new Vector2(screenPos.X, screenPos.Y);
        }

        Viewport lastViewPort;

        /// <summary>
        /// Toont het eindresultaat.
        /// </summary>
        public void Render(Puzzle puzzle, GraphicsDevice device)
        {
            // Save viewport
            lastViewPort = device.Viewport;

            // Get inverted rotation matrix
            Matrix inverseRotationMatrix = Matrix.Invert(view);

            Color diffuseColor = Color.White;

            // attDiffuse is white scaled to 10%, and backLightColor is cornflower blue at 25%;
            // both are passed to SetFrontLight below.
            Color attDiffuse = new Color(diffuseColor.ToVector4() * 0.1f);

            Color backLightColor = new Color(Color.CornflowerBlue.ToVector4() * 0.25f);
            // The light is tilted 22.5° in yaw and pitch and then carried through the inverted
            // view, so it stays fixed relative to the camera as the orbit turns. altLightDirection
            // is exactly the opposite direction and receives the back light color.
            Vector3 lightDirection = Vector3.TransformNormal(new Vector3(0f, 0f, 1f), Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(22.5f), MathHelper.ToRadians(-22.5f), 0f) * inverseRotationMatrix);

            Vector3 altLightDirection = Vector3.TransformNormal(new Vector3(0f, 0f, -1f), Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(22.5f), MathHelper.ToRadians(-22.5f), 0f) * inverseRotationMatrix);

            // Light values
            onPatchRenderer.DarkStrength = 0.05f;
            onPatchRenderer.NormalStrength = normalMapStrength;
            // The plane renderer copies these values, and the patch renderer does too below, so
            // all three share one light strength setup.
            onPlaneRenderer.DarkStrength = onPatchRenderer.DarkStrength;
            onPlaneRenderer.NormalStrength = onPatchRenderer.NormalStrength;

            // Clear
            device.Clear(ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

            // Patch
            patchRenderer.DoNotRenderNormalMapOnSides = false;
            // The depth-only clear above leaves the frame's existing color; patches are drawn
            // first under the orbit view.
            patchRenderer.DarkStrength = onPatchRenderer.DarkStrength;
            patchRenderer.NormalStrength = onPatchRenderer.NormalStrength;
            patchRenderer.TextureEnabled = showTexture;
            patchRenderer.NormalTextureEnabled = showTexture;
            patchRenderer.UseColorTinting = showTexture;
            patchRenderer.SetFrontLight(lightDirection, Color.White, altLightDirection, backLightColor, attDiffuse);
            patchRenderer.Render(puzzle.Patches, device, Matrix.Identity, view, projection);

            // On Patch
            onPatchRenderer.TextureEnabled = true;
            onPatchRenderer.NormalTextureEnabled = true;
            // Pieces on patches always use texture and normal map without tinting, whatever
            // showTexture is.
            onPatchRenderer.UseColorTinting = false;
            onPatchRenderer.DoNotRenderNormalMapOnSides = false;
            onPatchRenderer.SetFrontLight(lightDirection, Color.White, altLightDirection, backLightColor, attDiffuse);
            onPatchRenderer.Render(onPatches, device, Matrix.Identity, view, projection);

            // Intersections
            interSectionRenderer.TextureEnabled = false;
            interSectionRenderer.NormalTextureEnabled = false;
            interSectionRenderer.UseColorTinting = false;
            // Null is passed instead of a list; the mesh built by SetIntersectionPoints is drawn
            // untextured.
            interSectionRenderer.Render(null, device, Matrix.Identity, view, projection);

            // Set static light
            onPlaneRenderer.TextureEnabled = true;
            onPlaneRenderer.NormalTextureEnabled = true;
            onPlaneRenderer.DoNotRenderNormalMapOnSides = true;
            // Loose pieces get a light that is fixed in place and does not follow the orbit, with
            // black second light and fill. A second depth clear follows, so pieces drawn under the
            // fixed view always appear in front of the orbit scene.
            onPlaneRenderer.SetFrontLight(Vector3.Normalize(new Vector3(-1f, -1f, -10f)), Color.White, new Vector3(0f, 0f, 1f), Color.Black, Color.Black);

            // Clear
            device.Clear(ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

            // Draw static pieces
            onPlaneRenderer.Render(notOnPatches, device, Matrix.Identity, staticView, projection);
        }

        // PuzzleAssembler nodig....
        public static Vector3 MinPosition;
        /// <summary>
        /// Static bounds written by CalcMinMaxPositions, in world coordinates on the z = 0 plane of
        /// the fixed view.
        /// </summary>
        public static Vector3 MaxPosition;

        /// <summary>
        /// Copied from the viewport on each CalcMinMaxPositions call.
        /// </summary>
        public static Rectangle TitleSafeArea;

        /// <summary>
        /// The left-edge test alone decides the inset of both the left and top edges, and the
        /// right-edge test decides the right and bottom edges. For example, with viewport X 0,
        /// TitleSafeArea Left 0 and size 40, the min screen x is 40; with TitleSafeArea Left 64 it
        /// stays 64.
        /// </summary>
        public void CalcMinMaxPositions(GraphicsDevice device, int size)
        {
            TitleSafeArea = device.Viewport.TitleSafeArea;

            Vector2 minPosition;
            if (device.Viewport.X == device.Viewport.TitleSafeArea.Left)
                minPosition = new Vector2(device.Viewport.TitleSafeArea.Left + size, device.Viewport.TitleSafeArea.Top + size);
            else
                minPosition = new Vector2(device.Viewport.TitleSafeArea.Left, device.Viewport.TitleSafeArea.Top);

            Vector2 maxPosition;
            if (device.Viewport.X + device.Viewport.Width == device.Viewport.TitleSafeArea.Right)
                maxPosition = new Vector2(device.Viewport.TitleSafeArea.Right - size, device.Viewport.TitleSafeArea.Bottom - size);
            else
                maxPosition = new Vector2(device.Viewport.TitleSafeArea.Right, device.Viewport.TitleSafeArea.Bottom);

            MinPosition = PickPlanePos(minPosition, device.Viewport, staticView, projection);
            MaxPosition = PickPlanePos(maxPosition, device.Viewport, staticView, projection);
        }

        /// <summary>
        /// Unprojects the screen point at depth 0 and 1 into a ray through the fixed view and
        /// intersects that ray with the z = 0 plane; a ray that misses gives the zero vector.
        /// </summary>
        private Vector3 PickPlanePos(Vector2 mousePosition, Viewport viewport, Matrix staticView, Matrix projection)
        {
            Matrix world = Matrix.Identity;

            Vector3 spoint1 = new Vector3();
            Vector3 spoint2 = new Vector3();

            Vector3 nearsource = new Vector3(mousePosition, 0f);
            Vector3 farsource = new Vector3(mousePosition, 1f);

            spoint1 = viewport.Unproject(nearsource,
                projection, staticView, world);

            spoint2 = viewport.Unproject(farsource,
                projection, staticView, world);

            Ray tRay = new Ray(spoint1, spoint2 - spoint1);

            // Normal (0,0,1) with D 0 is the plane z = 0, which passes through the fixed view's
            // target at the origin.
            Plane p = new Plane(new Vector3(0.0f, 0.0f, 1.0f), 0f);

            float? collision = tRay.Intersects(p);

            if (collision.HasValue)
            {
                return tRay.Position + tRay.Direction * collision.Value;
            }
            else
            {
                return new Vector3();
            }
        }


    };
}
