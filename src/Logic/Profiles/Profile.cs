/*
 * Holds one player profile: a name, option settings, a per-game-type Settings table and a list of
 * saved games kept as in-memory byte blobs. Changes raised by the option or per-type settings,
 * plus SavePuzzle and DeleteSavedGame, are forwarded to the profile's ValueChanged event. Save and
 * Load go through MainMenu.StorageManager with callbacks that write and read a fixed binary
 * layout. That layout is the name, the options, the four settings in Levels, Puzzle, FreeForm,
 * LoadPuzzle order, then a count and one length-prefixed blob per saved game. Each blob holds a
 * texture followed by a puzzle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Cubism.Storage;
using Cubism.GameStates;
using GameEngine.Storage;
using Cubism.Helpers;

namespace Cubism.Logic.Profiles
{
    /// <summary>
    /// Represents a user profile.
    /// </summary>
    class Profile
    {
        public delegate void EventHandler(Profile profile);
        
        string name;
        Dictionary<GameType, Settings> settings;
        OptionsSettings optionsSettings;
        EventHandler valueChangedHandler;

        /// <summary>
        /// LoadAction's delegate returns nothing, so the profile it builds is passed back through
        /// this static field, which Load returns after a successful device load.
        /// </summary>
        static Profile loadedProfile;

        List<MemoryStream> savedGames;

        /// <summary>
        /// These record which blob SaveGame overwrites. SaveGame and LoadGame set them, and
        /// ResetLastPuzzle clears the puzzle so the next save starts a new blob.
        /// </summary>
        Puzzle lastPuzzle;
        int lastIndex;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public OptionsSettings OptionsSettings
        {
            get { return optionsSettings; }
            set { optionsSettings = value; }
        }

        public Profile(string name, bool invertYAxis, ControllerSensitivity controllerSensitivity)
        {
            this.name = name;

            // Medium, and any value not listed, gives 0.25; High doubles it to 0.5 and Low halves
            // it to 0.125.
            float cursorSpeed = 0.25f;
            switch (controllerSensitivity)
            {
                case ControllerSensitivity.High:
                    cursorSpeed = 0.5f;
                    break;
                case ControllerSensitivity.Low:
                    cursorSpeed = 0.125f;
                    break;
                case ControllerSensitivity.Medium:
                    cursorSpeed = 0.25f;
                    break;
            }

            // New profiles start with both volumes at 1.0.
            optionsSettings = new OptionsSettings(1.0f, 1.0f, cursorSpeed, invertYAxis);

            settings = new Dictionary<GameType, Settings>();

            settings.Add(GameType.Levels, new Settings(0, 0, 0, 0, true));
            settings.Add(GameType.Puzzle, new Settings(0, 0, 0, 1, false));
            settings.Add(GameType.FreeForm, new Settings(1, 0, 0, 1, true));
            settings.Add(GameType.LoadPuzzle, new Settings(0, 0, 0, 1, true));

            // Must run after the table is filled, because it subscribes to every Settings value
            // present at that moment.
            HookSettingsEvents();
            savedGames = new List<MemoryStream>();
        }

        public event EventHandler ValueChanged
        {
            add { valueChangedHandler += value; }
            remove { valueChangedHandler -= value; }
        }

        void HookSettingsEvents()
        {
            optionsSettings.ValueChanged += new OptionsSettings.EventHandler(setting_ValueChanged);

            foreach (Settings s in settings.Values)
            {
                s.ValueChanged += new Settings.EventHandler(setting_ValueChanged);
            }
        }

        void setting_ValueChanged()
        {
            if (valueChangedHandler != null)
                valueChangedHandler(this);
        }

        public Settings this[GameType gameType]
        {
            get { return settings[gameType]; }
        }

        public void SaveAction(StreamWriter writer)
        {
            // The write order here must match the read order in LoadAction exactly, since the
            // format has no tags or field names.
            BinaryWriter binaryWriter = new BinaryWriter(writer.BaseStream);

            binaryWriter.Write(name);

            optionsSettings.Save(binaryWriter);

            settings[GameType.Levels].Save(binaryWriter);
            settings[GameType.Puzzle].Save(binaryWriter);
            settings[GameType.FreeForm].Save(binaryWriter);
            settings[GameType.LoadPuzzle].Save(binaryWriter);

            // Each blob is written as an Int64 length (Stream.Length), then its bytes.
            // MemoryStream.WriteTo copies the whole buffer regardless of the stream's Position.
            binaryWriter.Write(savedGames.Count);

            foreach (MemoryStream stream in savedGames)
            {
                binaryWriter.Write(stream.Length);
                stream.WriteTo(binaryWriter.BaseStream);
            }
        }

        /// <summary>
        /// Returns false when no storage device is available or anything throws; otherwise returns
        /// the device's own result.
        /// </summary>
        public bool Save(string fileName)
        {
            try
            {
                ISaveDevice d = MainMenu.StorageManager;

                if (d != null)
                {
                    return d.Save(fileName, new SaveAction(SaveAction));
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static void LoadAction(StreamReader reader)
        {
            BinaryReader binaryReader = new BinaryReader(reader.BaseStream);
            // The constructor's default options and settings are replaced by the values read next,
            // so the flag and sensitivity given here do not survive the load.
            Profile profile = new Profile(binaryReader.ReadString(), false, ControllerSensitivity.Medium);

            profile.optionsSettings = OptionsSettings.Load(binaryReader);

            // The constructor hooked its default settings objects. Those are dropped here, and
            // HookSettingsEvents below subscribes the loaded ones instead.
            profile.settings.Clear();

            profile.settings[GameType.Levels] = Settings.Load(binaryReader); 
            profile.settings[GameType.Puzzle] = Settings.Load(binaryReader);
            profile.settings[GameType.FreeForm] = Settings.Load(binaryReader);
            profile.settings[GameType.LoadPuzzle] = Settings.Load(binaryReader);

            profile.HookSettingsEvents();

            int savedGamesCount = binaryReader.ReadInt32();

            for (int i = 0; i < savedGamesCount; i++)
            {
                MemoryStream memoryStream = new MemoryStream();

                // The length is stored as Int64 and cast to int. If the data ends early, ReadBytes
                // returns fewer bytes, Write throws, and Load's catch turns that into null.
                int streamLength = (int)binaryReader.ReadInt64();
                
                // The new stream is left at its end; every reader of savedGames resets Position to
                // 0 first.
                memoryStream.Write(binaryReader.ReadBytes(streamLength), 0, streamLength);

                profile.savedGames.Add(memoryStream);
            }

            loadedProfile = profile;
        }

        /// <summary>
        /// Returns null when there is no device, when the device reports failure, or when an
        /// exception is raised; otherwise it returns the profile LoadAction stored.
        /// </summary>
        public static Profile Load(string fileName)
        {
            try
            {
                ISaveDevice d = MainMenu.StorageManager;

                if (d != null)
                {
                    if (d.Load(fileName, new LoadAction(LoadAction)) == false)
                        return null;
                }
                else
                {
                    return null;
                }

                return loadedProfile;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public int SavedGamesCount { get { return savedGames.Count; } }

        internal void SavePuzzle(Puzzle puzzle, Texture2D texture)
        {
            SaveGame(puzzle, texture);
            // SaveGame alone raises no ValueChanged; this wrapper adds the notification after
            // saving.
            setting_ValueChanged();
        }

        public struct ProfileSavedGame
        {
            string title, info;
            Texture2D texture;

            public string Title { get { return title; } }
            public string Info { get { return info; } }
            public Texture2D Texture { get { return texture; } }

            public ProfileSavedGame(string title, string info, Texture2D texture)
            {
                this.title = title;
                this.info = info;
                this.texture = texture;
            }
        }

        public void DeleteSavedGame(int puzzleIndex)
        {
            // Indices at or past the count are ignored; a negative index throws from RemoveAt.
            if (puzzleIndex < savedGames.Count)
            {
                savedGames.RemoveAt(puzzleIndex);

                setting_ValueChanged();
            }
        }

        public void ResetLastPuzzle()
        {
            lastPuzzle = null;
        }

        public void SaveGame(Puzzle puzzle, Texture2D texture)
        {
            // Adds a new blob when the puzzle differs from the last one saved or loaded, or when
            // none exist. For example, saving A, A, then B gives two blobs, and the second A
            // overwrites the first blob. Calling ResetLastPuzzle and saving B again adds a third
            // blob.
            if (puzzle != lastPuzzle || savedGames.Count == 0)
            {
                savedGames.Add(new MemoryStream());
                lastIndex = savedGames.Count - 1;
            }

            MemoryStream memoryStream = savedGames[lastIndex];
            memoryStream.Position = 0;

            BinaryWriter writer = new BinaryWriter(memoryStream);

            FileHelper.SaveTexture(writer, texture);

            puzzle.Save(writer);

            lastPuzzle = puzzle;
        }

        public Puzzle LoadGame(int index)
        {
            MemoryStream memoryStream = savedGames[index];
            memoryStream.Position = 0;

            BinaryReader reader = new BinaryReader(memoryStream);

            // Reads the texture and discards it only to move the reader past it to the puzzle
            // data.
            FileHelper.LoadTexture(null, reader);

            lastPuzzle = Puzzle.Load(reader);
            // Records the slot, so saving this loaded puzzle again overwrites the same blob
            // instead of adding one.
            lastIndex = index;

            return lastPuzzle;
        }

        public List<ProfileSavedGame> GetProfileSavedGames(GraphicsDevice device)
        {
            List<ProfileSavedGame> games = new List<ProfileSavedGame>();

            foreach (MemoryStream memoryStream in savedGames)
            {
                memoryStream.Position = 0;

                BinaryReader reader = new BinaryReader(memoryStream);

                Texture2D t = FileHelper.LoadTexture(device, reader);

                // Reads the two strings right after the texture as title and info, which relies on
                // the puzzle's saved data starting with two strings.
                games.Add(new ProfileSavedGame(reader.ReadString(), reader.ReadString(), t));
            }

            return games;
        }
    }
}
