// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Game): no window; runs Update then Draw 60 times a second until Exit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan lastRealTime;
        private TimeSpan nextFrame;
        private bool exiting;

        public GameComponentCollection Components { get; } = new GameComponentCollection();

        public GameServiceContainer Services { get; } = new GameServiceContainer();

        // Fixed time step: each update is 1/60 s of game time; real time is measured. No catching up after a slow frame.
        public void Run()
        {
            // A title runs in its own folder, as on the Xbox, so its relative paths find its content.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            // Components are initialized here directly; this Game has no virtual Initialize or
            // LoadContent for a subclass to override, as XNA's Game has.
            foreach (IGameComponent component in this.Components)
            {
                component.Initialize();
            }
            this.Components.Initialized = true;
            this.clock.Start();
            TimeSpan totalGameTime = TimeSpan.Zero;
            while (!this.exiting)
            {
                TimeSpan now = this.clock.Elapsed;
                GameTime gameTime = new GameTime(now, now - this.lastRealTime, totalGameTime, Step);
                this.lastRealTime = now;
                ConsoleDevice.Tick();
                this.Update(gameTime);
                if (this.exiting)
                {
                    break;
                }
                this.Draw(gameTime);
                ConsoleDevice.EndFrame();
                totalGameTime += Step;
                this.nextFrame += Step;
                TimeSpan wait = this.nextFrame - this.clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                else
                {
                    this.nextFrame = this.clock.Elapsed;
                }
            }
        }

        public void Exit()
        {
            this.exiting = true;
        }

        public void ResetElapsedTime()
        {
            this.lastRealTime = this.clock.Elapsed;
            this.nextFrame = this.clock.Elapsed;
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Components update in the order they were added, with no Enabled or UpdateOrder
            // check; XNA skips disabled components and sorts by UpdateOrder.
            foreach (IGameComponent component in new List<IGameComponent>(this.Components))
            {
                IUpdateable updateable = component as IUpdateable;
                if (updateable != null)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Dispose()
        {
        }
    }
}
