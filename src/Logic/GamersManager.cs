/*
 * Tracks which gamepad the player is using and which signed-in gamer is on that pad, raising
 * events when either changes. Any button press or thumbstick movement reported by the attached
 * InputManager makes that pad active. Disconnecting the active pad moves activity to the first
 * connected pad that is not a guitar. Changing the active pad, or a change in the signed-in count
 * seen by Update, triggers CheckCurrentGamer, which picks the gamer whose PlayerIndex equals the
 * active pad index. Update must be polled each frame; it also reports trial-mode changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameEngine.Input;

namespace Cubism.Logic
{
  internal class GamersManager
  {
    public delegate void CurrentGamerEvent(GamersManager gamersManager, SignedInGamer currentGamer);
    public event CurrentGamerEvent CurrentGamerChanged;

    public delegate void TrialModeChangedEvent(bool isTrialMode);
    public event TrialModeChangedEvent TrialModeChanged;

    SignedInGamer currentGamer;

    List<SignedInGamer> signedInGamers;
    InputManager inputManager;
    /// <summary>
    /// The setter fires CurrentGamerChanged only when the reference actually changes. The value is
    /// null when no gamer is signed in on the active pad.
    /// </summary>
    public SignedInGamer CurrentGamer
    {
      get { return currentGamer; }
      set 
      {
        SignedInGamer oldGamer = currentGamer;
        currentGamer = value;
        if(currentGamer != oldGamer)
          if (CurrentGamerChanged != null)
            CurrentGamerChanged(this, currentGamer);
      }
    }
    
    /// <summary>
    /// Each read clears and refills the same list instance from Gamer.SignedInGamers. A list a
    /// caller obtained earlier therefore changes on the next read.
    /// </summary>
    public List<SignedInGamer> SignedInGamers
    {
      get 
      {
        signedInGamers.Clear();
        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
        {
          signedInGamers.Add(gamer);
        }
        return signedInGamers;
      }
    }

    /// <summary>
    /// Prefers the current gamer if allowed to buy. Otherwise it takes the first allowed gamer in
    /// the cached list, which is only as fresh as the last SignedInGamers read. Example: the
    /// current gamer on pad 0 lacks the privilege and a gamer on pad 2 has it, so the result is
    /// PlayerIndex.Three and true. With no allowed gamer, index falls back to the active pad and
    /// the result is false.
    /// </summary>
    public bool FindGamerWhoAreAllowedToBuyStuff(out PlayerIndex index)
    {
      SignedInGamer gamer;
      if (currentGamer != null && currentGamer.Privileges.AllowPurchaseContent)
        gamer = currentGamer;
      else
        gamer = FindAllowPurchaseContentGamer();
      if (gamer != null)
      {
        index = gamer.PlayerIndex;
        return true;
      }
      index = (PlayerIndex)ActiveGamePad;
      return false;
    }

    private SignedInGamer FindAllowPurchaseContentGamer()
    {
      foreach (SignedInGamer gamer in signedInGamers)
      {
        if (gamer.Privileges.AllowPurchaseContent)
          return gamer;
      }
      return null;
    }

    /// <summary>
    /// Detaches the three handlers from the old manager before attaching them to the new one.
    /// Reassigning the same manager therefore does not double-subscribe, and assigning null
    /// detaches completely.
    /// </summary>
    public InputManager InputManager
    {
      get { return inputManager; }
      set 
      {
        if (inputManager != null)
        {
          inputManager.GamePadThumbstickChanged -= new InputManager.GamePadThumbstickEvent(inputManager_GamePadThumbstickChanged);
          inputManager.GamePadDown -= new InputManager.GamePadButtonEvent(inputManager_GamePadDown);
          inputManager.GamePadConnectionChanged -= new InputManager.GamePadConnectionChangedEvent(inputManager_GamePadConnectionChanged);
        }
        inputManager = value;
        if (inputManager != null)
        {
          inputManager.GamePadThumbstickChanged += new InputManager.GamePadThumbstickEvent(inputManager_GamePadThumbstickChanged);
          inputManager.GamePadDown += new InputManager.GamePadButtonEvent(inputManager_GamePadDown);
          inputManager.GamePadConnectionChanged += new InputManager.GamePadConnectionChangedEvent(inputManager_GamePadConnectionChanged);
        }
      }
    }

    public GamersManager()
    {
      signedInGamers = new List<SignedInGamer>();
    }


    /// <summary>
    /// These start at 0 and false. The first Update with anyone signed in therefore runs
    /// CheckCurrentGamer, and it fires TrialModeChanged(true) if the game starts in trial mode.
    /// </summary>
    int lastSignedInCount;
    bool lastIsTrialMode;
    public void Update(GameTime gameTime)
    {
      // Sign-in changes are detected only by the number of signed-in gamers.
      if (lastSignedInCount != Gamer.SignedInGamers.Count)
        CheckCurrentGamer();

      lastSignedInCount = Gamer.SignedInGamers.Count;

      if (Guide.IsTrialMode != lastIsTrialMode && TrialModeChanged != null)
      {
        TrialModeChanged(Guide.IsTrialMode);
      }
      lastIsTrialMode = Guide.IsTrialMode;
    }

    void inputManager_GamePadConnectionChanged(int gamePadIndex, bool connected)
    {
      // Only a disconnect of the active pad matters; other pads connecting or leaving are ignored.
      if (!connected && gamePadIndex == activeGamePad)
        ActiveGamePad = FindConnectedGamePad();
    }

    /// <summary>
    /// Scans pads 0 to 3 and skips guitar controllers. It returns 0 when no suitable pad is
    /// connected.
    /// </summary>
    private int FindConnectedGamePad()
    {
      for (int i = 0; i < 4; i++)
      {
        GamePadState padCon = GamePad.GetState((PlayerIndex)i);
        GamePadCapabilities capabilities = GamePad.GetCapabilities((PlayerIndex)i);
        if (padCon.IsConnected && capabilities.GamePadType != GamePadType.Guitar
              && capabilities.GamePadType != GamePadType.AlternateGuitar)
          return i;
      }
      return 0;
    }

    public delegate void ActiveGamePadEvent(GamersManager gamersManager, int gamePadIndex);
    public event ActiveGamePadEvent ActiveGamePadChanged;
    int activeGamePad;
    /// <summary>
    /// On a real change the setter notifies ActiveGamePadChanged first and then re-evaluates the
    /// gamer. Listeners therefore see the new pad before any CurrentGamerChanged.
    /// </summary>
    public int ActiveGamePad
    {
      get { return activeGamePad; }
      set 
      {
        int oldGamePad = activeGamePad;
        activeGamePad = value;
        if (activeGamePad != oldGamePad)
        {
          if (ActiveGamePadChanged != null)
            ActiveGamePadChanged(this, activeGamePad);  
          CheckCurrentGamer();
        }
      }
    }

    public void CheckCurrentGamer()
    {
      List<SignedInGamer> gamers = SignedInGamers;
      SignedInGamer newCurrentGamer = null;
      foreach (SignedInGamer gamer in gamers)
      {
        // PlayerIndex.One casts to 0, so this matches pad indices 0 to 3 as used by the input
        // events.
        if ((int)gamer.PlayerIndex == activeGamePad)
        {
          newCurrentGamer = gamer;
          break;
        }
      }
      CurrentGamer = newCurrentGamer;
    }

    /// <summary>
    /// Any thumbstick movement, like any button press below, claims the active pad for that
    /// controller.
    /// </summary>
    void inputManager_GamePadThumbstickChanged(GamePadThumbstick thumbstick, Vector2 direction, int gamePadIndex)
    {
      ActiveGamePad = gamePadIndex;
    }

    void inputManager_GamePadDown(GamePadButton button, int gamePadIndex)
    {
      ActiveGamePad = gamePadIndex;
    }
  }
}
