// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): textures; a texture keeps the data set into it and draws nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        private Array data;

        // A blank texture loaded from an (empty) placeholder .xnb is 1x1.
        private Texture2D() : this(null, 1, 1)
        {
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            this.GraphicsDevice = graphicsDevice;
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public void GetData<T>(T[] data) where T : struct
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("Texture2D");
            }
            // Copies only what fits, with no size check; XNA throws when the array is too small
            // for the texture.
            if (this.data != null)
            {
                Array.Copy(this.data, data, Math.Min(this.data.Length, data.Length));
            }
        }

        public void SetData<T>(T[] data) where T : struct
        {
            this.data = (T[])data.Clone();
        }
    }

    public class TextureCube : Texture
    {
    }

    public class RenderTarget2D : GraphicsResource
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            this.GraphicsDevice = graphicsDevice;
            this.Width = width;
            this.Height = height;
            this.texture = new Texture2D(graphicsDevice, width, height);
            // As in XNA 3.1 the texture belongs to the render target: disposing the target disposes it.
            this.Disposing += delegate { this.texture.Dispose(); };
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, RenderTargetUsage usage)
            : this(graphicsDevice, width, height, numberLevels, format)
        {
        }

        internal int Width { get; private set; }
        internal int Height { get; private set; }

        // Nothing was drawn into it: a blank texture of its size, the same one each time.
        public Texture2D GetTexture()
        {
            return this.texture;
        }
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format)
        {
            // Size and format are dropped; XNA's buffer keeps them as Width, Height and Format.
            this.GraphicsDevice = graphicsDevice;
        }
    }
}
