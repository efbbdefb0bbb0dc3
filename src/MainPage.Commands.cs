/*
 * Handles MainPage's command buttons and flyouts: saving the live measurement as XML, starting
 * live reads, switching the measurement mode, deleting and tagging saved measurements, and
 * building custom calculations. A save takes tempLiveMeasurement and stamps it with a timestamp,
 * GPS position, app version, random color and tag. It then writes it to the XmlMeasurements local
 * folder, adds its full path to App.AppData.SelectedMeasurements and inserts a list item at the
 * top of listOfMeasurements. The flags SavingMeasurement, StartedReading and NewMeasurementUpdated
 * coordinate saves with the reading loop, so a save waits for a fresh frame before writing. The
 * delete and tag handlers treat an item as selected when its IsSelectedVisiblity is Visible, and
 * several flyouts reload their text from the app's language setting each time they open.
 */
using SpectraSnap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Resources.Core;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page, IComponentConnector, IComponentConnector2
    {
        /// <summary>
        /// Returns true when a measurement was written, and also when nothing is being read and no
        /// new frame exists. Returns false for scope modes, when another save is still running, or
        /// when anything in the try block throws.
        /// </summary>
        public async Task<bool> SaveFullMeasurement()
        {
            // Scope modes are live views only, so they are never saved; this checks the mode in
            // the settings.
            if (App.AppData.ApplicationSettings.Mode == "Scope(Transmittance)" || App.AppData.ApplicationSettings.Mode == "Scope(Reflectance)")
            {
                return false;
            }

            // This check looks at the mode stored on the live measurement itself, which can be
            // "Scope" even when the settings name a different mode.
            if (tempLiveMeasurement.Mode == "Scope")
            {
                return false;
            }

            // Counts 100 ms polls while an earlier save finishes.
            int waitCount = 0;

            //if for some reason the live save is running wait for it.
            if (SavingMeasurement)
            {
                // Without live preview the save waits for the earlier one. With live preview it
                // gives up at once, since another save will follow soon enough.
                if (!App.AppData.ApplicationSettings.LivePreview)
                {
                    // Polls every 100 ms. On the fifth poll, about 500 ms in, the save gives up
                    // and returns false without touching SavingMeasurement.
                    while (SavingMeasurement)
                    {
                        await Task.Delay(100);
                        waitCount++;

                        //timeout after 500ms
                        if (waitCount == 5)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    //if its still saving dont save

                    return false;
                }
            }


            // Any exception inside this block, including the one thrown for a failed XML write,
            // lands in the catch, which clears SavingMeasurement and returns false.
            try
            {
                // Set before any await, so a concurrent call sees the save in progress and waits
                // or backs off.
                SavingMeasurement = true;

                //Create XmlMeasurements folder
                StorageFolder folder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;

                // While a reading runs, polls every 10 ms, with no limit, until a new frame
                // arrives.
                if (StartedReading)
                {
                    while (!NewMeasurementUpdated)
                    {
                        await Task.Delay(10);
                    }
                }

                // Reached with the flag still false only when no reading was started, so there is
                // no new frame. That counts as success: the flag is cleared and nothing is
                // written.
                if (!NewMeasurementUpdated)
                {
                    SavingMeasurement = false;
                    return true;
                }

                Measurement newMeasurementToSave = new Measurement();
                // Seventeen digits: four for the year, then two each for month, day, 24-hour hour,
                // minute and second, then three for milliseconds. Names built from it sort by time
                // as plain strings.
                string sDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                DateTime date = DateTime.Now;

                // The object saved and stamped below is the one held in tempLiveMeasurement.
                newMeasurementToSave = tempLiveMeasurement;

                MostRecentGUID = newMeasurementToSave.UniqueID;

                Color newMeasurementColor = CreateRandomColor();

                // With no raw spectrum, the settings come from the first processed data set
                // present, checked in the order absorbance, reflectance, transmittance. For
                // example, an integration time of 100 is stored as "100 ms".
                if (newMeasurementToSave.SpectraData == null)
                {
                    if (newMeasurementToSave.AbsorbanceData != null)
                    {

                        newMeasurementToSave.IntegrationTime = newMeasurementToSave.AbsorbanceData.IntegrationTime + " ms";
                        newMeasurementToSave.ScansToAverage = newMeasurementToSave.AbsorbanceData.ScansToAverage.ToString();
                        newMeasurementToSave.Smoothing = newMeasurementToSave.AbsorbanceData.Smoothing.ToString();
                    }
                    else if (newMeasurementToSave.ReflectanceData != null)
                    {
                        newMeasurementToSave.IntegrationTime = newMeasurementToSave.ReflectanceData.IntegrationTime + " ms";
                        newMeasurementToSave.ScansToAverage = newMeasurementToSave.ReflectanceData.ScansToAverage.ToString();
                        newMeasurementToSave.Smoothing = newMeasurementToSave.ReflectanceData.Smoothing.ToString();
                    }
                    else if (newMeasurementToSave.TransmittanceData != null)
                    {
                        newMeasurementToSave.IntegrationTime = newMeasurementToSave.TransmittanceData.IntegrationTime + " ms";
                        newMeasurementToSave.ScansToAverage = newMeasurementToSave.TransmittanceData.ScansToAverage.ToString();
                        newMeasurementToSave.Smoothing = newMeasurementToSave.TransmittanceData.Smoothing.ToString();
                    }
                }

                // Attaches the position only if the last GPS update is less than 20 seconds old;
                // otherwise Coordinates is set to an empty string.
                if ((DateTime.Now.Ticks - GPS.LastUpdated) / TimeSpan.TicksPerSecond < 20)
                {
                    // Wrapped in double quotes so the comma between latitude and longitude stays
                    // inside one quoted value.
                    newMeasurementToSave.Coordinates = "\"" + GPS.Latitude + "," + GPS.Longitude + "\"";
                }
                else
                {
                    newMeasurementToSave.Coordinates = "";
                }

                newMeasurementToSave.Version = GetAppVersion();
                newMeasurementToSave.Color = newMeasurementColor;
                newMeasurementToSave.Date = date.ToString();
                newMeasurementToSave.sDate = sDate;

                // Only the blood analyzer records the cooler temperature with the measurement.
                if (App.DeviceType == DeviceTypes.Bloodanalyzer)
                {
                    newMeasurementToSave.Temperature = (double)CoolerTemperature;
                }

                if (App.AppData.ApplicationSettings.PromptForTag)
                {
                    TagWindow.Visibility = Visibility.Visible;
                    continueClicked = new TaskCompletionSource<object>();
                    await continueClicked.Task;

                }

                newMeasurementToSave.Tag = newMeasurementTag;

                //local name of the measurement
                string newFileName = sDate + " " + newMeasurementToSave.Mode.ToString();

                // Marks the new measurement as selected, the same flag the delete and tag handlers
                // check.
                newMeasurementToSave.IsSelectedVisiblity = Visibility.Visible;



                //save the new measurement
                if (!await XmlIO.SaveObjectToXmlAsync(newMeasurementToSave, newFileName, folder))
                {
                    //if something went wrong with saving
                    throw new Exception();
                }

                //global name of the measurement
                newFileName = folder.Path + @"\" + newFileName;

                // Stores the full path so the new measurement starts out selected.
                App.AppData.SelectedMeasurements.Add(newFileName);

                //Create a new list item with the measurement
                LazyListItem newMeasurementListItem = new LazyListItem(newFileName);
                // Index 0 keeps the newest measurement at the top of the list.
                listOfMeasurements.Insert(0, newMeasurementListItem);

                SavingMeasurement = false;

                // The measurement button is re-enabled only for manual saves during live preview.
                if (!App.AppData.ApplicationSettings.AutoSaveMode && App.AppData.ApplicationSettings.LivePreview)
                {
                    MeasurementButton.IsEnabled = true;

                }

                // Waits 500 ms after the write before calling Updater(true).
                await Task.Delay(500);
                Updater(true);
            }
            catch (Exception)
            {
                SavingMeasurement = false;
                return false;
            }

            return true;
        }

        public string GetAppVersion()
        {
            var version = Package.Current.Id.Version;
            return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
        }



        /// <summary>
        /// Auto-save counterpart of SaveFullMeasurement. It has no scope-mode check, no wait for an
        /// earlier save and no data-settings copy. It never sets SavingMeasurement to true, and it
        /// throws instead of returning false when the XML write fails.
        /// </summary>
        private async Task AutoMeasurementWork()
        {
            // Polls every 20 ms, with no limit, until the reading produces a new frame.
            while (!NewMeasurementUpdated)
            {
                await Task.Delay(20);
            }
            //Create XmlMeasurements folder
            StorageFolder folder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;

            Measurement newMeasurementToSave = new Measurement();
            string sDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            DateTime date = DateTime.Now;


            // Like SaveFullMeasurement, this stamps and saves the object held in
            // tempLiveMeasurement.
            newMeasurementToSave = tempLiveMeasurement;
            MostRecentGUID = newMeasurementToSave.UniqueID;

            
            Color newMeasurementColor = CreateRandomColor();

            // Uses the latitude and longitude fields, quoted as SaveFullMeasurement does, with no
            // 20-second age check.
            newMeasurementToSave.Coordinates = "\"" + GPS.Latitude + "," + GPS.Longitude + "\"";

            newMeasurementToSave.Version = GetAppVersion();
            newMeasurementToSave.Color = newMeasurementColor;
            newMeasurementToSave.Date = date.ToString();
            newMeasurementToSave.sDate = sDate;

            if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                newMeasurementToSave.Temperature = (double)CoolerTemperature;
            }

            // Waits for the tag prompt exactly as SaveFullMeasurement does.
            if (App.AppData.ApplicationSettings.PromptForTag)
            {
                TagWindow.Visibility = Visibility.Visible;
                continueClicked = new TaskCompletionSource<object>();
                await continueClicked.Task;

            }

            newMeasurementToSave.Tag = newMeasurementTag;

            //local name of the measurement
            string newFileName = sDate + " " + newMeasurementToSave.Mode.ToString();

            newMeasurementToSave.IsSelectedVisiblity = Visibility.Visible;



            //save the new measurement
            if (await XmlIO.SaveObjectToXmlAsync(newMeasurementToSave, newFileName, folder))
            {
                //global name of the measurement
                newFileName = folder.Path + @"\" + newFileName;

                // The new file's full path joins the selection, and its list item goes to the top,
                // as in SaveFullMeasurement.
                App.AppData.SelectedMeasurements.Add(newFileName);

                //Create a new list item with the measurement
                LazyListItem newMeasurementListItem = new LazyListItem(newFileName);
                listOfMeasurements.Insert(0, newMeasurementListItem);

                SavingMeasurement = false;
                if (!App.AppData.ApplicationSettings.AutoSaveMode && App.AppData.ApplicationSettings.LivePreview)
                {
                    MeasurementButton.IsEnabled = true;

                }

                // Waits a shorter 200 ms than the manual save before refreshing.
                await Task.Delay(200);
                Updater(true);

            }
            else
            {
                //if something went wrong with saving
                throw new Exception();
            }

            return;
        }

        /// <summary>
        /// Starts the live reading unless reading was aborted, then, when auto-save is on, saves
        /// its first new frame. As async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void StartReadingData()
        {
            if (Spectrometer.AbortReading)
            {
                return;
            }

            // Only a frame of this reading counts as new.
            NewMeasurementUpdated = false;
            // Started on the thread pool and not awaited, so this method goes straight on to the
            // auto-save wait while the spectrometer reads.
            Task.Run(() =>
            {
                Spectrometer.StartMeasurement();
            });

            // In auto-save mode the first new frame of this reading is saved. Any exception from
            // that save surfaces in this async void method.
            if (App.AppData.ApplicationSettings.AutoSaveMode)
            {
                await AutoMeasurementWork();
            }
        }

        private void ResizeButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Raises the static view-change event with the value 3, then calls Updater(true).
            GraphViewChange.Invoke(3);
            Updater.Invoke(true);
        }

        /// <summary>
        /// Handlers receive the int passed by ResizeButton_Tapped.
        /// </summary>
        public delegate void GraphViewChanged(int mode);
        public static event GraphViewChanged GraphViewChange;

        /// <summary>
        /// Both branches open the mode flyout at ModeButton; without live preview the flyout's
        /// placement is set to RightEdgeAlignedBottom first.
        /// </summary>
        private void ModeButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (App.AppData.ApplicationSettings.LivePreview)
            {
                (Resources["ModeFlyout"] as Flyout).ShowAt(ModeButton);
            }
            else
            {
                Flyout flyout = (Resources["ModeFlyout"] as Flyout);
                flyout.Placement = FlyoutPlacementMode.RightEdgeAlignedBottom;



                flyout.ShowAt(ModeButton);
            }

        }

        /// <summary>
        /// Rebuilds the mode list each time it opens: plain Reflectance is offered on the
        /// spectrometer and taken off on the blood analyzer. Scope modes are offered only during
        /// live preview. Other device types keep whatever entries the list already has.
        /// </summary>
        private void ModeFlyout_Opened(object sender, object e)
        {
            // Preselects the active mode before any entries are added or removed.
            ModeListView.SelectedItem = CurrentMode;

            if (App.DeviceType == DeviceTypes.Spectrometer)
            {
                // The Contains checks keep repeated openings from adding the same entry twice.
                if (!ModeListView.Items.Contains("Reflectance"))
                {
                    ModeListView.Items.Add("Reflectance");
                }
            }
            else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                if (ModeListView.Items.Contains("Reflectance"))
                {
                    ModeListView.Items.Remove("Reflectance");
                }
            }



            // Scope(Reflectance) follows the same device rule as Reflectance, while
            // Scope(Transmittance) is offered on any device during live preview.
            if (App.AppData.ApplicationSettings.LivePreview)
            {

                if (App.DeviceType == DeviceTypes.Spectrometer)
                {
                    if (!ModeListView.Items.Contains("Scope(Reflectance)"))
                    {
                        ModeListView.Items.Add("Scope(Reflectance)");
                    }
                }
                else if (App.DeviceType == DeviceTypes.Bloodanalyzer)
                {
                    if (ModeListView.Items.Contains("Scope(Reflectance)"))
                    {
                        ModeListView.Items.Remove("Scope(Reflectance)");
                    }
                }

                if (!ModeListView.Items.Contains("Scope(Transmittance)"))
                {
                    ModeListView.Items.Add("Scope(Transmittance)");
                }
            }
            else
            {
                // Without live preview both scope entries are removed.
                if (ModeListView.Items.Contains("Scope(Reflectance)"))
                {
                    ModeListView.Items.Remove("Scope(Reflectance)");
                }

                if (ModeListView.Items.Contains("Scope(Transmittance)"))
                {
                    ModeListView.Items.Remove("Scope(Transmittance)");
                }
            }

        }

        /// <summary>
        /// Applies the tapped mode: stores it in settings and CurrentMode, sets the save button,
        /// restarts any running reading, refreshes the view and persists the settings.
        /// </summary>
        private async void ChangeMode_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // The ListView's selected value is the mode name string.
            string newMode = ((ListView)sender).SelectedValue.ToString();


            App.AppData.ApplicationSettings.Mode = newMode;
            CurrentMode = newMode;

            // Scope modes are never saved, so the save button is disabled for them.
            if (CurrentMode == "Scope(Reflectance)" | CurrentMode == "Scope(Transmittance)")
            {
                SaveButton.IsEnabled = false;
            }
            else
            {
                SaveButton.IsEnabled = true;
            }

            if (App.AppData.ApplicationSettings.LivePreview)
            {
                (Resources["ModeFlyout"] as Flyout).Hide();


            }
            else
            {
                (Resources["ModeFlyout"] as Flyout).Hide();

            }

            //check if measuring is happening so we don't change dark signal while metering
            if (StartedReading)
            {
                // The order matters: stop, wait until the measurement has finished, then start
                // again so the reading runs in the new mode.
                Spectrometer.StopMeasurement();
                await WaitForMeasureFinish();
                StartReadingData();
            }

            // Called with false, unlike the true passed after a save or resize.
            Updater(false);

            //Save Mode change to settings
            _ = Task.Run(() =>
            {
                // The settings file is written through the dispatcher at low priority. The outer
                // task is discarded, so the handler does not wait for the write.
                return Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    StorageFolder folder = ApplicationData.Current.LocalFolder;
                    XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", folder);

                });
            });

        }


        /// <summary>
        /// With exactly one measurement selected, the selected items are deleted at once.
        /// Otherwise, if the list has any items, the All/Selected options flyout opens; this also
        /// covers the case where none is selected.
        /// </summary>
        private async void DeleteMeasurementButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            //if only one measurement in the list is selected do the bulk delete
            if (SelectedMeasurements.Count() == 1)
            {
                DeletingMeasurements = true;

                //otherwise find the ones that are selected and delete them/add them to a list to be deleted
                var listOfItemsToBeDeleted = new List<LazyListItem>();
                // Collects every item flagged selected; the count check above relies on
                // App.AppData-independent SelectedMeasurements, while this scan reads each item's
                // flag.
                foreach (var item in listOfMeasurements)
                {
                    if (item.MeasurementDataAllAccess.IsSelectedVisiblity == Visibility.Visible)
                    {
                        listOfItemsToBeDeleted.Add(item);
                    }
                }

                DataToBeDeleted(listOfItemsToBeDeleted);
                listOfItemsToBeDeleted.Clear();
                //end bulk delete
                DeletingMeasurements = true;
            }
            //if the list is not empty show the flyout options for deleting (all//selected)
            else if (listOfMeasurements.Count() != 0)
            {
                (Resources["DeleteMeasurementOptions"] as Flyout).ShowAt(DeleteMeasurementButton);
            }

        }

        /// <summary>
        /// Reloads the flyout's text in the app language on each opening. If a lookup throws, the
        /// remaining labels in the try keep their previous text.
        /// </summary>
        private void DeleteMeasurementOptions_Opened(object sender, object e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };
            var resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            //Chanage Language
            try
            {
                DeleteAllOptionButton.Content = resourceMap.GetValue("All/Text", context).ValueAsString;
                DeleteSelectedOptionButton.Content = resourceMap.GetValue("Selected/Text", context).ValueAsString;
                DeleteOptionsTextBlock.Text = resourceMap.GetValue("DeleteOptionsTextBlock/Text", context).ValueAsString;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Closes the options flyout, waits 100 ms, then opens the confirmation flyout at the same
        /// button.
        /// </summary>
        private async void DeleteAllButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["DeleteMeasurementOptions"] as Flyout).Hide();
            await Task.Delay(100);
            (Resources["DeleteAllFlyout"] as Flyout).ShowAt(DeleteMeasurementButton);
        }

        /// <summary>
        /// Same language lookup as the options flyout, applied to the confirmation question and its
        /// Yes/No buttons.
        /// </summary>
        private void DeleteAllFlyout_Opened(object sender, object e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };
            var resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            //Chanage Language
            try
            {
                DeleteAllMeasurementsTextBlock.Text = resourceMap.GetValue("DeleteAllDoubleCheck/Text", context).ValueAsString;
                ForSureDeleteAll.Content = resourceMap.GetValue("Yes/Text", context).ValueAsString;
                CloseDeleteAllFlyout.Content = resourceMap.GetValue("No/Text", context).ValueAsString;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs only after the Yes confirmation. ToList hands the delete a separate list holding
        /// every item, not listOfMeasurements itself.
        /// </summary>
        private void ForSureDeleteAll_Tapped(object sender, TappedRoutedEventArgs e)
        {
            //Delete all the items
            DeletingMeasurements = true;
            DataToBeDeleted(listOfMeasurements.ToList());

            (Resources["DeleteAllFlyout"] as Flyout).Hide();
        }

        private void CloseDeleteAllFlyout_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["DeleteAllFlyout"] as Flyout).Hide();
        }

        /// <summary>
        /// Deletes only the items whose measurement is flagged selected, then closes the options
        /// flyout.
        /// </summary>
        private void DeleteAllSelectedMeasurementsButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            DeletingMeasurements = true;
            var listOfItemsToBeDeleted = new List<LazyListItem>();
            foreach (var item in listOfMeasurements)
            {
                if (item.MeasurementDataAllAccess.IsSelectedVisiblity == Visibility.Visible)
                {
                    listOfItemsToBeDeleted.Add(item);
                }
            }

            DataToBeDeleted(listOfItemsToBeDeleted);
            listOfItemsToBeDeleted.Clear();
            (Resources["DeleteMeasurementOptions"] as Flyout).Hide();
        }

        /// <summary>
        /// The export flyout opens only when at least one measurement is selected; otherwise the
        /// tap does nothing.
        /// </summary>
        private async void ExportButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            //if selected shows something worth exporting
            if (SelectedMeasurements.Count() != 0)
            {
                (Resources["ExportFlyout"] as Flyout).ShowAt(ExportButton);
            }

        }


        /// <summary>
        /// Static event whose handlers receive the measurement list collection.
        /// </summary>
        public delegate void MeasurementsListHandler(System.Collections.ObjectModel.ObservableCollection<LazyListItem> e);
        public static event MeasurementsListHandler RefreshList;

        /// <summary>
        /// EditingTags stops the flyout from being reopened while it is showing. EditTagsFlyout_Closed
        /// resets it.
        /// </summary>
        private void TagButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (!EditingTags)
            {
                EditingTags = true;
                Flyout flyout = Resources["EditTagsFlyout"] as Flyout;
                flyout.Placement = FlyoutPlacementMode.Left;
                flyout.ShowAt(TagButton);

            }
        }

        /// <summary>
        /// Enter applies the tag as if the confirm button had been tapped; the event args passed
        /// are null.
        /// </summary>
        private void EditTagsTextBox_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                EditTagsConfirm_Tapped(this, null);
            }

        }

        /// <summary>
        /// Sets the typed tag on every selected measurement and rewrites each one's XML file under
        /// the name built from its sDate and mode, the same pattern used when it was first saved.
        /// </summary>
        private void EditTagsConfirm_Tapped(object sender, TappedRoutedEventArgs e)
        {
            StorageFolder folder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;

            foreach (var item in listOfMeasurements)
            {
                if (item.MeasurementDataAllAccess.IsSelectedVisiblity == Visibility.Visible)
                {
                    // The tag is set on both measurement views of the item so each carries the new
                    // tag.
                    item.MeasurementData.Tag = EditTagsTextBox.Text;
                    item.MeasurementDataAllAccess.Tag = EditTagsTextBox.Text;

                    Measurement newMeasurementToSave = new Measurement();

                    newMeasurementToSave = item.MeasurementDataAllAccess;

                    string newFileName = newMeasurementToSave.sDate + " " + newMeasurementToSave.Mode.ToString();

                    newMeasurementToSave.IsSelectedVisiblity = Visibility.Visible;

                    // Each write is started without being awaited, so the loop and the flyout
                    // close do not wait for the files.
                    _ = XmlIO.SaveObjectToXmlAsync(newMeasurementToSave, newFileName, folder);

                    // Raises the change notification so bindings on the item pick up the new tag.
                    item.OnPropertyChanged("MeasurementDataAllAccess");

                }

            }
            EditingTags = false;
            (Resources["EditTagsFlyout"] as Flyout).Hide();

        }

        /// <summary>
        /// EditTagsOpen becomes true only when both the flyout text and the confirm label load. The
        /// filter box header has its own try, so its lookup failing does not affect the flyout
        /// state.
        /// </summary>
        private void EditTagsFlyout_Opened(object sender, object e)
        {
            ResourceContext context = new ResourceContext();
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };
            var resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            //Chanage Language
            try
            {
                EditTagsFlyoutTextBlock.Text = resourceMap.GetValue("EditTagsFlyout/Text", context).ValueAsString;
                EditTagsConfirm.Content = resourceMap.GetValue("Confirm/Text", context).ValueAsString;
                EditTagsOpen = true;
            }
            catch (Exception)
            {

            }

            //Chanage Language
            try
            {
                FilterTextBox.Header = resourceMap.GetValue("FilterBy/Text", context).ValueAsString;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Any close, including a tap outside the flyout, clears both flags, so TagButton can open
        /// the flyout again.
        /// </summary>
        private void EditTagsFlyout_Closed(object sender, object e)
        {
            EditingTags = false;
            EditTagsOpen = false;
        }

        /// <summary>
        /// Shows the built-in calculations grouped by Category, resets the bar color to CadetBlue
        /// and opens the new-calculation popup.
        /// </summary>
        private void AddCalculationButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            IEnumerable<IGrouping<string, Calculation>> grouped = from c in CalcUtils.getSystemCalculations()
                                                                  group c by c.Category;

            GroupedSystemCalculations.Source = grouped;

            myColor = Colors.CadetBlue;
            if (!NewCalcPopup.IsOpen)
            {
                NewCalcPopup.IsOpen = true;
            }
        }



        private void NewCalcPopup_Opened(object sender, object e)
        {
        }

        /// <summary>
        /// colorSelector records which color the shared picker is editing: 1 is the bar color
        /// myColor, 2 is TitleColor, and 0 is none. Confirm copies the picker's color into that
        /// target and always resets to 0.
        /// </summary>
        private void confirmColor_Click(object sender, TappedRoutedEventArgs e)
        {
            if (colorSelector == 1)
            {
                myColor = myColorPicker.Color;
                colorSelector = 0;
            }
            else if (colorSelector == 2)
            {
                TitleColor = myColorPicker.Color;
                colorSelector = 0;
            }
            else
            {
                colorSelector = 0;
            }

            (Resources["myColorPickerFlyout"] as Flyout).Hide();
        }

        /// <summary>
        /// Loads the current bar color into the picker and marks the bar color as the target.
        /// </summary>
        private void BarColorPickerButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            colorSelector = 1;
            myColorPicker.Color = myColor;
        }

        private void TitleColorPickerButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            colorSelector = 2;
            myColorPicker.Color = TitleColor;
        }

        /// <summary>
        /// Cancel resets the target to 0 without copying the picker's color, so both colors keep
        /// their values.
        /// </summary>
        private void cancelColor_Click(object sender, TappedRoutedEventArgs e)
        {
            if (colorSelector == 1)
            {
                colorSelector = 0;
            }
            else if (colorSelector == 2)
            {
                colorSelector = 0;
            }
            (Resources["myColorPickerFlyout"] as Flyout).Hide();
        }

        /// <summary>
        /// Copies the chosen calculation's colors and fields into the form. A null selection, such
        /// as when it is cleared, leaves the form unchanged.
        /// </summary>
        private void CalculationSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Calculation selectedCalc = (Calculation)CalculationSelection.SelectedItem;
            if (selectedCalc != null)
            {
                myColor = selectedCalc.Color;
                TitleColor = selectedCalc.TitleColor;

                CalculationTitleTextBox.Text = selectedCalc.Title;
                CalculationDescriptionTextBox.Text = selectedCalc.Description;
                EquationTextBox.Text = selectedCalc.Equation;
                CalculationNotesTextBox.Text = selectedCalc.Notes;
                MaskTextBox.Text = selectedCalc.Mask;
            }
        }

        /// <summary>
        /// Debounces typing by comparing only the text length before and after a 300 ms wait. For
        /// example, if one key makes the length 1 and a second key 100 ms later makes it 2, the
        /// first call sees 2 against 1 and stops, while the second call sees 2 against 2 and goes
        /// on.
        /// </summary>
        private async void EquationTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(300);
            if (startLength == tb.Text.Length)
            {
                EquationTextBox_TextChangedOld(sender, e);
            }
        }

        private async void EquationTextBox_TextChangedOld(object sender, TextChangedEventArgs e)
        {

            Calculation selectedCalc = (Calculation)CalculationSelection.SelectedItem;

        }

        /// <summary>
        /// Builds a calculation from the form and tests its equation. If the test passes, the error
        /// block is hidden, the popup is closed and SaveCalculation runs. If it fails, the error
        /// block is shown and the popup stays open.
        /// </summary>
        private async void SaveCalculationButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            Calculation newCalculation = new Calculation();

            newCalculation.Mask = MaskTextBox.Text;
            newCalculation.Equation = EquationTextBox.Text;
            newCalculation.Title = CalculationTitleTextBox.Text;
            newCalculation.Description = CalculationDescriptionTextBox.Text;
            newCalculation.Notes = CalculationNotesTextBox.Text;
            newCalculation.Color = myColor;
            newCalculation.TitleColor = TitleColor;

            if (await CalculationTest(newCalculation))
            {
                CalcEquationIncorrectBlock.Visibility = Visibility.Collapsed;

                if (NewCalcPopup.IsOpen)
                {
                    NewCalcPopup.IsOpen = false;
                }

                //Add New calculation icon
                await SaveCalculation();
            }
            else
            {
                CalcEquationIncorrectBlock.Visibility = Visibility.Visible;

            }
        }

        /// <summary>
        /// An empty or null equation passes. Otherwise the equation is checked by the bar graph's
        /// formula code, which runs it against a test spectrum.
        /// </summary>
        public async Task<bool> CalculationTest(Calculation calc)
        {
            if (calc.Equation == null || calc.Equation == "")
            {
                return true;
            }
            return await MyBarGraph.ValidateFormula(calc.Equation);
        }

        /// <summary>
        /// Unlike AddCalculationButton_Tapped, this groups the page's CalculationList by Category
        /// rather than the built-in calculations.
        /// </summary>
        private async Task AddCalculation()
        {
            if (!NewCalcPopup.IsOpen)
            {
                NewCalcPopup.IsOpen = true;
            }

            GroupedSystemCalculations.Source = from i in CalculationList
                                               group i by i.Category;
        }

        /// <summary>
        /// Closes the popup without saving anything from the form.
        /// </summary>
        private void ExitNewCalcPopup_Tapped(object sender, TappedRoutedEventArgs e)
        {

            if (NewCalcPopup.IsOpen)
            {
                NewCalcPopup.IsOpen = false;
            }
        }

        private void DeleteCalculationButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            DeleteCalculation();
        }

    }
}
