/*
 * Plays packaged audio files through one media player per instance. A static flag shared by all
 * instances tracks whether the test track is playing. TestSound sets the flag, waits until
 * playback reports Playing, and then starts MonitorMedia without awaiting it. MonitorMedia clears
 * the flag once playback leaves that state, and StopSound clears it right after pausing.
 */
using System;
using System.Threading.Tasks;
using Windows.Media.Audio;
using Windows.Media.Core;
using Windows.Media.Editing;
using Windows.Media.MediaProperties;
using Windows.Media.Render;
using Windows.Storage;
using Windows.UI.Xaml;

namespace SpectraSnap.Utils
{
    public sealed class Sounds
    {
        public static bool SoundPlaying = false;
        
        public double VolumeLevel
        {
            get { return Player.Volume; }
        }

        private Windows.Media.Playback.MediaPlayer Player = new Windows.Media.Playback.MediaPlayer();

        public async void ButtonPush()
        {
            // Each call reloads the beep from the Assets folder and replaces the player's current
            // source, so a test track in progress gives way to the beep.
            StorageFolder storageFolder = await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFolderAsync("Assets");
            StorageFile file = await storageFolder.GetFileAsync
                ("beep-3 stereo.wav");


            Windows.Media.Core.MediaSource source = Windows.Media.Core.MediaSource.CreateFromStorageFile(file);
            Player.Source = source;

            Player.AudioCategory = Windows.Media.Playback.MediaPlayerAudioCategory.SoundEffects;

            Player.Play();
        }

        public async Task<bool> TestSound()
        {
            StorageFolder storageFolder = Windows.ApplicationModel.Package.Current.InstalledLocation;
            StorageFile file = await storageFolder.GetFileAsync
                (@"Assets\Clair-de-lune.mp3");


            Windows.Media.Core.MediaSource source = Windows.Media.Core.MediaSource.CreateFromStorageFile(file);
            Player.Source = source;

            Player.Play();
            SoundPlaying = true;

            while (Player.PlaybackSession.PlaybackState != Windows.Media.Playback.MediaPlaybackState.Playing)
                await Task.Delay(100);

            // Not awaited, so TestSound returns true as soon as playback has started rather than
            // when it ends.
            MonitorMedia();

            return true;
        }

        private async Task MonitorMedia()
        {
            await Task.Delay(200);
            while (Player.PlaybackSession.PlaybackState == Windows.Media.Playback.MediaPlaybackState.Playing)
                await Task.Delay(200);

            SoundPlaying = false;
        }

        public async void StopSound()
        {

            Player.Pause();
            SoundPlaying = false;
        }

        public async void ChangeVolume(double vol)
        {
            // Sets the volume of XAML element sounds as well as this player's, so VolumeLevel
            // reports the value set here.
            Windows.UI.Xaml.ElementSoundPlayer.Volume = vol;
            Player.Volume = vol;
        }
    }
}
