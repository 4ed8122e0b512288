using System;

namespace DorsaTro.Common.Utils
{
    public partial class SoundPlayerEx
    {
        private string sound;

        public SoundPlayerEx(string file)
        {
            sound = file;
        }

        public string FileName { get { return sound; } }
        /// <summary>
        /// Raises StartedPlaying before playback starts, and the call returns without waiting for
        /// the sound to end.
        /// </summary>
        public void PlayWith()
        {
            OnStartPlaying();
            // SND_FILENAME | SND_NODEFAULT | SND_ASYNC
            PlaySound(sound, new UIntPtr(0), 0x20003);
        }
        public void Stop()
        {
            // Passing a null sound stops whatever sound is playing.
            PlaySound(null, new UIntPtr(0), 0);
        }

        private void OnStartPlaying()
        {
            if (StartedPlaying != null)
                StartedPlaying(this, EventArgs.Empty);
        }

        /// <summary>
        /// Static event, so subscribers are told when any instance starts playing.
        /// </summary>
        public static event EventHandler<EventArgs> StartedPlaying;
    }
}
