/*
 * Fills in defaults for settings that are missing or zero, then pushes the stored settings and
 * calibration data into the page, the bar graph, the line graph settings and Spectrometer, and
 * rebuilds the measurement list from the XmlMeasurements folder. The order matters: defaults are
 * set before the auto-integration override, and the measurement list is filled before stale
 * selections are pruned against it. Everything sits in one try, so an exception is logged under
 * "ApplySettings" and every later step is skipped. The time and time-zone calls have their own try
 * blocks, so their failures do not cut start-up short.
 */
using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Core;
using Windows.UI.Xaml;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Xml.Dom;
using SpectraSnap.Utils;
using Windows.Storage;
using Windows.Data.Json;
using Windows.UI.Popups;
using Windows.Storage.Streams;
using Windows.Storage.FileProperties;
using Windows.System;
using Windows.ApplicationModel.Core;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Media.SpeechRecognition;
using Windows.UI;
using Windows.ApplicationModel.Resources.Core;
using Windows.Globalization.NumberFormatting;
using Windows.UI.Notifications;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// The second half of start-up: applies the settings that ReadAppData has read.
        /// </summary>
        private async void ApplySettings()
        {
            try
            {
                // The folder is created on first run and opened otherwise; .Result waits for it
                // here, so its Path is ready for the file enumeration below.
                var measurementsFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;

                // A null mode means none was saved, and the default depends on the device: SoCTron
                // gets "Reflectance", every other device type gets "Transmittance".
                if (App.AppData.ApplicationSettings.Mode == null)
                {
                    if (App.DeviceType == DeviceTypes.SoCTron)
                    {
                        App.AppData.ApplicationSettings.Mode = "Reflectance";
                    }
                    else
                    {
                        App.AppData.ApplicationSettings.Mode = "Transmittance";
                    }
                }

                // Zero counts as unset, so integration time and scans to average both fall back to
                // 1.
                if (App.AppData.ApplicationSettings.IntegrationTime == 0)
                {
                    App.AppData.ApplicationSettings.IntegrationTime = 1;
                }

                if (App.AppData.ApplicationSettings.ScansToAverage == 0)
                {
                    App.AppData.ApplicationSettings.ScansToAverage = 1;
                }

                // The save button is shown only when live preview is on.
                if (App.AppData.ApplicationSettings.LivePreview)
                {
                    SaveButton.Visibility = Visibility.Visible;
                }
                else
                {
                    SaveButton.Visibility = Visibility.Collapsed;
                }

                SoundPlayer.ChangeVolume(App.AppData.ApplicationSettings.Volume);


                // Auto-save starts off on every launch, whatever value was saved.
                App.AppData.ApplicationSettings.AutoSaveMode = false;

                // The stored version is overwritten with the running app's version each time
                // settings are applied.
                App.AppData.ApplicationSettings.Version = GetAppVersion();

                if (App.AppData.ApplicationSettings.Language == null)
                {
                    App.AppData.ApplicationSettings.Language = "en-US";
                }

                // This runs after the default above, so with auto integration on, the integration
                // time ends at 0 rather than 1.
                if (App.AppData.ApplicationSettings.AutoIntegrationToggled == true)
                {
                    CurrentIntegrationTime = 0;
                    SelectedIntegrationTime = 0;
                    App.AppData.ApplicationSettings.IntegrationTime = 0;
                }

                CurrentMode = App.AppData.ApplicationSettings.Mode;

                MyBarGraph.BarSize = App.AppData.ApplicationSettings.BarSize;

                // A saved bar size of 0 falls back to 30.
                if (MyBarGraph.BarSize == 0)
                {
                    MyBarGraph.BarSize = 30;
                }

                Measurement SingleMeasurement = new Measurement();

                // Each file is inserted at index 0, so the list ends up in reverse enumeration
                // order: files a, b, c become c, b, a.
                foreach (string measurementFile in System.IO.Directory.EnumerateFiles(measurementsFolder.Path))
                {
                    listOfMeasurements.Insert(0, new LazyListItem(measurementFile));
                }

                // The placeholder text is looked up in the saved language rather than the current
                // UI language, which ResetUILanguage only changes further down.
                ResourceContext resourceContext = new ResourceContext();
                resourceContext.Languages = new string[] { App.AppData.ApplicationSettings.Language };
                string NoSerialNumber = ResourceManager.Current.MainResourceMap.GetSubtree("Resources").
                   GetValue("NoSerialNumber/Text", resourceContext).ValueAsString;

                // Either a null value or the localized placeholder counts as having no serial
                // number, and GetSerialNumber is called in both cases.
                if (App.AppData.ApplicationSettings.SerialNumber == null | App.AppData.ApplicationSettings.SerialNumber == NoSerialNumber)
                {
                    GetSerialNumber();
                }
                else
                {
                    // A saved serial number reaches the upload as GetSerialNumber would hand it on.
                    SpectraSnap.Utils.Taldevio.SerialNumber = App.AppData.ApplicationSettings.SerialNumber;
                }

                CalcUtils.getSystemCalculations();
                // A new list is built from the system calculations, so adding or removing entries
                // in CalcUtils.SystemCalculations later does not change DefaultIndices.
                DefaultIndices = new List<Calculation>(CalcUtils.SystemCalculations);

                // Calculations whose selected marker is visible are added to SelectedCalculations,
                // and null entries are skipped. The Contains check prevents duplicates when this
                // runs again.
                foreach (LazyCalculation LazyCalculation in listOfCalculations)
                {
                    if (LazyCalculation != null && LazyCalculation.CalculationAccess.IsSelectedVisiblity == Visibility.Visible)
                    {
                        if (!SelectedCalculations.Contains(LazyCalculation.CalculationAccess))
                        {
                            SelectedCalculations.Add(LazyCalculation.CalculationAccess);
                        }
                    }
                }

                // Stale selections are collected first and removed in a second loop, because
                // removing them inside the foreach would change the collection being enumerated.
                List<string> MeasurementsToRemove = new List<string>();

                foreach (string selected in App.AppData.SelectedMeasurements)
                {
                    // The match is by substring of the file path, so a selection "abc" is kept if
                    // any measurement path contains "abc".
                    if (listOfMeasurements.FirstOrDefault(LazyListItem => LazyListItem.fileName.Contains(selected)) == null)
                    {
                        MeasurementsToRemove.Add(selected);
                    }
                }

                for (int i = 0; i < MeasurementsToRemove.Count; i++)
                {
                    App.AppData.SelectedMeasurements.Remove(MeasurementsToRemove[i]);
                }

                // Language was defaulted to "en-US" above, so a value is always passed here.
                ResetUILanguage(App.AppData.ApplicationSettings.Language);

                // The saved brightness, in percent, is applied on the 0 to 1 scale.
                ApplyBrightness();

                // Network time and time zone each have their own try, so a failure in either is
                // logged and the calibration steps below still run.
                try
                {
                    if (App.AppData.ApplicationSettings.AutomaticTimeSet)
                    {
                        RTC.SetNetworkTime();
                    }
                }
                catch (Exception e)
                {
                    ExceptionLogging(e, "SetupSystem RTC.SetNetworkTime");
                }

                try
                {
                    // Ten seconds is passed as the time span for the time-zone update.
                    Windows.System.TimeZoneSettings.AutoUpdateTimeZoneAsync(new TimeSpan(0, 0, 10));
                }
                catch (Exception e)
                {
                    ExceptionLogging(e, "AutoUpdateTimeZone");
                }

                LineGraphSettings.MinVisibleWavelength = App.AppData.ApplicationSettings.MinVisibleWavelength;
                LineGraphSettings.MaxVisibleWavelength = App.AppData.ApplicationSettings.MaxVisibleWavelength;

                CalibratedIntegrationTimeR = App.AppData.CalibrationSettings.ReflectanceIntegrationTime;
                CalibratedIntegrationTimeT = App.AppData.CalibrationSettings.TransmittanceIntegrationTime;

                // The saved calibration value sets are handed to Spectrometer for both reflectance
                // and transmittance.
                Spectrometer.ReflectanceDarknessCalibrationValues = App.AppData.CalibrationSettings.ReflectanceDarknessCalibrationValues;
                Spectrometer.ReflectanceDarknessLampOFFCalibrationValues = App.AppData.CalibrationSettings.ReflectanceDarknessLampOFFCalibrationValues;
                Spectrometer.ReflectanceLightCalibrationValues = App.AppData.CalibrationSettings.ReflectanceLightCalibrationValues;
                Spectrometer.TransmittanceDarknessCalibrationValues = App.AppData.CalibrationSettings.TransmittanceDarknessCalibrationValues;
                Spectrometer.TransmittanceLightCalibrationValues = App.AppData.CalibrationSettings.TransmittanceLightCalibrationValues;

                CurrentCalibrationID = App.AppData.CalibrationSettings.CalibrationID;
                // An empty calibration ID is replaced by a new random GUID; this code keeps it
                // only in CurrentCalibrationID and does not write it back to CalibrationSettings.
                if (CurrentCalibrationID.Equals(Guid.Empty))
                {
                    CurrentCalibrationID = System.Guid.NewGuid();
                }

                Spectrometer.MaximumValueCT = App.AppData.MaximumValueCT;
            }
            catch (Exception e)
            {
                ExceptionLogging(e, "ApplySettings");
            }
        }
    }
}
