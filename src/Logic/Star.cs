/*
 * Builds a puzzle shaped as a centre cube with a straight arm of cubes along each of the six axis
 * directions, each arm with its own length. The constructor adds every position and then calls
 * CreatePatches, so the patches exist before InitPuzzle runs. The length properties only store
 * values; changing them later does not rebuild the shape.
 */
using Microsoft.Xna.Framework;

namespace Cubism.Logic
{
    /// <summary>
    /// A star shaped puzzle.
    /// </summary>
    class Star : Puzzle
    {
        private int up;
        private int down;
        private int forward;
        private int backward;
        private int right;
        private int left;


        public int Up
        {
            get { return up; }
            set { up = value; }
        }

        public int Down
        {
            get { return down; }
            set { down = value; }
        }

        public int Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        public int Backward
        {
            get { return backward; }
            set { backward = value; }
        }

        public int Right
        {
            get { return right; }
            set { right = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// Star(1, 1, 1, 1, 1, 1) gives 7 cubes. The centre cube has all six faces covered, so it
        /// gets no patch. Each arm cube has 5 exposed faces, which gives 30 patches. A count of
        /// zero or less adds no cubes on that arm.
        /// </summary>
        public Star(int forward, int left, int backward, int right, int up, int down, string title)
        {

            this.up = up;
            this.down = down;
            this.forward = forward;
            this.backward = backward;
            this.right = right;
            this.left = left;
            
            // The middle cube
            AddPosition(new Vector3(0, 0, 0));

            // The spacing of 4 matches the ±4 neighbour offsets that Puzzle uses to decide which
            // faces are exposed.
            float size = 4;

            // Forward
            for (int i = 1; i <= forward; i++)
            {
                AddPosition(Vector3.Forward * size * i);
            }


            // Left
            for (int i = 1; i <= left; i++)
            {
                AddPosition(Vector3.Left * size * i);
            }

            // Backward
            for (int i = 1; i <= backward; i++)
            {
                AddPosition(Vector3.Backward * size * i);
            }

            // Right
            for (int i = 1; i <= right; i++)
            {
                AddPosition(Vector3.Right * size * i);
            }

            // Up
            for (int i = 1; i <= up; i++)
            {
                AddPosition(Vector3.Up * size * i);
            }

            // Down
            for (int i = 1; i <= down; i++)
            {
                AddPosition(Vector3.Down * size * i);
            }

            CreatePatches();

            this.Title = title;
            // Uses the patch count because InitPuzzle creates one piece per patch.
            this.ShapeInfo = Patches.Count + " pieces";
        }
    }
}
