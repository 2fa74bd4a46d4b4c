/*
 * Stores levels by name and writes each name onto its level as it is added, so Level.Name always
 * matches its key.
 */
using System.Collections.Generic;

namespace Cubism.Logic.Levels
{
    class LevelManager
    {
        private Dictionary<string, Level> levels;
        public Dictionary<string, Level> Levels { get { return levels; } set { levels = value; } }

        public LevelManager()
        {
            levels = new Dictionary<string, Level>();
        }

        public void AddLevel(string name, Level level)
        {
            level.Name = name;
            levels.Add(name, level);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown name.
        /// </summary>
        public Level GetLevel(string name)
        {
            return levels[name];
        }

        /// <summary>
        /// Walks the levels in enumeration order and returns null for a negative or too-large
        /// index.
        /// </summary>
        public Level GetLevel(int index)
        {
            int i = 0;
            foreach (Level level in levels.Values)
            {
                if (i == index)
                    return level;
                i++;
            }
            return null;
        }
    }
}
