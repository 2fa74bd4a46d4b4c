// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): plain renderer stand-in, keeps state, draws nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        private readonly Viewport backBuffer;

        internal RenderTarget2D RenderTarget;

        internal GraphicsDevice(int width, int height)
        {
            this.backBuffer = new Viewport { Width = width, Height = height };
            this.Viewport = this.backBuffer;
        }

        public Viewport Viewport { get; private set; }
        public RenderState RenderState { get; } = new RenderState();
        public VertexDeclaration VertexDeclaration { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        // As on XNA, the viewport becomes the whole target, or the back buffer again with null.
        public void SetRenderTarget(int index, RenderTarget2D renderTarget)
        {
            // The index is ignored: each call replaces the one target kept, where XNA keeps a
            // separate target for each index.
            this.RenderTarget = renderTarget;
            this.Viewport = renderTarget == null ? this.backBuffer : new Viewport { Width = renderTarget.Width, Height = renderTarget.Height };
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount)
        {
        }
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public CompareFunction DepthBufferFunction { get; set; } = CompareFunction.LessEqual;
    }
}
