/*
 * Builds a ring puzzle: a hollow square tube of positions, size by size around and height layers
 * tall, centred on the origin with 4 units between neighbouring positions.
 */
using Microsoft.Xna.Framework;

namespace Cubism.Logic.Puzzles
{
    internal class Ring : Puzzle
    {
        private int size;
        private int height;

        /// <summary>
        /// Defines the diameter of the ring
        /// </summary>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Defines the height of the ring
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public Ring(int size, int height)
        {
            this.size = size;
            this.height = height;

            CreateCylinder(new Vector3(0, 0, 0), size, height, size);
            CreatePatches();

            Title = "Ring";
            // The text is built from Patches.Count after CreatePatches has run.
            ShapeInfo = Patches.Count + " pieces";
        }

        private void CreateCylinder(Vector3 position, int width, int height, int depth)
        {
            // Offset that centres the grid on position. For width 3 it is -4 on X, giving X
            // positions -4, 0 and 4.
            Vector3 dif = -new Vector3((width - 1) * 2, (height - 1) * 2, (depth - 1) * 2);

            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    for (int z = 0; z < depth; z++)
                    {
                        // Skips columns strictly inside the outline in X and Z, keeping only the
                        // outer wall. Size 3 gives 8 columns per layer, while a size of 2 or less
                        // has no inside to skip.
                        if (x > 0 && z > 0 && x < width - 1 && z < depth - 1)
                            continue;

                        AddPosition(position + dif + new Vector3(x * 4, y * 4, z * 4));
                    }
        }
    }
}
