using Microsoft.Xna.Framework;

namespace Cubism.Logic
{
    /// <summary>
    /// A box shaped puzzle of x * y * z cubes.
    /// </summary>
    class Cube : Puzzle
    {
        public Cube(int x, int y, int z)
        {
            // Center the cubes around the origin.
            Vector3 offset = -new Vector3((x - 1) * 2, (y - 1) * 2, (z - 1) * 2);

            for (int i = 0; i < x; i++)
                for (int j = 0; j < y; j++)
                    for (int k = 0; k < z; k++)
                        AddPosition(offset + new Vector3(i * 4, j * 4, k * 4));

            CreatePatches();

            Title = x + "x" + y + "x" + z;
            ShapeInfo = Patches.Count + " pieces";
        }
    }
}
