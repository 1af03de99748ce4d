/*
 * Plays a preset WAV file on a loop for a given number of seconds. PlayPresetSound resolves the
 * preset to a path, stops any current loop and disarms its timer, then starts a new loop and arms
 * a one-shot timer whose callback stops the player. If the resolved file is missing, a system
 * exclamation sound plays instead.
 */
using System.IO;
using System.Media;
using System.Threading;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.SoundPlayer
{
    public class SoundPlayer : ISoundPlayer
    {
        private const string DefaultSoundPath = "alarm.wav";

        private readonly System.Media.SoundPlayer _player;
        private readonly System.Threading.Timer _timer;

        public SoundPlayer()
        {
            _player = new System.Media.SoundPlayer();
            // Created disarmed; StartPlaying later arms it to fire once with no repeat period.
            _timer = new System.Threading.Timer(TimeoutCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        private void TimeoutCallback(object state)
        {
            // Runs on a thread-pool thread when the timer fires, ending the loop.
            _player.Stop();
        }

        public void PlayPresetSound(int presetNumber, int duration)
        {
            string pathToPreset = GetPathToPreset(presetNumber);
            if (!File.Exists(pathToPreset))
            {
                SystemSounds.Exclamation.Play();
                return;
            }

            // Disarming the old timer first keeps it from cutting the new sound short.
            StopPlaying();
            if (_player.SoundLocation != pathToPreset)
            {
                _player.SoundLocation = pathToPreset;
            }
            StartPlaying(duration);
        }

        private string GetPathToPreset(int presetNumber)
        {
            if (presetNumber < 1 ||
                presetNumber > 3)
            {
                // Presets outside 1 to 3 fall back to the default file.
                return DefaultSoundPath;
            }
            // Preset 1 maps to index 0 and preset 3 to index 2.
            string pathToPreset = ClientParameters.PathsToSounds[presetNumber - 1];
            if (!File.Exists(pathToPreset))
            {
                return DefaultSoundPath;
            }
            return pathToPreset;
        }

        private void StartPlaying(int duration)
        {
            _player.PlayLooping();
            // Duration is in seconds, so 5 gives a single fire after 5000 ms.
            _timer.Change(duration * 1000, Timeout.Infinite);
        }

        private void StopPlaying()
        {
            _player.Stop();
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
