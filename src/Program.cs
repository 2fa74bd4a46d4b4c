using GameEngine;

using Cubism.GameStates;

namespace Cubism
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Runs the game at 1280x720, starting in the main menu; the form is disposed once Run
            // returns.
            using (GameForm game = new GameForm(1280, 720, false, new MainMenu(12), true, false, false)) {
                game.Run();
            }
        }

        static GameForm frameworkStatic;
    }
}
