// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (sign-in service and marketplace),
// which MonoGame does not have. Only the members the game calls. No gamer is signed in at start;
// Guide.ShowSignIn signs in local gamers; the game is always in trial (unpaid) and the marketplace
// buys nothing: only a test's own call to SimulateTrialMode may set the game as bought.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum ControllerSensitivity { Low, Normal, High }

    public class GameDefaults
    {
        public bool InvertYAxis { get; internal set; }
        public ControllerSensitivity ControllerSensitivity { get; internal set; } = ControllerSensitivity.Normal;
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return true; } }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; internal set; }
        public GameDefaults GameDefaults { get; } = new GameDefaults();
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        internal static void RaiseSignedIn(SignedInGamer g) { SignedIn?.Invoke(null, new SignedInEventArgs(g)); }
    }

    public class SignedInGamerCollection
    {
        readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>Null when nobody is signed in on that controller.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { lock (gamers) { SignedInGamer g; return gamers.TryGetValue(index, out g) ? g : null; } }
        }


        internal bool TryAdd(SignedInGamer g) { lock (gamers) return gamers.TryAdd(g.PlayerIndex, g); }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public static class Guide
    {
        static volatile bool visible;
        static int updatesWhileVisible;

        /// <summary>True while the guide is "showing": from a Show call until the component has
        /// updated twice, so a behaviour updating each frame sees it open and then closed.</summary>
        public static bool IsVisible { get { return visible; } }

        /// <summary>Trial (unpaid) unless a test's own call sets it otherwise.</summary>
        public static bool SimulateTrialMode { get; set; } = true;
        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        static void Show() { updatesWhileVisible = 0; visible = true; }

        /// <summary>Signs in paneCount local gamers on the first free controllers.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Show();
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four && paneCount > 0; i++)
            {
                SignedInGamer g = new SignedInGamer { PlayerIndex = i, Gamertag = "Player" + ((int)i + 1) };
                if (Gamer.SignedInGamers.TryAdd(g))
                {
                    paneCount--;
                    SignedInGamer.RaiseSignedIn(g);
                }
            }
        }

        /// <summary>Opens and closes the guide; nothing is bought.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Show();
        }

        internal static void Update()
        {
            if (visible && ++updatesWhileVisible >= 2) visible = false;
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            Guide.Update();
            base.Update(gameTime);
        }
    }
}
