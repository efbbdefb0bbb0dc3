#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SpectraSnap.Utils;
using Windows.ApplicationModel.Resources.Core;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;

namespace SpectraSnap.SettingsPages
{
    /// <summary>
    /// Walks the user through calibration with the buttons Cal_B1 to Cal_B3. For a Spectrometer:
    /// reflectance light on B1, reflectance dark with a lamp-off correction on B2, then
    /// transmittance light and dark on B3. For a Bloodanalyzer, transmittance light and dark both
    /// run on B1. New values wait in the Temp arrays and are copied to the live Spectrometer arrays
    /// and saved only when the final step finishes.
    /// </summary>
    public sealed class CalPage : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Grid CalibrationPage; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.RelativePanel CalibrationBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button Cal_B1; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button Cal_B2; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button Cal_B3; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ProgressRing CalibrationRing; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.StackPanel CalibrationInstructionsPanel; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock CalibrationHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock CalibrationInstructions; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock CalibrationHeaderTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ProgressBar CalibrationProgress; 

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private bool _contentLoaded;

        public CalPage()
        {
            this.InitializeComponent();
            this.Loaded += CalPage_Loaded;
        }

        /// <summary>
        /// Runs on every page load, restoring the step-one texts and zero progress. The header and
        /// instructions must match what their Loading handlers set.
        /// </summary>
        private void CalPage_Loaded(object sender, global::Windows.UI.Xaml.RoutedEventArgs e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            CalibrationHeaderTextBlock.Text = resourceMap.GetValue("Calibration/Text", context).ValueAsString;
            Cal_B1.Content = resourceMap.GetValue("Continue/Text", context).ValueAsString;
            Cal_B2.Content = resourceMap.GetValue("Continue/Text", context).ValueAsString;
            Cal_B3.Content = resourceMap.GetValue("Continue/Text", context).ValueAsString;
            // Progress runs 0, 25, 50, 75, 100 across the Spectrometer steps. A Bloodanalyzer
            // jumps from 0 to 75 and then to 100.
            CalibrationProgress.Value = 0;

            // For any other device type neither branch runs, and the header and instructions keep
            // whatever the XAML gives them.
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                CalibrationHeader.Text = resourceMap.GetValue("StepOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine + 
                                         resourceMap.GetValue("ReflectanceLightMeasurement/Text", context).ValueAsString;
                CalibrationInstructions.Text = resourceMap.GetValue("StepOneInstructionOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                               resourceMap.GetValue("PressContinue/Text", context).ValueAsString;
            }
            else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                CalibrationHeader.Text = resourceMap.GetValue("StepOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                         resourceMap.GetValue("CalibrationMeasurement/Text", context).ValueAsString;
                CalibrationInstructions.Text = resourceMap.GetValue("LiquidInstructionOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                               resourceMap.GetValue("PressContinue/Text", context).ValueAsString;
            }
        }
        /// <summary>
        /// Step one. Its measurements and what it commits depend on App.DeviceType.
        /// </summary>
        private async void FirstCalibrationInstruction_B(object sender, TappedRoutedEventArgs e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            // The ring starts and the button is disabled before the first await, so a second tap
            // cannot start a parallel measurement. The catch below enables it again.
            CalibrationRing.IsActive = true;
            Cal_B1.IsEnabled = false;
            // These values are read once, on the UI thread. Every measurement in this handler uses
            // the same integration time, smoothing and scan count.
            double iTime = MainPage.CurrentIntegrationTime;
            int smoothing = App.AppData.ApplicationSettings.Smoothing;
            int scansToAverage = App.AppData.ApplicationSettings.ScansToAverage;
            try
            {
                if (App.DeviceType == DeviceTypes.Spectrometer)
                {
                    string Mode = "Reflectance";
                    // The continuation runs on a thread pool thread, so every control change goes
                    // through the Dispatcher.
                    await Task.Run(() => { return Spectrometer.LightMeasurement(iTime, smoothing, scansToAverage, Mode); })
                        .ContinueWith((t) =>
                        {
                            // If the measurement failed, t.Result throws an AggregateException.
                            // That faults the continuation, and the await passes it to the catch
                            // below.
                            Spectrometer.TempReflectanceLightCalibrationValues = t.Result.Values;
                            // RunAsync is not awaited. The continuation, and so the await, can
                            // finish before this UI update has run.
                            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                            {
                                CalibrationHeader.Text = resourceMap.GetValue("StepTwo/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                                         resourceMap.GetValue("ReflectanceDarkMeasurement/Text", context).ValueAsString;
                                CalibrationInstructions.Text = resourceMap.GetValue("StepTwoInstructionOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                                               resourceMap.GetValue("PressContinue/Text", context).ValueAsString;
                                CalibrationProgress.Value = 25;
                                Cal_B1.Visibility = Visibility.Collapsed;
                                Cal_B2.IsEnabled = true;
                                Cal_B2.Visibility = Visibility.Visible;
                                CalibrationRing.IsActive = false;
                            });
                        });
                }
                else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
                {
                    string Mode = "Transmittance";
                    await Task.Run(() => { return Spectrometer.LightMeasurement(iTime, smoothing, scansToAverage, Mode); })
                        .ContinueWith((t) =>
                        {
                            Spectrometer.TempTransmittanceLightCalibrationValues = t.Result.Values;
                            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                            {
                                CalibrationHeader.Text = resourceMap.GetValue("StepOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                                         resourceMap.GetValue("CalibrationMeasurement/Text", context).ValueAsString;
                                CalibrationInstructions.Text = resourceMap.GetValue("StepFourInstructionOne/Text", context).ValueAsString;
                                CalibrationProgress.Value = 75;
                            });
                        });
                    // The dark measurement starts as soon as the light continuation returns. This
                    // can happen before the 75% update has appeared.
                    await Task.Run(() => { return Spectrometer.DarkMeasurement(iTime, smoothing, scansToAverage, Mode); })
                        .ContinueWith((t) =>
                        {
                            Spectrometer.TempTransmittanceDarknessCalibrationValues = t.Result.Values;
                            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                CalibrationInstructions.Text = resourceMap.GetValue("CalibrationDone/Text", context).ValueAsString;
                                CalibrationProgress.Value = 100;
                                Cal_B3.Visibility = Visibility.Collapsed;
                                // A Bloodanalyzer calibration carries no reflectance data. The
                                // reflectance integration time is 0.0 and every reflectance array,
                                // live and stored, is set to null.
                                App.AppData.CalibrationSettings.ReflectanceIntegrationTime = 0.0;
                                App.AppData.CalibrationSettings.TransmittanceIntegrationTime = MainPage.CalibratedIntegrationTimeT;
                                // Live arrays are replaced only here, after both transmittance
                                // measurements have returned. A failure earlier leaves the
                                // previous calibration in use.
                                Spectrometer.ReflectanceDarknessCalibrationValues = null;
                                Spectrometer.ReflectanceLightCalibrationValues = null;
                                Spectrometer.TransmittanceDarknessCalibrationValues = Spectrometer.TempTransmittanceDarknessCalibrationValues;
                                Spectrometer.TransmittanceLightCalibrationValues = Spectrometer.TempTransmittanceLightCalibrationValues;
                                App.AppData.CalibrationSettings.ReflectanceDarknessCalibrationValues = null;
                                App.AppData.CalibrationSettings.ReflectanceLightCalibrationValues = null;
                                App.AppData.CalibrationSettings.TransmittanceDarknessCalibrationValues = Spectrometer.TransmittanceDarknessCalibrationValues;
                                App.AppData.CalibrationSettings.TransmittanceLightCalibrationValues = Spectrometer.TransmittanceLightCalibrationValues;
                                App.AppData.CalibrationSettings.ReflectanceDarknessLampOFFCalibrationValues = null;
                                // Each completed calibration gets a new ID. It is written to
                                // MainPage and to the settings before saving, so the running app
                                // and the file agree.
                                MainPage.CurrentCalibrationID = System.Guid.NewGuid();
                                App.AppData.CalibrationSettings.CalibrationID = MainPage.CurrentCalibrationID;
                                StorageFolder folder = ApplicationData.Current.LocalFolder;
                                // The file is saved only after every array and the ID are set, so
                                // it holds the whole calibration.
                                XmlIO.SaveObjectToXml(App.AppData.CalibrationSettings, "CalibrationSettings.xml", folder);
                                CalibrationRing.IsActive = false;
                                Spectrometer.LightControl(Microsoft.Maker.RemoteWiring.PinState.HIGH, Microsoft.Maker.RemoteWiring.PinState.HIGH);
                            });
                        });
                }
            }
            catch (Exception ex)
            {
                // A failed measurement, such as a disconnected spectrometer, ends this step: the
                // ring stops and the button can be pressed again.
                CalibrationRing.IsActive = false;
                Cal_B1.IsEnabled = true;
                MainPage.ExceptionLogging(ex, "Calibration step one");
            }
        }
        /// <summary>
        /// Step two, Spectrometer only, since only step one on that device shows Cal_B2. It
        /// measures dark with the lamp off and then with it on, and corrects the lamp-off values
        /// against the lamp-on ones.
        /// </summary>
        private async void SecondCalibrationInstruction_B(object sender, TappedRoutedEventArgs e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            Cal_B2.IsEnabled = false;
            CalibrationRing.IsActive = true;
            string Mode = "Reflectance";
            double iTime = MainPage.CurrentIntegrationTime;
            int smoothing = App.AppData.ApplicationSettings.Smoothing;
            int scansToAverage = App.AppData.ApplicationSettings.ScansToAverage;
            try
            {
                // The lamp-off dark is measured first. The correction below needs it before the
                // lamp-on dark arrives.
                await Task.Run(() => { return Spectrometer.DarkOFFMeasurement(iTime, smoothing, scansToAverage, Mode); })
                       .ContinueWith((t) =>
                       {
                           // This goes straight into the live array, not a Temp array. It changes
                           // the active lamp-off values even if the calibration is never finished.
                           Spectrometer.ReflectanceDarknessLampOFFCalibrationValues = t.Result.Values;
                       });
                await Task.Run(() => { return Spectrometer.DarkMeasurement(iTime, smoothing, scansToAverage, Mode); })
                    .ContinueWith((t) =>
                    {
                        Spectrometer.TempReflectanceDarknessCalibrationValues = t.Result.Values;
                        // The loop bound is the lamp-on dark length, and the lamp-off array is
                        // read with the same index. The lamp-off array must be at least as long,
                        // or an IndexOutOfRangeException ends the step.
                        for (int i = 0; i < Spectrometer.TempReflectanceDarknessCalibrationValues.Length; i++)
                        {
                            // Only pixels whose lamp-off value is above 75 are adjusted. All
                            // others keep their measured value.
                            if (Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] > 75)
                            {
                                // Subtracts 75 until the value is no longer above the lamp-on
                                // dark. Example: 300 against a dark of 120 gives 225, 150, then
                                // 75, and stops. A small dark can drive the value below zero: 80
                                // against 2 gives 5, then -70.
                                while (Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] > Spectrometer.TempReflectanceDarknessCalibrationValues[i])
                                {
                                    Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] = Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] - 75;
                                }
                                if (Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] - 50 > Spectrometer.TempReflectanceDarknessCalibrationValues[i])
                                {
                                    Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] = Spectrometer.ReflectanceDarknessLampOFFCalibrationValues[i] - 75;
                                }
                            }
                        }
                        this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                        {
                            // A failed text lookup is ignored, so the progress and buttons below
                            // still advance to step three.
                            try
                            {
                                CalibrationHeader.Text = resourceMap.GetValue("StepThree/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                                         resourceMap.GetValue("TransmittanceMeasurements/Text", context).ValueAsString;
                                CalibrationInstructions.Text = resourceMap.GetValue("StepThreeInstructionOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                                               resourceMap.GetValue("PressContinue/Text", context).ValueAsString;
                            }
                            catch (Exception) { }
                            // Hiding Cal_B2 and showing Cal_B3 is the only way into step three. It
                            // happens only after both dark measurements have returned.
                            CalibrationProgress.Value = 50;
                            Cal_B2.Visibility = Visibility.Collapsed;
                            Cal_B3.Visibility = Visibility.Visible;
                            Cal_B3.IsEnabled = true;
                            CalibrationRing.IsActive = false;
                        });
                    });
            }
            catch (Exception ex)
            {
                CalibrationRing.IsActive = false;
                Cal_B2.IsEnabled = true;
                MainPage.ExceptionLogging(ex, "Calibration step two");
            }
        }
        /// <summary>
        /// Step three, the final Spectrometer step. It measures transmittance light and dark, then
        /// commits and saves all calibration data.
        /// </summary>
        private async void ThirdCalibrationInstruction_B(object sender, TappedRoutedEventArgs e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            CalibrationRing.IsActive = true;
            Cal_B3.IsEnabled = false;
            double iTime = MainPage.CurrentIntegrationTime;
            int smoothing = App.AppData.ApplicationSettings.Smoothing;
            int scansToAverage = App.AppData.ApplicationSettings.ScansToAverage;
            string Mode = "Transmittance";
            try
            {
                // As in step one, a failed measurement rethrows through t.Result into the catch
                // below. The UI updates are queued and not awaited.
                await Task.Run(() => { return Spectrometer.LightMeasurement(iTime, smoothing, scansToAverage, Mode); })
                    .ContinueWith((t) =>
                    {
                        Spectrometer.TempTransmittanceLightCalibrationValues = t.Result.Values;
                        this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                        {
                            CalibrationHeader.Text = resourceMap.GetValue("StepFour/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                                     resourceMap.GetValue("TransmittanceMeasurements/Text", context).ValueAsString;
                            CalibrationInstructions.Text = resourceMap.GetValue("StepFourInstructionOne/Text", context).ValueAsString;
                            CalibrationProgress.Value = 75;
                        });
                    });
                await Task.Run(() => { return Spectrometer.DarkMeasurement(iTime, smoothing, scansToAverage, Mode); })
                    .ContinueWith((t) =>
                    {
                        Spectrometer.TempTransmittanceDarknessCalibrationValues = t.Result.Values;
                        this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                        {
                            CalibrationInstructions.Text = resourceMap.GetValue("CalibrationDone/Text", context).ValueAsString;
                            CalibrationProgress.Value = 100;
                            Cal_B3.Visibility = Visibility.Collapsed;
                            // Both integration times are stored, unlike the Bloodanalyzer path,
                            // which zeroes the reflectance time.
                            App.AppData.CalibrationSettings.ReflectanceIntegrationTime = MainPage.CalibratedIntegrationTimeR;
                            App.AppData.CalibrationSettings.TransmittanceIntegrationTime = MainPage.CalibratedIntegrationTimeT;
                            // The reflectance Temp arrays were filled by steps one and two. Cal_B3
                            // only becomes visible once both have returned.
                            Spectrometer.ReflectanceDarknessCalibrationValues = Spectrometer.TempReflectanceDarknessCalibrationValues;
                            Spectrometer.ReflectanceLightCalibrationValues = Spectrometer.TempReflectanceLightCalibrationValues;
                            Spectrometer.TransmittanceDarknessCalibrationValues = Spectrometer.TempTransmittanceDarknessCalibrationValues;
                            Spectrometer.TransmittanceLightCalibrationValues = Spectrometer.TempTransmittanceLightCalibrationValues;
                            App.AppData.CalibrationSettings.ReflectanceDarknessCalibrationValues = Spectrometer.ReflectanceDarknessCalibrationValues;
                            App.AppData.CalibrationSettings.ReflectanceLightCalibrationValues = Spectrometer.ReflectanceLightCalibrationValues;
                            App.AppData.CalibrationSettings.TransmittanceDarknessCalibrationValues = Spectrometer.TransmittanceDarknessCalibrationValues;
                            App.AppData.CalibrationSettings.TransmittanceLightCalibrationValues = Spectrometer.TransmittanceLightCalibrationValues;
                            // The stored lamp-off values are the ones corrected in step two, not
                            // the raw measurement.
                            App.AppData.CalibrationSettings.ReflectanceDarknessLampOFFCalibrationValues = Spectrometer.ReflectanceDarknessLampOFFCalibrationValues;
                            MainPage.CurrentCalibrationID = System.Guid.NewGuid();
                            App.AppData.CalibrationSettings.CalibrationID = MainPage.CurrentCalibrationID;
                            StorageFolder folder = ApplicationData.Current.LocalFolder;
                            // Saved only after all arrays, both integration times and the new ID
                            // are set.
                            XmlIO.SaveObjectToXml(App.AppData.CalibrationSettings, "CalibrationSettings.xml", folder);
                            CalibrationRing.IsActive = false;
                            Spectrometer.LightControl(Microsoft.Maker.RemoteWiring.PinState.HIGH, Microsoft.Maker.RemoteWiring.PinState.HIGH);
                        });
                    });
            }
            catch (Exception ex)
            {
                CalibrationRing.IsActive = false;
                Cal_B3.IsEnabled = true;
                MainPage.ExceptionLogging(ex, "Calibration step three");
            }
        }
        /// <summary>
        /// Loading fires before the page's Loaded, so the header has its step-one text before first
        /// display. CalPage_Loaded then sets the same text.
        /// </summary>
        private void CalibrationHeader_Loading(FrameworkElement sender, object args)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                CalibrationHeader.Text = resourceMap.GetValue("StepOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                         resourceMap.GetValue("ReflectanceLightMeasurement/Text", context).ValueAsString;
            }
            else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                CalibrationHeader.Text = resourceMap.GetValue("StepOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                         resourceMap.GetValue("CalibrationMeasurement/Text", context).ValueAsString;
            }
        }
        /// <summary>
        /// Same as the header: it sets the step-one instructions before Loaded repeats them. The
        /// texts per device type must stay identical in both places.
        /// </summary>
        private void CalibrationInstructions_Loading(FrameworkElement sender, object args)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                CalibrationInstructions.Text = resourceMap.GetValue("StepOneInstructionOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                               resourceMap.GetValue("PressContinue/Text", context).ValueAsString;
            }
            else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                CalibrationInstructions.Text = resourceMap.GetValue("LiquidInstructionOne/Text", context).ValueAsString + Environment.NewLine + Environment.NewLine +
                                               resourceMap.GetValue("PressContinue/Text", context).ValueAsString;
            }
        }

        /// <summary>
        /// InitializeComponent()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;

            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///SettingsPages/CalPage.xaml");
            global::Windows.UI.Xaml.Application.LoadComponent(this, resourceLocator, global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);
        }
        /// <summary>
        /// Connect()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void Connect(int connectionId, object target)
        {
            switch(connectionId)
            {
                case 2:
                    this.CalibrationPage = (global::Windows.UI.Xaml.Controls.Grid)(target);
                    break;
                case 3:
                    this.CalibrationBox = (global::Windows.UI.Xaml.Controls.RelativePanel)(target);
                    break;
                case 4:
                    this.Cal_B1 = (global::Windows.UI.Xaml.Controls.Button)(target);
                    #line 36 "..\..\..\SettingsPages\CalPage.xaml"
                    ((global::Windows.UI.Xaml.Controls.Button)this.Cal_B1).Tapped += this.FirstCalibrationInstruction_B;
                    #line default
                    break;
                case 5:
                    this.Cal_B2 = (global::Windows.UI.Xaml.Controls.Button)(target);
                    #line 39 "..\..\..\SettingsPages\CalPage.xaml"
                    ((global::Windows.UI.Xaml.Controls.Button)this.Cal_B2).Tapped += this.SecondCalibrationInstruction_B;
                    #line default
                    break;
                case 6:
                    this.Cal_B3 = (global::Windows.UI.Xaml.Controls.Button)(target);
                    #line 42 "..\..\..\SettingsPages\CalPage.xaml"
                    ((global::Windows.UI.Xaml.Controls.Button)this.Cal_B3).Tapped += this.ThirdCalibrationInstruction_B;
                    #line default
                    break;
                case 7:
                    this.CalibrationRing = (global::Windows.UI.Xaml.Controls.ProgressRing)(target);
                    break;
                case 8:
                    this.CalibrationInstructionsPanel = (global::Windows.UI.Xaml.Controls.StackPanel)(target);
                    break;
                case 9:
                    this.CalibrationHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    #line 57 "..\..\..\SettingsPages\CalPage.xaml"
                    ((global::Windows.UI.Xaml.Controls.TextBlock)this.CalibrationHeader).Loading += this.CalibrationHeader_Loading;
                    #line default
                    break;
                case 10:
                    this.CalibrationInstructions = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    #line 62 "..\..\..\SettingsPages\CalPage.xaml"
                    ((global::Windows.UI.Xaml.Controls.TextBlock)this.CalibrationInstructions).Loading += this.CalibrationInstructions_Loading;
                    #line default
                    break;
                case 11:
                    this.CalibrationHeaderTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 12:
                    this.CalibrationProgress = (global::Windows.UI.Xaml.Controls.ProgressBar)(target);
                    break;
                default:
                    break;
            }
            this._contentLoaded = true;
        }

        /// <summary>
        /// GetBindingConnector(int connectionId, object target)
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Windows.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target)
        {
            global::Windows.UI.Xaml.Markup.IComponentConnector returnValue = null;
            return returnValue;
        }
    }
}

#pragma warning restore 1591
