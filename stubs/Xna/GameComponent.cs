// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): game components, their collection and the service container.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        void Update(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable
    {
        public GameComponent(Game game)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    // A component added once the game runs is initialized when added.
    public class GameComponentCollection : Collection<IGameComponent>
    {
        internal bool Initialized;

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (this.Initialized)
            {
                item.Initialize();
            }
        }
    }

    // Nothing is registered in it; it is the provider handed to content managers.
    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
