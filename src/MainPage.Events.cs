/*
 * Handles the main page's events: deleting calculations, saving, clicking and swiping measurement
 * list items, exporting, selecting, and setting up controls once they load. Other parts of the app
 * learn of these actions through static events: DataArrived carries a measurement to show,
 * DataToBeDeleted carries measurements to remove, and DeselectAllMeasurements reports that a
 * deselect has finished. A list item is loaded in full only on demand; while its
 * MeasurementDataAllAccess.Mode is still null, NotLazyLoadValue is awaited first. Flyout texts are
 * looked up again each time a flyout opens, using the language in the application settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using static SpectraSnap.App;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        #region Delegates

        public delegate void UpdateGraphsHandler(bool e);
        public delegate void DataMeasurementHandler(LazyListItem e);
        public delegate void DataSentMeasurementHandle(List<LazyListItem> e);
        public delegate void UpdateLinesHandler(bool e);

        /// <summary>
        /// Raised with one measurement, both by a list click and by the Show swipe action.
        /// </summary>
        public static event DataMeasurementHandler DataArrived;
        public static event UpdateGraphsHandler Updater;
        /// <summary>
        /// AllDataMeasurementHandler is declared further down. C# allows this because member order
        /// inside a type does not matter.
        /// </summary>
        public static event AllDataMeasurementHandler SelectAllMeasurementsEvent;
        /// <summary>
        /// Raised with a one-item list by the delete swipe action.
        /// </summary>
        public static event DataSentMeasurementHandle DataToBeDeleted;
        /// <summary>
        /// Raised with true once the background loop in DeselectAllButton_Tapped has cleared every
        /// measurement.
        /// </summary>
        public static event UpdateLinesHandler DeselectAllMeasurements;
        public delegate void AllDataMeasurementHandler(bool t);

        #endregion Delegates

        /// <summary>
        /// With exactly one calculation in SelectedCalculations, it deletes at once. Otherwise it
        /// shows a flyout so the user can choose between deleting all and deleting the selected
        /// ones.
        /// </summary>
        private void DeleteCalculation()
        {
            if (SelectedCalculations.Count() == 1)
            {
                // The list is built from the selected-visibility flag on each calculation, not
                // from SelectedCalculations itself.
                List<LazyCalculation> Selected = new();
                foreach (var item in listOfCalculations)
                {
                    if (item.CalculationAccess.IsSelectedVisiblity == Visibility.Visible)
                        Selected.Add(item);
                }

                // The task is discarded, so the handler returns before the deletion completes.
                _ = DeleteCalculationWork(Selected);
            }
            else
                (Resources["DeleteCalculationOptions"] as Flyout).ShowAt(DeleteCalculationButton);
        }

        /// <summary>
        /// Awaits the shared DeleteCalculations routine, so all three delete paths end in the same
        /// code.
        /// </summary>
        public static async Task DeleteCalculationWork(List<LazyCalculation> ToBeRemoved)
        {
            await DeleteCalculations(ToBeRemoved);
        }

        private void DeleteAllCalculationsButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["DeleteCalculationOptions"] as Flyout).Hide();

            // Every calculation is copied into a separate list, so the loop finishes before the
            // deletion starts.
            List<LazyCalculation> Selected = new();
            foreach (var item in listOfCalculations)
            {
                Selected.Add(item);
            }
            _ = DeleteCalculationWork(Selected);
        }

        private void DeleteAllSelectedCalculationsButton_Tapped(object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            List<LazyCalculation> Selected = new();
            foreach (var item in listOfCalculations)
            {
                if (item.CalculationAccess.IsSelectedVisiblity == Visibility.Visible)
                    Selected.Add(item);
            }
            _ = DeleteCalculationWork(Selected);

            (Resources["DeleteCalculationOptions"] as Flyout).Hide();
        }

        private void DeleteCalculationOptions_Opened(object sender, object e)
        {
            // Builds a context for the user's chosen language, so the flyout text can differ from
            // the system language.
            var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            context.Languages = new string[] { App.AppData.ApplicationSettings.Language };
            var map = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            DeleteCalcOptionsTextBlock.Text = map.GetValue("DeleteCalcOptionsTextBlock/Text", context).ValueAsString;
        }

        private async void SaveButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // No save is made in either Scope mode. SaveButton_Loaded also disables the button in
            // these modes.
            if (App.AppData.ApplicationSettings.Mode == "Scope(Transmittance)" || App.AppData.ApplicationSettings.Mode == "Scope(Reflectance)")
            {
                return;
            }

            // If MostRecentGUID already equals the live measurement's UniqueID, the tap does
            // nothing.
            if (MostRecentGUID != tempLiveMeasurement.UniqueID)
            {
                await SaveFullMeasurement();
            }
        }

        //The function below is the reason the live measurement goes to the bottom and stays there rather than moving up in the list with new measurements.

        private void MainPage_RefreshList(ObservableCollection<LazyListItem> e)
        {
            Measurements.ItemsSource = e;
        }

        private async void Measurements_Loaded(object sender, RoutedEventArgs e)
        {
            // OpenIfExists opens the XmlMeasurements folder if it exists and creates it otherwise.
            // Waiting on Result holds this handler until the folder is ready.
            var measfolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;

            // The lineloaded flag makes the clearing below run only once per page instance, even
            // if the list loads again.
            if (!lineloaded)
            {
                foreach (LazyListItem selected in listOfMeasurements)
                {
                    // Each await gives control back to the UI between items. With 500 measurements
                    // the loop takes at least about one second.
                    await Task.Delay(2);
                    if (selected != null)
                    {
                        // Only the on-screen selection mark is cleared here. SelectedMeasurements
                        // is left unchanged, unlike in DeselectAllButton_Tapped.
                        if (selected.MeasurementDataAllAccess.IsSelectedVisiblity == Visibility.Visible)
                            selected.MeasurementDataAllAccess.IsSelectedVisiblity = Visibility.Collapsed;
                    }
                }
                lineloaded = true;
            }
        }

        private async void Measurements_ItemClick(object sender, ItemClickEventArgs e)
        {
            LazyListItem selectedx = (LazyListItem)e.ClickedItem;

            // Trigger lazy loader
            if (selectedx.MeasurementDataAllAccess.Mode == null)
            {
                await selectedx.NotLazyLoadValue();
            }
            // Raised only after any lazy load has finished, so listeners get an item whose Mode is
            // filled in.
            DataArrived(selectedx);
        }

        private void Show_Swipe(SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            //Retrieve the data sender
            LazyListItem selectedx = (LazyListItem)((FrameworkElement)args.SwipeControl).DataContext;

            // Unlike a list click, this path does not trigger the lazy loader before raising
            // DataArrived.
            DataArrived(selectedx);
        }

        private void DeleteMeas_Swipe(SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            //Retrieve the data sender
            LazyListItem selectedx = (LazyListItem)((FrameworkElement)args.SwipeControl).DataContext;

            List<LazyListItem> data = new();
            data.Add(selectedx);

            // The item is wrapped in a list because DataToBeDeleted takes a list.
            DataToBeDeleted(data);
        }

        private async void ExportFlyout_Opened(object sender, object e)
        {
            var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            context.Languages = new string[] { App.AppData.ApplicationSettings.Language };
            var map = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            // Each lookup has its own try, so a missing string for one control still lets the
            // other be set.
            try
            {
                ExportToTextBlock.Text = map.GetValue("ExportTo/Text", context).ValueAsString;
            }
            catch (System.Exception f)
            {
            }

            try
            {
                FilterTextBox.Header = map.GetValue("FilterBy/Text", context).ValueAsString;
            }
            catch (System.Exception f)
            {
            }
        }

        private async void ExportNetworkDrive_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // The only difference between this handler and the USB handler is this flag, which is
            // set before ExportMeasurements is called.
            ExportToNetwork = true;
            ExportMeasurements();
            (Resources["ExportFlyout"] as Flyout).Hide();
        }

        private void ExportUSBDrive_Tapped(object sender, TappedRoutedEventArgs e)
        {
            ExportToNetwork = false;
            ExportMeasurements();
            (Resources["ExportFlyout"] as Flyout).Hide();
        }

        private async void ExportTaldevio_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // ExportToTaldevio is not awaited here, so the flyout closes while the export may
            // still be running.
            ExportToTaldevio();
            (Resources["ExportFlyout"] as Flyout).Hide();
        }

        private void SelectButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["SelectFlyout"] as Flyout).ShowAt(SelectButton);
        }

        private async void Bootup_Load()
        {
            // Runs on a thread-pool thread, so loading large lists does not block the UI.
            _ = Task.Run(async () =>
              {
                  // Preloads only when there are more than 20 measurements, and then only the
                  // first third. With 60 items, indices 0 through 19 are loaded. With 20 or fewer,
                  // nothing is loaded here.
                  if (listOfMeasurements.Count > 20)
                  {
                      for (int i = 0; i < listOfMeasurements.Count / 3; i++)
                      {
                          var item = listOfMeasurements[i];
                          // Trigger lazy loader
                          if (item.MeasurementDataAllAccess.Mode == null)
                          {
                              await item.NotLazyLoadValue();
                          }
                      }
                  }
              });
        }

        private async void SelectAllButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // SelectAllMeasurements is called without await.
            SelectAllMeasurements();
        }

        private async void DeselectAllButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Runs in the background so that lazy loading and the delays do not freeze the page.
            _ = Task.Run(async () =>
               {
                   int i = 0;
                   // The count is read again on each pass, so items added to the list during the
                   // loop are still visited.
                   while (i < listOfMeasurements.Count)
                   {
                       var measurement = listOfMeasurements[i];
                       if (measurement.MeasurementDataAllAccess.Mode == null)
                       {
                           // Adds 100 ms before each lazy load. Ten unloaded items add at least
                           // one second.
                           await Task.Delay(100);
                           await measurement.NotLazyLoadValue();
                       }
                       var measurementData = measurement.MeasurementDataAllAccess;
                       measurement.MeasurementDataAllAccess.IsSelectedVisiblity = Visibility.Collapsed;
                       // The item is removed from both selection stores: file names in App.AppData
                       // and data objects on the page.
                       App.AppData.SelectedMeasurements.Remove(measurement.fileName);
                       SelectedMeasurements.Remove(measurementData);
                       i++;
                   }
                   // Raised only after the loop has finished, once for the whole list.
                   DeselectAllMeasurements(true);
               });
        }

        private void InitializeBrightness()
        {
            // Stores the override for this view. InitialBrightness uses this field, so this method
            // has to run first.
            brightness = BrightnessOverride.GetForCurrentView();
        }

        private async void InitialBrightness()
        {
            // The level is set before StartOverride, so the override starts at that level.
            brightness.SetBrightnessLevel(100, DisplayBrightnessOverrideOptions.None);
            brightness.StartOverride();
        }

        private void SelectFlyout_Opened(object sender, object e)
        {
            var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            context.Languages = new string[] { App.AppData.ApplicationSettings.Language };
            var map = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            SelectAllButton.Content = map.GetValue("SelectAll/Text", context).ValueAsString;
            DeSelectAllButton.Content = map.GetValue("DeselectAll/Text", context).ValueAsString;
        }

        private void SetTagButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // The tag is stored before the waiting code resumes, so it can read newMeasurementTag.
            newMeasurementTag = TagTextBox.Text;
            if (continueClicked != null)
            {
                // Completing continueClicked resumes whatever is awaiting it. The null check
                // covers the case where nothing is waiting.
                continueClicked.TrySetResult(null);
            }
            TagWindow.Visibility = Visibility.Collapsed;
        }

        private async void ExportFlyout_Opening(object sender, object e)
        {
            CheckforUSB();
            // Both checks start without await, so the flyout can open while they are still
            // running.
            CheckForUsbDrive();
        }

        private async void CheckforUSB()
        {
            List<string> deviceNames = new List<string>();
            try
            {
                // Collects the names of the removable-device folders. Any failure while listing
                // them is caught and ignored.
                foreach (var device in await KnownFolders.RemovableDevices.GetFoldersAsync())
                {
                    deviceNames.Add(device.Name);
                }
            }
            catch (Exception e)
            {
            }
        }

        private async void ModeButton_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // On a Spectrometer the button is shown at once, without waiting for settings.
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                ModeButton.Visibility = Visibility.Visible;
                return;
            }
            // On other devices it polls every 100 ms until the application settings exist, then
            // shows the button.
            while (App.AppData.ApplicationSettings == null)
            {
                await Task.Delay(100);
            }
            ModeButton.Visibility = Visibility.Visible;
        }

        private void CalculationDescriptionTextBox_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                // The hint text depends on the device type: Spectrometer equations use the A, R
                // and T prefixes, while other devices use only T.
                CalculationDescriptionTextBox.PlaceholderText = "A, R, and T are the prefixes for Wavelength variables.(R450 is wavelength at 450nm on a Reflectance measurement) The example adds the reflectance plus transmittance value at 450nm and subtracts the absorbance value at 600nm from the sum of the two.";
            }
            else
            {
                CalculationDescriptionTextBox.PlaceholderText = "T is the prefix for Wavelength variables.(T450 is the wavelength at 450nm)";
            }
        }

        private void EquationTextBox_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                EquationTextBox.PlaceholderText = "Eg. (R450 + T450) - A600";
            }
            else
            {
                EquationTextBox.PlaceholderText = "Eg. (T600 + T450) - T600";
            }
        }

        private async void SaveButton_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Polls every 100 ms until a mode has been loaded, so the Scope check below sees a
            // real value.
            while (App.AppData.ApplicationSettings.Mode == null)
            {
                await Task.Delay(100);
                continue;
            }
            if (App.AppData.ApplicationSettings.Mode == "Scope(Transmittance)" || App.AppData.ApplicationSettings.Mode == "Scope(Reflectance)")
            {
                // The button is only disabled here and is never re-enabled in this handler. This
                // mirrors the early return in SaveButton_Tapped.
                SaveButton.IsEnabled = false;
            }
        }
    }
}
