/*
 * Uploads the selected measurements and calculations to Taldevio while the export window shows
 * only a status header. Once values are computed and the upload returns, a success or failure
 * message is shown for one second, then the window closes and the progress bar is made visible
 * again.
 */
using global::System;
using global::System.ComponentModel;
using global::System.Runtime.CompilerServices;
using global::System.Threading.Tasks;
using global::Windows.UI.Xaml;
using global::Windows.UI.Xaml.Controls;
using global::Windows.UI.Xaml.Controls.Primitives;
using global::Windows.UI.Xaml.Data;
using global::Windows.UI.Xaml.Input;
using global::Windows.UI.Xaml.Interop;
using global::Windows.UI.Xaml.Media;
using global::Windows.UI.Xaml.Media.Animation;
using global::Windows.UI.Xaml.Navigation;
namespace SpectraSnap
{
    public sealed partial class MainPage
    {
        public async void ExportToTaldevio()
        {
            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, async () =>
            {

                // The upload reports no progress here, so the bar is hidden while the header
                // carries the status.
                ExportProgressBar.Visibility = Visibility.Collapsed;
                ExportHeader.Text = "Exporting to Taldevio";
                ExportWindow.Visibility = Visibility.Visible;
            });

            // Each measurement is sent with its own values, so they are computed first.
            await WaitForCalculationValues();

            // Upload's boolean result alone picks the message shown.
            if (await SpectraSnap.Utils.Taldevio.Upload(SelectedMeasurements, SelectedCalculations))
            {
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, async () =>
                {
                    ExportHeader.Text = "Successful export.";
                    await Task.Delay(1000);
                    ExportWindow.Visibility = Visibility.Collapsed;
                    // The bar is restored because ExportMeasurements uses the same window and bar.
                    ExportProgressBar.Visibility = Visibility.Visible;
                });
            }
            else
            {
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, async () =>
                {
                    // Only a false result reaches this message, whatever caused the failure.
                    ExportHeader.Text = "Export Failed. Please move closer to your router and try again.";
                    await Task.Delay(1000);
                    ExportWindow.Visibility = Visibility.Collapsed;
                    ExportProgressBar.Visibility = Visibility.Visible;
                });

            }
        }
    }
}
