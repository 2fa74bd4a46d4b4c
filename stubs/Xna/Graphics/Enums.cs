// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): the enums the code passes, with the members it uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2
    }

    public enum CompareFunction
    {
        LessEqual
    }

    public enum PrimitiveType
    {
        TriangleList
    }

    public enum SurfaceFormat
    {
        Color
    }

    public enum DepthFormat
    {
        Depth24
    }

    public enum RenderTargetUsage
    {
        DiscardContents
    }
}
