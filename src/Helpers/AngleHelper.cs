using Microsoft.Xna.Framework;

namespace Cubism.Helpers
{
    public static class AngleHelper
    {
        /// <summary>
        /// Calculates the smallest difference between two angles.
        /// Both angles are in radians and must be in the range [-pi:pi].
        /// </summary>
        public static float AngleDiff(float a1, float a2)
        {
            // % keeps the dividend's sign. For example, a1 = 3.0 and a2 = -3.0 give -6.0, which
            // wraps to about 0.283.
            a2 = (a2 - a1) % MathHelper.TwoPi;
            
            if (a2 > MathHelper.Pi)
                a2 -= MathHelper.TwoPi;
            else if (a2 < -MathHelper.Pi)
                a2 += MathHelper.TwoPi;

            return a2;
        }
    }
}
