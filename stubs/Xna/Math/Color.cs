// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Color, 8-bit RGBA with the named colours the code uses.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The channels are four separate byte properties here, whereas XNA's Color packs them into one
    /// uint that it exposes as PackedValue.
    /// </summary>
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            this.R = r;
            this.G = g;
            this.B = b;
            this.A = a;
        }

        public Color(Vector3 rgb) : this(new Vector4(rgb.X, rgb.Y, rgb.Z, 1f))
        {
        }

        public Color(Vector4 rgba)
        {
            this.R = ToByte(rgba.X);
            this.G = ToByte(rgba.Y);
            this.B = ToByte(rgba.Z);
            this.A = ToByte(rgba.W);
        }

        private static byte ToByte(float value)
        {
            return (byte)System.MathF.Round(System.Math.Clamp(value, 0f, 1f) * 255f);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(this.R / 255f, this.G / 255f, this.B / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(this.R / 255f, this.G / 255f, this.B / 255f, this.A / 255f);
        }

        public static Color Lerp(Color a, Color b, float amount)
        {
            return new Color(Vector4.Lerp(a.ToVector4(), b.ToVector4(), amount));
        }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Brown { get { return new Color(165, 42, 42); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color Cyan { get { return new Color(0, 255, 255); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }
        public static Color DarkOrchid { get { return new Color(153, 50, 204); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Magenta { get { return new Color(255, 0, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color PaleGreen { get { return new Color(152, 251, 152); } }
        public static Color Pink { get { return new Color(255, 192, 203); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color RoyalBlue { get { return new Color(65, 105, 225); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
    }
}
