using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Cubism.Helpers;

namespace Cubism.Rendering
{
    /// <summary>
    /// Renders a small pulsing cube at each point where pieces intersect.
    /// </summary>
    internal class IntersectionRenderer : Renderer<Vector3>
    {
        private Color color;
        private Color pulseColor;
        private float time;

        public IntersectionRenderer(Color color, Color pulseColor)
        {
            this.color = color;
            this.pulseColor = pulseColor;

            // Empty at first; Render draws nothing until CreateMesh supplies points.
            vertices = new WorldVertex[0];
            indcies = new short[0];
        }

        /// <summary>
        /// Builds a cube at each of the points.
        /// </summary>
        public void CreateMesh(List<Vector3> points)
        {
            List<WorldVertex> verticesList = new List<WorldVertex>();
            List<short> indiciesList = new List<short>();

            foreach (Vector3 point in points)
            {
                // Each point gets a cube scaled by 0.6; an empty list leaves the mesh empty and
                // turns drawing off.
                Matrix world = Matrix.CreateScale(0.6f) * Matrix.CreateTranslation(point);
                MeshHelper.CreateCube(ref world, verticesList, indiciesList, color);
            }

            // The mesh is replaced, not appended to; indices are 16-bit, so the total vertex count
            // must fit in a short.
            vertices = verticesList.ToArray();
            indcies = indiciesList.ToArray();
        }

        public override void Update(GameTime gameTime)
        {
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Swings between color and pulseColor at 6 rad/s, one full pulse about every 1.05 s.
            Color current = Color.Lerp(color, pulseColor, 0.5f + (float)Math.Sin(time * 6) * 0.5f);
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].color = current;
        }

        public override void Render(List<Vector3> objects, GraphicsDevice device, Matrix world, Matrix view, Matrix projection)
        {
            // The objects list is never read, so a null list is accepted; the mesh comes only from
            // CreateMesh.
            if (vertices.Length == 0)
                return;

            base.Render(objects, device, world, view, projection);

            effect.Parameters["NormalWorld"].SetValue(Matrix.Identity);

            effect.Begin();
            effect.Techniques[0].Passes[0].Begin();
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, indcies, 0, indcies.Length / 3);
            effect.Techniques[0].Passes[0].End();
            effect.End();
        }
    }
}
