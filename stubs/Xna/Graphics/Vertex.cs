// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): vertex declaration and elements; plain, nothing is read from them.
namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
            this.GraphicsDevice = graphicsDevice;
        }
    }

    public struct VertexElement
    {
        /// <summary>
        /// Every argument is dropped, whereas XNA's element keeps each one as a property.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    public enum VertexElementFormat
    {
        Vector3,
        Color
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        TextureCoordinate,
        Color
    }
}
