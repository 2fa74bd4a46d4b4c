/*
 * Turns a list of patches into one combined triangle mesh and draws it with a single call. Each
 * patch adds a 3 by 3 centre quad plus up to eight filler quads around it, one per set Connected
 * flag. All vertices are transformed into world space while the mesh is built. Render rebuilds the
 * mesh only when it gets a different list object or a different count. Refresh forces the next
 * rebuild, and UsePatchColors calls it because colours are baked into the vertices.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Cubism.Logic;
using GameEngine.ContentLoader;

namespace Cubism.Rendering
{
    /// <summary>
    /// Manages the renderer to render patches
    /// </summary>
    internal class PatchRenderer : Renderer<Cubism.Logic.Patch>
    {
        /// <summary>
        /// A flat rectangle in a patch's local space at a fixed Z, given by its centre and
        /// half-extents, which appends itself to a shared vertex and index list.
        /// </summary>
        private class Quad
        {
            Vector3[] positions;
            int index;

            Vector3 position;
            Vector3 size;
            Vector3 normal;
            Color color;

            Vector2 texCoordPosition;
            Vector2 texCoordSize;

            public Quad(Vector3 position, Vector3 size, Vector3 normal, Color color)
            {
                this.position = position;
                this.size = size;
                this.normal = normal;
                this.color = color;

                texCoordPosition = new Vector2(position.X, position.Y);
                texCoordSize = new Vector2(size.X, size.Y);

                positions = new Vector3[4];
                // Corners run (+x,+y), (-x,+y), (-x,-y), (+x,-y) around the centre; size.Z is 0,
                // so all four share the centre's Z.
                positions[0] = position + size;
                positions[1] = position + new Vector3(-size.X, size.Y, 0);
                positions[2] = position - size;
                positions[3] = position + new Vector3(size.X, -size.Y, 0);
            }

            public void CreateMesh(List<WorldVertex> vertices, List<short> indicies, ref Matrix world, ref Vector3 textureCenter, bool useColor, ref Color color)
            {
                // New indices start after the vertices already in the list, so many quads can
                // share one buffer.
                int index = vertices.Count;

                // color is a ref parameter, so replacing it with the quad's own colour also
                // changes the caller's variable.
                if (!useColor)
                    color = this.color;

                vertices.Add(CreateWorldVertex(positions[0], ref world, ref textureCenter, ref color));
                vertices.Add(CreateWorldVertex(positions[1], ref world, ref textureCenter, ref color));
                vertices.Add(CreateWorldVertex(positions[2], ref world, ref textureCenter, ref color));
                vertices.Add(CreateWorldVertex(positions[3], ref world, ref textureCenter, ref color));

                // Two triangles, (0,1,2) and (0,2,3), cover the quad with the same winding.
                // Indices are shorts, so the combined mesh can index at most 32767 vertices; at 36
                // vertices per fully connected patch that is about 910 patches.
                indicies.Add((short)index);
                indicies.Add((short)(index + 1));
                indicies.Add((short)(index + 2));

                indicies.Add((short)index);
                indicies.Add((short)(index + 2));
                indicies.Add((short)(index + 3));
            }

            private WorldVertex CreateWorldVertex(Vector3 position, ref Matrix world, ref Vector3 textureCenter, ref Color color)
            {
                Vector3 worldPosition;
                Vector3.Transform(ref position, ref world, out worldPosition);

                Vector3 worldInnerPosition;
                // The texture coordinate comes from a point one unit behind the surface along
                // local -Z, measured from textureCenter in world space. This gives a 3D coordinate
                // rather than a 2D UV.
                Vector3 innerPosition = position; innerPosition.Z -= 1;
                Vector3.Transform(ref innerPosition, ref world, out worldInnerPosition);

                Vector3 textureCoord;
                Vector3.Subtract(ref worldInnerPosition, ref textureCenter, out textureCoord);

                Vector3 norm;
                // TransformNormal ignores the matrix's translation, so only the normal's direction
                // follows the patch.
                Vector3.TransformNormal(ref normal, ref world, out norm);

                return new WorldVertex(worldPosition, textureCoord, norm, color);
            }
        }

        private List<WorldVertex> verticesList;
        private List<short> indiciesList;

        private Quad[] quads;

        private Vector3 textureCenter;
        public Vector3 TextureCenter { get { return textureCenter; } set { textureCenter = value; } }

        /// <summary>
        /// Constructs a patch renderer
        /// </summary>
        public PatchRenderer()
        {
            verticesList = new List<WorldVertex>();
            indiciesList = new List<short>();

            textureCenter = new Vector3(0, 0, 0);

            // Quad 8 is the centre and spans -1.5 to 1.5. The edge strips 2 units out are 3 by 1,
            // and the corner quads at (±2,±2) are 1 by 1, so together they cover -2.5 to 2.5. The
            // fillers run clockwise from the top: 0 top, 1 top-right, 2 right, on to 7 top-left.
            quads = new Quad[9];
            Color clr1 = new Color(190, 190, 190, 255);
            // Scales all four channels of clr1 by 0.85, alpha included; 190, for example, becomes
            // about 161.5 before conversion back to bytes.
            Color clr2 = new Color(clr1.ToVector4() * 0.85f);
            float s1 = 1.5f;
            float s2 = 0.5f;
            float p2 = 2;
            quads[0] = new Quad(new Vector3(0, p2, 0.5f), new Vector3(s1, s2, 0), new Vector3(0, 0, -1), clr2);
            quads[1] = new Quad(new Vector3(p2, p2, 0.5f), new Vector3(s2, s2, 0), new Vector3(0, 0, -1), clr2);
            quads[2] = new Quad(new Vector3(p2, 0, 0.5f), new Vector3(s2, s1, 0), new Vector3(0, 0, -1), clr2);
            quads[3] = new Quad(new Vector3(p2, -p2, 0.5f), new Vector3(s2, s2, 0), new Vector3(0, 0, -1), clr2);
            quads[4] = new Quad(new Vector3(0, -p2, 0.5f), new Vector3(s1, s2, 0), new Vector3(0, 0, -1), clr2);
            quads[5] = new Quad(new Vector3(-p2, -p2, 0.5f), new Vector3(s2, s2, 0), new Vector3(0, 0, -1), clr2);
            quads[6] = new Quad(new Vector3(-p2, 0, 0.5f), new Vector3(s2, s1, 0), new Vector3(0, 0, -1), clr2);
            quads[7] = new Quad(new Vector3(-p2, p2, 0.5f), new Vector3(s2, s2, 0), new Vector3(0, 0, -1), clr2);
            quads[8] = new Quad(new Vector3(0, 0, 0.5f), new Vector3(s1, s1, 0), new Vector3(0, 0, -1), clr1);
        }

        bool usePatchColors;
        public bool UsePatchColors
        {
            get { return usePatchColors; }
            set
            {
                // Rebuilds only on an actual change, since colours are baked into the vertex data.
                bool changed = usePatchColors != value;
                usePatchColors = value;
                if (changed)
                    Refresh();
            }
        }

        private void CreateMeshSinglePatch(Cubism.Logic.Patch patch)
        {
            Matrix world = patch.World;
            Color color = patch.Color;

            float ga = 0.5f;
            // Half-brightness version of the patch colour, passed to the filler quads.
            Color grooveColor = new Color(color.ToVector3() * ga);

            for (int i = 0; i < 8; i++)
            {
                if (!patch.Connected[i])
                    continue;

                quads[i].CreateMesh(verticesList, indiciesList, ref world, ref textureCenter, false, ref grooveColor);
            }

            // The centre quad takes the patch's own colour when UsePatchColors or the patch's
            // AlwaysUseColor is set, otherwise its built-in grey.
            quads[8].CreateMesh(verticesList, indiciesList, ref world, ref textureCenter, UsePatchColors || patch.AlwaysUseColor, ref color);
        }

        public void SetPatches(List<Patch> patches)
        {
            foreach (Cubism.Logic.Patch patch in patches)
            {
                CreateMeshSinglePatch(patch);
            }

            // The combined arrays replace the ones Render draws; the lists are cleared so the next
            // build starts empty.
            vertices = verticesList.ToArray();
            indcies = indiciesList.ToArray();

            verticesList.Clear();
            indiciesList.Clear();
        }

        List<Patch> lastRenderedObjects;
        int lastRenderedObjectsCount;

        /// <summary>
        /// Loads the effect
        /// </summary>
        /// <param name="device"></param>
        /// <param name="content"></param>
        public override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            base.LoadContent(device, content);
        }

        /// <summary>
        /// Renders the mesh once
        /// </summary>
        /// <param name="device"></param>
        /// <param name="world"></param>
        /// <param name="view"></param>
        /// <param name="projection"></param>
        public override void Render(List<Patch> objects, GraphicsDevice device, Matrix world, Matrix view, Matrix projection)
        {
            if (objects.Count == 0)
                return;

            // Changes to patches inside the same list that leave its count unchanged are not
            // detected here; Refresh is needed for them.
            if (lastRenderedObjects != objects || objects.Count != lastRenderedObjectsCount)
            {
                SetPatches(objects);
            }

            lastRenderedObjects = objects;
            lastRenderedObjectsCount = objects.Count;

            base.Render(objects, device, world, view, projection);

            // Vertices are already in world space from mesh building, so World and NormalWorld are
            // set to identity instead of the world argument.
            effect.Parameters["NormalWorld"].SetValue(Matrix.Identity);
            effect.CommitChanges();

            effect.Parameters["World"].SetValue(Matrix.Identity);

            effect.Begin();
            effect.Techniques[0].Passes[0].Begin();
            // Each triangle uses three indices, so the primitive count is the index count divided
            // by 3.
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, indcies, 0, indcies.Length / 3);

            effect.Techniques[0].Passes[0].End();
            effect.End();
        }

        internal void Refresh()
        {
            // A list's Count is never -1, so the next Render always rebuilds the mesh.
            lastRenderedObjectsCount = -1;
        }
    }
}
