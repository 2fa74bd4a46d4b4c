// Stand-in for the Bloom post-process renderer (Cubism.Rendering.Bloom): plain renderer stand-in, keeps its settings, draws nothing.
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cubism.Rendering.Bloom
{
    public class BloomSettings
    {
        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings(), new BloomSettings(), new BloomSettings(), new BloomSettings(),
            new BloomSettings(), new BloomSettings(), new BloomSettings(), new BloomSettings()
        };
    }

    public class BloomRenderer
    {
        private BloomSettings settings;

        public BloomRenderer(BloomSettings settings)
        {
            this.settings = settings;
        }

        public void LoadContent(GraphicsDevice device, ContentTracker content)
        {
        }

        public void UnloadContent()
        {
        }

        public void Render(GraphicsDevice device, GameTime gameTime)
        {
        }
    }
}
