/*
 * Selects every measurement while a loading window shows progress. The selection runs on a
 * thread-pool task, and progress is read by polling MeasurePage.MeasurementNumber every half
 * second until MeasurePage.SelectingAll turns false, after which the window is hidden. If the flag
 * never clears, the window stays open.
 */
using System;
using System.Threading.Tasks;

namespace SpectraSnap
{
    public partial class MainPage
    {
        public async void SelectAllMeasurements()
        {
            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                LoadingWindow.Visibility = Windows.UI.Xaml.Visibility.Visible;
                LoadingValue.Visibility = Windows.UI.Xaml.Visibility.Visible;
                // The bar's maximum is the count at the start, so with 12 measurements the label
                // reads 0/12.
                LoadingProgressBar.Maximum = listOfMeasurements.Count;
                LoadingProgressBar.Value = 0;
                LoadingValue.Text = LoadingProgressBar.Value.ToString() + "/" + LoadingProgressBar.Maximum.ToString();
                (Resources["SelectFlyout"] as Windows.UI.Xaml.Controls.Flyout).Hide();
            });

            // Set before selection starts so the polling loop starts even if selection has not yet
            // begun, and a selection that finishes at once still clears it.
            MeasurePage.SelectingAll = true;
            // The task is not awaited; the end of selection is detected only through the flag.
            _ = Task.Run(async () =>
              {
                  SelectAllMeasurementsEvent(true);
              });

            await ShowMeasurementsUpdating();

            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                LoadingWindow.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                LoadingValue.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                // Resets the bar so the next use starts from zero.
                LoadingProgressBar.Maximum = listOfMeasurements.Count;
                LoadingProgressBar.Value = 0;

            });
        }


        public async Task ShowMeasurementsUpdating()
        {
            while (MeasurePage.SelectingAll)
            {
                await Task.Delay(500);
                // On the UI thread the controls are set directly; from any other thread the same
                // update goes through the dispatcher.
                if (Dispatcher.HasThreadAccess)
                {
                    LoadingProgressBar.Value = MeasurePage.MeasurementNumber;
                    LoadingValue.Text = LoadingProgressBar.Value.ToString() + "/" + LoadingProgressBar.Maximum.ToString();
                }
                else
                {
                    await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                    {
                        LoadingProgressBar.Value = MeasurePage.MeasurementNumber;
                        LoadingValue.Text = LoadingProgressBar.Value.ToString() + "/" + LoadingProgressBar.Maximum.ToString();
                    });
                }
            }
        }
    }
}
