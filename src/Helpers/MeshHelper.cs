/*
 * Builds colored box geometry into vertex and index lists owned by the caller. CreateCube emits
 * six quads by rotating one face, the square at z = 1 spanning -1 to 1, before applying the
 * caller's world matrix, so the cube spans -1 to 1 on each axis before that matrix. Each quad
 * appends four vertices and six indices offset from the list's current length, so a cube adds 24
 * vertices and 36 indices and several shapes can share the same lists.
 */
using Cubism.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Cubism.Helpers
{
    static class MeshHelper
    {
        public static void CreateCube(ref Matrix world, List<WorldVertex> vertices, List<short> indices, Color color)
        {
            // Top
            CreateSide(ref world, vertices, indices, color);

            // Bottom
            Matrix rotationMatrix = Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(180), 0);
            // Rotation is multiplied before world, so each face is turned about the cube's own
            // centre before the caller's placement.
            Matrix worldMatrix = rotationMatrix * world;
            CreateSide(ref worldMatrix, vertices, indices, color);

            // Left
            rotationMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(90), 0, 0);
            worldMatrix = rotationMatrix * world;
            CreateSide(ref worldMatrix, vertices, indices, color);

            // Right
            rotationMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(-90), 0, 0);
            worldMatrix = rotationMatrix * world;
            CreateSide(ref worldMatrix, vertices, indices, color);

            // Front
            rotationMatrix = Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(90), 0);
            worldMatrix = rotationMatrix * world;
            CreateSide(ref worldMatrix, vertices, indices, color);

            // Back
            rotationMatrix = Matrix.CreateFromYawPitchRoll(0, MathHelper.ToRadians(-90), 0);
            worldMatrix = rotationMatrix * world;
            CreateSide(ref worldMatrix, vertices, indices, color);
        }

        public static void CreateSide(ref Matrix world, List<WorldVertex> vertices, List<short> indices, Color color)
        {
            CreateSide(ref world, vertices, indices, color, false);
        }

        /// <summary>
        /// The flip flag reverses both the normal and the triangle winding, so the quad faces the
        /// opposite way.
        /// </summary>
        public static void CreateSide(ref Matrix world, List<WorldVertex> vertices, List<short> indices, Color color, bool flip)
        {
            // Corner
            Vector3 c1 = Vector3.Transform(new Vector3(1, 1, 1), world);
            Vector3 c2 = Vector3.Transform(new Vector3(-1, 1, 1), world);
            Vector3 c3 = Vector3.Transform(new Vector3(-1, -1, 1), world);
            Vector3 c4 = Vector3.Transform(new Vector3(1, -1, 1), world);

            // Normal
            Vector3 normal = Vector3.TransformNormal(new Vector3(0, 0, 1), world);
            // TransformNormal ignores translation; normalizing restores unit length when world
            // scales.
            normal.Normalize();
            if (flip)
            {
                normal = -normal;
            }

            // Create vertices
            int i1 = vertices.Count;
            // i1 is the index of the first new vertex, so the indices refer to this quad even when
            // the lists already hold other geometry; because indices are cast to short, the vertex
            // list must stay under 32768 entries. Corners get texture coordinates (0,0), (1,0),
            // (1,1), (0,1) in order.
            vertices.Add(new WorldVertex(c1, new Vector2(0, 0), normal, color));
            vertices.Add(new WorldVertex(c2, new Vector2(1, 0), normal, color));
            vertices.Add(new WorldVertex(c3, new Vector2(1, 1), normal, color));
            vertices.Add(new WorldVertex(c4, new Vector2(0, 1), normal, color));

            // Create indices
            if (!flip)
            {
                // Triangles (0,2,1) and (0,3,2) split the quad along the c1–c3 diagonal; the
                // flipped branch lists the same triangles with their vertex order reversed.
                indices.Add((short)(i1 + 0));
                indices.Add((short)(i1 + 2));
                indices.Add((short)(i1 + 1));

                indices.Add((short)(i1 + 0));
                indices.Add((short)(i1 + 3));
                indices.Add((short)(i1 + 2));
            }
            else
            {
                indices.Add((short)(i1 + 0));
                indices.Add((short)(i1 + 1));
                indices.Add((short)(i1 + 2));

                indices.Add((short)(i1 + 0));
                indices.Add((short)(i1 + 2));
                indices.Add((short)(i1 + 3));
            }
        }
    }
}
