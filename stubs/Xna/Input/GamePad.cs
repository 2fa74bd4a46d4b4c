// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input.GamePad): pad One is the ConsoleDevice, pads Two-Four are not connected.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? ConsoleDevice.State() : new GamePadState();
        }

        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex)
        {
            return new GamePadCapabilities(playerIndex == PlayerIndex.One ? GamePadType.GamePad : GamePadType.Unknown);
        }
    }

    /// <summary>
    /// Holds only the type, whereas XNA's capabilities also report IsConnected and which buttons
    /// exist.
    /// </summary>
    public struct GamePadCapabilities
    {
        internal GamePadCapabilities(GamePadType type)
        {
            this.GamePadType = type;
        }

        public GamePadType GamePadType { get; private set; }
    }

    public enum GamePadType
    {
        Unknown,
        GamePad,
        Guitar,
        AlternateGuitar
    }
}
