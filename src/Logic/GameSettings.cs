/*
 * Holds the game's shared content (puzzles, piece types and named textures with normal maps and
 * strengths) and the active player profile, and turns each game type's profile settings into a
 * Level. Assigning ActiveProfile moves the ValueChanged subscription to the new profile, so every
 * change is saved at once to a file named from the profile name plus FileExtension. The indexer
 * and the piece-type and level methods read activeProfile without a null check, so ActiveProfile
 * must be set before they are called. GetTexture(int) and GetTextureIndex convert between a
 * texture name and its position among the texture keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cubism.Logic.Profiles;
using Microsoft.Xna.Framework.GamerServices;
using Cubism.Logic.Levels;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework.Graphics;

namespace Cubism.Logic
{
    class GameSettings
    {
        private List<Puzzle> puzzles;
        private List<PieceType> pieceTypes;

        /// <summary>
        /// Maps a texture name to its color texture. texturesNormal and textureNormalStrength use
        /// the same names, because Addtexture fills all three together.
        /// </summary>
        private Dictionary<string, string> textures;
        private Dictionary<string, string> texturesNormal;
        private Dictionary<string, float> textureNormalStrength;
        
        private string fileExtension;
        private Profile activeProfile;
        private int puzzleToLoad;
        private string profilePath;

        private LevelManager levelManager;

        public GameSettings()
        {
            puzzles = new List<Puzzle>();
            pieceTypes = new List<PieceType>();
            textures = new Dictionary<string, string>();
            texturesNormal = new Dictionary<string, string>();
            textureNormalStrength = new Dictionary<string,float>();

            levelManager = new LevelManager();
        }

        public List<Puzzle> Puzzles { get { return puzzles; } set { puzzles = value; } }
        public List<PieceType> PieceTypes { get { return pieceTypes; } set { pieceTypes = value; } }

        public Dictionary<string, string> Textures { get { return textures; } }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present.
        /// </summary>
        public void Addtexture(string name, string texture, string normalTexture, float normalStrength)
        {
            textures.Add(name, texture);
            texturesNormal.Add(name, normalTexture);
            textureNormalStrength.Add(name, normalStrength);
        }
        
        /// <summary>
        /// Returns the key at position index in the keys' enumeration order, or null when index is
        /// negative or past the end. GetTextureIndex does the reverse, so Settings.Texture holds
        /// such a position.
        /// </summary>
        private string GetTexture(int index)
        {
            int i = 0;
            foreach (string name in textures.Keys)
            {
                if (i == index)
                    return name;
                i++;
            }
            return null;
        }

        public string FileExtension { get { return fileExtension; } set { fileExtension = value; } }
        public Profile ActiveProfile
        {
            get { return activeProfile; }
            set
            {
                // Unsubscribing the old profile first stops a replaced profile from still
                // triggering saves. Both null checks allow the property to be set to null or
                // cleared.
                if(activeProfile != null)
                    activeProfile.ValueChanged -= new Profile.EventHandler(activeProfile_ValueChanged);
                activeProfile = value;
                if (activeProfile != null)
                    activeProfile.ValueChanged += new Profile.EventHandler(activeProfile_ValueChanged);
            }
        }

        public int PuzzleToLoad { get { return puzzleToLoad; } set { puzzleToLoad = value; } }

        /// <summary>
        /// Loads the profile file named name plus FileExtension. When Profile.Load returns null, it
        /// builds a fresh profile from the given input options, which is not saved here.
        /// </summary>
        public Profile FindProfile(string name, bool invertYAxis, ControllerSensitivity controllerSensitivity)
        {
            Profile profile = Profile.Load(name + fileExtension);
            if (profile != null) return profile;
            return new Profile(name, invertYAxis, controllerSensitivity);
      }

        /// <summary>
        /// Every value change in the active profile is written to disk straight away.
        /// </summary>
        private void activeProfile_ValueChanged(Profile profile)
        {
            SaveActiveProfile();
        }
        
        public string ProfilePath { get { return profilePath;  } set { profilePath = value; } }
        public void SaveActiveProfile()
        {
            if (activeProfile != null)
                activeProfile.Save(activeProfile.Name + fileExtension);
        }
        
        public LevelManager LevelManager { get { return levelManager; } }
        public Settings this[GameType gameType]
        {
            get { return activeProfile[gameType]; }
        }
        
        public void SetPieceType(int pieceType, GameType gameType)
        {
            activeProfile[gameType].PieceType = pieceType;
        }
        /// <summary>
        /// Advances the piece type and wraps it. With 3 types and PieceType 2, the increment gives
        /// 3, which exceeds 2, so it resets to 0 and the first type's name is returned. With no
        /// piece types it returns "" and leaves the settings unchanged.
        /// </summary>
        public string SetNextPieceType(GameType gameType)
        {
            if (pieceTypes.Count == 0) return "";
            Settings settings = activeProfile[gameType];
            settings.PieceType++;
            if (settings.PieceType > pieceTypes.Count - 1)
                settings.PieceType = 0;

            return pieceTypes[settings.PieceType].Name;
        }
        public string GetPieceTypeName(GameType gameType)
        {
            Settings settings = activeProfile[gameType];

            // An out-of-range stored index gives "" instead of throwing.
            if (settings.PieceType >= 0 && settings.PieceType < pieceTypes.Count)
                return pieceTypes[settings.PieceType].Name;

            return "";
        }
        /// <summary>
        /// Levels picks a LevelManager level by index. Puzzle builds a level from the chosen
        /// puzzle, piece type and texture name, with Settings.Level as the fourth argument.
        /// FreeForm uses no texture and a random fourth argument. LoadPuzzle rebuilds a puzzle the
        /// profile saved, at PuzzleToLoad. Any other type returns null. The stored puzzle and piece
        /// type indices must be in range for their lists.
        /// </summary>
        public Level GetLevel(GameType gameType)
        {
            Settings settings = activeProfile[gameType];
            switch (gameType)
            {
                case GameType.Levels:
                    return levelManager.GetLevel(settings.Level);

                case GameType.Puzzle:
                    // The texture name comes from GetTexture(int), so it is null when
                    // Settings.Texture is past the last texture. The same name follows "Puzzle: "
                    // in the info text.
                    return new Level(puzzles[settings.Puzzle], pieceTypes[settings.PieceType], GetTexture(settings.Texture), 
                        settings.Level, 0.0f, settings.ShowTexture, "Puzzle: " + GetTexture(settings.Texture));

                case GameType.FreeForm:
                    return new Level(puzzles[settings.Puzzle], pieceTypes[settings.PieceType], null, new Random().Next(), 0.0f, false, "Free form");

                case GameType.LoadPuzzle:
                    
                    Puzzle puzzle = activeProfile.LoadGame(puzzleToLoad);                    
                    return new Level(puzzle, puzzle.PieceType, puzzle.Texture, puzzle.Level, 0.0f, puzzle.ShowTexture, puzzle.Info);
            }
            return null;
        }

        /// <summary>
        /// Increments the stored level and returns the new number. There is no upper bound here, so
        /// GetLevel(int) returns null once the number passes the last level.
        /// </summary>
        public int MoveToNextLevel(GameType gameType)
        {
            Settings settings = activeProfile[gameType];
            settings.Level++;
            return settings.Level;
        }


        public void SavePuzzle(Puzzle puzzle, Texture2D texture)
        {
            if (activeProfile != null)
                activeProfile.SavePuzzle(puzzle, texture);
        }

        /// <summary>
        /// Picks the color or the normal texture for the level's texture name. Returns null when
        /// the level has no texture or the name is unknown.
        /// </summary>
        internal string GetTexture(Level level, bool normalTexture)
        {
            if (level.Texture == null) return null;

            if (!normalTexture)
            {
                if (textures.ContainsKey(level.Texture))
                    return textures[level.Texture];
            }
            else
            {
                if (texturesNormal.ContainsKey(level.Texture))
                    return texturesNormal[level.Texture];
            }
            return null;
        }

        /// <summary>
        /// An unknown name yields 0, the same index as the first texture.
        /// </summary>
        internal int GetTextureIndex(string textureName)
        {
            int index = 0;
            foreach (string texture in textures.Keys)
            {
                if (texture == textureName)
                    return index;
                index++;
            }
            return 0;
        }

        /// <summary>
        /// Yields 0 when the level has no texture or its name is unknown.
        /// </summary>
        internal float GetNormalStrength(Level level)
        {
            if (level.Texture == null) return 0.0f;

            if (textureNormalStrength.ContainsKey(level.Texture))
                return textureNormalStrength[level.Texture];

            return 0.0f;
        }
    }
}
