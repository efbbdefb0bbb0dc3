/*
 * Diagnostics settings page that shows live GPS and board temperature readings, tests the speaker
 * and the lamps, and can wipe stored settings or app data and then restart the device. On load it
 * sets a flag that keeps a once-a-second refresh loop running until unload, syncs the lamp
 * switches to the current pin states and applies the chosen language to the fixed labels. The play
 * button starts a test sound and a polling loop that restores the buttons when playback ends or
 * when the stop button raises a shared cancel flag. The two reset buttons open flyouts from the
 * page resources. Their confirm handlers delete files, and for the full reset also folders, from
 * local storage on a worker task, then request a restart three seconds later.
 */
using System;
using System.Threading.Tasks;

using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Devices.Gpio;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics.Display;
using Windows.Media;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.Networking.Sockets;
using Windows.Networking.Connectivity;
using Windows.Networking;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

using Microsoft.Maker.RemoteWiring;
using System.Xml.Serialization;

using SpectraSnap.Utils;

namespace SpectraSnap.SettingsPages
{
    public sealed partial class Diagnostics : Page
    {
        /// <summary>
        /// True only while the page is in the visual tree; updateGPS loops until it turns false.
        /// </summary>
        private bool loaded = false;

        /// <summary>
        /// Set by the stop button and read by MonitorMedia, which clears it again when it exits on
        /// it.
        /// </summary>
        private bool CancelAudioTask = false;

        private bool TopLamp = false;

        private bool BottomLamp = false;

        public Diagnostics()
        {
            this.InitializeComponent();
            // Loaded and Unloaded can fire again each time the page is shown or left, so the
            // refresh loop is restarted per visit.
            this.Loaded += Diagnostics_Loaded;
            this.Unloaded += Diagnostics_Unloaded;
        }

        private void Diagnostics_Unloaded(object sender, RoutedEventArgs e)
        {
            loaded = false;
        }
        private void Diagnostics_Loaded(object sender, RoutedEventArgs e)
        {
            // Must be set before updateGPS starts, because its loop checks this flag before the
            // first pass.
            loaded = true;
            // GPS lines apply only to the Spectrometer device type; on other devices they are
            // collapsed so they take no layout space.
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                GPSHeader.Visibility = Visibility.Visible;
                GPSFix.Visibility = Visibility.Visible;
                GPSSatellites.Visibility = Visibility.Visible;
                LongitudeLatitude.Visibility = Visibility.Visible;
                Altitude.Visibility = Visibility.Visible;
            }
            else
            {
                GPSHeader.Visibility = Visibility.Collapsed;
                GPSFix.Visibility = Visibility.Collapsed;
                GPSSatellites.Visibility = Visibility.Collapsed;
                LongitudeLatitude.Visibility = Visibility.Collapsed;
                Altitude.Visibility = Visibility.Collapsed;
            }
            // updateGPS is async void and is not awaited. Its first refresh runs synchronously,
            // and control returns here at its first delay.
            updateGPS();
            SetLights();
            ResetUILanguage(App.AppData.ApplicationSettings.Language);
        }

        /// <summary>
        /// The lamps are active low: a LOW pin means the lamp is lit, so the switch shows on for
        /// LOW and off for any other state.
        /// </summary>
        private void SetLights()
        {
            if(Spectrometer.TopState == PinState.LOW)
            {
                TopLampToggle.IsOn = true;
            }
            else
            {
                TopLampToggle.IsOn = false;
            }

            if(Spectrometer.BottomState == PinState.LOW)
            {
                BottomLampToggle.IsOn = true;
            }
            else
            {
                BottomLampToggle.IsOn = false;
            }
        }

        private void ResetUILanguage(string language)
        {
            // A failed lookup stops the remaining assignments and is swallowed, so labels already
            // set keep their new text and the rest keep their old text.
            try
            {
                var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
                context.Languages = new[] { language };
                var resourceMap = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
                DiagnosticsHeader.Text = resourceMap.GetValue("Diagnostics/Text", context).ValueAsString;
                GPSHeader.Text = resourceMap.GetValue("GPSInformation/Text", context).ValueAsString;
                AudioHeader.Text = resourceMap.GetValue("AudioHeader/Text", context).ValueAsString;
                AudioButton.Content = resourceMap.GetValue("PlaySound/Text", context).ValueAsString;
                StopAudioButton.Content = resourceMap.GetValue("StopSound/Text", context).ValueAsString;
                LightHeader.Text = resourceMap.GetValue("LightTest/Text", context).ValueAsString;
                TopLampToggle.Header = resourceMap.GetValue("TopLamp/Text", context).ValueAsString;
                BottomLampToggle.Header = resourceMap.GetValue("BottomLamp/Text", context).ValueAsString;
            }
            catch (Exception)
            {

            }

        }

        private async void updateGPS()
        {

            // The context is built once with the language current at load, so a language change
            // takes effect only on the next visit.
            var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };
            var resourceMap = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            // Refreshes every 1000 ms until Diagnostics_Unloaded clears the flag; the last pass
            // may still run once after unload.
            while (loaded)
            {
                if (App.DeviceType == DeviceTypes.Spectrometer)
                {
                    GPSFix.Text = resourceMap.GetValue("GPSFix/Text", context).ValueAsString + Utils.GPS.Fix.ToString();
                    GPSSatellites.Text = resourceMap.GetValue("GPSNumberOfSatellites/Text", context).ValueAsString + Utils.GPS.Satellites.ToString();
                    LongitudeLatitude.Text = resourceMap.GetValue("GPSLatLong/Text", context).ValueAsString + Utils.GPS.Latitude.ToString() + ", " + Utils.GPS.Longitude.ToString();
                    // Units are appended as fixed English text, for example a prefix followed by
                    // "12.5 Meters", whatever the chosen language.
                    Altitude.Text = resourceMap.GetValue("GPSAltitude/Text", context).ValueAsString + Utils.GPS.Altitude.ToString() + " Meters";
                }

                Temperature.Text = resourceMap.GetValue("BoardTemperature/Text", context).ValueAsString + MainPage.TemperatureValue.ToString() + " C";

                // The reset button captions are also reapplied on each pass, along with the live
                // readings.
                ResetSettings.Content = resourceMap.GetValue("ResetSettings/Text", context).ValueAsString;
                ResetEverything.Content = resourceMap.GetValue("ResetEverything/Text", context).ValueAsString;
                await Task.Delay(1000);
            }
        }

        private async void AudioButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            AudioButton.Visibility = Visibility.Collapsed;
            StopAudioButton.Visibility = Visibility.Visible;
            // Waits for playback to start, then begins polling without awaiting it, so this
            // handler returns while MonitorMedia keeps running.
            await MainPage.SoundPlayer.TestSound();
            MonitorMedia();
        }

        private void StopAudioButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            AudioButton.Visibility = Visibility.Visible;
            StopAudioButton.Visibility = Visibility.Collapsed;
            MainPage.SoundPlayer.StopSound();
            // Tells the running MonitorMedia loop to stop; the buttons are already reset here, so
            // that loop does not touch them.
            CancelAudioTask = true;
        }

        /// <summary>
        /// Polls every 200 ms. It exits either on the cancel flag, which it clears so a later
        /// monitor is not stopped at once, or when playback has ended, after swapping the buttons
        /// back on the UI thread.
        /// </summary>
        private async Task MonitorMedia()
        {
            while(true)
            {
                await Task.Delay(200);
                if (CancelAudioTask)
                {
                    CancelAudioTask = false;
                    break;
                }
                if (!Utils.Sounds.SoundPlaying)
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                        () =>
                        {
                            AudioButton.Visibility = Visibility.Visible;
                            StopAudioButton.Visibility = Visibility.Collapsed;
                        });
                    break;
                }
            }
        }

        private void TopLampToggle_Toggled(object sender, RoutedEventArgs e)
        {
            // The switch drives the pin inversely: on writes LOW to light the lamp, off writes
            // HIGH.
            var toggle = sender as ToggleSwitch;
            if (toggle != null)
            {
                if(toggle.IsOn)
                {
                    Spectrometer.TopLightControl(PinState.LOW);
                }
                else
                {
                    Spectrometer.TopLightControl(PinState.HIGH);
                }
            }
        }

        private void BottomLampToggle_Toggled(object sender, RoutedEventArgs e)
        {
            var toggle = sender as ToggleSwitch;
            if (toggle != null)
            {
                if (toggle.IsOn)
                {
                    Spectrometer.BottomLightControl(PinState.LOW);
                }
                else
                {
                    Spectrometer.BottomLightControl(PinState.HIGH);
                }
            }
        }

        /// <summary>
        /// The flyout lives in the page resources and is anchored to the button that opened it; its
        /// confirm and close buttons are handled below.
        /// </summary>
        private void ResetSettings_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["ResetSettings"] as Flyout).ShowAt(ResetSettings);
        }

        private void ResetEverything_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["ResetEverything"] as Flyout).ShowAt(ResetEverything);
        }

        /// <summary>
        /// Removes the settings files: ApplicationSettings.xml and CalibrationSettings.xml with
        /// their Temp and Bak copies, and the older combined FullAppData.xml. Every other file and
        /// folder is left in place.
        /// </summary>
        async private void ConfirmResetSettings_Tapped(object sender, TappedRoutedEventArgs e)
        {
            var localFolder = ApplicationData.Current.LocalFolder;
            // File enumeration and deletion run on a worker task so the UI thread is not held by
            // storage I/O.
            await Task.Run(async () =>
            {
                try
                {

                    var sampleFiles = await localFolder.GetFilesAsync();
                    foreach (StorageFile Currentfile in sampleFiles)
                    {
                        // FullAppData.xml must match exactly, while the other two names are suffix
                        // matches. For example, "TempApplicationSettings.xml" is deleted but
                        // "OldFullAppData.xml" is kept.
                        if (Currentfile.Name.Equals("FullAppData.xml") || Currentfile.Name.EndsWith("ApplicationSettings.xml") || Currentfile.Name.EndsWith("CalibrationSettings.xml"))
                        {
                            await Currentfile.DeleteAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error ends the loop at the failing file, so later files stay; the restart
                    // below still happens.
                    MainPage.ExceptionLogging(ex, "ResetSettings");
                }
            });
            GC.Collect();
            // The device restarts after a 3 second delay, so the app reloads without the deleted
            // settings.
            Windows.System.ShutdownManager.BeginShutdown(Windows.System.ShutdownKind.Restart, TimeSpan.FromSeconds(3));

        }

        private void CloseResetSettings_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["ResetSettings"] as Flyout).Hide();
        }

        /// <summary>
        /// Removes the settings files, as Reset Settings does, and every top-level folder except
        /// "Exceptions", so error logs survive the reset. Other top-level files are kept.
        /// </summary>
        async private void ConfirmResetEverything_Tapped(object sender, TappedRoutedEventArgs e)
        {
            var localFolder = ApplicationData.Current.LocalFolder;
            // Files and folders are handled in separate try blocks, so a failure while deleting
            // files does not stop the folder cleanup.
            await Task.Run(async () =>
            {
                try
                {

                    var sampleFiles = await localFolder.GetFilesAsync();
                    foreach (StorageFile Currentfile in sampleFiles)
                    {
                        if (Currentfile.Name.Equals("FullAppData.xml") || Currentfile.Name.EndsWith("ApplicationSettings.xml") || Currentfile.Name.EndsWith("CalibrationSettings.xml"))
                        {
                            await Currentfile.DeleteAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MainPage.ExceptionLogging(ex, "DeleteEverythingappdata");
                }
                try
                { 
                    var sampleFolders = await localFolder.GetFoldersAsync();
                    foreach (StorageFolder Currentfolder in sampleFolders)
                    {
                        // The name check is case sensitive and covers top-level folders only, so a
                        // folder named "exceptions" would be deleted. Deleting a folder also
                        // removes its contents.
                        if (!Currentfolder.Name.Equals("Exceptions"))
                        {
                            await Currentfolder.DeleteAsync();
                        }
                     }
                }
                catch (Exception ex)
                {
                    MainPage.ExceptionLogging(ex, "DeleteEverythingFolders");
                }
            });
            // As with the settings reset, the restart is requested even if some deletions were
            // logged as failures.
            GC.Collect();
            Windows.System.ShutdownManager.BeginShutdown(Windows.System.ShutdownKind.Restart, TimeSpan.FromSeconds(3));
        }

        private void CloseResetEverything_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["ResetEverything"] as Flyout).Hide();
        }

        private void BottomLampToggle_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the Spectrometer device type exposes the bottom lamp; the top lamp switch stays
            // visible on every device.
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                BottomLampToggle.Visibility = Visibility.Visible;
            }
            else
            {
                BottomLampToggle.Visibility = Visibility.Collapsed;
            }
        }

        private void AudioButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the correct button when the page is opened while a sound from an earlier
            // visit is still playing.
            if (Utils.Sounds.SoundPlaying)
            {
                StopAudioButton.Visibility = Visibility.Visible;
                AudioButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                StopAudioButton.Visibility = Visibility.Collapsed;
                AudioButton.Visibility = Visibility.Visible;
            }
        }
    }
}
