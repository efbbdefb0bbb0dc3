/*
 * Runs the main page's startup and its endless background loops. SetupSystem wires events and
 * loads settings, then starts Wi-Fi polling, display, GPS and sound setup, and subscribes to GPS
 * lock. ReadAppData moves a combined settings file into separate calibration and application
 * files, then reads each one and falls back to a backup copy if the read fails. WifiMonitoring and
 * DeviceWatchdog never return and send their UI work through the Dispatcher. CoreWindow_KeyDown
 * gathers keys pressed in quick succession into a tag, and a quick Enter after them starts or
 * saves a measurement.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Security.Cryptography.Core;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using SpectraSnap.SettingsPages;
using SpectraSnap.Utils;
using static SpectraSnap.Utils.WifiUtils;
using Windows.Storage.Streams;
using Windows.System.Threading;

namespace SpectraSnap
{
    public sealed partial class MainPage
    {
        /// <summary>
        /// No step here is awaited. ReadAppData is async void and returns at its first await, so
        /// WifiMonitoring and SetupDisplayGPSAndSound start before the settings files have been
        /// read. The catch only sees exceptions raised before that first await.
        /// </summary>
        private async void SetupSystem()
        {
            try //Load all data
            {
                AddEvents();
                ReadAppData();
            }
            catch (Exception ex)
            {
                ExceptionLogging(ex, "SetupSystem, ReadObject - ReloadData");
            }

            // This loop runs forever, and the call returns at its first Task.Delay.
            WifiMonitoring();

            SetupDisplayGPSAndSound();

            GPS.GPSLocked += GPS_GPSLocked;
        }

        private async void ReadAppData()
        {
            // Order matters here: migration first, then calibration, then application settings,
            // and only then CheckData and ApplySettings.
            StorageFolder local = ApplicationData.Current.LocalFolder;

            //Read AppData
            try
            {
                // FullAppData.xml holds settings in the combined format; they are written out as
                // the two separate files and the combined file is deleted once both are saved, so
                // this migration runs until it has succeeded once.
                IStorageItem mostrecentsave = await local.TryGetItemAsync("FullAppData.xml");
                if (mostrecentsave != null)
                {
                    App app = (App)Application.Current;
                    // The whole deserialized environment replaces the app's current one, and
                    // setting app to null afterwards only drops the local reference.
                    app.appEnvironment = await XmlIO.ReadObjectFromXmlFileAsync<AppEnvironment>("FullAppData.xml", local);
                    app = null;
                    ReloadData();
                    SwitchFiles();
                    // The application settings save is the left operand of the &&, so it runs even
                    // when the calibration save fails. The combined file is deleted only when both
                    // saves return true.
                    bool saved = await XmlIO.SaveObjectToXml(App.AppData.CalibrationSettings, "CalibrationSettings.xml", local);
                    if (await XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", local) && saved)
                    {
                        await mostrecentsave.DeleteAsync();
                    }
                }

                mostrecentsave = null;
            }
            catch (Exception ex)
            {
                ExceptionLogging(ex, "ReadAppData, FullAppData.xml");
            }

            // Read Calibration Data
            try
            {
                // Any exception on the primary file, whether missing or unreadable, sends control
                // to the backup file.
                App.AppData.CalibrationSettings =
                    await XmlIO.ReadObjectFromXmlFileAsync<Calibration>("CalibrationSettings.xml", local);
            }
            catch (Exception ex)
            {
                try //BAK_CalibrationData
                {
                    App.AppData.CalibrationSettings =
                        await XmlIO.ReadObjectFromXmlFileAsync<Calibration>("BakCalibrationSettings.xml", local);
                    // This logs the primary read's exception, not a new one, to record that the
                    // backup was used.
                    ExceptionLogging(ex, "Had to use Backup Calibration File");
                    await XmlIO.TestFileSave(App.AppData.CalibrationSettings, "BakCalibrationSettings.xml",
                        "CalibrationSettings.xml", local);
                }
                catch (Exception e)
                {
                    // When both reads fail, the property keeps whatever value it already had, from
                    // the migration or its initial state, and that value is written as the new
                    // primary file. The save is not awaited.
                    XmlIO.SaveObjectToXml(App.AppData.CalibrationSettings, "CalibrationSettings.xml", local);
                    ExceptionLogging(e, "No Calibration File");
                }
            }

            // Read Application Data
            try
            {
                App.AppData.ApplicationSettings =
                    await XmlIO.ReadObjectFromXmlFileAsync<AppSettings>("ApplicationSettings.xml", local);
            }
            catch (Exception ex)
            {
                try //BAK_ApplicationData
                {
                    App.AppData.ApplicationSettings =
                        await XmlIO.ReadObjectFromXmlFileAsync<AppSettings>("BakApplicationSettings.xml", local);
                    ExceptionLogging(ex, "Had to use Backup Settings File");
                    await XmlIO.TestFileSave(App.AppData.ApplicationSettings, "BakApplicationSettings.xml",
                        "ApplicationSettings.xml", local);
                }
                catch (Exception e)
                {
                    XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", local);
                    ExceptionLogging(e, "No Settings File");
                }
            }

            // These run whichever path the two reads took.
            CheckData();
            ApplySettings();
        }
        
        private async void WifiMonitoring()
        {
            bool ConnectedNetwork = false;

            while (true)
            {
                // The flag is reset each pass, so the icon reflects only the latest scan.
                ConnectedNetwork = false;

                //wifi check
                await Task.Delay(10000);

                // The scan is skipped while the Wi-Fi page is open.
                if (!WiPage.OnWifiPage)
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                    {
                        WifiUtils.ScanWifi();
                        return;
                    });
                }

                // An exception ends this pass over the list but not the loop, and ConnectedNetwork
                // keeps any value already set.
                try
                {
                    foreach (WiFiNetworkDisplay item in App.NetworkList)
                    {
                        if (item.ConnectivityLevel == WifiUtils.ConnectedText)
                        {
                            // Awaiting RunAsync waits until the lambda has run, so
                            // ConnectedNetwork is set before the check below.
                            await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                item.UpdateConnectivityLevel();
                                ConnectedNetwork = true;
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            
                // The cancel icon is set when no network reported "Connected", and the World icon
                // of MainPage.xaml comes back once one does.
                if (ConnectedNetwork)
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                    {
                        WifiIcon.Symbol = Symbol.World;
                    });
                    // Skipping to the next pass keeps the cancel icon from being set.
                    continue;
                }

                await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                {
                    WifiIcon.Symbol = Symbol.Cancel;
                });
            }
        }

        private async void DeviceWatchdog()
        {
            // Nothing is checked during the first 30 seconds.
            await Task.Delay(30000);

            while (true)
            {
                // This measures wall-clock time around a 2-second delay. If the clock shows more
                // than 2 minutes passed, the delay overran. For example, a clock jump of 5 minutes
                // gives a diff of about 5 minutes, which is more than 2, and triggers the device
                // restart sequence below.
                DateTime startTime = DateTime.Now;
                await Task.Delay(2000);
                DateTime endTime = DateTime.Now;
                TimeSpan diff = endTime.Subtract(startTime);
                if (diff.TotalMinutes > 2)
                {
                    // The Arduino link is restarted only if it was enabled. The flag is cleared
                    // before closing and set again before starting.
                    if (ArduinoCommunication == true)
                    {
                        ArduinoCommunication = false;
                        CloseArduino();
                        ArduinoCommunication = true;
                        StartArduino();
                    }
                    // The USB restart script runs to completion before the spectrometer object is
                    // recreated.
                    await ProcessLauncher.RunToCompletionAsync("c:\\in\\restartusbdevs.bat", "");
                    await Task.Delay(500);
                    //avantes
                    Avantes = new SpectrometerCommunication();
                    //GPS
                    if (App.DeviceType == DeviceTypes.Spectrometer)
                    {
                        GPSsystem.CloseGPS();
                    }
                    // On spectrometer devices, GPS is closed before this 3-second pause and
                    // reconnected after it. ConnectGPS runs on the thread pool and is not awaited.
                    await Task.Delay(3000);
                    if (App.DeviceType == DeviceTypes.Spectrometer)
                    {
                        Task.Run(() => {
                            GPSsystem.ConnectGPS();
                        });
                    }

                    if (App.DeviceType == DeviceTypes.Bloodanalyzer)
                    {
                        CoolerControl(false);
                    }
                }
            }
        }

        private async void CoreWindow_KeyDown(CoreWindow sender, KeyEventArgs args)
        {
            int timeSinceLastKey = 0;
            // Ticks are subtracted as long values and divided with integer division, giving whole
            // milliseconds. For example, a last key 150 ms before Enter gives 150.
            double elapsedMilliseconds = (DateTime.Now.Ticks - lastKeyPressTime) / TimeSpan.TicksPerMillisecond;
            // The result is clamped into int range and to at least 1, so a very old or reset
            // timestamp becomes int.MaxValue.
            if (elapsedMilliseconds > int.MaxValue)
            {
                timeSinceLastKey = int.MaxValue;
            }
            else
            {
                timeSinceLastKey = Math.Max(1, (int)elapsedMilliseconds);
            }

            // While the measurement button is disabled, keys are ignored and are not added to the
            // tag either.
            if (!MeasurementButton.IsEnabled)
            {
                return;
            }

            if (args.VirtualKey == VirtualKey.Enter)
            {
                // Enter counts as the end of a tag only if the previous key came less than 300 ms
                // earlier. For example, 150 ms counts, while 500 ms just clears the tag.
                if (timeSinceLastKey < 300)
                {
                    // If the tag dialog is open, the collected tag is confirmed through it, and
                    // then the checks below still run.
                    if (EditTagsOpen)
                    {
                        EditTagsTextBox.Text = newMeasurementTag;
                        newMeasurementTag = "";
                        EditTagsConfirm_Tapped(null, null);
                    }

                    if (EditingTags)
                    {
                        return;
                    }

                    object focusedElement = FocusManager.GetFocusedElement();
                    // This checks the exact type, so a TextBox subclass would not match.
                    if (focusedElement != null && focusedElement.GetType() == typeof(TextBox))
                    {
                        return;
                    }

                    NewMeasurementUpdated = false;
                    if (App.AppData.ApplicationSettings.LivePreview)
                    {
                        if (!StartedReading)
                        {
                            StartedReading = true;
                            StartReadingData();
                            MeasurementButtonSymbol.Symbol = Symbol.Stop;
                            BlinkWhileReading();
                        }

                        // After live reading starts, there is a 300 ms wait before the full
                        // measurement is saved and the tag is cleared.
                        await Task.Delay(300);
                        await SaveFullMeasurement();
                        newMeasurementTag = "";
                    }
                    else
                    {
                        // The button is disabled first, so further keys are ignored until the
                        // single measurement re-enables it.
                        MeasurementButton.IsEnabled = false;
                        SingleTaken = true;
                        StartedReading = true;
                        SingleMeasurement(true);
                    }
                }
                else
                {
                    newMeasurementTag = "";
                }
            }
            else
            {
                lastKeyPressTime = DateTime.Now.Ticks;
                // The virtual-key code is cast straight to a char. For letters and digits this
                // gives the upper-case letter or the digit, and other keys add their raw code.
                newMeasurementTag = newMeasurementTag + ((char)args.VirtualKey).ToString();
            }
        }

        private async void HardwareMonitoring()
        {
            // The batch file runs once, and the method waits for it to finish.
            await ProcessLauncher.RunToCompletionAsync(@"c:\in\fixdisplay.bat", "");
        }
    }
}
