/*
 * Builds an options screen whose three sliders and one checkbox edit the active profile's option
 * settings, reached through the parent's Data as a GameSettings. Shown copies the stored values
 * into the controls. Each control's change handler writes its new value straight back, so there is
 * no separate apply step. A looping slider sound is started muted in LoadContent. The sound-volume
 * handler raises a flag that Update consumes: the loop is turned up for one Update and muted again
 * on the next Update that follows no change, so it is heard only while that slider keeps moving.
 * Leaving the sound slider mutes it at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TitanUI;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework.Audio;

namespace Cubism.GameStates.Screens
{
    class Options : Screen
    {
        Slider soundVolume;
        Slider musicVolume;
        Slider cursorSpeed;
        CheckBox invertYAxis;

        SoundEffectInstance sliderLoopSound;
        bool playSoundLoop;

        public Options(Screen screen)
            : base(screen)
        {
            // The show animation moves the screen from an X offset of -0.3 to zero, with the
            // node's last value rising from 0 to 1. The hide animation mirrors it and ends at
            // +0.3, so the screen enters from one side and leaves to the other.
            Design[EventType.Show] = new TitanUI.Animations.Animation(0.3f);
            Design[EventType.Show].AddNode(new TitanUI.Animations.AnimationNode(0.0f, new Vector2(-0.3f, 0.0f), 0.0f));
            Design[EventType.Show].AddNode(new TitanUI.Animations.AnimationNode(1.0f, new Vector2(0.0f, 0.0f), 1.0f));
            Design[EventType.Hide] = new TitanUI.Animations.Animation(0.3f);
            Design[EventType.Hide].AddNode(new TitanUI.Animations.AnimationNode(0.0f, new Vector2(0.0f, 0.0f), 1.0f));
            Design[EventType.Hide].AddNode(new TitanUI.Animations.AnimationNode(1.0f, new Vector2(0.3f, 0.0f), 0.0f));
        }

        protected override void Initialize()
        {
            // Sets the top slider's y from half the gui height minus 187. The other controls
            // follow 125 apart, and the checkbox a further 50 down. For example, a gui height of
            // 720 gives y = 173, putting the controls at 173, 298, 423 and 598.
            int y = (int)(gui.Size.Y / 2.0f - 187.0f);

            soundVolume = new Slider("Button", this, (int)Size.X / 2, y, 350, 50, "SliderKnob", 0.1f);
            soundVolume.MidHandle = true;
            soundVolume.ValueChanged += new Slider.EventHandler(soundVolume_ValueChanged);
            // Only the sound slider gets an Exit handler, because only its changes drive the
            // looped sound.
            soundVolume.Exit += new Control.EventCoords(soundVolume_Exit);

            musicVolume = new Slider("Button", this, (int)Size.X / 2, y + 125, 350, 50, "SliderKnob", 0.1f);
            musicVolume.MidHandle = true;
            musicVolume.ValueChanged += new Slider.EventHandler(musicVolume_ValueChanged);

            cursorSpeed = new Slider("Button", this, (int)Size.X / 2, y + 250, 350, 50, "SliderKnob", 0.1f);
            cursorSpeed.MidHandle = true;
            cursorSpeed.ValueChanged += new Slider.EventHandler(cursorSpeed_ValueChanged);

            invertYAxis = new CheckBox("Button", this, (int)Size.X / 2, y + 375 + 50, 100, 100, "Yes", "");
            invertYAxis.MidHandle = true;
            invertYAxis.CheckedChanged += new CheckBox.EventHandler(invertYAxis_CheckedChanged);

            AddLabel(soundVolume, "Sound volume", 25.0f);
            AddLabel(musicVolume, "Music volume", 25.0f);
            AddLabel(cursorSpeed, "Cursor speed", 25.0f);
            AddLabel(invertYAxis, "Invert camera Y axis", 25.0f);
        }

        /// <summary>
        /// Mutes the loop as soon as the pointer leaves the slider, instead of waiting for the next
        /// Update to do it.
        /// </summary>
        void soundVolume_Exit(Control control, int x, int y)
        {
            if (sliderLoopSound != null)
            {
                sliderLoopSound.Volume = 0.0f;
            }
        }

        void invertYAxis_CheckedChanged(CheckBox checkBox, bool isChecked)
        {
            // Every handler here expects the parent's Data to be a GameSettings with an active
            // profile, and writes into it immediately.
            Logic.GameSettings gameSettings = Parent.Data as Logic.GameSettings;

            gameSettings.ActiveProfile.OptionsSettings.InvertYAxis = isChecked;
        }

        void cursorSpeed_ValueChanged(Slider slider, float value)
        {
            Logic.GameSettings gameSettings = Parent.Data as Logic.GameSettings;

            gameSettings.ActiveProfile.OptionsSettings.CursorSpeed = value;
        }

        void musicVolume_ValueChanged(Slider slider, float value)
        {
            Logic.GameSettings gameSettings = Parent.Data as Logic.GameSettings;

            gameSettings.ActiveProfile.OptionsSettings.MusicVolume = value;
        }

        void soundVolume_ValueChanged(Slider slider, float value)
        {
            Logic.GameSettings gameSettings = Parent.Data as Logic.GameSettings;

            gameSettings.ActiveProfile.OptionsSettings.SoundVolume = value;
            // Set only here; Update reads and clears it, turning the loop on for that one Update.
            playSoundLoop = true;
        }

        void AddLabel(Control control, string text, float fontSize)
        {
            // Places the label over the control's own width, with its top-left at the control's
            // top-left (Position minus half Size, which treats Position as the centre, matching
            // MidHandle) moved down by 5, and gives it a height of 5. For example, a 350x50 slider
            // centred at (640, 173) gets a label box at (465, 153) sized 350x5. Horizontal
            // alignment is Middle and vertical alignment is Bottom.
            int offset = 5;

            Label sliderDescr = new Label("Font", this, (int)(control.Position.X - control.Size.X * 0.5f), (int)(control.Position.Y - control.Size.Y * 0.5f) + offset, (int)control.Size.X, offset, fontSize, text);
            sliderDescr.HAlign = Label.HorizontalAlign.Middle;
            sliderDescr.VAlign = Label.VerticalAlign.Bottom;
        }

        protected override void Hidden() { }

        protected override void Shown()
        {
            // Runs on each show, so the controls reflect the active profile even if it changed
            // after Initialize.
            Logic.GameSettings gameSettings = Parent.Data as Logic.GameSettings;

            soundVolume.Value = gameSettings.ActiveProfile.OptionsSettings.SoundVolume;
            musicVolume.Value = gameSettings.ActiveProfile.OptionsSettings.MusicVolume;
            cursorSpeed.Value = gameSettings.ActiveProfile.OptionsSettings.CursorSpeed;
            invertYAxis.Checked = gameSettings.ActiveProfile.OptionsSettings.InvertYAxis;
        }

        protected override void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            // Starts the looped sound at zero volume; after this point only its Volume is changed.
            // Update and the Exit handler both check the instance for null before using it.
            sliderLoopSound = MainMenu.AudioEngine.PlaySound("menu-slider-looped", 0.0f, true);
        }

        protected override void Render(GraphicsDevice device) { }

        protected override void Update(GameTime gameTime)
        {
            // For example, a ValueChanged between two updates makes the next Update set volume 1.0
            // and clear the flag. The Update after that, with no new change, sets it back to 0.0.
            if (sliderLoopSound != null)
            {
                if (playSoundLoop)
                {
                    playSoundLoop = false;

                    sliderLoopSound.Volume = 1.0f;
                }
                else
                {
                    sliderLoopSound.Volume = 0.0f;
                }
            }
        }
    }
}
