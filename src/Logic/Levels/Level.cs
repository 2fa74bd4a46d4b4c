namespace Cubism.Logic.Levels
{
    /// <summary>
    /// A level: a puzzle set up from a piece type and seed, with its texture and info.
    /// </summary>
    class Level
    {
        private string name;
        private string shortInfo;
        private Puzzle puzzle;
        private PieceType pieceType;
        private string texture;
        private int seed;
        private float percentComplete;
        private bool showTexture;
        private Tutorial.Tutorial tutorial;

        public Level(Puzzle puzzle, PieceType pieceType, string texture, int seed, float percentComplete, bool showTexture, string shortInfo)
        {
            this.puzzle = puzzle;
            this.pieceType = pieceType;
            this.texture = texture;
            this.seed = seed;
            this.percentComplete = percentComplete;
            this.showTexture = showTexture;
            this.shortInfo = shortInfo;
        }

        public string Name { get { return name; } set { name = value; } }
        public string ShortInfo { get { return shortInfo; } }
        public Puzzle Puzzle { get { return puzzle; } }
        public string Texture { get { return texture; } }
        public bool ShowTexture { get { return showTexture; } }
        public int Seed { get { return seed; } set { seed = value; } }
        public Tutorial.Tutorial Tutorial { get { return tutorial; } set { tutorial = value; } }

        /// <summary>
        /// Sets up the puzzle of the level and gives it the level's texture and info, so a saved game keeps them.
        /// </summary>
        public void InitPuzzle(bool freeForm)
        {
            puzzle.InitPuzzle(pieceType, seed, percentComplete, freeForm);
            puzzle.Texture = texture;
            puzzle.ShowTexture = showTexture;
            puzzle.Info = shortInfo;
        }
    }
}
