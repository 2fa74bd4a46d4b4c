// Stand-in for the maker's GUI library TitanUI: the skin gives a design for any name and loads the frames (<skin folder>/<frame>) and fonts (Fonts/<name>) through the ContentManager.
using System.Collections.Generic;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework.Graphics;
using TitanUI.Designs;

namespace TitanUI
{
    public class Skin
    {
        private readonly string folder;
        private readonly DesignCollection designs = new DesignCollection();
        private readonly Dictionary<string, Texture2D> frames = new Dictionary<string, Texture2D>();
        private readonly Dictionary<string, SpriteFont> fonts = new Dictionary<string, SpriteFont>();
        private ContentTracker content;

        /// <summary>path is the skin's folder as the game names it, e.g. "Content\Gui"; width and height are its sheet's size.</summary>
        public Skin(string path, int width, int height)
        {
            this.folder = path.Replace('\\', '/');
            if (this.folder.StartsWith("Content/"))
            {
                this.folder = this.folder.Substring("Content/".Length);
            }
        }

        public DesignCollection Designs
        {
            get { return this.designs; }
        }

        public void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            this.content = content;
            this.frames.Clear();
            this.fonts.Clear();
        }

        internal Texture2D GetFrame(string name)
        {
            Texture2D frame;
            if (!this.frames.TryGetValue(name, out frame))
            {
                frame = this.content.Load<Texture2D>(this.folder + "/" + name);
                this.frames[name] = frame;
            }
            return frame;
        }

        internal SpriteFont GetFont(string name)
        {
            SpriteFont font;
            if (!this.fonts.TryGetValue(name, out font))
            {
                font = this.content.Load<SpriteFont>("Fonts/" + name);
                this.fonts[name] = font;
            }
            return font;
        }
    }

    public class DesignCollection
    {
        private readonly Dictionary<string, Design> designs = new Dictionary<string, Design>();

        public Design this[string name]
        {
            get
            {
                Design design;
                if (!this.designs.TryGetValue(name, out design))
                {
                    design = new Design();
                    this.designs[name] = design;
                }
                return design;
            }
        }
    }
}
