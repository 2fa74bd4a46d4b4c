using System.IO;

namespace Cubism.Logic.Profiles
{
    /// <summary>
    /// Contains the options of a profile
    /// </summary>
    class OptionsSettings
    {
        // sound volume
        private float soundVolume;
        // music volume
        private float musicVolume;
        // cursor speed
        private float cursorSpeed;
        // is the camera Y axis inverted
        private bool invertYAxis;

        /// <summary>
        /// Creates options
        /// </summary>
        public OptionsSettings(float soundVolume, float musicVolume, float cursorSpeed, bool invertYAxis)
        {
            this.soundVolume = soundVolume;
            this.musicVolume = musicVolume;
            this.cursorSpeed = cursorSpeed;
            this.invertYAxis = invertYAxis;
        }

        /// <summary>
        /// ValueChanged fires only when the stored value actually differs, so writing the same
        /// value raises nothing. For a NaN float the inequality always holds, so the event fires
        /// every time.
        /// </summary>
        public float SoundVolume
        {
            get { return soundVolume; }
            set
            {
                float old = soundVolume;
                soundVolume = value;
                if (old != soundVolume && ValueChanged != null)
                    ValueChanged();
            }
        }

        public float MusicVolume
        {
            get { return musicVolume; }
            set
            {
                float old = musicVolume;
                musicVolume = value;
                if (old != musicVolume && ValueChanged != null)
                    ValueChanged();
            }
        }

        public float CursorSpeed
        {
            get { return cursorSpeed; }
            set
            {
                float old = cursorSpeed;
                cursorSpeed = value;
                if (old != cursorSpeed && ValueChanged != null)
                    ValueChanged();
            }
        }

        public bool InvertYAxis
        {
            get { return invertYAxis; }
            set
            {
                bool old = invertYAxis;
                invertYAxis = value;
                if (old != invertYAxis && ValueChanged != null)
                    ValueChanged();
            }
        }

        /// <summary>
        /// Event handler for value changed event
        /// </summary>
        public delegate void EventHandler();
        /// <summary>
        /// Event for options change
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Saves options
        /// </summary>
        internal void Save(BinaryWriter file)
        {
            // Field order must match Load: three floats, then the bool.
            file.Write(soundVolume);
            file.Write(musicVolume);
            file.Write(cursorSpeed);
            file.Write(invertYAxis);
        }

        /// <summary>
        /// Loads options
        /// </summary>
        internal static OptionsSettings Load(BinaryReader file)
        {
            // Arguments are read left to right, in the order Save wrote them.
            return new OptionsSettings(
                file.ReadSingle(),
                file.ReadSingle(),
                file.ReadSingle(),
                file.ReadBoolean());
        }
    }
}
