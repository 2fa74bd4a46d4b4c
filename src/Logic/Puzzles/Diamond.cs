/*
 * Builds a diamond-shaped puzzle from square layers of cube positions four units apart. Layers
 * shrink by two per step both above and below the widest middle layer, and once all positions are
 * added CreatePatches groups them into the pieces counted for ShapeInfo.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Cubism.Logic.Puzzles
{
    class Diamond : Puzzle
    {
        /// <summary>
        /// Setting Size changes only this field; the positions are built once in the constructor.
        /// </summary>
        int size;

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public Diamond(int size)
        {
            this.size = size;

            int offset = 0;
            // Upward layers: for size 5 they are 5, 3 and 1 wide at heights 0, 4 and 8. An even
            // size ends with a width of 0, which adds no positions.
            for (int i = size; i >= 0; i -= 2)
            {
                CreateCube(new Vector3(0, -0, 0) + new Vector3(0, 0, 0) + new Vector3(0, offset * 4, 0), i, 1, i);
                offset++;
            }

            offset = 1;
            // Downward layers start one step below the middle so the widest layer is not repeated:
            // for size 5, widths 3 and 1 at heights -4 and -8.
            for (int i = size - 2; i >= 0; i -= 2)
            {
                CreateCube(new Vector3(0, -0, 0) + new Vector3(0, 0, 0) + new Vector3(0, -offset * 4, 0), i, 1, i);
                offset++;
            }

            CreatePatches();

            Title = "Diamond";
            ShapeInfo = Patches.Count + " pieces";
        }

        private void CreateCube(Vector3 position, int width, int height, int depth)
        {
            // Centres the block on position: for width 3 the x offsets are -4, 0 and 4, and a
            // height of 1 gives no vertical offset.
            Vector3 offset = -new Vector3(
                (width - 1) * 2,
                (height - 1) * 2,
                (depth - 1) * 2);

            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    for (int z = 0; z < depth; z++)
                        AddPosition(position + offset + new Vector3(x * 4, y * 4, z * 4));

        }

    }
}
