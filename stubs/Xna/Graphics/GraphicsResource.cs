// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics.GraphicsResource): name, device and disposal of a plain resource.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        public string Name { get; set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }
        public bool IsDisposed { get; private set; }

        public event EventHandler Disposing;

        /// <summary>
        /// Frees nothing here, unlike XNA, which releases the device resource.
        /// </summary>
        public void Dispose()
        {
            if (!this.IsDisposed)
            {
                if (this.Disposing != null)
                {
                    this.Disposing(this, EventArgs.Empty);
                }
                this.IsDisposed = true;
            }
        }
    }
}
