using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using GameEngine.ContentLoader;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Cubism.Audio
{
    /// <summary>
    /// Wraps MediaPlayer music and SoundEffect playback. Sound effects load and play only after
    /// LoadContent has found the audio device usable, which it records in enabled.
    /// </summary>
    class AudioEngine
    {
        private bool enabled;
        private Dictionary<string, string> soundEffectsFiles;
        private Dictionary<string, SoundEffect> soundEffects;
        private Song musicSong;
        private string musicFile;
        private List<SoundEffectInstance> soundEffectsPlaying;
        private List<SoundEffectInstance> deadSounds;
        private bool gameHasControlOfMediaLast;

        public bool Enabled { get { return enabled; } }
        public bool MusicPlaying { get { return enabled && MediaPlayer.State == MediaState.Playing; } }


        public float MusicVolume
        {
            get { return MediaPlayer.Volume; }
            set
            {
                MediaPlayer.Volume = value;
                // At zero or below, the song pauses rather than playing silently. Any positive
                // volume resumes a paused song, or starts the stored song if playback had stopped.
                if (MediaPlayer.Volume <= 0.0f)
                    MediaPlayer.Pause();

                else if (MediaPlayer.State == MediaState.Paused)
                    MediaPlayer.Resume();

                else if (MediaPlayer.State == MediaState.Stopped)
                {
                    if (musicSong != null)
                    {
                        try
                        {
                            MediaPlayer.Play(musicSong);
                        }
                        catch (Exception)
                        {
                            // It's just music... the user probably can't tell
                        }
                    }
                }
            }
        }

        public float SoundVolume
        {
            get
            {
                // Reports 0 while disabled so callers see silence without touching
                // SoundEffect.MasterVolume, which failed in LoadContent.
                if (enabled)
                    return SoundEffect.MasterVolume;
                else
                    return 0.0f;
            }
            set
            {
                if (enabled)
                    SoundEffect.MasterVolume = value;
            }
        }

        public AudioEngine(string musicFile)
        {
            this.musicFile = musicFile;
            soundEffectsFiles = new Dictionary<string, string>();
            soundEffectsPlaying = new List<SoundEffectInstance>();
            deadSounds = new List<SoundEffectInstance>();
        }

        public void AddDirectory(string dir)
        {
            System.IO.FileInfo info;
            string[] files = System.IO.Directory.GetFiles(dir);
            foreach (string file in files)
            {
                info = new System.IO.FileInfo(file);

                // For example, "Content/Sounds/hit.xnb" gives the name "hit" and the load path
                // "Sounds/hit".
                AddSoundEffect(info.Name.Replace(".xnb", ""), file.Replace("Content/", "").Replace(".xnb", ""));

            }
        }

        public void AddSoundEffect(string name, string fileName)
        {
            // A duplicate name throws from Dictionary.Add. Only names added before LoadContent are
            // ever loaded.
            soundEffectsFiles.Add(name, fileName);
        }

        public void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            enabled = true;

            // Setting the master volume works as a probe: if it throws, every sound effect stays
            // disabled.
            try
            {
                SoundEffect.MasterVolume = 1.0f;
            }
            catch (Exception)
            {
                enabled = false;
            }

            if (!String.IsNullOrEmpty(musicFile))
            {
                try
                {
                    // An unloadable song is ignored, leaving musicSong null and music off.
                    this.musicSong = content.Load<Song>(musicFile);
                }
                catch (Exception)
                { }
            }

            if (enabled)
            {
                // Each call subscribes again, so LoadContent should run once.
                MediaPlayer.MediaStateChanged += MediaPlayer_MediaStateChanged;
                soundEffects = new Dictionary<string, SoundEffect>();

                foreach (KeyValuePair<string, string> soundFile in soundEffectsFiles)
                    soundEffects.Add(soundFile.Key, content.Load<SoundEffect>(soundFile.Value));
            }
        }

        private void StartMusic()
        {
            // Music starts only while the game owns the media player and the volume is above zero,
            // which matches the setter pausing at zero.
            if (MediaPlayer.GameHasControl && MediaPlayer.Volume > 0.0f)
            {
                switch (MediaPlayer.State)
                {
                    case MediaState.Playing: return;
                    case MediaState.Paused:
                        MediaPlayer.Resume();
                        break;
                    case MediaState.Stopped:
                        try
                        {
                            MediaPlayer.Play(musicSong);
                        }
                        catch (Exception)
                        {
                            // It's just music... the user probably can't tell
                        }
                        break;
                }
            }
        }

        public SoundEffectInstance PlaySound(string soundName, float volume)
        {
            return PlaySound(soundName, volume, false);
        }
        public SoundEffectInstance PlaySound(string soundName, float volume, bool loop)
        {
            // Returns null when disabled, before LoadContent, on an unknown name, or when playback
            // fails, so callers must check.
            if (enabled && soundEffects != null && soundEffects.ContainsKey(soundName))
            {
                SoundEffect sound = soundEffects[soundName];
                SoundEffectInstance instance = null;
                try
                {
                    instance = sound.CreateInstance();
                    if (instance != null)
                    {
                        instance.Volume = volume;
                        instance.IsLooped = loop;
                        instance.Play();
                    }
                }
                catch (Exception) { instance = null; }
                if (instance != null)
                {
                    // Tracked so StopAll can stop it and Update can drop it once it has stopped.
                    soundEffectsPlaying.Add(instance);
                    return instance;
                }
            }
            return null;
        }

        public void StopAll(bool immediate)
        {
            foreach (SoundEffectInstance sound in soundEffectsPlaying)
            {
                sound.Stop(immediate);
            }
            soundEffectsPlaying.Clear();
        }

        public void Update(GameTime gameTime)
        {
            if (enabled)
            {
                // Stopped instances are gathered first and removed afterwards, because removing
                // while enumerating soundEffectsPlaying would throw.
                deadSounds.Clear();
                foreach (SoundEffectInstance sound in soundEffectsPlaying)
                {
                    if (!sound.IsDisposed)
                        if (sound.State == SoundState.Stopped)
                            deadSounds.Add(sound);
                }
                foreach (SoundEffectInstance sound in deadSounds)
                {
                    soundEffectsPlaying.Remove(sound);
                }

                // Reacts only to the change from not having control to having it, not on every
                // frame that has control.
                if (MediaPlayer.GameHasControl != gameHasControlOfMediaLast && MediaPlayer.GameHasControl)
                {
                    StartMusic();
                }

                gameHasControlOfMediaLast = MediaPlayer.GameHasControl;
            }
        }

        #region EventMethods

        /// <summary>
        /// Any state change, including a song ending, goes through StartMusic, which restarts a
        /// stopped song. This makes the music repeat.
        /// </summary>
        private void MediaPlayer_MediaStateChanged(object sender, EventArgs e)
        {
            StartMusic();
        }
       
        #endregion
    }
}
