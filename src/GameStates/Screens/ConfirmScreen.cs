/*
 * Builds a choice screen with a message, two buttons and, if asked, a centred picture over a
 * tinted panel. The constructor stores the caller's strings and builds every control at once, so
 * the message and button labels are fixed for the screen's life. A picture can be handed in later
 * through the write-only Texture property, which watches the texture's disposal so a freed texture
 * is dropped from the image. A click on either button raises ButtonClicked with 0 or 1 and then
 * goes back.
 */
#region Using Statements
using System;
using Cubism.GameStates;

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
    class ConfirmScreen : Screen
    {
        string textTitle;
        string buttonText1;
        string buttonText2;
        bool useTexture;

        Label text;
        Button button1;
        Button button2;
        

        /// <summary>
        /// Subscribers receive 0 for the first button and 1 for the second, and the event is raised
        /// before the screen navigates back.
        /// </summary>
        public delegate void ButtonClickedEvent(int buttonNo);
        public event ButtonClickedEvent ButtonClicked;

        /// <summary>
        /// Set only when useTexture is true; otherwise both stay null and the Texture setter does
        /// nothing.
        /// </summary>
        Image imageBackground;
        Image image;

        public ConfirmScreen(Screen screen, string text, string buttonText1, string buttonText2, bool useTexture)
            : base(screen)
        {
            // The show animation moves from a horizontal offset of -0.3 to zero and the hide
            // animation continues on to +0.3, so the screen enters from one side and leaves by the
            // other.
            Design[EventType.Show] = new Animation(0.3f);
            Design[EventType.Show].AddNode(new AnimationNode(0, new Vector2(-0.3f, 0)));
            Design[EventType.Show].AddNode(new AnimationNode(1, new Vector2(0, 0), 1));

            Design[EventType.Hide] = new Animation(0.3f);
            Design[EventType.Hide].AddNode(new AnimationNode(0, new Vector2(0, 0), 1));
            Design[EventType.Hide].AddNode(new AnimationNode(1, new Vector2(0.3f, 0), 0));

            this.textTitle = text;
            this.buttonText1 = buttonText1;
            this.buttonText2 = buttonText2;
            this.useTexture = useTexture;
            // Controls are built here rather than in Initialize, so the stored strings and
            // useTexture must be assigned before this call.
            CreateGadgets();
        }

        protected override void Initialize()
        {
        }

        void CreateGadgets()
        {
            // This local, not the field of the same name, is a full-screen image tinted opaque
            // black.
            Image imageBackground = new Image("Background",this , 0, 0, (int)Size.X, (int)Size.Y);
            imageBackground.Color = new Vector4(0, 0, 0, 1);

            if (useTexture)
            {
                const float w = 256;
                // The height keeps the GUI's aspect ratio: with a 1280 by 720 GUI, h = 720 / 1280
                // * 256 = 144.
                float h = gui.Size.Y / gui.Size.X * w;

                // With MidHandle the position is the centre, so the tinted panel and the picture
                // share the same size and sit in the middle of the screen.
                this.imageBackground = new Image("Trans", this, (int)Size.X / 2, (int)Size.Y / 2, (int)w, (int)h);
                this.imageBackground.MidHandle = true;
                this.imageBackground.Color = Color.CornflowerBlue.ToVector4();
                this.imageBackground.Opacity = 0.5f;

                image = new TitanUI.Image(this, (int)Size.X / 2, (int)Size.Y / 2, (int)w, (int)h);
                image.MidHandle = true;
            }

            // The 30-pixel-tall label starts 15 above a quarter of the height, which centres the
            // message on Size.Y / 4.
            text = new Label("Font", this, 0, (int)(Size.Y / 4) - 15, (int)Size.X, 30, 50, textTitle);
            text.HAlign = Label.HorizontalAlign.Middle;
            text.VAlign = Label.VerticalAlign.Middle;

            int x = (int)(Size.X / 3);
            // The quarter is truncated before tripling: with a height of 720, y = 180 * 3 = 540,
            // and the two buttons are centred at one and two thirds of the width.
            int y = (int)(Size.Y / 4) * 3;
            button1 = new Button("Button", this, x, y, 200, 50, "Font", buttonText1, 30f);
            button1.MidHandle = true;
            button1.Click += new EventButton(button1_Click);

            button2 = new Button("Button", this, x * 2, y, 200, 50, "Font", buttonText2, 30f);
            button2.MidHandle = true;
            button2.Click += new EventButton(button2_Click);

        }

        public Texture2D Texture
        {
            set
            {
                // Without the picture image (useTexture false) the value is ignored.
                if (image != null)
                {
                    if (image.Texture != null)
                        image.Texture.Disposing -= new EventHandler(Texture_Disposing);
                    image.Texture = value;
                    if (image.Texture != null)
                        image.Texture.Disposing += new EventHandler(Texture_Disposing);
                }
            }
        }

        void Texture_Disposing(object sender, EventArgs e)
        {
            // Clearing the reference keeps the image from holding a texture that is being
            // disposed.
            if (image != null)
                image.Texture = null;
        }

        void button1_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            if (ButtonClicked != null)
                ButtonClicked(0);
            GoBack();
        }
        void button2_Click(Control control, int x, int y, MouseButton mouseButton)
        {
            if (ButtonClicked != null)
                ButtonClicked(1);
            GoBack();
        }

        protected override void Hidden()
        {
        }

        protected override void Shown()
        {
            // The second button is activated when the screen appears, so it is the initially
            // active choice.
            button2.Activate();
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
        }

        protected override void Render(GraphicsDevice device)
        {
        }

        protected override void Update(GameTime gameTime)
        {
        }
    }
}
