using System;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Popups;
using Windows.UI.Xaml;

namespace SpectraSnap
{
    public sealed partial class MainPage
    {
        /// <summary>
        /// Runs as async void, so callers cannot await it and an exception after the first await is
        /// not returned to them.
        /// </summary>
        private async void ExportMeasurements()
        {
            var exportObject = new Utils.ExportData();

            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                ExportWindow.Visibility = Visibility.Visible;
                ExportHeader.Text = "Exporting";
                // Five steps: four data set exports plus one step between raw and calculations;
                // the final finish step makes the bar reach six.
                ExportProgressBar.Maximum = 5;
                ExportProgressBar.Visibility = Visibility.Visible;
                ExportProgressBar.Value = 0;
            });

            await WaitForCalculationValues();

            // The four exports run alongside each other. Each one advances the bar only when it
            // has written its file, and its task below fails when the export failed.
            Task calibrationExport = exportObject.ExportCalibrationData(SelectedMeasurements, ExportToNetwork).ContinueWith(async (t) =>
            {
                await t;
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ExportProgressBar.Value = ExportProgressBar.Value + 1;
                });
            }).Unwrap();
            Task rawExport = exportObject.ExportRawData(SelectedMeasurements, ExportToNetwork).ContinueWith(async (t) =>
            {
                await t;
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ExportProgressBar.Value = ExportProgressBar.Value + 1;
                });
            }).Unwrap();


            // This step advances the bar without waiting for any export.
            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                ExportProgressBar.Value = ExportProgressBar.Value + 1;
            });

            Task calculationsExport = exportObject.ExportCalculationsData(SelectedMeasurements, ExportToNetwork).ContinueWith(async (t) =>
            {
                await t;
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ExportProgressBar.Value = ExportProgressBar.Value + 1;
                });
            }).Unwrap();
            Task adjustedExport = exportObject.ExportAdjustedData(SelectedMeasurements, ExportToNetwork).ContinueWith(async (t) =>
            {
                await t;
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ExportProgressBar.Value = ExportProgressBar.Value + 1;
                });

            }).Unwrap();

            // Waits for all four exports, so the window reports the end only once every file is
            // written, and reports a failed export as failed.
            string exportResult = "Export Finished";
            try
            {
                await Task.WhenAll(calibrationExport, rawExport, calculationsExport, adjustedExport);
            }
            catch (Exception e)
            {
                ExceptionLogging(e, "ExportMeasurements");
                exportResult = "Export Failed";
            }

            // Closes the window half a second after showing the result.
            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, async () =>
            {
                ExportHeader.Text = exportResult;
                ExportProgressBar.Value = ExportProgressBar.Value + 1;
                await Task.Delay(500);
                ExportWindow.Visibility = Visibility.Collapsed;
            });

            
        }

        /// <summary>
        /// Blocks until every selected measurement has a value for each selected calculation,
        /// asking Updater to recalculate and rechecking every 3.5 seconds. Values kept for
        /// calculations no longer selected do not count.
        /// </summary>
        private async Task WaitForCalculationValues()
        {
            try
            {
                foreach (var item in SelectedMeasurements)
                {
                    while (SelectedCalculations.Exists(c => !item.CalculationValues.ContainsKey(c.Title)))
                    {
                        UpdateCalcs = true;
                        Updater(false);
                        await Task.Delay(3500);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
