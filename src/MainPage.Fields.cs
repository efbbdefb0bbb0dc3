using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Windows.Storage;
using Windows.Storage.Search;
using System.Collections.Generic;
using Windows.UI.Popups;
using Windows.UI.Core;
using Windows.UI.Xaml.Media;
using System.Runtime.CompilerServices;
using Windows.UI;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Foundation;
using Windows.Graphics.Display;
using SpectraSnap.Utils;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
#pragma warning disable CS0108
        
        // Graph and GPS class setup
        public static List<Calculation> SelectedCalculations = new List<Calculation>();
        public static Measurement tempLiveMeasurement = new Measurement();
        public static ObservableCollection<LazyListItem> listOfMeasurements = new ObservableCollection<LazyListItem>();
        public static ObservableCollection<LazyCalculation> listOfCalculations = new ObservableCollection<LazyCalculation>();
        public static List<MainChartData> listOfPoints = new List<MainChartData>();
        private static System.Random randonGen = new System.Random();
        public static Utils.GraphSettings LineGraphSettings = new Utils.GraphSettings();
        public static string CurrentMode = "Reflectance";
        public static List<Measurement> SelectedMeasurements = new List<Measurement>();
        public static Guid CurrentCalibrationID = new Guid();
        public static ObservableCollection<Utils.Calibration> CalibrationList = new ObservableCollection<Utils.Calibration>();
        public static Utils.Sounds SoundPlayer = new Utils.Sounds();
        public static Utils.GPS GPSsystem = new Utils.GPS();
        public static Measurement MostRecentMeasurement = new Measurement();
        public static decimal DesiredTemperature = 20.0M;
        public static decimal CoolerTemperature = 0;

        // The page that start-up made, for the static members that reach its controls.
        public static MainPage CurrentPage;

        // Devices
        public static SpectrometerCommunication Avantes;
        public static bool ArduinoCommunication = false;
        public static bool LightControlSem = false;
        private string ArduinoPort = string.Empty;
        // Index of the laser power input pin (set as INPUT in Arduino_DeviceReady).
        private int LedPowerPin = 6;
        private bool hibernate = false;

        // Integration times
        public static double CurrentIntegrationTime;
        public static double SelectedIntegrationTime;
        public static double CalibratedIntegrationTimeR;
        public static double CalibratedIntegrationTimeT;

        // Measuring state
        public static bool StartedReading = false;
        public static bool NewMeasurementUpdated = false;
        public static bool SingleTaken = false;
        public static bool DeletingMeasurements = false;
        public static bool UpdateCalcs = false;
        private bool SavingMeasurement = false;
        private string newMeasurementTag = "";
        private TaskCompletionSource<object> continueClicked;
        private long lastKeyPressTime;

        // Graph layout and colour picker
        public static double DesiredBarGraphHeight = 250;
        public static int viewMode = 1;
        public static bool lineloaded = false;
        // Which colour the picker edits: 0 none, 1 bar, 2 title.
        public static int colorSelector = 0;

        // Board temperature, battery and cooler
        public static int TemperatureValue;
        public static int CurrentBatteryValue;
        private int BatteryAverage;
        private double BatteryVoltage;
        private Utils.MovingAverage BatteryMovingAverage = new Utils.MovingAverage();
        private Utils.MovingAverage CoolerAverage = new Utils.MovingAverage();
        private Utils.MovingAverage SmallAverage = new Utils.MovingAverage();
        public static bool CoolerOn = false;
        private static bool slowCooler = false;
        private long lastAnalogUpdate;
        private int IgnoreFirstArduinoReadings;
        private bool LowBatteryNote2 = false;
        // Battery curves for getBatteryLevel, one row per charge level from 100 % (row 0) down to
        // 0 %, each a quadratic in the board temperature. The board's measured curves are not in
        // this source: the rows span BatteryGuess's range, 8.0 V full to 6.2 V empty, with no
        // temperature term.
        private static readonly double[] aTerms = new double[101];
        private static readonly double[] bTerms = new double[101];
        private static readonly double[] cTerms = Enumerable.Range(0, 101).Select(i => 8.0 - 1.8 * i / 100).ToArray();

        // Saved files and the filter
        private StorageFileQueryResult CalcQuery;
        private StorageFileQueryResult query;
        private bool QueryModifying = false;
        private int lastQueryTicket = 0;
        private bool Filtering = false;
        private StorageFolder searchFolder;
        private ObservableCollection<LazyListItem> originalList = new ObservableCollection<LazyListItem>();
        private ObservableCollection<LazyListItem> listOfFilteredMeasurements = new ObservableCollection<LazyListItem>();

        // Calculation editor, tags and export
        private bool TestCalcWorks = false;
        private string testequation = "";
        private IEnumerable<Calculation> CalculationList => CalcUtils.SystemCalculations;
        private bool EditingTags = false;
        private bool EditTagsOpen = false;
        private bool ExportToNetwork = false;


        // Equation Settings
        public static List<Calculation> DefaultIndices = new List<Calculation>();
        public static string CurrentPageName = "Measure";
        private static readonly object SingleMeasurementLock = new object();

        public static System.Security.Cryptography.RNGCryptoServiceProvider provider =
            new System.Security.Cryptography.RNGCryptoServiceProvider();

        private void GPS_GPSLocked(bool GPSLocked)
        {
            _ = Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (GPSLocked)
                    DisplayGPS();
                else
                    HideGPS();
            });
        }

        /// <summary>
        /// Async task for displaying the GPS signal (the satellite logo at the top of the screen)
        /// </summary>
        private async void DisplayGPS()
        {
            // No await happens here, so this runs synchronously and must be called on the UI
            // thread.
            GPSIndicator.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Async task for hiding the GPS signal (the satellite logo at the top of the screen)
        /// </summary>
        private async void HideGPS()
        {
            GPSIndicator.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Main Method on Main Page. Handles starting the WiFi scan and connecting the GPS system
        /// </summary>
        private async void ConnectObjects()
        {

            // The WiFi scan runs off the UI thread and must finish before the GPS connection
            // starts, because the second task is only queued after the first is awaited. Being
            // async void, failures in either step never reach the caller.
            await Task.Run(() =>
            {
                WifiUtils.ScanWifi();
            });
            await Task.Run(() =>
            {
                GPSsystem.ConnectGPS();
            });
        }

        private void HideUI()
        {
            Spectrometer.ShutOffLights();
            // This turns the lights off first and then lets the user start another measurement.
            MeasurementButton.IsEnabled = true;          
        }

        private void ChangeMeasurementIcon()
        {
            MeasurementButtonSymbol.Symbol = Symbol.Stop;
        }

        private IAsyncAction TryToDeleteTrace()
        {
            // DeleteTrace is queued on the UI dispatcher. The returned action lets callers await
            // it when they are not on the UI thread.
            return this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, new DispatchedHandler(() =>
            {
                Spectrometer.DeleteTrace();
            }));

        }

        private void RevertMeasurementIcon()
        {
            // The idle icon depends on the page: Play on Measure, Home everywhere else.
            if (CurrentPageName == "Measure")
            {
                MeasurementButtonSymbol.Symbol = Symbol.Play;

            }
            else
            {
                MeasurementButtonSymbol.Symbol = Symbol.Home;
            }
        }

        private void SolidMeasurementIcon()
        {
            MeasurementButtonSymbol.Symbol = Symbol.Stop;
        }

        private void RevertMeasurementIconAndEnableButton()
        {
            // In live preview mode, or on any page other than Measure, the icon is left unchanged
            // here.
            if (!App.AppData.ApplicationSettings.LivePreview && CurrentPageName == "Measure")
            {
                MeasurementButtonSymbol.Symbol = Symbol.Play;
            }
            // The button is re-enabled through the dispatcher at Low priority, so it happens after
            // pending Normal-priority UI work. The call is not awaited, so this method returns
            // before the button is actually enabled.
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, new DispatchedHandler(() =>
            {
                this.MeasurementButton.IsEnabled = true;
            }));
        }

        public static Random RNG = new Random();
        public static Calculation EdittedCalc = new Calculation();

        /// <summary>
        /// Updates the equation editor to reflect whether the equation is valid.
        /// </summary>
        private void CheckEquation()
        {
            // The Save button is shown only while the test calculation succeeds, and a red
            // background flags an invalid equation.
            SaveCalculationButton.Visibility = TestCalcWorks ? Visibility.Visible : Visibility.Collapsed;
            
            EquationTextBox.Background = new SolidColorBrush(TestCalcWorks ? Colors.Transparent : Colors.Red);
            // testequation only takes text that passed the test, so it keeps the last valid
            // equation while the user is typing an invalid one.
            if (TestCalcWorks)
            {
                testequation = EquationTextBox.Text;
            }

            
        }
#pragma warning restore CS0108
        public static Windows.UI.Color EditCalcColor = new Windows.UI.Color();
        public static Color myColor = Colors.Black;

        #region Export Window Setup

        /// <summary>
        /// Resets the export window between exports to SpectraSnap and TaldeVio
        /// </summary>
        private void NormalizeExportWindow()
        {
            ExportWindow.Visibility = Visibility.Visible;
            ExportHeader.Text = "Exporting";
            // The five step methods below (GPS, Model, Upload Configuration, Measurements, End)
            // each add 1, so the bar reaches 5 after the End step.
            ExportProgressBar.Maximum = 5.0;
            ExportProgressBar.Visibility = Visibility.Visible;
            ExportProgressBar.Value = 0;
        }

        /// <summary>
        /// Progresses export in GPS step.
        /// </summary>
        private async Task ExportToSpectraSnapGPS(Task t)
        {
            // The header gains one dot per step, so the text shows progress even while the bar is
            // hidden.
            ExportHeader.Text = "Exporting.";
            ExportProgressBar.Value += 1;
        }

        /// <summary>
        /// Progresses export in Model step.
        /// </summary>
        private async Task ExportToSpectraSnapModel(Task t)
        {
            ExportHeader.Text = "Exporting..";
            ExportProgressBar.Value += 1;
        }

        /// <summary>
        /// Progresses export in Upload Configuration step.
        /// </summary>
        private void ExportToSpectraSnapUploadConfiguration()
        {
            ExportProgressBar.Value += 1;
        }

        /// <summary>
        /// Progresses export in Measurements step.
        /// </summary>
        private async Task ExportToSpectraSnapMeasurements(Task t)
        {
            ExportHeader.Text = "Exporting...";
            ExportProgressBar.Value += 1;

        }

        /// <summary>
        /// Progresses export in the final step.
        /// </summary>
        private async Task ExportToSpectraSnapEnd(Task t)
        {
            ExportHeader.Text = "Exporting....";
            ExportProgressBar.Value += 1;
        }

        /// <summary>
        /// Finishes export, displays message, and hides the window
        /// </summary>
        private async void FinishExportToSpectraSnap()
        {
            ExportHeader.Text = "Export Finished";
            ExportProgressBar.Value += 1;
            // The 500 ms pause keeps "Export Finished" on screen long enough to read before the
            // window closes.
            await Task.Delay(500);
            ExportWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows TaldeVio export window with message
        /// </summary>
        private async void ExportTaldevioEventUpload()
        {
            // The upload has no step count, so only the header text is shown.
            ExportProgressBar.Visibility = Visibility.Collapsed;
            ExportHeader.Text = "Exporting to Taldevio";
            ExportWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Ends TaldeVio export window with message
        /// </summary>
        private async void ExportTaldevioFinish()
        {
            ExportHeader.Text = "Successful export.";
            // The 1 s pause leaves the result message visible before the window is hidden.
            await Task.Delay(1000);
            ExportWindow.Visibility = Visibility.Collapsed;
            // This restores the progress bar that was collapsed when the Taldevio upload started.
            ExportProgressBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Ends TaldeVio export window with message
        /// </summary>
        private async void ExportTaldevioFail()
        {
            ExportHeader.Text = "Export Failed. Please move closer to your router and try again.";
            await Task.Delay(1000);
            ExportWindow.Visibility = Visibility.Collapsed;
            // This restores the progress bar that was collapsed when the Taldevio upload started.
            ExportProgressBar.Visibility = Visibility.Visible;
        }
        #endregion

        #region Ui setup

        /// <summary>
        /// Sets up loading window for loading measurements
        /// </summary>
        private void LoadingBeginEventHandler()
        {
            LoadingWindow.Visibility = Visibility.Visible;
            LoadingValue.Visibility = Visibility.Visible;
            // The bar's range follows the number of listed measurements. With 12 items the label
            // starts as "0/12", and with none it reads "0/0".
            LoadingProgressBar.Maximum = listOfMeasurements.Count;
            LoadingProgressBar.Value = 0;
            LoadingValue.Text = (LoadingProgressBar.Value).ToString() + "/" + (LoadingProgressBar.Maximum).ToString();
            (this.Resources["SelectFlyout"] as Flyout).Hide();
        }

        /// <summary>
        /// Hides loading window for loading measurements
        /// </summary>
        private void LoadingHideEventHandler()
        {
            LoadingWindow.Visibility = Visibility.Collapsed;
            LoadingValue.Visibility = Visibility.Collapsed;
            LoadingProgressBar.Maximum = listOfMeasurements.Count;
            LoadingProgressBar.Value = 0;
        }

        /// <summary>
        /// Updates loading window to reflect progress of measurements loading from the database
        /// </summary>
        private void LoadingUpdateEventHandler()
        {
            // Progress comes from MeasurePage.MeasurementNumber. With 3 of 12 loaded, the label
            // reads "3/12".
            LoadingProgressBar.Value = MeasurePage.MeasurementNumber;
            LoadingValue.Text = (LoadingProgressBar.Value).ToString() + "/" + (LoadingProgressBar.Maximum).ToString();
        }


        #endregion

        public static BrightnessOverride brightness = null;

        public static Measurement between = new Measurement();

        public static Color TitleColor = Colors.Black;


        private static Measurement FakeMeasurement = new Measurement();
        private static Guid MostRecentGUID = new Guid();
    }
}
