/*
 * Draws a cube textured with a cube map, either to the current target or into a new 2D texture.
 * The constructor builds the cube mesh once, and LoadContent loads the effect and vertex
 * declaration. Render sets lights, ambient level and texture flags on the effect, then draws the
 * triangles in one pass. CreateTexture wraps Render with a temporary render target.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Cubism.Logic;
using Microsoft.Xna.Framework;
using GameEngine.ContentLoader;
using Cubism.Helpers;

namespace Cubism.Rendering
{
    class TextureCubeRenderer
    {
        Effect effect;
        WorldVertex[] vertices;
        short[] indicies;

        VertexDeclaration vertexDecl;

        public TextureCubeRenderer()
        {
            List<WorldVertex> verts = new List<WorldVertex>();
            List<short> inds = new List<short>();
            Matrix mtx = Matrix.Identity;
            MeshHelper.CreateCube(ref mtx, verts, inds, Color.White);
            vertices = verts.ToArray();
            indicies = inds.ToArray();

            // Each vertex is rebuilt with its position also passed as the second WorldVertex
            // argument, keeping the normal and color from the mesh.
            for (int i = 0; i < verts.Count; i++)
            {
                vertices[i] = new WorldVertex(verts[i].Position, verts[i].Position, verts[i].Normal, verts[i].color);
            }
        }

        public void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            effect = content.Load<Effect>("Effects\\Effect");

            vertexDecl = new VertexDeclaration(device, WorldVertex.VertexElements);
        }

        /// <summary>
        /// A new render target of the requested size is made on every call and is neither kept nor
        /// disposed here. It is cleared to transparent black, so pixels outside the cube stay
        /// empty.
        /// </summary>
        public Texture2D CreateTexture(GraphicsDevice device, TextureCube texture, Matrix world, Matrix view, Matrix projection, int width, int height)
        {
            var renderTarget = new RenderTarget2D(device, width, height, 0, SurfaceFormat.Color);
            device.SetRenderTarget(0, renderTarget);
            device.Clear(new Color(0, 0, 0, 0));

            Render(device, texture, world, view, projection);

            device.SetRenderTarget(0, null);

            return renderTarget.GetTexture();
        }

        public void Render(GraphicsDevice device, TextureCube texture, Matrix world, Matrix view, Matrix projection)
        {
            // Rebuilds the declaration when the device passed in is not the one it was made for.
            // LoadContent must have run first, because vertexDecl and effect start null.
            if (vertexDecl.GraphicsDevice != device)
            {
                vertexDecl = new VertexDeclaration(device, WorldVertex.VertexElements);
            }

            device.VertexDeclaration = vertexDecl;

            effect.Parameters["World"].SetValue(world);
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);

            // The front light points along -X, turned -42.5 degrees about Y and then 35 degrees
            // about X. The back light uses the opposite direction with black color, and the
            // ambient level is 0.5.
            Vector3 frontLightDirection = Vector3.Transform(new Vector3(-1, 0, 0), Matrix.CreateRotationY(MathHelper.ToRadians(-42.5f))*Matrix.CreateRotationX(MathHelper.ToRadians(35)));

            effect.Parameters["FrontLightDirection"].SetValue(frontLightDirection);
            effect.Parameters["FrontLightColor"].SetValue(Color.White.ToVector4());

            effect.Parameters["BackLightDirection"].SetValue(-frontLightDirection);
            effect.Parameters["BackLightColor"].SetValue(Color.Black.ToVector4());

            // Normal mapping and color tinting are switched off, and the cube map is the only
            // texture bound.
            effect.Parameters["NormalTexture"].SetValue((Texture)null);
            effect.Parameters["NormalWorld"].SetValue(Matrix.Identity);
            effect.Parameters["DarkStrength"].SetValue(0);

            float ambient = 0.5f;

            effect.Parameters["AmbientLight"].SetValue(new Vector4(ambient, ambient, ambient, 1));
            effect.Parameters["DoNotRenderNormalMapOnSides"].SetValue(false);

            effect.Parameters["UseColorTinting"].SetValue(false);
            effect.Parameters["NormalTextureEnabled"].SetValue(false);

            effect.Parameters["TextureEnabled"].SetValue(true);

            effect.Parameters["DiffuseTexture"].SetValue(texture);

            effect.CommitChanges();
            
            effect.CurrentTechnique = effect.Techniques[0];

            effect.Begin();
            
            effect.CurrentTechnique.Passes[0].Begin();

            // The primitive count is the index count divided by 3; for example, 36 indices draw 12
            // triangles.
            device.DrawUserIndexedPrimitives<WorldVertex>(PrimitiveType.TriangleList,
                vertices, 0, vertices.Length, indicies, 0, indicies.Length / 3);

            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }
    }
}
