// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): MathHelper constants and helpers.
namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)System.Math.PI;
        public const float PiOver2 = (float)(System.Math.PI / 2);
        public const float TwoPi = (float)(System.Math.PI * 2);

        public static float ToRadians(float degrees)
        {
            return degrees * (Pi / 180f);
        }
    }
}
