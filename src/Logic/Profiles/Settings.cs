using System;
using System.Linq;
using System.IO;

namespace Cubism.Logic.Profiles
{
    /// <summary>
    /// Contains settings for a profile
    /// </summary>
    class Settings
    {
        // piece type
        private int pieceType;
        // selected puzzle
        private int puzzle;
        // selected texture
        private int texture;
        // selected level
        private int level;
        // is texture visible
        private bool showTexture;

        /// <summary>
        /// Creates settings
        /// </summary>
        /// <param name="pieceType">selected piece type</param>
        /// <param name="puzzle">selected puzzle</param>
        /// <param name="texture">selected texture</param>
        /// <param name="level">selected level</param>
        /// <param name="showTexture">is texture visible</param>
        public Settings(int pieceType, int puzzle, int texture,
            int level, bool showTexture)
        {
            // The fields are set directly, so creating settings, including through Load, never
            // raises ValueChanged.
            this.pieceType = pieceType;
            this.puzzle = puzzle;
            this.texture = texture;
            this.level = level;
            this.showTexture = showTexture;
        }

        /// <summary>
        /// Gets or sets the type of the piece
        /// </summary>
        public int PieceType
        {
            get
            {
                return pieceType;
            }
            set
            {
                int old = pieceType;
                pieceType = value;
                // ValueChanged is raised only when the value really changes. Assigning the current
                // value raises nothing. The null check skips the call when nobody has subscribed.
                if (old != pieceType && ValueChanged != null)
                    ValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets the puzzle
        /// </summary>
        public int Puzzle
        {
            get
            {
                return puzzle;
            }
            set
            {
                int old = puzzle;
                puzzle = value;
                if (old != puzzle && ValueChanged != null)
                    ValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets the texture
        /// </summary>
        public int Texture
        {
            get
            {
                return texture;
            }
            set
            {
                int old = texture;
                texture = value;
                if (old != texture && ValueChanged != null)
                    ValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets the level
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                int old = level;
                level = value;
                if (old != level && ValueChanged != null)
                    ValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether to show the texture
        /// </summary>
        public bool ShowTexture
        {
            get
            {
                return showTexture;
            }
            set
            {
                bool old = showTexture;
                showTexture = value;
                if (old != showTexture && ValueChanged != null)
                    ValueChanged();
            }
        }

        /// <summary>
        /// Event handler for value changed event
        /// </summary>
        public delegate void EventHandler();
        /// <summary>
        /// Event for settings change
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Saves settings
        /// </summary>
        /// <param name="file">the file to save to</param>
        internal void Save(BinaryWriter file)
        {
            // The layout is four 4-byte integers and then one byte for the flag, 17 bytes per
            // profile. Load reads this exact sequence, so adding or reordering a field means
            // changing both methods together.
            file.Write(pieceType);
            file.Write(puzzle);
            file.Write(texture);
            file.Write(level);
            file.Write(showTexture);
        }

        /// <summary>
        /// Loads settings
        /// </summary>
        /// <param name="file">the file to load from</param>
        /// <returns>the loaded settings</returns>
        internal static Settings Load(BinaryReader file)
        {
            // Arguments are evaluated left to right, so the reads follow the constructor's
            // parameter order. That order must match the write order in Save. A stream that ends
            // early throws instead of giving default values.
            return new Settings(
                file.ReadInt32(),
                file.ReadInt32(),
                file.ReadInt32(),
                file.ReadInt32(),
                file.ReadBoolean());
        }

    }
}
