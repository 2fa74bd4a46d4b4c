// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GraphicsDeviceManager): makes the plain device at the preferred back-buffer size.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        private GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
        }

        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public bool IsFullScreen { get; set; }

        // The stand-in device is never lost, so it is never reset.
        public event EventHandler DeviceReset;

        // Made on first use, once the back-buffer size is set.
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if (this.device == null)
                {
                    this.device = new GraphicsDevice(this.PreferredBackBufferWidth, this.PreferredBackBufferHeight);
                }
                return this.device;
            }
        }
    }
}
