#pragma warning disable 1591

using System;
using System.Linq;
using System.Threading.Tasks;
using SpectraSnap.Utils;

namespace SpectraSnap {
    partial class MainPage 
    {
        public async void SetupSystemLazy()
        {
            try
            {
                App app = (App)Windows.UI.Xaml.Application.Current;

                var measurementsFolder = Windows.Storage.ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", Windows.Storage.CreationCollisionOption.OpenIfExists).AsTask().Result;

                if (app.appEnvironment.ApplicationSettings.Mode == null)
                {
                    if (App.DeviceType == (int)DeviceTypes.SoCTron)
                    {
                        app.appEnvironment.ApplicationSettings.Mode = "Reflectance";
                    }
                    else
                    {
                        app.appEnvironment.ApplicationSettings.Mode = "Transmittance";
                    }
                }

                if (app.appEnvironment.ApplicationSettings.IntegrationTime == 0)
                {
                    app.appEnvironment.ApplicationSettings.IntegrationTime = 1;
                }

                if (app.appEnvironment.ApplicationSettings.ScansToAverage == 0)
                {
                    app.appEnvironment.ApplicationSettings.ScansToAverage = 1;
                }

                if (app.appEnvironment.ApplicationSettings.LivePreview)
                {
                    SaveButton.Visibility = Windows.UI.Xaml.Visibility.Visible;
                }
                else
                {
                    SaveButton.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                }

                SoundPlayer.ChangeVolume(app.appEnvironment.ApplicationSettings.Volume);

                app.appEnvironment.ApplicationSettings.AutoSaveMode = false;

                app.appEnvironment.Version = GetAppVersion();

                if (app.appEnvironment.ApplicationSettings.Language == null)
                {
                    app.appEnvironment.ApplicationSettings.Language = "en-US";
                }

                if (app.appEnvironment.ApplicationSettings.AutoIntegrationToggled == true)
                {
                    CurrentIntegrationTime = 0;
                    SelectedIntegrationTime = 0;
                    app.appEnvironment.ApplicationSettings.IntegrationTime = 0;
                }

                CurrentMode = app.appEnvironment.ApplicationSettings.Mode;

                LineGraphSettings.MinVisibleWavelength = app.appEnvironment.MinVisibleWavelength;
                LineGraphSettings.MaxVisibleWavelength = app.appEnvironment.MaxVisibleWavelength;

                CalibratedIntegrationTimeR = app.appEnvironment.CalibratedIntegrationTimeR;
                CalibratedIntegrationTimeT = app.appEnvironment.CalibratedIntegrationTimeT;

                Spectrometer.ReflectanceDarknessCalibrationValues = app.appEnvironment.ReflectanceDarknessCalibrationValues;
                Spectrometer.ReflectanceDarknessLampOFFCalibrationValues = app.appEnvironment.ReflectanceDarknessLampOFFCalibrationValues;
                Spectrometer.ReflectanceLightCalibrationValues = app.appEnvironment.ReflectanceLightCalibrationValues;
                Spectrometer.TransmittanceDarknessCalibrationValues = app.appEnvironment.TransmittanceDarknessCalibrationValues;
                Spectrometer.TransmittanceLightCalibrationValues = app.appEnvironment.TransmittanceLightCalibrationValues;

                CurrentCalibrationID = app.appEnvironment.CurrentCalibrationID;
                if (CurrentCalibrationID.Equals(System.Guid.Empty))
                {
                    CurrentCalibrationID = System.Guid.NewGuid();
                }

                Spectrometer.MaximumValueCT = app.appEnvironment.MaximumValueCT;

                Measurement SingleMeasurement = new Measurement();

                MyBarGraph.BarSize = app.appEnvironment.ApplicationSettings.BarSize;

                Windows.ApplicationModel.Resources.Core.ResourceContext resourceContext = new Windows.ApplicationModel.Resources.Core.ResourceContext();
                resourceContext.Languages = new string[] { app.appEnvironment.ApplicationSettings.Language };
                string NoSerialNumber = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources").
                   GetValue("NoSerialNumber/Text", resourceContext).ValueAsString;

                if (app.appEnvironment.ApplicationSettings.SerialNumber == null | app.appEnvironment.ApplicationSettings.SerialNumber == NoSerialNumber)
                {
                    LoadSerialNumber();
                }

                if (MyBarGraph.BarSize == 0)
                {
                    MyBarGraph.BarSize = 30;
                }

                foreach (string measurementFile in System.IO.Directory.EnumerateFiles(measurementsFolder.Path))
                {
                    listOfMeasurements.Insert(0, new LazyListItem(measurementFile));
                }

                CalcUtils.getSystemCalculations();
                DefaultIndices = new System.Collections.Generic.List<Calculation>(CalcUtils.result);

                foreach (LazyCalculation LazyCalculation in listOfCalculations)
                {
                    if (LazyCalculation != null && LazyCalculation.CalculationAccess.IsSelectedVisiblity == Windows.UI.Xaml.Visibility.Visible)
                    {
                        if (!SelectedCalculations.Contains(LazyCalculation.CalculationAccess))
                        {
                            SelectedCalculations.Add(LazyCalculation.CalculationAccess);
                        }
                    }
                }

                System.Collections.Generic.List<string> MeasurementsToRemove = new System.Collections.Generic.List<string>();

                foreach (string selected in app.appEnvironment.SelectedMeasurements)
                {
                    if (listOfMeasurements.FirstOrDefault(LazyListItem => LazyListItem.fileName.Contains(selected)) == null)
                    {
                        MeasurementsToRemove.Add(selected);
                    }
                }

                for (int i = 0; i < MeasurementsToRemove.Count; i++)
                {
                    app.appEnvironment.SelectedMeasurements.Remove(MeasurementsToRemove[i]);
                }

                ResetUILanguage(app.appEnvironment.ApplicationSettings.Language);
            }
            catch (Exception e)
            {
            }
        }


        private async void SingleMeasurement(bool TagScanned)
        {
            try
            {
                await MeasurementButtonSymbol.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,
                        new Windows.UI.Core.DispatchedHandler(() =>
                        {
                            MeasurementButtonSymbol.Symbol = Windows.UI.Xaml.Controls.Symbol.Stop;
                        }));

                var measurement = Task.Run(() => Spectrometer.StartMeasurement());
                await Task.Delay(100);

                if (App.AppData.ApplicationSettings.Mode != "Scope")
                {
                    while (StartedReading)
                    {
                        await Task.Delay(200);
                        if (Spectrometer.SingleMeasurementReady)
                        {
                            try
                            {
                                await SaveFullMeasurement();

                                await Task.Run(() => this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,

                                              new Windows.UI.Core.DispatchedHandler(() =>
                                              {
                                                  Spectrometer.DeleteTrace();
                                              })));
                            }
                            catch (Exception e)
                            {
                                ExceptionLogging(e, "SingleMeasurement, savefullmeasurement");
                            }
                            break;
                        }
                    }
                }
                
                try
                {
                    await Task.Delay(200);

                    await MeasurementButtonSymbol.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,
                        new Windows.UI.Core.DispatchedHandler(() =>
                        {
                            if (CurrentPageName == "Measure")
                            {
                                MeasurementButtonSymbol.Symbol = Windows.UI.Xaml.Controls.Symbol.Play;
                            }
                            else
                            {
                                MeasurementButtonSymbol.Symbol = Windows.UI.Xaml.Controls.Symbol.Home;
                            }

                        }));

                    Spectrometer.ShutOffLights();
                    StartedReading = false;

                    if (TagScanned)
                    {
                        newMeasurementTag = "";
                    }
                }
                catch
                {
                    StartedReading = false;
                }
            }
            catch (Exception e)
            {
                
            }
        }
    }

}
