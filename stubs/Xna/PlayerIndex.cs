// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.PlayerIndex).
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
