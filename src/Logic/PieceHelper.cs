/*
 * Maps a cell index to one of 16 integer offsets running clockwise around the border of a 5×5 grid
 * centred on the origin, starting at the top-left corner (-2, -2) and going along the top, down
 * the right, back along the bottom and up the left.
 */
using Microsoft.Xna.Framework;

namespace Cubism.Logic
{
    internal class PieceHelper
    {
        private Vector2[] gridCoords;

        #region contructor

        public PieceHelper()
        {
            gridCoords = new Vector2[16];

            // Up
            gridCoords[0] = new Vector2(-2, -2);
            gridCoords[1] = new Vector2(-1, -2);
            gridCoords[2] = new Vector2(0, -2);
            gridCoords[3] = new Vector2(1, -2);
            gridCoords[4] = new Vector2(2, -2);

            // Right
            gridCoords[5] = new Vector2(2, -1);
            gridCoords[6] = new Vector2(2, 0);
            gridCoords[7] = new Vector2(2, 1);
            gridCoords[8] = new Vector2(2, 2);

            // Down
            gridCoords[9] = new Vector2(1, 2);
            gridCoords[10] = new Vector2(0, 2);
            gridCoords[11] = new Vector2(-1, 2);
            gridCoords[12] = new Vector2(-2, 2);

            // Left
            gridCoords[13] = new Vector2(-2, 1);
            gridCoords[14] = new Vector2(-2, 0);
            gridCoords[15] = new Vector2(-2, -1);
        }

        #endregion

        #region Accessor methods

        /// <summary>
        /// Any index wraps into 0 to 15, so callers can step past either end: -1 becomes 15, giving
        /// (-2, -1), and 33 becomes 33 % 16 = 1, giving (-1, -2).
        /// </summary>
        public Vector2 GetCoord(int cellIndex)
        {
            // Normalize to be on the 0 to 15 range.
            for (; cellIndex < 0; cellIndex += 16 )
            {
            }

            return gridCoords[cellIndex % 16];
        }

        #endregion
    }
}
