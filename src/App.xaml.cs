using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Devices.WiFi;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using System.Collections.Generic;
using SpectraSnap.Utils;
using Microsoft.Maker.RemoteWiring;
using Microsoft.Maker.Serial;
using Microsoft.Maker.Firmata;

namespace SpectraSnap
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        public static RemoteDevice LattePandaArduino { get; set; }
        // That device's serial connection with the Arduino
        public static IStream ArduinoConnection { get; set; }
        // Firmata class that allows you to interact with the Arduino

        public static UwpFirmata Firmata { get; set; }

        public static List<WifiUtils.WiFiNetworkDisplay> NetworkList = new List<WifiUtils.WiFiNetworkDisplay>();

        public static AppData AppData = new AppData();
        public static int DeviceType;
        public static WiFiAdapter wifiAdapter;
        public static WiFiAvailableNetwork availableNetwork;
        StorageFolder localFolder = ApplicationData.Current.LocalFolder;
        public AppEnvironment appEnvironment;

        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            this.Suspending += OnSuspending;
            Current.UnhandledException += App_UnhandledException;
            RequestedTheme = ApplicationTheme.Light;
        }

        /// <summary>
        /// Reads the model number from C:\In\DeviceType.txt. Returns true only when the folder,
        /// file and parse all succeed; on any exception DeviceType is set to 0 and false is
        /// returned.
        /// </summary>
        private async Task<bool> LoadDeviceType()
        {
            try
            {
                StorageFolder locationFolder = await StorageFolder.GetFolderFromPathAsync("C:\\In");
                string location = locationFolder.Path;
                var file = await locationFolder.GetFileAsync("DeviceType.txt");
                var type = await FileIO.ReadTextAsync(file);
                // int.Parse throws on blank or non-numeric text, including surrounding text other
                // than whitespace; the catch below then forces DeviceType to 0.
                DeviceType = int.Parse(type);
                return true;

            }
            catch (Exception ex) { DeviceType = 0; return false; }
        }
        private async void App_UnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            // Blocks on .Result inside the handler, so the folder exists before the file is
            // written even though the method is async void and the process may be ending.
            StorageFolder folder = Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync(
                        "Exceptions", CreationCollisionOption.OpenIfExists).AsTask().Result;
            // Timestamp down to milliseconds keeps file names unique per crash, e.g.
            // 20240101120000123Unhandled Exception.txt.
            string fileName = DateTime.Now.ToLocalTime().ToString("yyyyMMddHHmmssfff") + "Unhandled Exception.txt";
            // The using block flushes and closes the log before the handler returns.
            using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(folder.Path, fileName)))
            {
                outputFile.WriteLine(e.ToString() + "Message = " + e.Message);
                outputFile.WriteLine("Message = " + e.Message);
                outputFile.WriteLine("Stack Trace = " + e.Exception.StackTrace);
                outputFile.WriteLine("Exception Message = " + e.Exception.Message);
                outputFile.WriteLine("Target Site = " + e.Exception.TargetSite);
            }
        }
            /// <summary>
            /// Invoked when the application is launched.
            /// </summary>
            /// <param name="e">Details about the launch request and process.</param>
        protected override async void OnLaunched(LaunchActivatedEventArgs e)
        {
            // Must finish before MaxCountValue is chosen; LoadDeviceType leaves DeviceType at 0 on
            // any failure, so a missing, unreadable or non-numeric file selects the 35000 limit.
            await LoadDeviceType();
            // Only 0 maps to the 35000 count limit; every other value, including negatives or
            // unknown models, gets the 16-bit maximum 65535.
            if (DeviceType == DeviceTypes.Spectrometer)
                SpectrometerCommunication.MaxCountValue = 35000;
            else
                SpectrometerCommunication.MaxCountValue = 65535;

            // These are recreated on every launch, replacing whatever AppData held; nothing here
            // reloads the XML files written on suspend.
            appEnvironment = new AppEnvironment();
            AppData.ApplicationSettings = new AppSettings(); 
            AppData.CalibrationSettings = new SpectraSnap.Utils.Calibration();

            Frame rootFrame = Window.Current.Content as Frame;

            // Do not repeat app initialization when the Window already has content,
            // just ensure that the window is active
            if (rootFrame == null)
            {
                // Create a Frame to act as the navigation context and navigate to the first page
                rootFrame = new Frame();

                rootFrame.NavigationFailed += OnNavigationFailed;

                // Place the frame in the current Window
                Window.Current.Content = rootFrame;
            }

            // During prelaunch no page is loaded and the window is not activated; the frame is
            // still created so a later launch reuses it.
            if (e.PrelaunchActivated == false)
            {
                // Navigates only when the frame has no page, so a second launch keeps the current
                // page.
                if (rootFrame.Content == null)
                {
                    // When the navigation stack isn't restored navigate to the first page,
                    // configuring the new page by passing required information as a navigation
                    // parameter
                    rootFrame.Navigate(typeof(MainPage), e.Arguments);
                }
                // Ensure the current window is active
                Window.Current.Activate();
            }
            // Runs on every launch, including prelaunch, after the window setup.
            WifiUtils.RequestAccess();
            
        }


        /// <summary>
        /// Invoked when Navigation to a certain page fails
        /// </summary>
        /// <param name="sender">The Frame which failed navigation</param>
        /// <param name="e">Details about the navigation failure</param>
        private void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Throwing here routes navigation failures to App_UnhandledException, which logs them.
            throw new Exception("Failed to load Page " + e.SourcePageType.FullName);
        }

        /// <summary>
        /// Invoked when application execution is being suspended.  Application state is saved
        /// without knowing whether the application will be terminated or resumed with the contents
        /// of memory still intact.
        /// </summary>
        /// <param name="sender">The source of the suspend request.</param>
        /// <param name="e">Details about the suspend request.</param>
        private async void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // The deferral holds off suspension until both files are written; Complete must run
            // last, or the process may be suspended mid-write.
            SuspendingDeferral deferral = e.SuspendingOperation.GetDeferral();
            // Calibration is saved before application settings; both go to the app's local folder
            // under fixed names.
            await XmlIO.SaveObjectToXml(AppData.CalibrationSettings, "CalibrationSettings.xml", localFolder);
            await XmlIO.SaveObjectToXml(AppData.ApplicationSettings, "ApplicationSettings.xml", localFolder);
            deferral.Complete();
        }
    }

    /// <summary>
    /// Holds calibration buffers of 2048 values each, one array per measurement mode and lamp
    /// state; the lengths are fixed at creation.
    /// </summary>
    public sealed class AppEnvironment
    {
        public string Version = "0";
        public AppSettings ApplicationSettings = new AppSettings();
        /// <summary>
        /// Excluded from XML serialization, so the selection is not persisted.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<string> SelectedMeasurements = new List<string>();
        public Guid CurrentCalibrationID;
        public double[] ReflectanceDarknessCalibrationValues = new double[2048];
        public double[] ReflectanceLightCalibrationValues = new double[2048];
        public double[] TransmittanceDarknessCalibrationValues = new double[2048];
        public double[] TransmittanceLightCalibrationValues = new double[2048];
        public double[] ReflectanceDarknessLampOFFCalibrationValues = new double[2048];
        /// <summary>
        /// Default count ceiling; it is separate from SpectrometerCommunication.MaxCountValue,
        /// which OnLaunched sets from DeviceType.
        /// </summary>
        public double MaximumValueCT = 65535;
        public int MaxVisibleWavelength = 1100;
        public int MinVisibleWavelength = 380;
        public double CalibratedIntegrationTimeR = 1;
        public double CalibratedIntegrationTimeT = 1;
    }

    /// <summary>
    /// Holds the two objects written to XML on suspend.
    /// </summary>
    public sealed class AppData
    {     
        public AppSettings ApplicationSettings = new AppSettings();
        public Utils.Calibration CalibrationSettings = new Utils.Calibration();
        /// <summary>
        /// Not written to XML, so the measurement selection is lost across restarts.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<string> SelectedMeasurements = new List<string>();
        public double MaximumValueCT = 65535;
    }

    /// <summary>
    /// Class for Application Settings
    /// </summary>
    public sealed class AppSettings
    {
        public string Mode { get; set; }
        public double IntegrationTime { get; set; }
        /// <summary>
        /// Default number of scans averaged per measurement.
        /// </summary>
        public int ScansToAverage { get; set; } = 16;    // by default the app is set to average these many scans of measurements queued for accuracy
        public string Language { get; set; } = "en-US";    // by default the language of the app is English

        public bool AutoIntegrationToggled { get; set; } = true;   // by default the AutoIntegration time is turned on
        public int Smoothing { get; set; }
        public int MinimumThreshold { get; set; }
        public int RangeofPeaks { get; set; }   // Range without a peak
        public int MinPeakHeight { get; set; }  // Min Height of a peak which is included in the arrary
        public int MinPeakWidth { get; set; }   // Minimum peak width
        public bool LivePreview { get; set; }   // If true = Live update of live prview bar

        public bool AutomaticTimeSet { get; set; } = true;
        public int BarSize { get; set; } // Size of the bar that shows -- minimum threshold -- current vlue -- time avergae Value

        public double Brightness { get; set; } = 50;

        public int LampOnTime { get; set; } = 1000;

        public int LampOffTime { get; set; } = 1000;

        public double Volume { get; set; } = 1;

        public string SerialNumber { get; set; }  // serial number of the spectrometer

        public int TimeZone { get; set; }   // The time zone is set when the device reconnects to WiFi

        public bool AutoSaveMode { get; set; } // The automatic save mode is on or off

        public int AutoSaveHowMany { get; set; } // The number of measurements the device takes before saving

        public int AutoSaveTimeBetween { get; set; } // The number of seconds of wait between a save interval

        public bool PromptForTag { get; set; }

        /// <summary>
        /// Public fields rather than properties; XmlSerializer still writes public fields, so they
        /// are saved together with the properties.
        /// </summary>
        public int MaxVisibleWavelength = 1100;
        public int MinVisibleWavelength = 380;
        public string Version = "0";
    }
}
