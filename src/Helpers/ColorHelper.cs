/*
 * Returns random colors: with a given probability a fully random RGB color, otherwise one of
 * twenty fixed palette entries held by a single static RandomColors instance shared by every
 * caller. The caller's Random drives both the choice and the color itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Cubism.Helpers
{
    public static class ColorHelper
    {
        private static RandomColors randomColors = new RandomColors();

        public static Color RandomColor(Random rnd, double probabilityForTrueRandomColor)
        {
            Color result;
            // NextDouble lies in [0, 1), so a probability of 0 or less always takes the palette
            // and 1 or more always takes a random color; with 0.25 about one call in four gets a
            // random color.
            if (rnd.NextDouble() < probabilityForTrueRandomColor)
            {
                result = new Color(new Vector3((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble()));
            }
            else
            {
                result = randomColors.GetNext(rnd);
            }
            return result;
        }

        class RandomColors
        {
            private List<Color> colors;

            public RandomColors()
            {
                colors = new List<Color>();
                AddColor(Color.White);
                AddColor(Color.Red);
                AddColor(Color.Blue);
                AddColor(Color.Yellow);
                AddColor(Color.Green);
                AddColor(Color.Brown);
                AddColor(Color.Orange);
                AddColor(Color.PaleGreen);
                AddColor(Color.Pink);
                AddColor(Color.RoyalBlue);
                AddColor(Color.DarkRed);
                AddColor(Color.DarkOrchid);
                AddColor(Color.DarkGreen);
                AddColor(Color.Cyan);
                AddColor(Color.Magenta);
                AddColor(Color.CornflowerBlue);
                AddColor(Color.DarkBlue);
                AddColor(Color.DarkGray);
                AddColor(Color.Gray);
                AddColor(new Color(64, 64, 64));

            }

            public void AddColor(Color color)
            {
                colors.Add(color);
            }

            public Color GetNext(Random rnd)
            {
                // Next(Count) returns 0 to Count - 1, so each palette entry, including any added
                // later through AddColor, has an equal chance.
                return colors[rnd.Next(colors.Count)];
            }
        }
    }
}
