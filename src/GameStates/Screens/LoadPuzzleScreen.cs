/*
 * Lists the active profile's saved games in a centred selector and lets the player load or delete
 * one. Shown rebuilds the whole list each time: it disposes the previous thumbnails, fetches the
 * saved games with the device stored in LoadContent, and adds one entry per game. The entry's
 * value is its index. Choosing an entry writes that index to GameSettings.PuzzleToLoad and raises
 * "LoadPuzzle". While the screen is active, X opens a confirm screen, and confirming deletes that
 * index from the profile. Shown and Hidden add and remove the X handler and its button-strip hint
 * as a pair.
 */
using System.Collections.Generic;
using TitanUI;
using TitanUI.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.ContentLoader;
using GameEngine;
using GameEngine.Input;
using Cubism.Menus;
using Cubism.Logic;
using Cubism.Logic.Profiles;

namespace Cubism.GameStates.Screens
{
	class LoadPuzzleScreen : Screen
	{
		/// <summary>
		/// Index of the saved game awaiting delete confirmation, or -1 when none. It is set by the
		/// X handler and read by the confirm handler.
		/// </summary>
		int puzzleToDelete = -1;
    ListSelector<int> puzzleSelector;
    ConfirmScreen reallyDeleteSaveGame;
		List<Profile.ProfileSavedGame> profileSavedGames;
		GraphicsDevice device;

		public LoadPuzzleScreen(Screen screen)
			: base(screen)
		{
			// Showing slides in from an offset of -0.3 to 0 over 0.3 seconds, with the node value
			// going from 0 to 1. Hiding runs the reverse towards +0.3.
			Design[EventType.Show] = new Animation(0.3f);
			Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3f, 0), 0.0f));
			Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0, 0), 1.0f));
      Design[EventType.Hide] = new Animation(0.3f);
      Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0, 0), 1.0f));
      Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3f, 0), 0.0f));
		}

    void InputManager_GamePadDown(GamePadButton button, int gamePadIndex)
    {
      // The input manager is static and shared, so presses are ignored while any other screen,
      // including the confirm dialog, is the active one.
      if ((Parent as ScreenManager).ActiveScreen == this)
      {
        // A negative SelectedItem means nothing is selected. Otherwise it is the index given to
        // AddItem, so it indexes profileSavedGames directly.
        if (puzzleSelector.SelectedItem >= 0)
        {
          switch (button)
          {
            case GamePadButton.X:
              puzzleToDelete = puzzleSelector.SelectedItem;
              // The confirm dialog shows the thumbnail of the game about to be deleted.
              reallyDeleteSaveGame.Texture = profileSavedGames[puzzleToDelete].Texture;
              GotoScreen(reallyDeleteSaveGame);
              break;
          }
        }
      }
    }

		protected override void Initialize()
		{
			GameSettings gameSettings = Parent.Data as GameSettings;

      // A 600 by 600 selector whose midpoint (MidHandle) sits at the screen centre.
      puzzleSelector = new ListSelector<int>("Background", this, (int)Size.X / 2, (int)Size.Y / 2, 600, 600);
      puzzleSelector.MidHandle = true;
      puzzleSelector.ItemSelected += new ListSelector<int>.ItemSelectedEvent(puzzleSelector_ItemSelected);

      // Button 0 is "Delete"; the click handler treats only button 0 as confirmation.
      reallyDeleteSaveGame = new ConfirmScreen(this, "Really delete saved game?", "Delete", "Cancel", true);
      reallyDeleteSaveGame.ButtonClicked += new ConfirmScreen.ButtonClickedEvent(reallyDeleteSaveGame_ButtonClicked);

    }

    void reallyDeleteSaveGame_ButtonClicked(int buttonNo)
    {
      if (buttonNo == 0)
      {
        if (puzzleToDelete >= 0)
        {
          GameSettings gameSettings = Parent.Data as GameSettings;
          gameSettings.ActiveProfile.DeleteSavedGame(puzzleToDelete);
          // Reselects the last remaining entry. When the deleted game was the only one, the count
          // becomes 0 and -1 is passed.
          puzzleSelector.ActivateItem(gameSettings.ActiveProfile.SavedGamesCount - 1, false);
        }
      }
    }
      
		/// <summary>
		/// itemNo is the value passed to AddItem in Shown, which is the saved game's index in the
		/// profile.
		/// </summary>
		void puzzleSelector_ItemSelected(int itemNo)
		{
			GameSettings gameSettings = Parent.Data as GameSettings;
      gameSettings.PuzzleToLoad = itemNo;
			InvokeEvent("LoadPuzzle");
		}

    void AddLabel(Control control, string text, float fontSize)
    {
      int yMargin = -10;
      Label label = new Label("Font",
        this,
        0,
        (int)(control.Position.Y - control.Size.Y * 0.5f) + yMargin,
        (int)Size.X,
        yMargin, fontSize, text);
      label.HAlign = Label.HorizontalAlign.Middle;
      label.VAlign = Label.VerticalAlign.Bottom;
    }
		protected override void Hidden()
		{
      // Undoes exactly what Shown added, so X presses are not handled while this screen is hidden.
      MainMenu.InputManagerStatic.GamePadDown -= new InputManager.GamePadButtonEvent(InputManager_GamePadDown);
      MainMenu.ControllerButtonsStrip.RemoveImage("ButtonX");
		}
    protected override void Shown()
    {
      GameSettings gameSettings = Parent.Data as GameSettings;

			// Thumbnails from the previous listing are disposed before the list is fetched again.
			// Every Shown call replaces them.
			if(profileSavedGames != null)
			{
				foreach (Profile.ProfileSavedGame profileSavedGame in profileSavedGames)
				{
					if(profileSavedGame.Texture != null)
						profileSavedGame.Texture.Dispose();
				}
				profileSavedGames.Clear();
			}
      puzzleSelector.ClearItems();

			profileSavedGames = gameSettings.ActiveProfile.GetProfileSavedGames(device);
			for(int i = 0; i < profileSavedGames.Count; i++)
			{
				// Each entry is a 174 by 174 button with title and info text at size 16, the
				// thumbnail, and the index i as its value.
				puzzleSelector.AddItem
				(
					"Button",
					174, 174,
					profileSavedGames[i].Title, 16,
					profileSavedGames[i].Info, 16,
					profileSavedGames[i].Texture,
					null, 0.5625f,
					i
				);
			}

			puzzleSelector.ActivateLastItem();

      MainMenu.ControllerButtonsStrip.AddImage("ButtonX", "Delete", 32, 22);
      MainMenu.InputManagerStatic.GamePadDown += new InputManager.GamePadButtonEvent(InputManager_GamePadDown);
      // Keeps the time spent building the list from being counted as elapsed time in the next
      // update.
      MainMenu.FrameWorkStatic.ResetElapsedTime();
    }

		private void UpdateThumpnails()
		{
		}
    /// <summary>
    /// Refreshing re-runs the full Shown sequence.
    /// </summary>
    public override void UpdateShown()
    {
			Shown();
    }

		protected override void LoadContent(GraphicsDevice device, ContentTracker content)
		{
			// Kept for Shown, which needs a device to produce the thumbnails.
			this.device = device;
		}

		protected override void Render(GraphicsDevice device)
		{
		}

		protected override void Update(GameTime gameTime)
		{
			puzzleSelector.Update(gameTime);
		}
	}
}
