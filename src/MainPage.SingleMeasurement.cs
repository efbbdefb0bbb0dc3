/*
 * Runs one measurement. It switches the button icon to Stop, starts Spectrometer.StartMeasurement
 * on a worker task and, unless the mode starts with "Scope", polls every 200 ms until the
 * spectrometer reports a single measurement ready. It then saves that measurement and deletes the
 * trace on the UI thread. Afterwards it restores the icon, turns off the lights and clears
 * StartedReading. The polling loop only runs while StartedReading is true, so clearing it
 * elsewhere ends the wait without a save.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using System.Threading.Tasks;
using SpectraSnap.Utils;

namespace SpectraSnap {
    partial class MainPage 
    {
        /// <summary>
        /// With TagScanned true, cleanup also clears newMeasurementTag and re-enables
        /// MeasurementButton.
        /// </summary>
        private async void SingleMeasurement(bool TagScanned)
        {
            try
            {
                await MeasurementButtonSymbol.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,
                        new Windows.UI.Core.DispatchedHandler(() =>
                        {
                            MeasurementButtonSymbol.Symbol = Windows.UI.Xaml.Controls.Symbol.Stop;
                        }));

                // The measurement task is not awaited; a 100 ms pause gives it a head start before
                // polling begins.
                var measurement = Task.Run(() => Spectrometer.StartMeasurement());
                await Task.Delay(100);

                // Scope modes skip polling and saving and go straight to cleanup.
                if (!App.AppData.ApplicationSettings.Mode.StartsWith("Scope"))
                {
                    while (StartedReading)
                    {
                        await Task.Delay(200);
                        if (Spectrometer.SingleMeasurementReady)
                        {
                            try
                            {
                                await SaveFullMeasurement();

                                // The trace is deleted only after the save completes. If the save
                                // or the delete throws, the error is logged and the loop still
                                // breaks, so no retry happens.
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

                    // After a 200 ms pause the icon is restored: Play on the Measure page, Home on
                    // any other page.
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
                        MeasurementButton.IsEnabled = true;
                    }
                }
                catch
                {
                    // If cleanup throws, StartedReading is still cleared, so a later measurement
                    // is not blocked.
                    StartedReading = false;
                }
            }
            catch (Exception e)
            {
                
            }
        }
    }

}
