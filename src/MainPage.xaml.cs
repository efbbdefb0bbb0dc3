/*
 * Drives the main page. Its navigation handlers switch a shared 949-pixel area between the content
 * frame (measure, calculations or settings page) and the measurement list, and they start and stop
 * spectrometer readings. Folder-change handlers wait out bursts of changes and then bring
 * listOfMeasurements and listOfCalculations in step with the XmlMeasurements and XmlCalculations
 * folders, changing the lists only through the Dispatcher. A seven-byte I2C reply sets the system
 * clock from the RTC. Settings are copied from the application environment into a new App.AppData,
 * and several handlers write failures to the Exceptions folder through ExceptionLogging.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SpectraSnap.Utils;
using Windows.ApplicationModel.Resources.Core;
using Windows.Storage;
using Windows.Storage.Search;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;

namespace SpectraSnap {
    public sealed partial class MainPage : Page, IComponentConnector, IComponentConnector2 {
        /// <summary>
        /// CurrentPage points at this instance before the frame navigates to MeasurePage and before
        /// the device start-up calls run.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            CurrentPage = this;
            RefreshList += MainPage_RefreshList;
            // The list control shows listOfMeasurements itself, so the additions and removals made
            // by Clean and ReadAllData appear in it directly.
            Measurements.ItemsSource = listOfMeasurements;
            ContentFrame.Navigate(typeof(MeasurePage));
            InitializeBrightness();
            SetupSystem();
            // The handler reads neither argument, so passing null is fine; this call performs the
            // first load of the saved calculations without waiting for a folder event.
            CalcQuery_ContentsChanged(null, null);
            Avantes = new SpectrometerCommunication();
            StartArduino();
            DeviceWatchdog();
        }

        /// <summary>
        /// Copies every unread byte out of the reader and branches on how many there are: one byte
        /// becomes an eight-character binary string, and seven bytes are read as an RTC time. Any
        /// exception, such as a DateTime built from out-of-range fields, is logged under
        /// i2c_i2cReply instead of being thrown on.
        /// </summary>
        private void I2c_I2cReplyEvent(byte address_, byte reg_, DataReader response)
        {
            //Prepare the message.
            byte[] data_ = new byte[response.UnconsumedBufferLength];
            response.ReadBytes(data_);

            try
            {
                // A reply of any length other than 1 or 7 is read and then ignored.
                int length = data_.Length;
                switch (length)
                {
                    case 1:
                        string binary = string.Empty;
                        binary = Convert.ToString(data_[0], 2).PadLeft(8, '0');
                        break;

                    //-------------------------Time And Date------------------------//              
                    case 7:
                       
                        DateTime time = DateTime.UtcNow;

                        // Convert Byte Code From HEX to Int
                        int second = RTC.BCDToInt(data_[0]);
                        int minute = RTC.BCDToInt(data_[1]);
                        int hour = RTC.BCDToInt(data_[2]);
                        // Index 3 is skipped; the date comes from indexes 4, 5 and 6, and the year
                        // field holds only the years past 2000.
                        int day = RTC.BCDToInt(data_[4]);
                        int month = RTC.BCDToInt(data_[5]);
                        int year = RTC.BCDToInt(data_[6]);

                        // Create new DateTime object from data gathered from RTC
                        RTC.RTCTime = new DateTime(year + 2000, month, day, hour, minute, second);

                        // The RTC reading is tagged as UTC, so the daylight-saving test and the
                        // DateTimeOffset with zero offset below both treat it as UTC.
                        RTC.RTCTime = DateTime.SpecifyKind(RTC.RTCTime, DateTimeKind.Utc);

                        bool bIsDaylightSaving = TimeZoneInfo.Local.IsDaylightSavingTime(RTC.RTCTime);

                        // When the time is not set automatically and the reading falls inside the
                        // local daylight-saving period, one hour is taken off before the clock is
                        // set.
                        if (App.AppData.ApplicationSettings.AutomaticTimeSet == false) //Not the automatically set time/date
                        {
                            if (bIsDaylightSaving == true)
                            {
                                TimeSpan humanoffset = new TimeSpan(1, 0, 0);
                                RTC.RTCTime = RTC.RTCTime.Subtract(humanoffset);

                            }
                        }
                            // Set the Windows DateTime per the RTC DateTime
                        var timeZoneOffset = new DateTimeOffset(RTC.RTCTime, TimeSpan.Zero);
                        // A year field of 0 gives the year 2000, which fails this test, so such a
                        // reading leaves the system clock unchanged.
                        if (timeZoneOffset.Year > 2000)
                            Windows.System.DateTimeSettings.SetSystemDateTime(timeZoneOffset);

                        break;

                }
            }
            catch (Exception e)
            {
                ExceptionLogging(e, "i2c_i2cReply");
            }
        }

        /// <summary>
        /// Debounces query change notifications so Clean runs once after a burst of changes. A call
        /// takes its ticket first, then spins in 20 ms steps while another call holds the
        /// QueryModifying flag.
        /// </summary>
        private async void Query_ContentsChanged(IStorageQueryResultBase sender, object args)
        {
            lastQueryTicket++;
            int ticket = lastQueryTicket;
            // Example: three quick changes take tickets 1, 2 and 3. The first call holds the flag
            // through its delay, finds a newer ticket and skips Clean. The waiting calls then go
            // through the same steps in turn, and only the call still holding the newest ticket
            // when its delay ends starts Clean.
            while (QueryModifying)
            {
                Thread.Sleep(20);
            }

            QueryModifying = true;

            // This 400 ms delay is the debounce window; a change arriving during it takes a newer
            // ticket and so cancels this call's Clean.
            await Task.Delay(400);
            if (ticket == lastQueryTicket) //just a check to make sure another iteration of this method hasn't started in the meantime
            {
                // Clean is started on the thread pool and not awaited; resetting the counter to 0
                // makes the next burst count up from 1 again.
                Task.Run(() => Clean());
                lastQueryTicket = 0;
            }

            QueryModifying = false;
        }

        /// <summary>
        /// Brings listOfMeasurements in step with the XmlMeasurements folder after it changed: rows
        /// whose file is gone leave the list, and, unless a filter is on, ReadAllData adds the new
        /// files.
        /// </summary>
        private async void Clean()
        {
            // ToList walks a copy, so removals made through the Dispatcher do not change the
            // sequence being iterated. Each row whose file no longer exists is removed at low
            // priority on the UI thread.
            foreach (LazyListItem item in listOfMeasurements.ToList())
            {
                if (!File.Exists(item.fileName))
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Low, () => listOfMeasurements.Remove(item));
                }
            }
            string filter = "";
            // The filter text is read on the UI thread. An empty filter or a lone asterisk counts
            // as no filter, and only then are new files loaded; a filtered list is only pruned.
            await Dispatcher.RunAsync(CoreDispatcherPriority.Low, () => filter = FilterTextBox.Text);
            if (filter == "" || filter == "*")
            {
                await ReadAllData(null);
            }
        }

        /// <summary>
        /// Lists every calculation file of XmlCalculations that the list does not hold yet and
        /// loads it, so the ones saved as shown reach SelectedCalculations. Runs at start-up and
        /// whenever the folder changes.
        /// </summary>
        private async void CalcQuery_ContentsChanged(IStorageQueryResultBase sender, object args)
        {
            // Waits as Query_ContentsChanged does, so that a save in progress has listed its file.
            await Task.Delay(400);
            try
            {
                // The folder is created if it does not exist yet, in which case the loop finds no
                // files.
                StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists);
                foreach (StorageFile file in await folder.GetFilesAsync())
                {
                    LazyCalculation lc = null;
                    // The duplicate check and the Add both run on the UI thread, so overlapping
                    // runs see each other's additions. Files are matched by file name only, and lc
                    // stays null for a file already in the list.
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                    {
                        if (!listOfCalculations.Any(x => Path.GetFileName(x.fileName) == file.Name))
                        {
                            lc = new LazyCalculation(file.Path);
                            listOfCalculations.Add(lc);
                        }
                    });
                    if (lc != null)
                    {
                        // Each new calculation is loaded after its dispatcher call has returned,
                        // and one file at a time, since each load is awaited.
                        await lc.NotLazyLoadValue();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionLogging(e, "CalcQuery_ContentsChanged");
            }
        }

        public async void CheckData()
        {
            List<string> typesToLoad = new List<string>();

        }


        /// <summary>
        /// Replaces App.AppData with a new AppData whose settings and calibration are assigned
        /// field by field from the application environment. Anything still holding the previous
        /// AppData keeps its old values, and fields not assigned here keep what the AppSettings and
        /// Calibration constructors give them.
        /// </summary>
        private async void SwitchFiles()
        {
            App.AppData = new AppData();
            App.AppData.ApplicationSettings = new AppSettings();
            App.AppData.CalibrationSettings = new SpectraSnap.Utils.Calibration();



            App.AppData.ApplicationSettings.AutoIntegrationToggled = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoIntegrationToggled;
            App.AppData.ApplicationSettings.ScansToAverage = ((App)Application.Current).appEnvironment.ApplicationSettings.ScansToAverage;
            App.AppData.ApplicationSettings.Mode = ((App)Application.Current).appEnvironment.ApplicationSettings.Mode;
            App.AppData.ApplicationSettings.IntegrationTime = ((App)Application.Current).appEnvironment.ApplicationSettings.IntegrationTime;
            App.AppData.ApplicationSettings.Smoothing = ((App)Application.Current).appEnvironment.ApplicationSettings.Smoothing;
            App.AppData.ApplicationSettings.MinimumThreshold = ((App)Application.Current).appEnvironment.ApplicationSettings.MinimumThreshold;
            App.AppData.ApplicationSettings.RangeofPeaks = ((App)Application.Current).appEnvironment.ApplicationSettings.RangeofPeaks;
            App.AppData.ApplicationSettings.MinPeakHeight = ((App)Application.Current).appEnvironment.ApplicationSettings.MinPeakHeight;
            App.AppData.ApplicationSettings.MinPeakWidth = ((App)Application.Current).appEnvironment.ApplicationSettings.MinPeakWidth;
            App.AppData.ApplicationSettings.LivePreview = ((App)Application.Current).appEnvironment.ApplicationSettings.LivePreview;
            App.AppData.ApplicationSettings.Language = ((App)Application.Current).appEnvironment.ApplicationSettings.Language;
            App.AppData.ApplicationSettings.AutoIntegrationToggled = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoIntegrationToggled;
            App.AppData.ApplicationSettings.BarSize = ((App)Application.Current).appEnvironment.ApplicationSettings.BarSize;
            App.AppData.ApplicationSettings.SerialNumber = ((App)Application.Current).appEnvironment.ApplicationSettings.SerialNumber;
            App.AppData.ApplicationSettings.Brightness = ((App)Application.Current).appEnvironment.ApplicationSettings.Brightness;
            App.AppData.ApplicationSettings.AutomaticTimeSet = ((App)Application.Current).appEnvironment.ApplicationSettings.AutomaticTimeSet;
            App.AppData.ApplicationSettings.TimeZone = ((App)Application.Current).appEnvironment.ApplicationSettings.TimeZone;
            App.AppData.ApplicationSettings.LampOnTime = ((App)Application.Current).appEnvironment.ApplicationSettings.LampOnTime;
            App.AppData.ApplicationSettings.AutoSaveMode = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoSaveMode;
            App.AppData.ApplicationSettings.AutoSaveHowMany = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoSaveHowMany;
            App.AppData.ApplicationSettings.AutoSaveTimeBetween = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoSaveTimeBetween;
            App.AppData.ApplicationSettings.Volume = ((App)Application.Current).appEnvironment.ApplicationSettings.Volume;
            App.AppData.ApplicationSettings.PromptForTag = ((App)Application.Current).appEnvironment.ApplicationSettings.PromptForTag;
            // Unlike the fields above, which come from the environment's ApplicationSettings, the
            // two visible-wavelength limits come from the environment object itself.
            App.AppData.ApplicationSettings.MaxVisibleWavelength = ((App)Application.Current).appEnvironment.MaxVisibleWavelength;
            App.AppData.ApplicationSettings.MinVisibleWavelength = ((App)Application.Current).appEnvironment.MinVisibleWavelength;

            App.AppData.CalibrationSettings.ReflectanceDarknessCalibrationValues = ((App)Application.Current).appEnvironment.ReflectanceDarknessCalibrationValues;
            App.AppData.CalibrationSettings.ReflectanceLightCalibrationValues = ((App)Application.Current).appEnvironment.ReflectanceLightCalibrationValues;
            App.AppData.CalibrationSettings.ReflectanceDarknessLampOFFCalibrationValues = ((App)Application.Current).appEnvironment.ReflectanceDarknessLampOFFCalibrationValues;
            App.AppData.CalibrationSettings.TransmittanceDarknessCalibrationValues = ((App)Application.Current).appEnvironment.TransmittanceDarknessCalibrationValues;
            App.AppData.CalibrationSettings.TransmittanceLightCalibrationValues = ((App)Application.Current).appEnvironment.TransmittanceLightCalibrationValues;
            App.AppData.CalibrationSettings.CalibrationID = ((App)Application.Current).appEnvironment.CurrentCalibrationID;
            App.AppData.CalibrationSettings.ReflectanceIntegrationTime = ((App)Application.Current).appEnvironment.CalibratedIntegrationTimeR;
            App.AppData.CalibrationSettings.TransmittanceIntegrationTime = ((App)Application.Current).appEnvironment.CalibratedIntegrationTimeT;
        }

        /// <summary>
        /// When an Application instance exists, this does the same copy as SwitchFiles. Without
        /// one, it shows a dialog asking for a new measurement, unless the current page name is
        /// Measurements or Measure; on those pages it does nothing.
        /// </summary>
        public async void ReloadData()
        {
            if (Windows.UI.Xaml.Application.Current != null)
            {
                App.AppData = new AppData();
                App.AppData.ApplicationSettings = new AppSettings();
                App.AppData.CalibrationSettings = new SpectraSnap.Utils.Calibration();

                App.AppData.ApplicationSettings.AutoIntegrationToggled = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoIntegrationToggled;
                App.AppData.ApplicationSettings.ScansToAverage = ((App)Application.Current).appEnvironment.ApplicationSettings.ScansToAverage;
                App.AppData.ApplicationSettings.Mode = ((App)Application.Current).appEnvironment.ApplicationSettings.Mode;
                App.AppData.ApplicationSettings.IntegrationTime = ((App)Application.Current).appEnvironment.ApplicationSettings.IntegrationTime;
                App.AppData.ApplicationSettings.Smoothing = ((App)Application.Current).appEnvironment.ApplicationSettings.Smoothing;
                App.AppData.ApplicationSettings.MinimumThreshold = ((App)Application.Current).appEnvironment.ApplicationSettings.MinimumThreshold;
                App.AppData.ApplicationSettings.RangeofPeaks = ((App)Application.Current).appEnvironment.ApplicationSettings.RangeofPeaks;
                App.AppData.ApplicationSettings.MinPeakHeight = ((App)Application.Current).appEnvironment.ApplicationSettings.MinPeakHeight;
                App.AppData.ApplicationSettings.MinPeakWidth = ((App)Application.Current).appEnvironment.ApplicationSettings.MinPeakWidth;
                App.AppData.ApplicationSettings.LivePreview = ((App)Application.Current).appEnvironment.ApplicationSettings.LivePreview;
                App.AppData.ApplicationSettings.Language = ((App)Application.Current).appEnvironment.ApplicationSettings.Language;
                App.AppData.ApplicationSettings.AutoIntegrationToggled = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoIntegrationToggled;
                App.AppData.ApplicationSettings.BarSize = ((App)Application.Current).appEnvironment.ApplicationSettings.BarSize;
                App.AppData.ApplicationSettings.SerialNumber = ((App)Application.Current).appEnvironment.ApplicationSettings.SerialNumber;
                App.AppData.ApplicationSettings.Brightness = ((App)Application.Current).appEnvironment.ApplicationSettings.Brightness;
                App.AppData.ApplicationSettings.AutomaticTimeSet = ((App)Application.Current).appEnvironment.ApplicationSettings.AutomaticTimeSet;
                App.AppData.ApplicationSettings.TimeZone = ((App)Application.Current).appEnvironment.ApplicationSettings.TimeZone;
                App.AppData.ApplicationSettings.LampOnTime = ((App)Application.Current).appEnvironment.ApplicationSettings.LampOnTime;
                App.AppData.ApplicationSettings.AutoSaveMode = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoSaveMode;
                App.AppData.ApplicationSettings.AutoSaveHowMany = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoSaveHowMany;
                App.AppData.ApplicationSettings.AutoSaveTimeBetween = ((App)Application.Current).appEnvironment.ApplicationSettings.AutoSaveTimeBetween;
                App.AppData.ApplicationSettings.Volume = ((App)Application.Current).appEnvironment.ApplicationSettings.Volume;
                App.AppData.ApplicationSettings.PromptForTag = ((App)Application.Current).appEnvironment.ApplicationSettings.PromptForTag;
                App.AppData.ApplicationSettings.MaxVisibleWavelength = ((App)Application.Current).appEnvironment.MaxVisibleWavelength;
                App.AppData.ApplicationSettings.MinVisibleWavelength = ((App)Application.Current).appEnvironment.MinVisibleWavelength;

                App.AppData.CalibrationSettings.ReflectanceDarknessCalibrationValues = ((App)Application.Current).appEnvironment.ReflectanceDarknessCalibrationValues;
                App.AppData.CalibrationSettings.ReflectanceLightCalibrationValues = ((App)Application.Current).appEnvironment.ReflectanceLightCalibrationValues;
                App.AppData.CalibrationSettings.ReflectanceDarknessLampOFFCalibrationValues = ((App)Application.Current).appEnvironment.ReflectanceDarknessLampOFFCalibrationValues;
                App.AppData.CalibrationSettings.TransmittanceDarknessCalibrationValues = ((App)Application.Current).appEnvironment.TransmittanceDarknessCalibrationValues;
                App.AppData.CalibrationSettings.TransmittanceLightCalibrationValues = ((App)Application.Current).appEnvironment.TransmittanceLightCalibrationValues;
                App.AppData.CalibrationSettings.CalibrationID = ((App)Application.Current).appEnvironment.CurrentCalibrationID;
                App.AppData.CalibrationSettings.ReflectanceIntegrationTime = ((App)Application.Current).appEnvironment.CalibratedIntegrationTimeR;
                App.AppData.CalibrationSettings.TransmittanceIntegrationTime = ((App)Application.Current).appEnvironment.CalibratedIntegrationTimeT;
            }
            else
            {
                //Prompt measurement if not in measurements or measure page
                if (CurrentPageName != "Measurements" && CurrentPageName != "Measure")
                {
                    ContentDialog pleaseMeasure = new ContentDialog
                    {
                        Title = "Please Take a New Measurement",
                        Content = "Cannot Load Files Unless you Take a New Measurement First.",
                        PrimaryButtonText = "OK",
                        FullSizeDesired = false,
                    };
                    await pleaseMeasure.ShowAsync();
                    return;
                }
            }

        }

        /// <summary>
        /// Debounces changes to the minimum. The value at the time of the call is kept, and after
        /// 2.5 s the settings are updated only if LineGraphSettings still holds it. Example: the
        /// minimum moves to 410 and a second later to 420. The first call then sees 420, not 410,
        /// and does nothing; the second call applies 420 about 2.5 s after it began.
        /// </summary>
        public async void MinVisibleWavelength_ValueChanged()
        {
            int minStarted = LineGraphSettings.MinVisibleWavelength;
            await Task.Delay(2500);
            if (minStarted == LineGraphSettings.MinVisibleWavelength)
            {
                VisibleWavelength_ValueChangedEx();
            }
        }

        /// <summary>
        /// The same 2.5 s check for the maximum; whichever check passes copies both limits.
        /// </summary>
        public async void MaxVisibleWavelength_ValueChanged()
        {
            int maxStarted = LineGraphSettings.MaxVisibleWavelength;
            await Task.Delay(2500);
            if (maxStarted == LineGraphSettings.MaxVisibleWavelength)
            {
                VisibleWavelength_ValueChangedEx();
            }

        }

        /// <summary>
        /// Starts a pool task that queues the copy on the dispatcher at low priority. The caller
        /// returns at once, and both limits are read and written together on the UI thread.
        /// </summary>
        public void VisibleWavelength_ValueChangedEx()
        {
            Task.Run(() =>
            {
                return Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    App.AppData.ApplicationSettings.MinVisibleWavelength = LineGraphSettings.MinVisibleWavelength;
                    App.AppData.ApplicationSettings.MaxVisibleWavelength = LineGraphSettings.MaxVisibleWavelength;
                });
            });
        }

        /// <summary>
        /// Builds a resource context for the one given language code and sets texts, placeholders
        /// and headers from the Resources subtree. The Title/Text string serves as both the title
        /// box text and its header. Any failure, such as a missing resource key, is swallowed:
        /// controls set before the failing lookup keep their new text and the rest keep the old.
        /// </summary>
        private void ResetUILanguage(string language)
        {
            try
            {
                var langs = new List<string>{language}; //Language code string ex: "en-US", "fr-FR", "ja-JP"
                var context = new ResourceContext();
                context.Languages = langs;
                var p = ResourceManager.Current.MainResourceMap.GetSubtree("Resources"); //Important - GetSubtree must be called on ResourceMap receieved from ResourceManager.Current.MainResourceMap

                CalculationTitleTextBox.Text = p.GetValue("Title/Text", context).ValueAsString;
                CalculationDescriptionTextBox.PlaceholderText = p.GetValue("CalculationDescription/Text", context).ValueAsString;
                CalculationNotesTextBox.PlaceholderText = p.GetValue("CalculationNotes/Text", context).ValueAsString;
                EquationTextBox.PlaceholderText = p.GetValue("EquationText/Text", context).ValueAsString;
                CalculationTitleTextBox.Header = p.GetValue("Title/Text", context).ValueAsString;
                CalculationDescriptionTextBox.Header = p.GetValue("Description/Text", context).ValueAsString;
                CalculationNotesTextBox.Header = p.GetValue("Notes/Text", context).ValueAsString;
                EquationTextBox.Header = p.GetValue("EquationHeader/Text", context).ValueAsString;
                CalculationSelection.Header = p.GetValue("Template/Text", context).ValueAsString;
                BarColorPickerButton.Content = p.GetValue("BarColor/Text", context).ValueAsString;
                TitleColorPickerButton.Content = p.GetValue("TitleColor/Text", context).ValueAsString;
                MeasurementsHeader.Text = p.GetValue("Measurements/Text", context).ValueAsString;
                AddCalculationTextbox.Text = p.GetValue("AddCalculation/Text", context).ValueAsString;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Shows the measurement list in place of the content frame. The frame is not navigated, so
        /// it keeps its current page while hidden. A running reading is stopped first, and the
        /// toolbar switches to the list's export, filter, tag, delete and select buttons.
        /// </summary>
        private void MeasurementPage_Tapped(object sender, TappedRoutedEventArgs e)
        {
            CurrentPageName = "Measurements";
            if (StartedReading)
            {
                StopReading();
            }
            MeasurementButton.IsEnabled = true;
            MeasurementButtonSymbol.Symbol = Symbol.Home;
            // The frame and the list share the 949-pixel area; each view handler gives one of them
            // 949 and the other 0.
            ContentFrame.Width = 0;
            MeasurementsGrid.Width = 949;
            SaveButton.Visibility = Visibility.Collapsed;
            ModeButton.Visibility = Visibility.Collapsed;
            ResizeButton.Visibility = Visibility.Collapsed;

            ExportButton.Visibility = Visibility.Visible;
            FilterButton.Visibility = Visibility.Visible;
            TagButton.Visibility = Visibility.Visible;
            DeleteMeasurementButton.Visibility = Visibility.Visible;
            SelectButton.Visibility = Visibility.Visible;
            MeasurementPageButton.Visibility = Visibility.Collapsed;
            AddCalculationButton.Visibility = Visibility.Collapsed;
            DeleteCalculationButton.Visibility = Visibility.Collapsed;
            CalculationPageButton.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// The widths are swapped only while the list is showing, so repeated taps leave the frame
        /// at 949. The frame then navigates to CalculationsPage. Among the page buttons, only add
        /// calculation, delete calculation and the measurements button stay visible.
        /// </summary>
        private void CalculationPage_Tapped(object sender, TappedRoutedEventArgs e)
        {
            CurrentPageName = "Calculations";
            if (StartedReading)
            {
                StopReading();
            }
            MeasurementButton.IsEnabled = true;
            MeasurementButtonSymbol.Symbol = Symbol.Home;
            if (MeasurementsGrid.Width != 0)
            {
                ContentFrame.Width = 949;
                MeasurementsGrid.Width = 0;
            }
            ContentFrame.Navigate(typeof(CalculationsPage));
            SaveButton.Visibility = Visibility.Collapsed;
            ModeButton.Visibility = Visibility.Collapsed;
            ResizeButton.Visibility = Visibility.Collapsed;

            ExportButton.Visibility = Visibility.Collapsed;
            FilterButton.Visibility = Visibility.Collapsed;
            TagButton.Visibility = Visibility.Collapsed;
            DeleteMeasurementButton.Visibility = Visibility.Collapsed;
            SelectButton.Visibility = Visibility.Collapsed;
            MeasurementPageButton.Visibility = Visibility.Visible;
            AddCalculationButton.Visibility = Visibility.Visible;
            DeleteCalculationButton.Visibility = Visibility.Visible;
            CalculationPageButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Follows the calculations handler but navigates to SettingsPage. Here the measurements
        /// and calculations buttons both stay visible, and neither add nor delete calculation is
        /// shown.
        /// </summary>
        private void SettingsPage_Tapped(object sender, TappedRoutedEventArgs e)
        {
            CurrentPageName = "Settings";
            if (StartedReading)
            {
                StopReading();
            }
            MeasurementButton.IsEnabled = true;
            MeasurementButtonSymbol.Symbol = Symbol.Home;
            if (MeasurementsGrid.Width != 0)
            {
                ContentFrame.Width = 949;
                MeasurementsGrid.Width = 0;
            }
            ContentFrame.Navigate(typeof(SettingsPage));
            SaveButton.Visibility = Visibility.Collapsed;
            ModeButton.Visibility = Visibility.Collapsed;
            ResizeButton.Visibility = Visibility.Collapsed;

            ExportButton.Visibility = Visibility.Collapsed;
            FilterButton.Visibility = Visibility.Collapsed;
            TagButton.Visibility = Visibility.Collapsed;
            DeleteMeasurementButton.Visibility = Visibility.Collapsed;
            SelectButton.Visibility = Visibility.Collapsed;
            MeasurementPageButton.Visibility = Visibility.Visible;
            AddCalculationButton.Visibility = Visibility.Collapsed;
            DeleteCalculationButton.Visibility = Visibility.Collapsed;
            CalculationPageButton.Visibility = Visibility.Visible;

        }


        /// <summary>
        /// Flashes the measurement symbol while it shows Stop: 600 ms in black, then 300 ms in red,
        /// so one cycle takes 900 ms. The loop ends at the first check after the symbol changes,
        /// and a symbol already switched to Play is not turned red.
        /// </summary>
        private async Task BlinkWhileReading()
        {
            while (MeasurementButtonSymbol.Symbol == Symbol.Stop)
            {
                await Task.Delay(600);
                if (MeasurementButtonSymbol.Symbol != Symbol.Play)
                    MeasurementButtonSymbol.Foreground = new SolidColorBrush(Colors.Red);
                await Task.Delay(300);
                MeasurementButtonSymbol.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// Polls every 250 ms while Spectrometer.AbortReading is set and returns as soon as
        /// Spectrometer.Reading is false. If AbortReading is not set on entry, it returns at once.
        /// The button is enabled again on every exit path.
        /// </summary>
        private async Task WaitForMeasureFinish()
        {
            // While we are in the middle of getting a measurement we should wait
            while (Spectrometer.AbortReading)
            {
                await Task.Delay(250);
                if (!Spectrometer.Reading)
                {
                    MeasurementButton.IsEnabled = true;
                    return;
                }
            }
            MeasurementButton.IsEnabled = true;
        }
        /// <summary>
        /// The button is disabled first, so taps are ignored while the measurement winds down, and
        /// StartedReading clears only after WaitForMeasureFinish. On the measure page the symbol
        /// becomes Play, so the next tap starts a reading; elsewhere it becomes Home, so the next
        /// tap returns to the measure page.
        /// </summary>
        private async void StopReading()
        {
            MeasurementButton.IsEnabled = false;

            Spectrometer.StopMeasurement();
            await WaitForMeasureFinish();

            StartedReading = false;

            if (CurrentPageName == "Measure")
            {
                //Change the UI
                MeasurementButtonSymbol.Symbol = Symbol.Play;
            }
            else
            {
                MeasurementButtonSymbol.Symbol = Symbol.Home;
                MeasurementButton.IsEnabled = true;
            }

            //Tell the spectrometer we aren't doing this.
            Spectrometer.ShutOffLights();
            Spectrometer.QuickStop = false;

            if (Spectrometer.takingMeasurement)
            {
                Spectrometer.takingMeasurement = false;
            }

            MeasurementButton.IsEnabled = true;

        }

        /// <summary>
        /// Writes one text file per call into the Exceptions folder. The method is synchronous, so
        /// it waits on the folder task with Result instead of awaiting it. A null exception gives a
        /// file holding only the function line. A null TargetSite throws in ToString, and the empty
        /// catch then skips just that line.
        /// </summary>
        public static void ExceptionLogging(Exception e, string function)
        {
            var result = ApplicationData.Current.LocalFolder.CreateFolderAsync("Exceptions", CreationCollisionOption.OpenIfExists).AsTask().Result;
            // The stamp runs from year down to milliseconds, so file names sort in time order.
            var filename = "" + DateTime.Now.ToLocalTime().ToString("yyyyMMddHHmmssfff") + "Unhandled Exception.txt";

            using (StreamWriter writer = new StreamWriter(Path.Combine(result.Path, filename)))
            {
                writer.WriteLine("Logging at " + function);
                if (e != null)
                {
                    writer.WriteLine(e + writer.NewLine);
                    writer.WriteLine("Message = " + e.Message + writer.NewLine);
                    writer.WriteLine("Stack Trace = " + e.StackTrace + writer.NewLine);
                    writer.WriteLine("Source = " + e.Source + writer.NewLine);
                    try
                    {
                        writer.WriteLine("Target Site  = " + e.TargetSite.ToString() + writer.NewLine);
                    }
                    catch (Exception) { }

                    writer.WriteLine("Data  = " + e.Data + writer.NewLine);
                }
            }
        }
        /// <summary>
        /// What a tap does depends on the symbol. Home means another view is showing, so the tap
        /// switches to the measure page and sets Play. Play or Stop means the measure page is
        /// showing, so the tap starts or stops a reading.
        /// </summary>
        private async void MeasurementButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            //Play sound
            ElementSoundPlayer.Play(ElementSoundKind.Invoke);

            // If we are not on the measure page yet we go there
            // Else we start or stop taking measurements
            if (MeasurementButtonSymbol.Symbol == Symbol.Home)
            {
                CurrentPageName = "Measure";
                if (MeasurementsGrid.Width != 0)
                {
                    ContentFrame.Width = 949;
                    MeasurementsGrid.Width = 0;
                }

                SaveButton.Visibility = Visibility.Visible;
                ModeButton.Visibility = Visibility.Visible;
                ResizeButton.Visibility = Visibility.Visible;

                ExportButton.Visibility = Visibility.Collapsed;
                FilterButton.Visibility = Visibility.Collapsed;
                TagButton.Visibility = Visibility.Collapsed;
                DeleteMeasurementButton.Visibility = Visibility.Collapsed;
                SelectButton.Visibility = Visibility.Collapsed;
                MeasurementPageButton.Visibility = Visibility.Visible;
                AddCalculationButton.Visibility = Visibility.Collapsed;
                DeleteCalculationButton.Visibility = Visibility.Collapsed;
                CalculationPageButton.Visibility = Visibility.Visible;
                ContentFrame.Navigate(typeof(MeasurePage));

                MeasurementButtonSymbol.Symbol = Symbol.Play;

                // On the measure page the Save button stays shown only when live preview is on.
                if (App.AppData.ApplicationSettings.LivePreview)
                {
                    SaveButton.Visibility = Visibility.Visible;
                }
                else
                {
                    SaveButton.Visibility = Visibility.Collapsed;
                }

                Updater(true);
            }
            else
            {
                newMeasurementTag = "";
                SoundPlayer.ButtonPush();

                // The user chose to use live preview settings
                if (App.AppData.ApplicationSettings.LivePreview)
                {
                    SaveButton.Visibility = Visibility.Visible;
                    // With live preview the button toggles continuous reading. BlinkWhileReading
                    // is not awaited, so it flashes the symbol alongside the reading until the
                    // symbol changes.
                    if (!StartedReading)
                    {
                        StartedReading = true;
                        StartReadingData();
                        MeasurementButtonSymbol.Symbol = Symbol.Stop;
                        BlinkWhileReading();
                    }
                    else
                    {
                        // A second tap during live preview stops the continuous reading.
                        StopReading();
                    }
                }
                // The user has not chosen to use live preview settings
                else
                {
                    // We are starting to take the measurement
                    if (!StartedReading)
                    {
                        // The mode is normalized before a single reading. A Bloodanalyzer never
                        // measures in Reflectance, and a Scope mode becomes Reflectance, or
                        // Transmittance on a Bloodanalyzer. Example: a Bloodanalyzer in
                        // Scope(Reflectance) ends in Transmittance; any device type other than
                        // Spectrometer and Bloodanalyzer ends in Reflectance.
                        if (App.DeviceType == DeviceTypes.Bloodanalyzer && App.AppData.ApplicationSettings.Mode == "Reflectance")
                        {
                            App.AppData.ApplicationSettings.Mode = "Transmittance";
                        }
                        SaveButton.Visibility = Visibility.Collapsed;
                        if (App.AppData.ApplicationSettings.Mode == "Scope(Transmittance)" || App.AppData.ApplicationSettings.Mode == "Scope(Reflectance)")
                        {
                            App.AppData.ApplicationSettings.Mode = "Reflectance";
                            if (App.DeviceType == DeviceTypes.Spectrometer)
                            {
                                App.AppData.ApplicationSettings.Mode = "Reflectance";
                            }
                            else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
                            {
                                App.AppData.ApplicationSettings.Mode = "Transmittance";
                            }
                        }
                        SingleTaken = true;
                        StartedReading = true;
                        // Only the auto-save branch clears StartedReading in this handler, after
                        // the awaited loop has finished.
                        if (App.AppData.ApplicationSettings.AutoSaveMode)
                        {
                            await AutoMeasureLoop();
                            StartedReading = false;
                        }
                        else
                        {
                            SingleMeasurement(false);
                        }
                    }
                    // We want to stop taking the measurement
                    else
                    {
                        // A tap while a single or auto-save reading is running stops it through
                        // StopReading.
                        StopReading();
                    }
                }
            }
        }


        /// <summary>
        /// The loop returns on its first pass, so the result is always the current local time in
        /// the en-US culture's general date and time pattern. The fallback string is never reached.
        /// </summary>
        public static string CurrentDate()
        {
            DateTime time = DateTime.Now;
             
            string[] languages = { "en-US", "en-GB", "fr-FR", "de-DE", "ru-RU" };

            for (int i = 0; i < languages.Length; i++)
            {
                CultureInfo language = new CultureInfo(languages[i]);
                return time.ToString(language); // Time
            }
            return "No Date Information";
        }
        /// <summary>
        /// Builds a colour from two sources. r and g are each the last of several RNG.Next(254)
        /// draws, so they lie between 0 and 253. b is the average of two integers read from
        /// provider bytes, each sign-flipped when negative, taken modulo 255. The returned alpha is
        /// fixed; the alpha variable only feeds b.
        /// </summary>
        public static Windows.UI.Color CreateRandomColor()
        {

            // Random number generators are not 'random', but use a seed.  The
            // computer will receive the same seed and thus the same sequence of 
            // random numbers, if your task is highly sensitive then check the 
            // security with a computer security expert

            int r = 0;
            int g = 0;
            int b = 0;
            int alpha = 0;
            // RNG is given a new seed from a Guid's hash on each call, and again before g.
            RNG = new System.Random(Guid.NewGuid().GetHashCode());
            byte[] tokenBuffer = new byte[4];


            provider.GetBytes(tokenBuffer);

            r = BitConverter.ToInt32(tokenBuffer, 0);

            for (int i = 0; i < 5; i++)
            {
                r = RNG.Next(254);

            }
            r = RNG.Next(254);

            RNG = new System.Random(Guid.NewGuid().GetHashCode());

            g = BitConverter.ToInt32(tokenBuffer, 0);
            for (int i = 0; i < 5; i++)
            {
                g = RNG.Next(254);

            }

            b = BitConverter.ToInt32(tokenBuffer, 0);

            provider.GetBytes(tokenBuffer);

            alpha = BitConverter.ToInt32(tokenBuffer, 0);

            provider.GetBytes(tokenBuffer);

            alpha = BitConverter.ToInt32(tokenBuffer, 0);

            // OK , we've made ABS alpha because it will create a negative number 
            if (r < 0)
            {
                r = r * -1;

            }

            if (g < 0)
            {
                g = g * -1;

            }

            if (b < 0)
            {
                b = b * -1;

            }

            if (alpha < 0)
            {

                alpha = alpha * -1;
            }

            // Example: b = 100 and alpha = 300 give (400 / 2) % 255 = 200, while 600 and 600 give
            // 600 % 255 = 90.
            b = ((b + alpha) / 2) % 255;
            //  * dont like light colors , so *
            //
            // Prendre en compte la luminance pour nétre pas dans les tons clair; > 180
            double luminance = Math.Sqrt(
      0.241 * Math.Pow(r, 2) +
      0.691 * Math.Pow(g, 2) +
      0.068 * Math.Pow(b, 2));

            // Darkens the colour until its weighted luminance is 180 or less, scaling each channel
            // by 0.88 and truncating. The weights sum to 1, so a grey of 250 has luminance 250 and
            // steps 250, 220, 193, 169, stopping at 169.
            while (luminance > 180)
            {
                r = (int)(r * 0.88);
                g = (int)(g * 0.88);
                b = (int)(b * 0.88);
                luminance = Math.Sqrt(
      0.241 * Math.Pow(r, 2) +
      0.691 * Math.Pow(g, 2) +
      0.068 * Math.Pow(b, 2));
            }

            // Alpha 196 of 255 makes every returned colour partly transparent.
            return Windows.UI.Color.FromArgb(196, (byte)r, (byte)g, (byte)b);
        }
    }
}
