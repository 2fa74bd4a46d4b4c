using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Cubism.GameStates;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cubism.Tests
{
    /// <summary>
    /// Starts the game as the program does (Program.Main, on its own thread) and drives it through the console device.
    /// </summary>
    sealed class GameRunner : IDisposable
    {
        private readonly Thread thread;
        private Exception failure;

        public string Home { get; }

        public GameRunner(string home = null)
        {
            this.Home = home ?? Directory.CreateTempSubdirectory("cubism-home").FullName;
            // HOME is process-wide, so only one runner may be alive at a time; the assembly
            // attribute above turns off parallel tests for that reason. Passing an earlier Home
            // makes the game start on the profiles saved there.
            Environment.SetEnvironmentVariable("HOME", this.Home);
            // Main is not public, so it is found by reflection and must stay static and take a
            // string array.
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            this.thread = new Thread(() =>
            {
                try
                {
                    main.Invoke(null, new object[] { new string[0] });
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps what Main threw, so the inner exception is kept; Do and
                    // Dispose then fail the test with the game's own error.
                    this.failure = e.InnerException;
                }
            });
            this.thread.Start();
            this.Do("wait 60");
        }

        /// <summary>Runs the commands, lets the screen settle and returns what the last frame drew.</summary>
        public string Do(params string[] commands)
        {
            ConsoleDevice.Enqueue(commands);
            ConsoleDevice.Enqueue("wait 30");
            // The loop also stops when the game thread ends or after 60 seconds, so a crashed or
            // hung game cannot block the test forever; the failure check below reports the crash.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!ConsoleDevice.Idle && this.thread.IsAlive && DateTime.Now < end)
            {
                Thread.Sleep(10);
            }
            Assert.Null(this.failure);
            return ConsoleDevice.Look();
        }

        /// <summary>True when the program has ended within the given time.</summary>
        public bool Ended(int milliseconds)
        {
            return this.thread.Join(milliseconds);
        }

        public void Dispose()
        {
            if (this.thread.IsAlive)
            {
                // Exit is asked of the running game, and Join waits for Main to return. The
                // failure is checked again afterwards, so an exception during shutdown still fails
                // the test.
                MainMenu.FrameWorkStatic.Exit();
                this.thread.Join();
            }
            Assert.Null(this.failure);
        }
    }
}
