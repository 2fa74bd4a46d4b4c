/*
 * Tutorial step that covers the given control with a black background and shows word-wrapped text
 * with an Ok button. The step completes when the button is clicked, and it blocks game input while
 * active. Subclasses call RemoveBackground to reveal the scene, which also moves the label up by
 * 100 and the button down by 100, or RemoveOkButton to drop the button.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TitanUI;

namespace Cubism.Logic.Tutorial
{
    class TutorialText : TutorialTask
    {
        string text;
        public string Text {
            get { return text; }
            set { text = value; }
        }

        float fontSize;
        public float FontSize {
            get { return fontSize; }
            set { fontSize = value; }
        }

        Label label;
        Button okButton;
        Image background;

        public TutorialText(Tutorial tutorial, string text, float fontSize)
            : base(tutorial) {
            this.text = text;
            this.fontSize = fontSize;
        }

        public override void  Started(TitanUI.Control control)
        {
            background = new Image("Background", control, 0, 0, (int)control.Size.X, (int)control.Size.Y);
            background.Color = new Vector4(0, 0, 0, 1);

            // The label is 600 wide and centred horizontally at y 200. The button's middle sits at
            // half the width and three quarters of the height, so a 1280 by 720 control gives
            // (640, 540).
            label = new Label("Font", control, (int) (control.Size.X / 2 - 300), 200, 600, 400, fontSize, text);
            label.WordWrap = true;
            okButton = new Button("Button", control, (int) (control.Size.X / 2), (int) (control.Size.Y / 4) * 3, 200, 50, "Font", "Ok", 30);
            okButton.MidHandle = true;
            okButton.Click += new Control.EventButton(okButton_Click);
            okButton.Activate();
        }

        protected void RemoveOkButton()
        {
            // Removing a new delegate for the same method still detaches the earlier one, because
            // delegates compare equal by target and method.
            okButton.Click -= new Control.EventButton(okButton_Click);
            okButton.Remove();
            okButton = null;
        }

        /// <summary>
        /// This must run after Started, since background and label are created there. okButton may
        /// already be null after RemoveOkButton.
        /// </summary>
        protected void RemoveBackground()
        {
            background.Remove();
            label.Position += new Vector2(0, -100);
            if(okButton != null)
                okButton.Position += new Vector2(0, 100);
        }

        void okButton_Click(TitanUI.Control control, int x, int y, MouseButton mouseButton) {
            CompleteTask();
        }

        public override bool IsControlAllowed {
            get { return false; }
        }
    }
}
