/*
 * Drives the measurement view: it keeps a line graph and a bar graph in step with shared static
 * selection state on MainPage, shows a saturation warning, and lets the user drag a splitter to
 * share height between two views. The constructor wires handlers to events from MainPage, the
 * spectrometer and the lazy list. Each handler edits MainPage's static lists (listOfMeasurements,
 * SelectedMeasurements) and then asks the graphs to redraw, mostly by queueing work on the page's
 * dispatcher. Live readings flow from Spectrometer_DataArrived through PointsWork into
 * MainPage.tempLiveMeasurement and listOfPoints, and an idle dispatcher callback copies them into
 * MainPage.between, the live trace the line graph draws. Selecting, deselecting and deleting saved
 * measurements go through ShowHideMeasurement, ShowAllMeasurements and DeleteWork, which also keep
 * App.AppData.SelectedMeasurements and the XmlMeasurements files in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.Storage;
using Windows.Devices.Enumeration;
using System.Diagnostics;
using System.Net.Sockets;



namespace SpectraSnap
{
    public sealed partial class MeasurePage : Page
    {
        //checks statics to see if already looked at this page.
        static bool AlreadyLoadedPage = false;
        // manipulation fields

        TransformGroup transforms;
        /// <summary>
        /// Holds the sum of all earlier splitter moves. Each delta is folded into it before the
        /// next delta is set, so the group renders earlier moves followed by the current one.
        /// </summary>
        MatrixTransform previousTransform;
        /// <summary>
        /// Holds only the latest manipulation step, centred on the touch point.
        /// </summary>
        CompositeTransform deltaTransform;
        /// <summary>
        /// When true, the next ManipulationDelta completes the gesture at once. ManipulationStarted
        /// resets it to false.
        /// </summary>
        bool forceManipulationsToEnd;



        /// <summary>
        /// Static index of the item ShowAllMeasurements is working on. It is reset to 0 when that
        /// pass ends or fails.
        /// </summary>
        public static int MeasurementNumber = 0;
        /// <summary>
        /// True only while ShowAllMeasurements is running, and it is cleared again on both exit
        /// paths.
        /// </summary>
        public static bool SelectingAll = false;
        /// <summary>
        /// Running sum of vertical splitter movement not yet applied to the view heights.
        /// ManipulationDelta sets it back to 0 once the movement pauses.
        /// </summary>
        private double TotalY = 0;

        static bool pastFirstNav;

        /// <summary>
        /// Keeps DeleteWork's loop going until its pending list is empty.
        /// </summary>
        private bool MoreToDelete = false;
        /// <summary>
        /// Cleared together with MainPage.DeletingMeasurements when DeleteWork's list is empty.
        /// </summary>
        bool DeletingMeasurements = false;

        public MeasurePage()
        {
            this.InitializeComponent();
            // The live trace MainPage.between goes onto the line graph before this page adds any
            // saved measurement.
            LineGraph.AddMeasurement(MainPage.between);
            this.Loaded += MeasurePage_Loaded;
            // These are static events of other classes, so while attached their delegates keep
            // this page instance reachable.
            Spectrometer.DataArrived += Spectrometer_DataArrived;
            MainPage.Updater += MainPage_Updater;
            MainPage.DataArrived += MeasurementsPage_DataArrived;
            MainPage.DataToBeDeleted += MeasurementsPage_DataToBeDeleted;
            MainPage.SelectAllMeasurementsEvent += MainPage_SelectAllMeasurements;
            MainPage.DeselectAllMeasurements += MainPage_DeselectAllMeasurements;
            MainPage.GraphViewChange += MainPage_GraphViewChange;
            LazyListItem.MeasurementAddedToLazyList += MainPage_LazyListAdded;
            MyGraph.SaturationTest += MyGraph_SaturationTest;
            // The transforms must exist before the splitter handlers run, because
            // ManipulationDelta reads them.
            InitManipulationTransforms();
            GraphSplitter.ManipulationStarted += GraphSplitter_ManipulationStarted;
            GraphSplitter.ManipulationDelta += GraphSplitter_ManipulationDelta;
            GraphSplitter.ManipulationInertiaStarting += GraphSplitter_ManipulationInertiaStarting;
            GraphSplitter.ManipulationCompleted += GraphSplitter_ManipulationCompleted;
        }

        /// <summary>
        /// The bool argument is ignored, and every raise starts a full select-all pass.
        /// </summary>
        void MainPage_SelectAllMeasurements(bool e)
        {
            ShowAllMeasurements();
        }
        /// <summary>
        /// Walks MainPage.listOfMeasurements in order, loads each item's data, and marks and graphs
        /// each item that is not yet selected. Items that are already visible are skipped, so the
        /// selection lists gain no duplicates.
        /// </summary>
        async void ShowAllMeasurements()
        {
            MeasurementNumber = 0;
            SelectingAll = true;

            try
            {
                int i = 0;
                while (i < MainPage.listOfMeasurements.Count)
                {
                    // Pauses for 100 ms once if the graph holds a different number of entries than
                    // i. This is a single pause, not a wait until the counts match. Awaiting
                    // Task.Run around Dispatcher.RunAsync only waits until the callback is queued,
                    // so the graph can lag behind the loop.
                    if (LineGraph.Measurements.Count != i)
                    {
                        await Task.Delay(100);
                    }
                    MeasurementNumber = i;
                    LazyListItem item = MainPage.listOfMeasurements[i];
                    // The item's data must be loaded before MeasurementDataAllAccess is read, so
                    // that the flag and file name used below come from loaded data.
                    await item.NotLazyLoadValue();
                    Measurement selected = item.MeasurementDataAllAccess;
                    if (selected.IsSelectedVisiblity == Visibility.Collapsed)
                    {
                        // Each newly selected item becomes MostRecentMeasurement in turn. After
                        // the loop it holds the last one selected, which the saturation check at
                        // the end inspects.
                        MainPage.MostRecentMeasurement = selected;
                        selected.IsSelectedVisiblity = Visibility.Visible;
                        App.AppData.SelectedMeasurements.Add(item.fileName);
                        MainPage.SelectedMeasurements.Add(selected);
                        await Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                        {
                            await Task.Delay(50);
                            LineGraph.AddMeasurement(selected);
                        }));
                    }
                    i++;
                }
                // One saturation check for the whole batch, not one per item.
                MyGraph_SaturationTest();
            }
            catch (Exception exp)
            {
                // Flags are also reset after the catch, so a failure logs the exception and leaves
                // the flags cleared.
                MeasurementNumber = 0;
                SelectingAll = false;
                MainPage.ExceptionLogging(exp, "ShowAllMeasurements");
            }
            MeasurementNumber = 0;
            SelectingAll = false;
        }

        /// <summary>
        /// Shows or hides the saturation banner for MainPage.MostRecentMeasurement. The banner
        /// appears only when the AlwaysSaturationCheck setting holds the string "True" and
        /// Saturated equals 1. Any other case, including a missing setting, collapses the banner
        /// and clears its text. Any exception, such as a null MostRecentMeasurement, is swallowed
        /// and leaves the banner as it was.
        /// </summary>
        private async void MyGraph_SaturationTest()
        {
            try
            {
                bool alwaysCheck = false;
                Windows.Foundation.Collections.IPropertySet settings = ApplicationData.Current.LocalSettings.Values;
                if (settings.ContainsKey("AlwaysSaturationCheck"))
                {
                    // The setting is cast as a string, so only exactly "True" turns the check on.
                    // A stored bool would make the cast throw, and the catch below would swallow
                    // it.
                    String message = ((string)settings["AlwaysSaturationCheck"]);
                    Debug.WriteLine("Message: " + message);
                    if (message == "True")
                        alwaysCheck = true;
                }
                if (alwaysCheck == true && MainPage.MostRecentMeasurement.Saturated == 1)
                {
                    string SaturatedWavelengths = "";
                    // Decides whether the wavelength list is appended to the message. It is read
                    // from the same AlwaysSaturationCheck key as the check above.
                    bool listWavelengths = false;
                    Windows.Foundation.Collections.IPropertySet localSettings = ApplicationData.Current.LocalSettings.Values;
                    if (localSettings.ContainsKey("AlwaysSaturationCheck"))
                    {
                        String message = ((string)localSettings["AlwaysSaturationCheck"]);
                        if (message == "True")
                            listWavelengths = true;
                    }
                    if (listWavelengths == true)
                        SaturatedWavelengths = SaturatedWavelengths + MainPage.MostRecentMeasurement.SaturatedValues;

                    // A long wavelength list is cut at its third comma, so for example
                    // "400,410,420,430..." shows as "400,410,420...". If there are fewer than
                    // three commas, the index is -1 and the whole list is shown.
                    if (SaturatedWavelengths.Length > 20)
                    {
                        int ind = GetNthIndex(SaturatedWavelengths, ',', 3);
                        await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                        {
                            // The banner's Text and Visibility are set through the page
                            // dispatcher, which keeps this method usable from whatever thread
                            // calls it, including the spectrometer data handler.
                            SaturationWindow.Text = "Spectra Oversaturated at " + (ind == -1 ? SaturatedWavelengths : SaturatedWavelengths.Substring(0, ind) + "...");
                            SaturationWindow.Visibility = Windows.UI.Xaml.Visibility.Visible;
                        });
                    }
                    else
                    {
                        await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                        {
                            // Lists of 20 characters or fewer are shown whole. An empty list gives
                            // only the prefix text.
                            SaturationWindow.Text = "Spectra Oversaturated at " + SaturatedWavelengths;
                            SaturationWindow.Visibility = Windows.UI.Xaml.Visibility.Visible;
                        });
                    }
                }
                else
                {
                    // Reached when the check is off or the measurement is not saturated.
                    await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                   {
                       SaturationWindow.Text = "";
                       SaturationWindow.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                   });
                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Returns the zero-based index of the n-th occurrence of t in s, or -1 if s has fewer than
        /// n. For "1,2,3,4" with n = 3 it returns 5. For "1,2,3" it returns -1. An n of 0 or less
        /// never matches, because count reaches 1 before the first comparison.
        /// </summary>
        public int GetNthIndex(string s, char t, int n)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == t)
                {
                    count++;
                    if (count == n)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The argument is ignored. Only the line graph is cleared here, and this page does not
        /// touch the selection lists.
        /// </summary>
        private async void MainPage_DeselectAllMeasurements(bool e)
        {
            RemoveAllMeasure();
        }
        private async void RemoveAllMeasure()
        {
            LineGraph.RemoveAllMeasurements();
        }



        // [s] MANIPULATION EVENTS ===============================

        private void InitManipulationTransforms()
        {
            // Builds a fresh group from an identity previous matrix plus an empty delta, so the
            // splitter starts with no offset. The children must stay in this order, earlier moves
            // first and then the current delta.
            transforms = new TransformGroup();
            previousTransform = new MatrixTransform() { Matrix = Matrix.Identity };
            deltaTransform = new CompositeTransform();

            transforms.Children.Add(previousTransform);
            transforms.Children.Add(deltaTransform);

            // Replacing RenderTransform drops any earlier drag offset. View change 3 relies on
            // this to snap the splitter back.
            GraphSplitter.RenderTransform = transforms;
        }
        private void GraphSplitter_ManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            // Clears the force-end flag at the start of each gesture. DeepSkyBlue marks an active
            // drag.
            forceManipulationsToEnd = false;
            GraphSplitter.Background = new SolidColorBrush(Colors.DeepSkyBlue); //Indicator here
        }
        /// <summary>
        /// Moves the splitter with the finger and, once movement pauses, resizes the two views.
        /// Each call adds its vertical delta to TotalY, waits 100 ms, and applies the sum only if
        /// no later call changed TotalY in the meantime. For example, deltas of 10, 5 and 5 within
        /// 100 ms make TotalY 20, and only the last call resizes by 20.
        /// </summary>
        private async void GraphSplitter_ManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            if (forceManipulationsToEnd)
            {
                e.Complete();
                return;
            }
            // Ignores further downward movement once the touch point is below 580, and further
            // upward movement once it is above -12.5. This bounds how far the splitter can be
            // dragged.
            if (e.Position.Y > 580 && e.Delta.Translation.Y > 0)   //=================border changes
                return;
            if (e.Position.Y < -12.5 && e.Delta.Translation.Y < 0)
                return;
            // Move
            previousTransform.Matrix = transforms.Value;

            // With the earlier moves folded into previousTransform, the touch point is mapped
            // through them, so the rotation and translation are centred where the finger actually
            // is.
            Point center = previousTransform.TransformPoint(new Point(e.Position.X, e.Position.Y));
            deltaTransform.CenterX = center.X;
            deltaTransform.CenterY = center.Y;
            deltaTransform.Rotation = e.Delta.Rotation;
            deltaTransform.TranslateX = e.Delta.Translation.X;
            deltaTransform.TranslateY = e.Delta.Translation.Y;

            TotalY += e.Delta.Translation.Y;
            double tempY = TotalY;
            await Task.Delay(100);
            // After the resize, TotalY goes back to 0 so the next pause starts a new sum. Calls
            // that see a changed TotalY leave the sum to the later call.
            if (TotalY == tempY)
            {
                MoveGraphAfter(TotalY);
                TotalY = 0;
                LineGraph.UpdateGraphs();
            }
            // The background returns to gray on every delta call, including calls that skip the
            // resize.
            GraphSplitter.Background = new SolidColorBrush(Colors.Gray);
        }
        /// <summary>
        /// Moves dY of height from BarView to SmallView (a negative dY moves it the other way),
        /// clamping at 0, then nudges by whole units until the sum lies between 574 and 576. Both
        /// sign branches run the same steps. Example: from 287.5 each, dY = 50 gives 337.5 and
        /// 237.5, a sum of 575, so no nudging is needed.
        /// </summary>
        private void MoveGraphAfter(double dY)
        {
            /** 
             * Added values are the y positioning of the platform I tested this on
             * */
            if (dY > 0)
            {
                if (SmallView.Height + dY > 0)
                {
                    SmallView.Height += dY;


                }
                else
                {
                    // When SmallView would go negative it becomes 0 and BarView becomes 575, and
                    // the BarView step below still subtracts dY from that value.
                    SmallView.Height = 0;
                    BarView.Height = 575;
                }
                if (BarView.Height - dY > 0)
                {
                    BarView.Height -= dY;

                }
                else
                {
                    BarView.Height = 0;
                    SmallView.Height = 580;
                }
            }
            else
            {
                if (SmallView.Height + dY > 0)
                {
                    SmallView.Height += dY;


                }
                else
                {
                    // Example: from 287.5 each with dY = -300, SmallView would be -12.5, so it
                    // becomes 0 and BarView 575. BarView then grows to 875, and the loop below
                    // trims it to 576.
                    SmallView.Height = 0;
                    BarView.Height = 575;
                }
                if (BarView.Height - dY > 0)
                {
                    BarView.Height -= dY;

                }
                else
                {
                    BarView.Height = 0;
                    SmallView.Height = 580;
                }
            }

            // Example: SmallView 580 and BarView 0 sum to 580, so SmallView, the taller one, loses
            // 1 per pass until the sum is 576.
            while (SmallView.Height + BarView.Height > 576 || 
                   SmallView.Height + BarView.Height < 574)
            {
                // Above 575 the taller view loses 1, with BarView losing it on a tie. Otherwise,
                // since the sum is below 574, the shorter view gains 1, with SmallView gaining it
                // on a tie.
                if (SmallView.Height + BarView.Height > 575)
                {
                    if (SmallView.Height > BarView.Height)
                    {
                        SmallView.Height -= 1;
                    }
                    else
                    {
                        BarView.Height -= 1;
                    }
                }
                else
                {
                    if (SmallView.Height > BarView.Height)
                    {
                        BarView.Height += 1;
                    }
                    else
                    {
                        SmallView.Height += 1;
                    }
                }

            }
        }
        /// <summary>
        /// RoyalBlue shows the inertia phase, and completion resets the splitter to gray.
        /// </summary>
        private void GraphSplitter_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingRoutedEventArgs e)
        {
            GraphSplitter.Background = new SolidColorBrush(Colors.RoyalBlue); //Indicator here
        }
        private void GraphSplitter_ManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            GraphSplitter.Background = new SolidColorBrush(Colors.Gray); //Indicator here
        }
        // [e] MANIPULATION EVENTS ===============================


        private async void MainPage_Updater(Boolean e)
        {
            // With false, it awaits a normal-priority redraw and refreshes the bar calculation
            // values only when calculations are selected, logging any error. With true, it queues
            // a low-priority redraw of both graphs without awaiting it and without logging. Both
            // paths read LineGraph.Measurements[0], so the line graph must hold at least one
            // entry.
            if (e != true)
            {
                await Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                   {
                       try
                       {
                           LineGraph.UpdateGraphs();
                           if (MainPage.SelectedCalculations.Count != 0)
                               await BarGraph.UpdateCalculationValues(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                       }
                       catch (Exception exp)
                       {
                           MainPage.ExceptionLogging(exp, "Linegraph.UpdateGraphs or BarGraph.UpdateGraph");
                       }
                   }));
            }
            else
            {
                Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                   {
                       LineGraph.UpdateGraphs();
                       BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                   }
               ));
            }

        }
        private void MeasurePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued at low priority, behind normal-priority dispatcher work. The bar graph is
            // drawn only when the line graph has a first measurement to pass to it.
            Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
            {
                LineGraph.UpdateGraphs();
                if (LineGraph.Measurements.Count != 0)
                {
                    BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                }

            }
               ));
            // The saturation check runs without waiting for the queued redraw.
            MyGraph_SaturationTest();
        }

        /// <summary>
        /// e = 1 steps viewMode from 0 to 1 to 2, and e = 0 steps it from 2 to 1 to 0. Mode 0 hides
        /// both graphs, mode 1 shows both at 300 with the splitter, and mode 2 shows only the bar
        /// graph at 600. e = 3 resets the splitter halves to 287.5 each and rebuilds its
        /// transforms. Other values, e = 1 in mode 2 and e = 0 in mode 0 change nothing. Exceptions
        /// are swallowed.
        /// </summary>
        private void MainPage_GraphViewChange(int e)
        {
            try
            {
                if (e == 1)
                {
                    if (MainPage.viewMode == 0)
                    {
                        GraphSplitter.Visibility = Visibility.Visible;
                        BarGraph.Height = 300;
                        LineGraph.Height = 300;
                        // DesiredBarGraphHeight is kept 50 below the bar graph's height: 250 for
                        // 300, 550 for 600, and 0 for 0.
                        MainPage.DesiredBarGraphHeight = 250;
                        LineGraph.UpdateLayout();
                        Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                LineGraph.UpdateGraphs();
                            }));
                        BarGraph.UpdateLayout();
                        MainPage.viewMode = 1;


                        // Queues a full low-priority redraw of both graphs, which reads
                        // LineGraph.Measurements[0].
                        this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                        {
                            LineGraph.UpdateGraphs();
                            BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);

                        });
                    }
                    else if (MainPage.viewMode == 1)
                    {
                        GraphSplitter.Visibility = Visibility.Collapsed;
                        BarGraph.Height = 600;
                        MainPage.DesiredBarGraphHeight = 550;
                        LineGraph.Height = 0;
                        LineGraph.UpdateLayout();
                        BarGraph.UpdateLayout();
                        MainPage.viewMode = 2;

                        this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                        {
                            BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                        });

                        MainPage.viewMode = 2;
                    }
                }
                else if (e == 0)
                {
                    if (MainPage.viewMode == 2)
                    {
                        GraphSplitter.Visibility = Visibility.Visible;
                        BarGraph.Height = 300;
                        LineGraph.Height = 300;
                        MainPage.DesiredBarGraphHeight = 250;
                        LineGraph.UpdateLayout();
                        Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                        {
                            LineGraph.UpdateGraphs();
                        }));
                        BarGraph.UpdateLayout();
                        MainPage.viewMode = 1;
                        this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                        {
                            LineGraph.UpdateGraphs();
                            BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                        });
                    }
                    else if (MainPage.viewMode == 1)
                    {
                        GraphSplitter.Visibility = Visibility.Collapsed;
                        MainPage.DesiredBarGraphHeight = 0;
                        BarGraph.Height = 0;
                        LineGraph.Height = 0;
                        LineGraph.UpdateLayout();
                        Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                        {
                            Task.Delay(100);
                        }));
                        MainPage.viewMode = 0;
                    }
                }
                else if (e == 3)
                {
                    SmallView.Height = 287.5;
                    BarView.Height = 287.5;
                    // Clearing and rebuilding the transforms removes the drag offset so the
                    // splitter lines up with the reset 287.5 split.
                    GraphSplitter.RenderTransform = null;
                    InitManipulationTransforms();
                }
            }
            catch (Exception exp)
            {
            }

        }

        void MainPage_LazyListAdded(Measurement e)
        {
            LazyListItem_Added(e);
        }
        /// <summary>
        /// Only visible items are graphed. The Contains check keeps SelectedMeasurements free of
        /// duplicates, but the line graph add runs in either case.
        /// </summary>
        void LazyListItem_Added(Measurement aMeasurement)
        {
            if (aMeasurement.IsSelectedVisiblity == Visibility.Visible)
            {
                if (!MainPage.SelectedMeasurements.Contains(aMeasurement))
                {
                    MainPage.SelectedMeasurements.Add(aMeasurement);
                }
                LineGraph.AddMeasurement(aMeasurement);
            }
        }



        void MeasurementsPage_DataToBeDeleted(List<LazyListItem> e)
        {
            // Started without await, so the event raiser does not wait, and any exception stays
            // inside the returned task.
            DeleteWork(e);
        }
        /// <summary>
        /// Removes the given items from the lists, the graph and the XmlMeasurements folder. When
        /// the pending items match the folder's file count, it clears every list and deletes every
        /// file. Otherwise it removes the items one by one. The loop refills all from TempLazyList
        /// on each pass and repeats until TempLazyList is empty.
        /// </summary>
        async Task DeleteWork(List<LazyListItem> TempLazyList)
        {
            // Opens the folder, creating it if absent, and blocks until it is ready.
            var localFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;
            MoreToDelete = true;
            List<LazyListItem> all = new List<LazyListItem>();
            while (MoreToDelete == true)
            {
                foreach (var elem in TempLazyList)
                    all.Add(elem);
                // Only the counts are compared, and equal counts are taken to mean every stored
                // file is being deleted.
                if (all.Count == (await localFolder.GetFilesAsync()).Count)
                {
                    // The lists are cleared only when the measurement list is non-empty. Clearing
                    // TempLazyList here is what ends the loop.
                    if (MainPage.listOfMeasurements.Count != 0)
                    {
                        MainPage.listOfMeasurements.Clear();
                        MainPage.SelectedMeasurements.Clear();
                        TempLazyList.Clear();
                    }
                    await Task.Run(async () =>
                    {
                        // remove files from internal storage
                        try
                        {
                            var files = await localFolder.GetFilesAsync();
                            foreach (var file in files)
                                file.DeleteAsync();
                        }
                        catch (Exception e)
                        {

                        }
                    });
                    // The graph is changed on the UI thread, which this method runs on.
                    RemoveAllMeasure();
                    // Forces a collection after the lists have dropped their measurements.
                    GC.Collect();

                    // Final Update
                    await BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                }
                else
                {
                    foreach (var elem in all)
                    {
                        // Items not loaded yet (Mode null) are loaded first so that their file
                        // name can be built.
                        if (elem.MeasurementDataAllAccess.Mode == null)
                            await elem.NotLazyLoadValue();
                        // Removal from the graph and the lists is queued on the main view's
                        // dispatcher and not awaited, so it can run after the file delete below.
                        // The loop ends only once these callbacks have emptied TempLazyList.
                        Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                         CoreDispatcherPriority.Normal, () =>
                         {
                             LineGraph.RemoveMeasurement(elem.MeasurementDataAllAccess);
                             MainPage.SelectedMeasurements.Remove(elem.MeasurementDataAllAccess);
                             MainPage.listOfMeasurements.Remove(elem);
                             TempLazyList.Remove(elem);
                         });
                        if (elem.MeasurementDataAllAccess.Mode != null)
                        {
                            // The file name is sDate, a space, then Mode. For example, sDate "S"
                            // and Mode "Scope" give "S Scope". A missing file throws, and the
                            // error is ignored.
                            string name = elem.MeasurementDataAllAccess.sDate + " " + elem.MeasurementDataAllAccess.Mode.ToString();
                            try
                            {
                                var file = await localFolder.GetFileAsync(name);
                                await file.DeleteAsync();
                            }
                            catch (Exception e)
                            {

                            }
                        }
                    }
                }
                // Emptied so the next pass collects only what TempLazyList still holds.
                all.Clear();

                // An empty pending list ends the loop and clears both deletion flags.
                if (TempLazyList.Count() == 0)
                {
                    MoreToDelete = false;
                    DeletingMeasurements = false;
                    MainPage.DeletingMeasurements = false;


                }

            }
            // The final bar redraw runs only when the bar graph takes up space. In view mode 0 its
            // height is 0.
            if (BarGraph.ActualHeight != 0)
                BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
        }

        async void MeasurementsPage_DataArrived(LazyListItem e)
        {
            // Started without await, so the caller does not wait for the load or the graph change.
            ShowHideMeasurement(e);
        }

        // get file from name, show or hide measurement
        async Task ShowHideMeasurement(LazyListItem item)
        {

            // Toggles an item: a collapsed (unselected) item is selected and graphed, and a
            // visible one is deselected and removed. A null item is ignored.
            if (item != null)
            {
                Measurement selected = item.MeasurementDataAllAccess;
                await item.NotLazyLoadValue();
                if (selected.IsSelectedVisiblity == Visibility.Collapsed)
                {
                    // MostRecentMeasurement is set before the saturation check so the banner
                    // reflects the new selection.
                    MainPage.MostRecentMeasurement = selected;
                    MyGraph_SaturationTest();
                    selected.IsSelectedVisiblity = Visibility.Visible;
                    App.AppData.SelectedMeasurements.Add(item.fileName);
                    MainPage.SelectedMeasurements.Add(selected);
                    // Adds directly when already on the UI thread, and otherwise queues the add at
                    // idle priority.
                    if (this.Dispatcher.HasThreadAccess)
                        LineGraph.AddMeasurement(selected);
                    else
                        await Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Idle, async () =>
                    {
                        LineGraph.AddMeasurement(selected);
                    }));

                }
                else
                {
                    // On deselection, the banner is rechecked against a new Measurement built from
                    // the live trace MainPage.between.
                    MainPage.MostRecentMeasurement = new Measurement(MainPage.between);
                    MyGraph_SaturationTest();
                    selected.IsSelectedVisiblity = Visibility.Collapsed;
                    App.AppData.SelectedMeasurements.Remove(item.fileName);
                    MainPage.SelectedMeasurements.Remove(selected);                                     //NOTE: whenever modify measurements here, update the selectedMeasurements array
                    if (this.Dispatcher.HasThreadAccess)
                        LineGraph.RemoveMeasurement(selected);
                    else
                        await Task.Run(() => this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                        {
                            LineGraph.RemoveMeasurement(selected);
                        }));
                    // Queues a full low-priority redraw, then updates the bar graph again only
                    // when no reading is in progress.
                    MainPage_Updater(true);
                    if (MainPage.StartedReading == false)
                        BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
                }
            }
        }




        // When Serial Port Data is sent, Take measurment off line and try to Add to Graph
        void Spectrometer_DataArrived(Measurement e)
        {
            // The flag is reset first, so a null or failing reading leaves it false.
            MainPage.NewMeasurementUpdated = false;
            if (e == null)
                return;
            try
            {
                // Only readings that carry calibration data become MostRecentMeasurement, wrapped
                // in a new Measurement built from e, and trigger a saturation check.
                if (e.CalibrationData != null)
                {
                    MainPage.MostRecentMeasurement = new Measurement(e);
                    MyGraph_SaturationTest();
                }

                List<MainChartData> listOfPoints = new List<MainChartData>();

                // PointsWork runs on the thread pool, but Wait blocks this handler until the
                // points are ready.
                var pointsTask = Task.Run(() => PointsWork(e));
                pointsTask.Wait();
                listOfPoints = pointsTask.Result;



                // Update Temp Data for UI
                MainPage.tempLiveMeasurement = e;
                // Publishes the reading for the idle callback, which reads tempLiveMeasurement and
                // listOfPoints.
                MainPage.NewMeasurementUpdated = true;
                MainPage.listOfPoints = listOfPoints;
                // UpdatingGraph is set and then cleared right after queuing, without waiting for
                // the idle callback. The callback clears it again.
                Spectrometer.UpdatingGraph = true;
                Dispatcher.RunIdleAsync(UpdateUIIdleDispatchedHandler).AsTask();
                Spectrometer.UpdatingGraph = false;
                return;

            }
            catch (Exception exp)
            {
                Spectrometer.UpdatingGraph = false;
                return;
            }

        }

        /// <summary>
        /// Runs when the UI thread is idle. It copies the newest live reading into
        /// MainPage.between, redraws the live trace and refreshes the bar graph. In "Scope" mode it
        /// also calls MainPage_Updater(false) for a redraw with calculation values.
        /// </summary>
        public async void UpdateUIIdleDispatchedHandler(IdleDispatchedHandlerArgs e)
        {
            // Cyclic UI task
            if (MainPage.SingleTaken)
                MainPage.SingleTaken = false;
            // Update UI with previously taken live measurement
            string date = CurrentDate();
            MainPage.between.Mode = MainPage.tempLiveMeasurement.Mode;
            MainPage.between.Color = Color.FromArgb(0xFF, 0, 0, 0);
            MainPage.between.Date = date;
            MainPage.between.SpectraData = MainPage.listOfPoints;
            MainPage.between.ReflectanceData = MainPage.tempLiveMeasurement.ReflectanceData;
            MainPage.between.AbsorbanceData = MainPage.tempLiveMeasurement.AbsorbanceData;
            MainPage.between.TransmittanceData = MainPage.tempLiveMeasurement.TransmittanceData;
            if (MainPage.between.Mode == "Scope")
                MainPage_Updater(false);

            // The vertical bars are queued at low priority and not awaited, so they may redraw
            // after the trace update below.
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, () => LineGraph.UpdateVerticalBars());
            LineGraph.UpdateMeasurement(MainPage.between);

            Spectrometer.UpdatingGraph = false;
            // Reads LineGraph.Measurements[0], so the line graph must hold at least one entry.
            BarGraph.UpdateGraph(MainPage.SelectedMeasurements, MainPage.SelectedCalculations, LineGraph.Measurements[0]);
        }

        /// <summary>
        /// Copies the reading into new MainChartData points from the first non-null source, in this
        /// order: SpectraData, AbsorbanceData, ReflectanceData, TransmittanceData. If all four are
        /// null, the list is empty. Each adjusted-value array is walked by its own length, so its
        /// Wavelengths array needs at least as many entries.
        /// </summary>
        private List<MainChartData> PointsWork(Measurement e)
        {
            List<MainChartData> listOfPoints = new List<MainChartData>();
            if (e.SpectraData != null)
            {
                for (int i = 0; i < e.SpectraData.Count<MainChartData>(); i++)
                {
                    listOfPoints.Add(new MainChartData()
                    {
                        Wavelength = e.SpectraData[i].Wavelength,
                        Value = e.SpectraData[i].Value
                    });

                }
            }
            else if (e.AbsorbanceData != null)
            {
                for (int i = 0; i < e.AbsorbanceData.AdjustedValues.Length; i++)
                {
                    listOfPoints.Add(new MainChartData()
                    {
                        Wavelength = e.AbsorbanceData.Wavelengths[i],
                        Value = e.AbsorbanceData.AdjustedValues[i]
                    });
                }
            }
            else if (e.ReflectanceData != null)
            {
                for (int i = 0; i < e.ReflectanceData.AdjustedValues.Length; i++)
                {

                    listOfPoints.Add(new MainChartData()
                    {
                        Wavelength = e.ReflectanceData.Wavelengths[i],
                        Value = e.ReflectanceData.AdjustedValues[i]
                    });
                }
            }
            else if (e.TransmittanceData != null)
            {

                for (int i = 0; i < e.TransmittanceData.AdjustedValues.Length; i++)
                {


                    listOfPoints.Add(new MainChartData()
                    {
                        Wavelength = e.TransmittanceData.Wavelengths[i],
                        Value = e.TransmittanceData.AdjustedValues[i]
                    });
                }
            }
            return listOfPoints;
        }



        /// <summary>
        /// Makes the same copy into MainPage.between as the idle handler, without the Scope redraw,
        /// the vertical bars or the bar graph. The line graph is updated only when it has a nonzero
        /// width.
        /// </summary>
        public void UpdateUIFastDispatchedHandler()
        {

            // Update UI with previously taken live measurement
            string date = CurrentDate();
            MainPage.between.Mode = MainPage.tempLiveMeasurement.Mode;
            MainPage.between.Color = Color.FromArgb(0xFF, 0, 0, 0);
            MainPage.between.Date = date;

            MainPage.between.SpectraData = MainPage.listOfPoints;
            MainPage.between.ReflectanceData = MainPage.tempLiveMeasurement.ReflectanceData;
            MainPage.between.AbsorbanceData = MainPage.tempLiveMeasurement.AbsorbanceData;
            MainPage.between.TransmittanceData = MainPage.tempLiveMeasurement.TransmittanceData;
            if (LineGraph.ActualWidth != 0)
                LineGraph.UpdateMeasurement(MainPage.between);
        }

        /// <summary>
        /// The loop breaks after the first culture, so the result is DateTime.Now formatted with
        /// en-US, month before day. The other culture names are never reached.
        /// </summary>
        public string CurrentDate()
        {
            DateTime current = DateTime.Now;
            string[] names = { "en-US", "en-GB", "fr-FR", "de-DE", "ru-RU" };
            string date = "";
            for (int i = 0; i < names.Length; i++)
            {
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(names[i]);
                date = current.ToString(ci);
                break;
            }
            return date;
        }
    }
}
