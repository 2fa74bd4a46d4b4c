/*
 * Vertex layout for world geometry: position, normal, a three-component texture coordinate and a
 * packed colour. VertexElements describes the same layout to the graphics device, so field order,
 * element offsets and SizeInBytes must change together.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Cubism.Rendering
{
    struct WorldVertex
    {
        /// <summary>
        /// Three Vector3 fields take 36 bytes and the Color 4 more, giving 40, which matches the
        /// last element's offset of 36 plus its 4 bytes.
        /// </summary>
        public const int SizeInBytes = 10 * 4;
        public Vector3 Position;
        public Vector3 Normal;
        public Vector3 TextureCoord;
        public Color color;

        /// <summary>
        /// Offsets 0, 12, 24 and 36 follow the field order, and a new array is returned on each
        /// read.
        /// </summary>
        public static VertexElement[] VertexElements
        {
            get
            {
                return new VertexElement[]
                {
                    new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                    new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
                    new VertexElement(0, sizeof(float) * 6, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                    new VertexElement(0, sizeof(float) * 9, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
                };
            }
        }

        public WorldVertex(Vector3 position, Vector2 texCoords, Vector3 normal, Color color)
        {
            Position = position;
            Normal = normal;
            // Two-component coordinates are widened with z set to 0.
            TextureCoord = new Vector3(texCoords, 0);
            this.color = color;
        }

        public WorldVertex(Vector3 position, Vector3 texCoords, Vector3 normal, Color color)
        {
            Position = position;
            Normal = normal;
            TextureCoord = texCoords;
            this.color = color;
        }
    }
}
