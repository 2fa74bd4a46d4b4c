/*
 * Level selection menu that lists every level from the LevelManager as a button in a centred
 * ListSelector. Initialize builds one button and one image per level in the same order, so index i
 * means the same level in both lists and is also the value the selector reports. Shown restyles
 * the buttons from the saved Puzzle progress each time the screen appears. Selecting an unlocked
 * level stores its index in the settings and raises the "Levels" event. GameSettings is always
 * read from Parent.Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using TitanUI;
using TitanUI.Animations;
using TitanUI.Designs;

using Cubism.Menus;
using Cubism.Logic.Levels;
using Cubism.Logic;

namespace Cubism.GameStates.Screens
{
    class LevelsScreen : Screen
    {
        /// <summary>
        /// This is the design for locked levels: dark grey in its normal state, growing to 1.02 and
        /// lightening on focus, and pulsing in a loop when clicked.
        /// </summary>
        Design notAllowedDesign;
        ListSelector<int> levelSelector;
        List<Button> buttons;
        List<Image> images;
        Design buttonDesign;
        GraphicsDevice device;

        public LevelsScreen(Screen screen)
            : base(screen) {
                // The show animation moves from an x offset of -0.3 to 0 while its last node value
                // goes from 0 to 1. The hide animation continues on to +0.3 while that value
                // returns to 0.
                this.Design[EventType.Show] = new Animation(0.3f);
                this.Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3f, 0), 0));
                this.Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0f, 0), 1));

                this.Design[EventType.Hide] = new Animation(0.3f);
                this.Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0f, 0), 1));
                this.Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3f, 0), 0));

                notAllowedDesign = new Design();

                Vector4 color1 = new Vector4(0.35f, 0.35f, 0.35f, 1);
                Vector4 color2 = new Vector4(0.45f, 0.45f, 0.45f, 1);

                // The normal state is a fixed frame with no duration, using the darker grey
                // color1.
                notAllowedDesign[EventType.Normal] = new Animation(0, "Button_0");
                notAllowedDesign[EventType.Normal].AddNode(new AnimationNode(0, color1));
                notAllowedDesign[EventType.Normal].Nodes[0].Color = color1;

                float scale = 1.02f;
                notAllowedDesign[EventType.GainFocus] = new Animation(0.5f);
                notAllowedDesign[EventType.GainFocus].AddNode(new AnimationNode(0, new Vector2(1, 1), "Button_0"));
                notAllowedDesign[EventType.GainFocus].AddNode(new AnimationNode(1, new Vector2(scale, scale), "Button_1"));
                notAllowedDesign[EventType.GainFocus].Nodes[0].Color = color1;
                notAllowedDesign[EventType.GainFocus].Nodes[1].Color = color2;

                notAllowedDesign[EventType.LoseFocus] = new Animation(0.5f);
                notAllowedDesign[EventType.LoseFocus].AddNode(new AnimationNode(0, new Vector2(scale, scale), "Button_1"));
                notAllowedDesign[EventType.LoseFocus].AddNode(new AnimationNode(1, new Vector2(1, 1), "Button_0"));
                notAllowedDesign[EventType.LoseFocus].Nodes[0].Color = color2;
                notAllowedDesign[EventType.LoseFocus].Nodes[1].Color = color1;

                // A click on a locked button loops a pulse. The scale is 1.02 at the start, 1 at
                // half time and 1.02 again at the end, all in the lighter grey color2.
                notAllowedDesign[EventType.Clicked] = new Animation(0.5f, "", Animation.AnimationPlayType.Loop);
                notAllowedDesign[EventType.Clicked].AddNode(new AnimationNode(0, new Vector2(scale, scale), "Button_1"));
                notAllowedDesign[EventType.Clicked].AddNode(new AnimationNode(0.5f, new Vector2(1, 1), "Button_1"));
                notAllowedDesign[EventType.Clicked].AddNode(new AnimationNode(1, new Vector2(scale, scale), "Button_1"));
                notAllowedDesign[EventType.Clicked].Nodes[0].Color = color2;
                notAllowedDesign[EventType.Clicked].Nodes[1].Color = color2;
                notAllowedDesign[EventType.Clicked].Nodes[2].Color = color2;

        }

        protected override void Initialize() {
            // Parent.Data must be a GameSettings; otherwise the as cast yields null and reading
            // LevelManager below throws.
            GameSettings settings = Parent.Data as GameSettings;

            levelSelector = new ListSelector<int>("Background", this, (int)Size.X / 2, (int)Size.Y / 2, 600, 600);
            levelSelector.MidHandle = true;
            levelSelector.CenterItems = true;
            levelSelector.ItemSelected += new ListSelector<int>.ItemSelectedEvent(levelSelector_ItemSelected);
            levelSelector.TextMove = 50;

            levelSelector.ClearItems();
            buttons = new List<Button>();
            images = new List<Image>();
            // The counter i is passed as each item's value, so ItemSelected reports the level's
            // position in the LevelManager enumeration order. Shown uses the same index for
            // buttons and images.
            int i = 0;
            foreach (KeyValuePair<string, Level> level in settings.LevelManager.Levels) {
                Button btn = levelSelector.AddItem("Button", 300, 150, level.Key, 24, level.Value.ShortInfo, 20f, null, null, 0.5625f, i);
                // This is overwritten on each pass, so it keeps the design of the last button
                // added, and Shown gives that design back to unlocked buttons. With no levels it
                // stays null.
                buttonDesign = btn.Design;
                buttons.Add(btn);

                Layer layer = levelSelector.Layer;
                // One image is created per level on the selector's layer, 72 by 64 at the layer's
                // right edge, and kept in the same order as buttons.
                Image image = new Image("Yes", layer, (int)layer.Size.X - 72, 0, 72, 64);
                images.Add(image);

                i++;
            }
        }

        void levelSelector_ItemSelected(int item) {
            // Only unlocked levels are opened; a click on a locked one changes no settings and
            // raises no event.
            if (IsLevelNoAllowed(item)) {
                GameSettings settings = Parent.Data as GameSettings;
                settings[GameType.Levels].Level = item;
                InvokeEvent("Levels");
            }
        }

        /// <summary>
        /// Adds a centred label whose y is the control's Position.Y minus half its height, less 10.
        /// For example, a control at y 300 that is 150 high puts the label at y 215.
        /// </summary>
        void AddLabel(Control control, string text, float fontSize, float xPos)
        {
            int yOffset = -10;
            Label levelLabel = new Label("Font", this, (int)xPos, (int)(control.Position.Y - control.Size.Y * 0.5f) + yOffset,
                (int)Size.X, yOffset, fontSize, text);
            levelLabel.HAlign = Label.HorizontalAlign.Middle;
            levelLabel.VAlign = Label.VerticalAlign.Bottom;
        }

        protected override void Hidden() {
            
        }

        protected override void Shown() {
            GameSettings settings = Parent.Data as GameSettings;
            // Puzzle is the index of the furthest unlocked level. Buttons above it get the locked
            // design and grey, and only images below it are shown. With Puzzle 2, buttons 0 to 2
            // are playable and images 0 and 1 are visible.
            int currentPuzzle = settings[GameType.Levels].Puzzle;
            for (int i = 0; i < buttons.Count; i++) {
                Button btn = buttons[i];
                if (i > currentPuzzle) {
                    btn.Design = notAllowedDesign;
                    btn.Color = new Vector4(0.35f, 0.35f, 0.35f, 1);
                }
                else {
                    btn.Design = buttonDesign;
                    btn.Color = new Vector4(0.6f, 0.6f, 0.8f, 1);
                }
                images[i].Visible = i < currentPuzzle;
            }

            // A saved level index at or past the end of the level list is reset to 0, so
            // ActivateItem gets an index that lies in the list.
            if (settings[GameType.Levels].Level >= settings.LevelManager.Levels.Count)
                settings[GameType.Levels].Level = 0;
            levelSelector.ActivateItem(settings[GameType.Levels].Level);
            MainMenu.FrameWorkStatic.ResetElapsedTime();
        }

        /// <summary>
        /// Returns true when the level index is at most Puzzle, the same unlocked test that Shown
        /// uses for button styling.
        /// </summary>
        bool IsLevelNoAllowed(int levelNo) {
            GameSettings settings = Parent.Data as GameSettings;
            int currentPuzzle = settings[GameType.Levels].Puzzle;
            return levelNo <= currentPuzzle;
        }

        void UpdateThumpnails() {

        }

        /// <summary>
        /// Re-runs the Shown styling so that a change in progress appears without hiding and
        /// showing the screen again.
        /// </summary>
        public override void UpdateShown() {
            Shown();
        }

        protected override void LoadContent(GraphicsDevice device, GameEngine.ContentLoader.ContentTracker content) {
            this.device = device;
        }

        protected override void Render(GraphicsDevice device) {
        }

        /// <summary>
        /// Only the selector is updated per frame; this screen's Render draws nothing itself.
        /// </summary>
        protected override void Update(GameTime gameTime) {
            levelSelector.Update(gameTime);
        }
    }
}
