// Stand-in for the maker's engine (GameEngine.ContentLoader.ContentTracker): a ContentManager that remembers the names it loaded.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace GameEngine.ContentLoader
{
    public class ContentTracker : ContentManager
    {
        private readonly List<string> loadedAssetNames = new List<string>();

        public ContentTracker(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
        }

        public new T Load<T>(string assetName)
        {
            T asset = base.Load<T>(assetName);
            if (!this.loadedAssetNames.Contains(assetName))
            {
                this.loadedAssetNames.Add(assetName);
            }
            return asset;
        }

        public List<string> GetLoadedAssetNames()
        {
            return new List<string>(this.loadedAssetNames);
        }

        public void Release(string assetName)
        {
            this.loadedAssetNames.Remove(assetName);
        }
    }
}
