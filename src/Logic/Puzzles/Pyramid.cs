using Microsoft.Xna.Framework;

namespace Cubism.Logic.Puzzles
{
    /// <summary>
    /// A pyramid shaped puzzle: layers of size, size - 2, ... cubes going up.
    /// </summary>
    class Pyramid : Puzzle
    {
        public Pyramid(int size)
        {
            // Center the layers vertically around the origin.
            int layers = (size + 1) / 2;
            // Layers sit 4 apart, so this start centres them: size 5 gives 3 layers at y -4, 0, 4.
            float bottom = -(layers - 1) * 2;

            int offset = 0;
            for (int i = size; i > 0; i -= 2)
            {
                CreateLayer(new Vector3(0, bottom + offset * 4, 0), i);
                offset++;
            }

            CreatePatches();

            Title = "Pyramid";
            ShapeInfo = Patches.Count + " pieces";
        }

        private void CreateLayer(Vector3 position, int width)
        {
            // Half the span of the 4-unit grid, so the layer centres on position: width 3 gives
            // -4, 0, 4.
            Vector3 offset = -new Vector3((width - 1) * 2, 0, (width - 1) * 2);

            for (int x = 0; x < width; x++)
                for (int z = 0; z < width; z++)
                    AddPosition(position + offset + new Vector3(x * 4, 0, z * 4));
        }
    }
}
