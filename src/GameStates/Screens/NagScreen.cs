/*
 * Runs the unlock prompt: a title, four gently swaying preview images and an Unlock button that
 * hands purchasing to the main menu. Leaving goes to GoBackScreen when one is set and otherwise to
 * the base back target, and it removes the optional Exit button so the Unlock button returns to
 * the centre. ShowExitButton adds that Exit button, which raises the "ExitDemo" event, and
 * GamePurchased leaves the screen the same way as going back. Each preview keeps its base size in
 * its Data slot, which Update animates from every frame.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.ContentLoader;
using TitanUI;
using TitanUI.Animations;
#endregion

namespace Cubism.GameStates.Screens
{
    class NagScreen : Screen
    {
        Label title;
        List<Image> nagImages;
        Button buyNowButton;
        Screen goBackScreen;
        Button exitButton;

        public NagScreen(ScreenManager screenMananger)
            : base(screenMananger)
        {
            Design[EventType.Show] = new Animation(0.3f);
            Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3f, 0)));
            Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0, 0), 1));

            Design[EventType.Hide] = new Animation(0.3f);
            Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0, 0), 1));
            Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3f, 0), 0));
        }

        /// <summary>
        /// Before Initialize creates the label, reads return an empty string and writes are
        /// dropped.
        /// </summary>
        public string Title
        {
            get
            {
                if (title != null)
                    return title.Text;
                else
                    return "";
            }
            set
            {
                if (title != null)
                    title.Text = value;
            }
        }

        /// <summary>
        /// When null, going back uses the base behaviour; when set, it names the screen to go to
        /// instead.
        /// </summary>
        public Screen GoBackScreen
        {
            get
            {
                return goBackScreen;
            }
            set
            {
                goBackScreen = value;
            }
        }

        protected override void GoBack()
        {
            if (goBackScreen == null)
                base.GoBack();
            else
                GotoScreen(goBackScreen);
            // Runs on both paths, so the next visit starts with the single centred Unlock button.
            RemoveExitButton();
        }

        void RemoveExitButton()
        {
            if (exitButton != null)
            {
                exitButton.Remove();
                exitButton = null;
                // Puts the Unlock button back at the centre it had before ShowExitButton moved it
                // to two thirds of the width.
                buyNowButton.Position = new Vector2((int)Size.X / 2, (int)(Size.Y / 2) + 250);
            }
        }

        public void GamePurchased()
        {
            GoBack();
        }

        protected override void Initialize()
        {

            nagImages = new List<Image>();

            title = new Label("Font", this, 150, (int)(Size.Y / 2) - 235, (int)Size.X - 300, 20, 35f, "");
            title.HAlign = Label.HorizontalAlign.Middle;
            title.VAlign = Label.VerticalAlign.Middle;
            title.WordWrap = true;

            buyNowButton = new Button("Button", this, (int)Size.X / 2, (int)(Size.Y / 2) + 250, 250, 75, "Font", "Unlock", 40f);
            buyNowButton.MidHandle = true;
            buyNowButton.Click += new EventButton(buyNowButton_Click);
        }

        public void ShowExitButton()
        {
            // Only the horizontal position changes; the Unlock button keeps its row at Size.Y / 2
            // + 250.
            buyNowButton.Position = new Vector2((int)Size.X / 3 * 2, buyNowButton.Position.Y);

            // Any earlier Exit button is removed before the new one is created, so at most one
            // exists.
            RemoveExitButton();

            exitButton = new Button("Button", this, (int)Size.X / 3, (int)(Size.Y / 2) + 250, 250, 75, "Font", "Exit", 40f);
            exitButton.MidHandle = true;
            exitButton.Click += new EventButton(exitButton_Click);

        }

        void exitButton_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            InvokeEvent("ExitDemo");
        }

        Image AddNagImage(float x, float y, Texture2D texture, Vector2 scale)
        {
            // The 256 by 192 box is scaled by 0.7 to 179.2 by 134.4, a size that holds only until
            // the first Update replaces it.
            Image image = new Image(this, (int)x, (int)y, 256, 192);
            image.Size *= 0.7f;
            image.Texture = texture;
            image.MidHandle = true;
            nagImages.Add(image);
            // The base size is boxed into Data and Update unboxes it as a Vector2, so every image
            // in nagImages must carry a Vector2 here.
            image.Data = scale;
            return image;
        }

        void buyNowButton_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            // Purchasing is handed to the main menu through a static call; this screen does not
            // leave on the click itself.
            MainMenu.InvokeBuyNow();
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            // The Unlock button is activated when the screen appears, making it the initially
            // active control.
            buyNowButton.Activate();
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            float x = Size.X / 2;
            float y = Size.Y / 2 - 30;

            // The previews sit around a point 30 above the centre: two 250 to either side and 50
            // higher, one 80 lower, and the logo 30 higher in the middle. The last argument is the
            // base size for Update; the logo's is 1024 by 256 times 0.45, or 460.8 by 115.2.
            AddNagImage(x - 250, y - 50, content.Load<Texture2D>("Menu\\FullScreen1"), new Vector2(256, 192));
            AddNagImage(x + 250, y - 50, content.Load<Texture2D>("Menu\\FullScreen2"), new Vector2(256, 192));
            AddNagImage(x, y + 80, content.Load<Texture2D>("Menu\\FullScreen3"), new Vector2(256, 192));
            AddNagImage(x, y - 30, content.Load<Texture2D>("Menu\\Logo"), new Vector2(1024, 256) * 0.45f);

            // Raises the title above the images, which were created after it.
            title.ToFront();
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {
            for (int i = 0; i < nagImages.Count; i++)
            {
                // Each image tilts within plus or minus 0.05 radians, its phase shifted by 0.5 per
                // index so the images do not swing together.
                nagImages[i].Rotation = (float)Math.Sin((double)i * 0.5 + gameTime.TotalGameTime.TotalSeconds) * 0.05f;
                var scale = (Vector2)nagImages[i].Data;
                // The factor runs from 0.9 to 1.0 of 1.4 times the base size at three radians per
                // second: a 256 by 192 base stays between 322.56 by 241.92 and 358.4 by 268.8.
                nagImages[i].Size = scale * 1.4f * (0.95f + 0.05f * (float)Math.Sin((double)i * 2.5 + gameTime.TotalGameTime.TotalSeconds * 3.0));
            }
        }
    }
}
