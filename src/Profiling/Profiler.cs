namespace Cubism.Profiling
{
    /// <summary>
    /// A named profiler for a part of the game loop (Draw, Update).
    /// </summary>
    class Profiler
    {
        /// <summary>
        /// Only the name is kept; the class holds no other state.
        /// </summary>
        private string name;

        public Profiler(string name)
        {
            this.name = name;
        }
    }
}
