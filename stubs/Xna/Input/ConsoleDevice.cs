// Stand-in for the Xbox 360 gamepad and screen (no XNA counterpart): pad One driven by commands from standard input or a test; `look` prints the last frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Input
{
    // Commands, one a line: a b x y start back lb rb up down left right (press in one update, release in the next),
    // ls X Y / rs X Y (hold a thumbstick, -1..1, Y up), lt V / rt V (hold a trigger, 0..1),
    // wait N (N updates pass before the next command), look (print Look()).
    public static class ConsoleDevice
    {
        private static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        private static readonly Dictionary<string, Buttons> buttonNames = new Dictionary<string, Buttons>
        {
            { "a", Buttons.A }, { "b", Buttons.B }, { "x", Buttons.X }, { "y", Buttons.Y },
            { "start", Buttons.Start }, { "back", Buttons.Back }, { "lb", Buttons.LeftShoulder }, { "rb", Buttons.RightShoulder },
            { "up", Buttons.DPadUp }, { "down", Buttons.DPadDown }, { "left", Buttons.DPadLeft }, { "right", Buttons.DPadRight }
        };

        private static int readerStarted;
        private static volatile Buttons pressed;
        private static volatile int waiting;
        private static Vector2 leftStick;
        private static Vector2 rightStick;
        private static float leftTrigger;
        private static float rightTrigger;
        private static volatile string lastFrame = "";

        public static void Enqueue(params string[] commandLines)
        {
            foreach (string line in commandLines)
            {
                commands.Enqueue(line);
            }
        }

        public static bool Idle
        {
            get { return commands.IsEmpty && waiting == 0 && pressed == 0; }
        }

        // One line per item the last frame drew through SpriteBatch, in draw order.
        public static string Look()
        {
            return lastFrame;
        }

        internal static GamePadState State()
        {
            StartReader();
            return new GamePadState(pressed, leftStick, rightStick, leftTrigger, rightTrigger);
        }

        // Called by Game.Run before each update: releases last update's press, or counts a wait down,
        // or runs commands until one takes this update (a press or a wait).
        internal static void Tick()
        {
            StartReader();
            if (pressed != 0)
            {
                pressed = 0;
                return;
            }
            if (waiting > 0)
            {
                waiting--;
                return;
            }
            // Taken off the queue only once run, so Idle never sees an empty queue before the command took effect.
            string line;
            while (commands.TryPeek(out line))
            {
                bool more = Run(line);
                commands.TryDequeue(out line);
                if (!more)
                {
                    return;
                }
            }
        }

        // Called by Game.Run after each draw.
        internal static void EndFrame()
        {
            lastFrame = string.Join("\n", SpriteBatch.Frame);
            SpriteBatch.Frame.Clear();
        }

        // True when the next command may run in the same update.
        private static bool Run(string line)
        {
            string[] words = line.Trim().ToLowerInvariant().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Buttons button;
                if (words.Length == 0)
                {
                    return true;
                }
                if (buttonNames.TryGetValue(words[0], out button))
                {
                    pressed = button;
                    return false;
                }
                switch (words[0])
                {
                    case "ls": leftStick = new Vector2(Number(words[1]), Number(words[2])); return true;
                    case "rs": rightStick = new Vector2(Number(words[1]), Number(words[2])); return true;
                    case "lt": leftTrigger = Number(words[1]); return true;
                    case "rt": rightTrigger = Number(words[1]); return true;
                    case "look": Console.WriteLine(Look()); return true;
                    case "wait":
                        int count = int.Parse(words[1], CultureInfo.InvariantCulture);
                        waiting = Math.Max(0, count - 1);
                        return count <= 0;
                }
            }
            catch (Exception exception) when (exception is FormatException || exception is IndexOutOfRangeException || exception is OverflowException)
            {
            }
            Console.Error.WriteLine("unknown command: " + line);
            return true;
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        // Started once, on first use; with no standard input or at its end the thread just stops.
        private static void StartReader()
        {
            if (Interlocked.Exchange(ref readerStarted, 1) == 0)
            {
                Thread reader = new Thread(ReadInput);
                reader.IsBackground = true;
                reader.Start();
            }
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
        }
    }
}
