/*
 * Handles device-level startup and measurement-list loading for the main page. It reads the serial
 * number and machine type from text files in C:\In into app-wide settings, and shows the USB
 * export button only when removable storage is present. It scans the local XmlMeasurements folder
 * for files not yet in listOfMeasurements and appends them through the page Dispatcher. It also
 * restarts the spectrometer board through a batch script and then resumes measuring. Three small
 * methods advance the export progress display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Popups;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.IO;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.ViewManagement;
using Windows.UI.Core;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Windows.System;
using SpectraSnap.Utils;
using Windows.ApplicationModel.Resources.Core;
using Windows.ApplicationModel.Resources;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {

        /// <summary>
        /// As async void, this cannot be awaited, so callers may continue before the serial number
        /// is stored in the settings and in Taldevio.
        /// </summary>
        async void GetSerialNumber()
        {
            var rootFolder = await StorageFolder.GetFolderFromPathAsync("C:\\In");
            string SerialNumber = "";
            var lContext = new ResourceContext();
            // The resource lookup uses the app's configured language rather than the system
            // language, so the fallback text matches the chosen UI language.
            lContext.Languages = new string[] { App.AppData.ApplicationSettings.Language };
            ResourceMap lResourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            try { 
                // TryGetItemAsync returns null instead of throwing when Serial.txt is absent, so
                // the normal no-file case takes the else branch; the catch handles read errors.
                if (await rootFolder.TryGetItemAsync("Serial.txt") != null)
                {
                    StorageFile sampleFile = await rootFolder.GetFileAsync("Serial.txt");
                    SerialNumber = await FileIO.ReadTextAsync(sampleFile);
                }
                else
                {
                    SerialNumber = lResourceMap.GetValue("NoSerialNumber/Text", lContext).ValueAsString;
                }

            }
            catch (Exception)
            {
                SerialNumber = lResourceMap.GetValue("NoSerialNumber/Text", lContext).ValueAsString;
            }
            // The serial number is copied to Taldevio as well, so both hold the same value.
            App.AppData.ApplicationSettings.SerialNumber = SerialNumber;
            SpectraSnap.Utils.Taldevio.SerialNumber = App.AppData.ApplicationSettings.SerialNumber;
        }


        /// <summary>
        /// Sets App.DeviceType from the integer in DeviceType.txt and returns true; for example, a
        /// file holding "2\r\n" gives 2, because int.Parse allows surrounding whitespace. A missing
        /// file or non-integer text sets 0 and returns false.
        /// </summary>
        public async Task<bool> CheckMachineType()
        {
            var rootFolder = await StorageFolder.GetFolderFromPathAsync("C:\\In");
            try
            {
                StorageFile sampleFile = await rootFolder.GetFileAsync("DeviceType.txt");
                string deviceType = await FileIO.ReadTextAsync(sampleFile);
                App.DeviceType = int.Parse(deviceType);
                return true;
            }
            catch (Exception)
            {
                App.DeviceType = 0;
                return false;

            }
        }

        async void CheckForUsbDrive()
        {
            IReadOnlyList<StorageFolder> removableDevices = await KnownFolders.RemovableDevices.GetFoldersAsync();
            // The button is shown when at least one folder exists under RemovableDevices; with
            // none, it is collapsed.
            if (removableDevices.FirstOrDefault() != null)
            {
                this.ExportUSBDrive.Visibility = Visibility.Visible;
            }
            else
            {
                this.ExportUSBDrive.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The list rows for a measurement file found in XmlMeasurements; it is read on demand.
        /// </summary>
        private void LoadXmlMeasurements(out List<LazyListItem> items, string file, string filename)
        {
            items = new List<LazyListItem> { new LazyListItem(file) };
        }

        public async Task ReadAllData(string USBPath)
        {
            // No folder scan happens while measurements are being deleted; Bootup_Load still runs
            // at the end either way.
            if (DeletingMeasurements == false)
            {
                // OpenIfExists creates XmlMeasurements on first use, and .Result blocks until the
                // folder is available.
                IEnumerable<String> listFiles = Directory.EnumerateFiles(ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result.Path);

                List<LazyListItem> LazyListItems = new List<LazyListItem>();
                List<String> TempListOfNewMeasurements = new List<string>();
                foreach (var file in listFiles)
                {
                    // The SavingMeasurement flag is checked per file, so files met while a save is
                    // in progress are skipped for this pass.
                    if (SavingMeasurement != true)
                    {
                        var filename = Path.GetFileNameWithoutExtension(file);

                        // A file counts as new when no listed item's fileName contains its name
                        // without extension and its path has no "Bak". Because the test is
                        // Contains, a file named 12 counts as present when an item for 123.xml
                        // exists.
                        if (new List<LazyListItem>(listOfMeasurements).FirstOrDefault(LazyListItem => LazyListItem.fileName.Contains(filename)) == null && !file.Contains("Bak"))
                        {
                            await Task.Run(() => LoadXmlMeasurements(out LazyListItems, file, filename));
                            TempListOfNewMeasurements.Add(file);
                        }
                    }
                }

                foreach (var elem in TempListOfNewMeasurements)
                {
                    if (listOfMeasurements.Count != 0)
                    {
                        // Removes the folder prefix, then drops every character that is not a
                        // digit or dot; for example, "12345.xml" becomes "12345.", which parses to
                        // 12345.
                        double fileNumber = Double.Parse(Regex.Replace(elem.Replace(@"C:\Data\Users\DefaultAccount\AppData\Local\Packages\049b3af0-64f2-4cbc-b5fa-39a180d519a8_wffjq6232gjve\LocalState\XmlMeasurements\", ""), "[^0-9.]", ""));

                        /// Make sure the list is loaded.
                        await listOfMeasurements[0].NotLazyLoadValue();
                        // The first list item's sDate must be numeric text for this comparison
                        // with the file number.
                        double topMeasurementDate = Double.Parse(listOfMeasurements[0].MeasurementDataAllAccess.sDate);
                        if (fileNumber > topMeasurementDate)
                        {
                            // listOfMeasurements is changed only through the Dispatcher at Low
                            // priority, so the update runs on the UI thread after more urgent
                            // work.
                            await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Low, () =>
                            {
                                listOfMeasurements.Add(new LazyListItem(elem));
                            });

                        }
                        else
                        {
                            await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Low, () =>
                            {
                                listOfMeasurements.Add(new LazyListItem(elem));
                            });
                        }
                    }
                    else
                    {
                        // With an empty list there is no top item to compare against, so the file
                        // is added directly.
                        await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Low, () =>
                        {
                            listOfMeasurements.Add(new LazyListItem(elem));
                        });
                    }
                }
            }

            Bootup_Load();

        }


        /// <summary>
        /// Restarts the spectrometer board, waits for it to restart
        /// </summary>
        public async static void RestartUSB()
        {
            string USB = "c:\\in\\restartusbdevs.bat";
            // Waits for the batch script to exit before the fixed pause begins.
            var op = await Windows.System.ProcessLauncher.RunToCompletionAsync(USB, "");
            var TimeNow = DateTime.Now.Ticks;
            // Blocks this thread for five seconds, polling every 100 ms, so the board has time to
            // come back before a new communication object is created.
            while (((DateTime.Now.Ticks - TimeNow) / TimeSpan.TicksPerSecond) < 5)
            {
                Thread.Sleep(100);
            }

            // The static communication object is replaced before RestartAvantes is called on it.
            MainPage.Avantes = new SpectrometerCommunication();
            MainPage.Avantes.RestartAvantes();
            CurrentPage.StartArduino();
            await Task.Delay(1500);
            await CurrentPage.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => CurrentPage.MeasurementButton.IsEnabled = true);
            // If reading was active before the restart, it resumes after a further blocking
            // two-second wait.
            if (StartedReading)
            {
                Task.Delay(2000).Wait();
                CurrentPage.StartReadingData();
            }
            // SkipMeasure is cleared only after the whole restart sequence, including any resumed
            // reading, has been started.
            Spectrometer.SkipMeasure = false;
        }

        /// <summary>
        /// Each progress method adds 1 to ExportProgressBar.Value and shows one, two or three dots;
        /// calling all three in order advances the bar by 3.
        /// </summary>
        public async Task ShowExportProgressFirst()
        {
            // High priority lets the progress update run ahead of lower-priority UI work queued
            // during the export.
            await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.High, () =>
            {
                this.ExportHeader.Text = "Exporting.";
                this.ExportProgressBar.Value = (this.ExportProgressBar.Value + 1);
            });
        }

        public async Task ShowExportProgressSecond()
        {
            await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.High, () =>
            {
                this.ExportHeader.Text = "Exporting..";
                this.ExportProgressBar.Value = (this.ExportProgressBar.Value + 1);
            });
        }

        public async Task ShowExportProgressThird()
        {
            await this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.High, () =>
            {
                this.ExportHeader.Text = "Exporting...";
                this.ExportProgressBar.Value = (this.ExportProgressBar.Value + 1);
            });
        }
    }
}
