// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Content): loads a blank object named after the asset when its .xnb placeholder exists.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        /// <summary>
        /// The service provider is neither kept nor checked; XNA throws ArgumentNullException when
        /// it is null.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            this.RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        // Looks for <program folder>/<RootDirectory>/<name>.xnb; the same name gives the same object again.
        public T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            object asset;
            if (!this.loaded.TryGetValue(name, out asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, this.RootDirectory.Replace('\\', '/'), name + ".xnb");
                if (!File.Exists(file))
                {
                    throw new ContentLoadException("Error loading \"" + name + "\". File not found.");
                }
                asset = Activator.CreateInstance(typeof(T), true);
                if (asset is GraphicsResource)
                {
                    ((GraphicsResource)asset).Name = name;
                }
                this.loaded[name] = asset;
            }
            return (T)asset;
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }
}
