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
using WinRTXamlToolkit.Controls.DataVisualization.Charting;
using WinRTXamlToolkit.Controls.Extensions;
using static SpectraSnap.App;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        #region Delegates

        /// <summary>
        /// Listeners receive "Measurement" when no tab is named.
        /// </summary>
        public delegate void UpdateGraphsHandler(string TabSetup = "Measurement");

        public static event DataMeasurementHandler DataArrived;
        public static event UpdateGraphsHandler Updater;
        public static event AllDataMeasurementHandler SelectAllMeasurementsEvent;
        public static event DataSentMeasurementHandle DataToBeDeleted;
        public static event UpdateLinesHandler DeselectAllMeasurements;
        public delegate void AllDataMeasurementHandler(bool t);

        #endregion Delegates

        private void DeleteCalculation()
        {
            // A single selection is deleted at once. Zero or several selections open the options
            // flyout instead.
            if (SelectedCalculations.Count() == 1)
            {
                List<LazyCalculation> Selected = new();
                foreach (var item in listOfCalculations)
                {
                    if (item.CalculationAccess.IsSelectedVisiblity == Visibility.Visible)
                        Selected.Add(item);
                }

                _ = DeleteCalculationWork(Selected);
            }
            else
                (Resources["DeleteCalculationOptions"] as Flyout).ShowAt(DeleteCalculationButton);
        }

        public static async Task DeleteCalculationWork(List<LazyCalculation> ToBeRemoved)
        {
            await Task.Run(() =>
            {
                // The selection is cleared before Updater runs, so the calculation tab redraws
                // without the items being removed.
                SelectedCalculations.Clear();
                Updater.Invoke("Calculation");
                App.AppData.SelectedCalculations.Clear();
                foreach (var item in ToBeRemoved)
                {
                    // The index always falls in 0..4 and does not change inside the loop, so every
                    // removed item clears the same graph line. For example, a counter of 7 clears
                    // line 2.
                    int indexOfCalculation = TempCalculationCounter % 5; //BASE ON LINE NUMBER TO SEE WHICH LINE WILL BE OVERWRITTEN
                    BaseFilePath.GetBaseFilePath().CalculationGraphMeasurements(indexOfCalculation)?.DataPoints.Clear(); //Clear the desired dataset. Row 1:Line 1
                    item.CalculationAccess.Checked = false;
                    item.CalculationAccess.CheckBoxVisiblity = Visibility.Visible;
                    item.CalculationAccess.IsSelectedVisiblity = Visibility.Collapsed;
                    listOfCalculations.Remove(item);
                    try
                    {
                        // Files are looked up under DataLocation/XmlCalculations by the item's
                        // fileName.
                        if (File.Exists(Path.Combine(SettingsLocationClass.DataLocation, "XmlCalculations", item.fileName)))
                            File.Delete(Path.Combine(SettingsLocationClass.DataLocation, "XmlCalculations", item.fileName));
                    }
                    catch (Exception e)
                    {
                        // If a file cannot be deleted, the item has already left
                        // listOfCalculations, so it disappears from the list while its file stays
                        // on disk.
                        continue;
                    }
                }
            });
        }

        private void DeleteAllCalculationsButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["DeleteCalculationOptions"] as Flyout).Hide();

            List<LazyCalculation> Selected = new();
            foreach (var item in listOfCalculations)
            {
                Selected.Add(item);
            }
            // This deletes every calculation, selected or not.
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
            var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            context.Languages = new string[] { App.AppData.ApplicationSettings.Language };
            var map = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            // Labels are looked up in the user's chosen language rather than the system language.
            DeleteCalcOptionsTextBlock.Text = map.GetValue("DeleteCalcOptionsTextBlock/Text", context).ValueAsString;
        }

        private async void SaveButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Scope modes never save the live reading from this button; SaveButton_Loaded also
            // disables it there.
            if (App.AppData.ApplicationSettings.Mode == "Scope(Transmittance)" || App.AppData.ApplicationSettings.Mode == "Scope(Reflectance)")
            {
                return;
            }

            // Saving is skipped when the live reading's ID equals MostRecentGUID, so the same
            // reading is not saved twice.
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
            var measfolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;

            // The selection marks are cleared only on the first load; later loads keep them.
            if (!lineloaded)
            {
                foreach (LazyListItem selected in listOfMeasurements)
                {
                    // The 2 ms wait between items returns control to the UI between updates.
                    await Task.Delay(2);
                    if (selected != null)
                    {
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
                // A null Mode means the item is not loaded yet, so it is loaded before DataArrived
                // sends it to listeners.
                await selectedx.NotLazyLoadValue();
            }
            DataArrived(selectedx);
        }

        private void Show_Swipe(SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            //Retrieve the data sender
            LazyListItem selectedx = (LazyListItem)((FrameworkElement)args.SwipeControl).DataContext;

            DataArrived(selectedx);
        }

        private void DeleteMeas_Swipe(SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            //Retrieve the data sender
            LazyListItem selectedx = (LazyListItem)((FrameworkElement)args.SwipeControl).DataContext;

            List<LazyListItem> data = new();
            data.Add(selectedx);

            // The delete handler takes a list, so one swiped item is wrapped in a one-element
            // list.
            DataToBeDeleted(data);
        }

        private async void ExportFlyout_Opened(object sender, object e)
        {
            var context = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            context.Languages = new string[] { App.AppData.ApplicationSettings.Language };
            var map = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            // A missing resource leaves the current label text unchanged.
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
            ExportToNetwork = true;
            ExportWork();
            (Resources["ExportFlyout"] as Flyout).Hide();
        }

        private void ExportUSBDrive_Tapped(object sender, TappedRoutedEventArgs e)
        {
            ExportToNetwork = false;
            ExportWork();
            (Resources["ExportFlyout"] as Flyout).Hide();
        }

        private async void ExportWork()
        {
            // Array to store the live measurement
            List<LazyListItem> measurementExportList = new();

            // If want to Export To Network drive, load the network drive location
            if (ExportToNetwork)
            {
                // A network export stops here when the network location cannot be loaded.
                if (!SettingsLocationClass.LoadSettingLocation())
                    return;
            }

            // Connect the selected checkbox to the exportmeasurementlist
            foreach (var item in listOfMeasurements)
            {
                bool notNeededExportList = false;
                // The live measurement uses the file name "temp" and is never exported.
                if (item.fileName == "temp") //Do not want temp/live measurement uploaded
                    continue;

                if (item.MeasurementDataAllAccess.Mode == null)
                {
                    await item.NotLazyLoadValue();
                }
                int res = App.AppData.ApplicationSettings.ResolutionValue;
                // SpectraSnap Live always exports as Absorption. Other devices use the long form
                // of the current mode.
                string exportMode = (App.DeviceType == BaseFilePath.whichTab.SpectraSnapLive) ? "Absorption" : GraphController.SwitchToLongMode(App.AppData.ApplicationSettings.Mode);
                //Skip the item if the export mode or resolution doesn't match

                if (item.MeasurementDataAllAccess.Mode != exportMode && item.MeasurementDataAllAccess.Mode != "Irradiance" || res != 1 && (ushort)item.MeasurementDataAllAccess.UniqueID.ToByteArray()[2] != res)
                {
                    continue;
                }

                // Include Accessories data in filter (filter if accessories are ok)
                string excelFilterVal = FilterTextBox.Text;
                bool badA = AccessoriesValidForExport(item);
                // A matching filter text sets notNeededExportList, and that adds the item even
                // when its checkbox is not ticked. "Filter ok only" takes items where
                // AccessoriesValidForExport is true; the other text takes items where it is false.
                if (excelFilterVal != null && (excelFilterVal == "Filter ok only" && badA == true || excelFilterVal == "Filter missing Accessories on the other hand"
                    && badA == false))
                {
                    notNeededExportList = true;
                }

                bool chk = false;
                chk = (item.Checked == true || notNeededExportList == true);
                if (chk == true)
                {
                    if ((item.MeasurementDataAllAccess.Mode == "Scope(Transmittance)" || item.MeasurementDataAllAccess.Mode
                       == "Scope(Reflectance)"))
                    {
                        item.MeasurementDataAllAccess.XCoord = item.MeasurementDataNotAccess.XCoord;
                        item.MeasurementDataAllAccess.Ycoord = item.MeasurementDataNotAccess.Ycoord;
                        item.MeasurementDataAllAccess.ICoord = item.MeasurementDataNotAccess.ICoord;
                        item.MeasurementDataAllAccess.PowerPeakNM = item.MeasurementDataNotAccess.PowerPeakNM;
                        item.MeasurementDataAllAccess.WhiteTArow = item.MeasurementDataNotAccess.WhiteTArow;
                        item.MeasurementDataAllAccess.WhiteTArow2 = item.MeasurementDataNotAccess.WhiteTArow2;
                        item.MeasurementDataAllAccess.WhiteCentreX = item.MeasurementDataNotAccess.WhiteCentreX;
                        item.MeasurementDataAllAccess.WhiteCentreY = item.MeasurementDataNotAccess.WhiteCentreY;
                        item.MeasurementDataAllAccess.WhiteRadii = item.MeasurementDataNotAccess.WhiteRadii;
                        item.MeasurementDataAllAccess.WhitePercentBandwidth = item.MeasurementDataNotAccess.WhitePercentBandwidth;
                        item.MeasurementDataAllAccess.WhitePower_WM2_True = item.MeasurementDataNotAccess.WhitePower_WM2_True;
                        item.MeasurementDataAllAccess.WhitePower_WM2_Two = item.MeasurementDataNotAccess.WhitePower_WM2_Two;
                        item.MeasurementDataAllAccess.WhitePowerPeakNM = item.MeasurementDataNotAccess.WhitePowerPeakNM;

                        // In Transmittance mode an empty WhiteArow is filled and nothing else is
                        // copied. Only the else-if copies the Arow and power fields and the
                        // UniqueID, and it is skipped under JustCalculationsGraphs.
                        if (item.MeasurementDataAllAccess.Mode == "Scope(Transmittance)" && item.MeasurementDataAllAccess.WhiteArow.Count == 0) //the next line depends on Whitearow count > 0
                        {
                            item.MeasurementDataAllAccess.WhiteArow = item.MeasurementDataNotAccess.WhiteArow;
                        }

                        else if (CalculatedJSON.MainPageSetupCalculationsValue != Calculation.MainPageSetup.JustCalculationsGraphs)
                        {
                            item.MeasurementDataAllAccess.ArowRow = item.MeasurementDataNotAccess.ArowRow;
                            item.MeasurementDataAllAccess.WhiteArow = item.MeasurementDataNotAccess.WhiteArow;
                            item.MeasurementDataAllAccess.TArow = item.MeasurementDataNotAccess.TArow;

                            item.MeasurementDataAllAccess.Power_WM2_True = item.MeasurementDataNotAccess.Power_WM2_True;
                            item.MeasurementDataAllAccess.Power_WM2_Two = item.MeasurementDataNotAccess.Power_WM2_Two;
                            item.MeasurementDataAllAccess.Power_μW_CM2_True = item.MeasurementDataNotAccess.Power_μW_CM2_True;
                            item.MeasurementDataAllAccess.Power_μW_CM2_Two = item.MeasurementDataNotAccess.Power_μW_CM2_Two;

                            item.MeasurementDataAllAccess.UniqueID = item.MeasurementDataNotAccess.UniqueID;
                        }
                        measurementExportList.Add(item);
                    }
                    else
                    {
                        measurementExportList.Add(item);
                    }
                }
            }

            // An empty list is still passed on to the export.
            await ExportExcelData.ExportData(measurementExportList);

            // The serial connection is disposed after every export, even an empty one.
            App.TAAS.Dispose_serial();
        }

        private async void ExportTaldevio_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Array to store the calculation measurements
            List<Calculation> calculationExportList = new();

            List<LazyListItem> measurementExportList = new();

            foreach (var item in listOfMeasurements)
            {
                if (item.fileName == "temp") //Do not want temp/live measurement uploaded
                    continue;

                if (item.MeasurementDataAllAccess.Mode == null)
                {
                    await item.NotLazyLoadValue();
                }
                bool notneeded = false;
                // Any non-empty Filter setting adds the item when AccessoriesValidForExport is
                // true, whether or not it is checked.
                if (App.AppData.ApplicationSettings.Filter != "" && AccessoriesValidForExport(item))
                {
                    notneeded = true;
                }
                bool chk = false;

                chk = (item.Checked == true || notneeded == true);

                if (chk == true)
                {
                    if ((item.MeasurementDataAllAccess.Mode == "Scope(Transmittance)" || item.MeasurementDataAllAccess.Mode
                        == "Scope(Reflectance)"))
                    {
                        item.MeasurementDataAllAccess.XCoord = item.MeasurementDataNotAccess.XCoord;
                        item.MeasurementDataAllAccess.Ycoord = item.MeasurementDataNotAccess.Ycoord;
                        item.MeasurementDataAllAccess.PowerPeakNM = item.MeasurementDataNotAccess.PowerPeakNM; //Fruitmap Setup
                        item.MeasurementDataAllAccess.WhiteTArow = item.MeasurementDataNotAccess.WhiteTArow;   //Fruitmap Setup
                        item.MeasurementDataAllAccess.WhiteTArow2 = item.MeasurementDataNotAccess.WhiteTArow2; //Fruitmap Setup
                        item.MeasurementDataAllAccess.WhiteCentreX = item.MeasurementDataNotAccess.WhiteCentreX;
                        item.MeasurementDataAllAccess.WhiteCentreY = item.MeasurementDataNotAccess.WhiteCentreY;
                        item.MeasurementDataAllAccess.WhiteRadii = item.MeasurementDataNotAccess.WhiteRadii; //Fruitmap Setup
                        item.MeasurementDataAllAccess.WhitePercentBandwidth = item.MeasurementDataNotAccess.WhitePercentBandwidth; //Fruitmap Setup
                        item.MeasurementDataAllAccess.WhitePower_WM2_True = item.MeasurementDataNotAccess.WhitePower_WM2_True;
                        item.MeasurementDataAllAccess.WhitePower_WM2_Two = item.MeasurementDataNotAccess.WhitePower_WM2_Two;
                        item.MeasurementDataAllAccess.WhitePowerPeakNM = item.MeasurementDataNotAccess.WhitePowerPeakNM;

                        if (item.MeasurementDataAllAccess.Mode == "Scope(Transmittance)" && item.MeasurementDataAllAccess.WhiteArow.Count == 0) //the next line depends on Whitearow count > 0
                        {
                            item.MeasurementDataAllAccess.WhiteArow = item.MeasurementDataNotAccess.WhiteArow;
                        }

                        // Unlike ExportWork, the fruit-map export copies ArowRow, TArow, the power
                        // fields and UniqueID for every scope measurement, whatever the
                        // calculation setup.
                        item.MeasurementDataAllAccess.ArowRow = item.MeasurementDataNotAccess.ArowRow; //Always run due to Fruitmap Setup
                        item.MeasurementDataAllAccess.TArow = item.MeasurementDataNotAccess.TArow;

                        item.MeasurementDataAllAccess.Power_WM2_True = item.MeasurementDataNotAccess.Power_WM2_True;
                        item.MeasurementDataAllAccess.Power_WM2_Two = item.MeasurementDataNotAccess.Power_WM2_Two;
                        item.MeasurementDataAllAccess.Power_μW_CM2_True = item.MeasurementDataNotAccess.Power_μW_CM2_True;
                        item.MeasurementDataAllAccess.Power_μW_CM2_Two = item.MeasurementDataNotAccess.Power_μW_CM2_Two;

                        item.MeasurementDataAllAccess.UniqueID = item.MeasurementDataNotAccess.UniqueID;

                        measurementExportList.Add(item);
                    }
                    else
                    {
                        measurementExportList.Add(item);
                    }
                }
            }
            string ExportMode = (App.DeviceType == BaseFilePath.whichTab.SpectraSnapLive) ? "Absorption" : GraphController.SwitchToLongMode(App.AppData.ApplicationSettings.Mode);

            // The fruit-map export stops with a message when nothing qualifies.
            if (measurementExportList.Count == 0)
            {
                MessageDialog alert = new MessageDialog("No measurements to export.");
                await alert.ShowAsync();
                return;
            }
            string x = await ExportExcelData.ExportDataTaldevio(measurementExportList, calculationExportList, ExportMode);
            // A result containing "cancel" means the user backed out, so no result dialog is
            // shown.
            if (!x.Contains("cancel"))
            {
                ContentDialog FruitmapDialog = new FruitmapDialog(x);
                await FruitmapDialog.ShowAsync();
            }
        }

        private void SelectButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["SelectFlyout"] as Flyout).ShowAt(SelectButton);
        }

        private async void Bootup_Load()
        {
            _ = Task.Run(async () =>
              {
                  // Only lists longer than 20 are preloaded, and only their first third. For
                  // example, 30 items preload indices 0..9.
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

        private async void SelectAllButton_Tapped(object sender, TappedRoutedEventArgs he)
        {
            SelectAllMeasurements();
        }

        private async void SelectAllMeasurements()
        {
            int i = 0;
            try
            {
                SelectedMeasurements.Clear();
                foreach (var item in listOfMeasurements)
                {
                    if (item.MeasurementDataAllAccess.Mode == null)
                    {
                        await item.NotLazyLoadValue();
                    }
                    if (item.MeasurementDataAllAccess.IsSelectedVisiblity == Visibility.Collapsed)
                    {
                        item.MeasurementDataAllAccess.IsSelectedVisiblity = Visibility.Visible;
                        // TryAdd leaves an existing entry with the same file name untouched.
                        App.AppData.SelectedMeasurements.TryAdd(item.fileName, 2);
                    }
                    // Every item is added here, including those that were already visible as
                    // selected.
                    SelectedMeasurements.Add(item.MeasurementDataAllAccess);
                    // The first 40 items wait 300 ms each and the rest wait 90 ms. For example, 50
                    // items take at least 40*300 + 10*90 = 12.9 s before the event fires.
                    if (i < 40)
                        await Task.Delay(300);
                    else
                        await Task.Delay(90);
                    i++;
                }
                SelectAllMeasurementsEvent(true);
                await ShowMeasurementsUpdating();
            }
            catch (Exception ex)
            {
            }
        }

        private async Task ShowMeasurementsUpdating()
        {
            // The loading screen stays up for a fixed 2.75 s after the select-all event, whether
            // or not the listeners have finished.
            await Task.Delay(2750);
            PageController.ShowLoadingScreen(false);
        }

        private async void DeselectAllButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            _ = Task.Run(async () =>
               {
                   int i = 0;
                   // Count is read again on every pass, so the loop follows the list's current
                   // length.
                   while (i < listOfMeasurements.Count)
                   {
                       var measurement = (LazyListItem)listOfMeasurements[i];
                       if (measurement.MeasurementDataAllAccess.Mode == null)
                       {
                           await Task.Delay(100);
                           await measurement.NotLazyLoadValue();
                       }
                       var measurementData = measurement.MeasurementDataAllAccess;
                       // Deselection hides the mark and removes the item from both the app-level
                       // and the page-level selection.
                       measurement.MeasurementDataAllAccess.IsSelectedVisiblity = Visibility.Collapsed;
                       App.AppData.SelectedMeasurements.Remove(measurement.fileName);
                       SelectedMeasurements.Remove(measurementData);
                       i++;
                   }
                   // Listeners are told only after every item has been processed.
                   DeselectAllMeasurements(true);
               });
        }

        private void InitializeBrightness()
        {
            // This must run before InitialBrightness, which uses the brightness field.
            brightness = BrightnessOverride.GetForCurrentView();
        }

        private async void InitialBrightness()
        {
            // The override sets 100 and takes effect only once StartOverride runs.
            brightness.SetBrightnessLevel(100, DisplayBrightnessOverrideOptions.None);
            brightness.StartOverride();
        }

        private async void LoadSerialNumber()
        {
            try
            {
                string msg = "";
                msg = App.AppData.ApplicationSettings.SerialNum.ToString();
                // If reading the serial number throws, the label keeps its previous content.
                label_serialnums.Content = "Spectra Snap " + msg;
            }
            catch (Exception e)
            {
            }
        }

        private async Task<bool> LoadDeviceType()
        {
            var device = App.AppData.ApplicationSettings.IsScope;

            if (device == true)
            {
                return true; //Scope
            }
            else
            {
                return false; //Spectrasnap Live
            }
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
            // The tag is stored before the waiting task is released, so the awaiting code reads
            // the new tag.
            newMeasurementTag = TagTextBox.Text;
            if (continueClicked != null)
            {
                // TrySetResult does nothing if the task has already completed.
                continueClicked.TrySetResult(null);
            }
            TagWindow.Visibility = Visibility.Collapsed;
        }

        private async void Flyout_Opening(object sender, object e)
        {
            CheckforUSB();
        }

        private async void CheckforUSB()
        {
            List<string> deviceNames = new List<string>();
            try
            {
                // Access failures on removable storage are ignored, and the name list is left
                // partly filled.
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
            if (App.DeviceType == BaseFilePath.whichTab.SpectraSnapLive)
            {
                ModeButton.Visibility = Visibility.Visible;
                return;
            }
            // Polls every 100 ms until the settings load; the button stays in its XAML state until
            // then.
            while (App.AppData.ApplicationSettings == null)
            {
                await Task.Delay(100);
            }
            ModeButton.Visibility = Visibility.Visible;
        }

        private void CalculationDescriptionTextBox_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            if (App.DeviceType == BaseFilePath.whichTab.SpectraSnapLive)
            {
                // The placeholder on Live devices describes the A, R and T prefixes; other devices
                // use T only.
                CalculationDescriptionTextBox.PlaceholderText = "A, R, and T are the prefixes for Wavelength variables.(R450 is wavelength at 450nm on a Reflectance measurement) The example adds the reflectance plus transmittance value at 450nm and subtracts the absorbance value at 600nm from the sum of the two.";
            }
            else
            {
                CalculationDescriptionTextBox.PlaceholderText = "T is the prefix for Wavelength variables.(T450 is the wavelength at 450nm)";
            }
        }

        private void EquationTextBox_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            if (App.DeviceType == BaseFilePath.whichTab.SpectraSnapLive)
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
            // Waits until Mode is set so the scope check below sees the real mode.
            while (App.AppData.ApplicationSettings.Mode == null)
            {
                await Task.Delay(100);
                continue;
            }
            if (App.AppData.ApplicationSettings.Mode == "Scope(Transmittance)" || App.AppData.ApplicationSettings.Mode == "Scope(Reflectance)")
            {
                SaveButton.IsEnabled = false;
            }
        }
    }
}
