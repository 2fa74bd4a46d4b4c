// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Media): plain music player, keeps its state, plays nothing; the game always has control.
using System;

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
        private static MediaState state;

        public static float Volume { get; set; } = 1f;

        public static MediaState State
        {
            get { return state; }
        }

        public static bool GameHasControl
        {
            get { return true; }
        }

        public static event EventHandler<EventArgs> MediaStateChanged;

        /// <summary>
        /// The song is ignored and State stays Playing until Pause; XNA returns to Stopped when a
        /// song ends.
        /// </summary>
        public static void Play(Song song)
        {
            SetState(MediaState.Playing);
        }

        public static void Pause()
        {
            if (state == MediaState.Playing)
            {
                SetState(MediaState.Paused);
            }
        }

        public static void Resume()
        {
            if (state == MediaState.Paused)
            {
                SetState(MediaState.Playing);
            }
        }

        private static void SetState(MediaState newState)
        {
            if (state != newState)
            {
                state = newState;
                if (MediaStateChanged != null)
                {
                    MediaStateChanged(null, EventArgs.Empty);
                }
            }
        }
    }

    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public sealed class Song
    {
        private Song()
        {
        }
    }
}
