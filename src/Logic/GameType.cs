namespace Cubism.Logic
{
    /// <summary>
    /// The types of gameplay Cubism supports.
    /// </summary>
    public enum GameType
    {
        /// <summary>
        /// Levels is the default (0); reordering members changes their numeric values.
        /// </summary>
        Levels,
        Puzzle,
        FreeForm,
        LoadPuzzle
    }
}
