// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Audio): plain sound, keeps its state, makes no sound.
namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect
    {
        private SoundEffect()
        {
        }

        public static float MasterVolume { get; set; } = 1f;

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    public sealed class SoundEffectInstance
    {
        internal SoundEffectInstance()
        {
        }

        public float Volume { get; set; } = 1f;
        public bool IsLooped { get; set; }
        public SoundState State { get; private set; } = SoundState.Stopped;

        // Nothing disposes an instance here.
        public bool IsDisposed
        {
            get { return false; }
        }

        /// <summary>
        /// State stays Playing until Stop is called; in XNA an instance that is not looped returns
        /// to Stopped when its sound ends.
        /// </summary>
        public void Play()
        {
            this.State = SoundState.Playing;
        }

        public void Stop(bool immediate)
        {
            this.State = SoundState.Stopped;
        }
    }

    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }
}
