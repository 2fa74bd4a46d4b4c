// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): gamers; nobody is signed in, so no SignedInGamer is ever made.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        /// <summary>
        /// Always empty here, unlike XNA, which lists the gamers signed in.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; private set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }

        public GameDefaults GameDefaults { get; private set; }
        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile()
        {
            // Gives null here, whereas XNA returns the gamer's profile.
            return null;
        }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection() : base(new List<SignedInGamer>())
        {
        }
    }

    public sealed class GamerProfile
    {
        public Texture2D GamerPicture { get; private set; }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }

    public sealed class GameDefaults
    {
        public bool InvertYAxis { get; private set; }
        public ControllerSensitivity ControllerSensitivity { get; private set; }
    }

    public enum ControllerSensitivity
    {
        Low,
        Medium,
        High
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
