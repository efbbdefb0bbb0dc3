/*
 * Handles three jobs on the main page: running an automatic series of measurements, filtering the
 * saved measurement list by the text inside each file's Tag element, and checking a calculation
 * formula as it is typed. The series loop works with Spectrometer's abort and ready flags and
 * saves through SaveFullMeasurement. Filtering shares originalList, listOfMeasurements, the
 * Filtering flag and searchFolder between the text-changed handler and FilterFilesEx. While a
 * filter is applied, originalList holds the full list and listOfMeasurements holds only the
 * matches. Clearing the filter, or entering "*", puts the full list back.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Core;
using Windows.UI.Notifications;
using Windows.UI.ViewManagement;
using UI = Windows.UI;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// Runs autoSaveHowMany rounds. A count of zero or less skips the loop and goes straight to
        /// the cleanup after it. Each round starts a measurement and, unless the mode starts with
        /// "Scope", waits for it to be ready and saves it. It then sleeps for the pause from
        /// settings. A stop request ends the series early.
        /// </summary>
        private async Task AutoMeasureLoop()
        {
            await MeasurementButtonSymbol.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, 
                delegate
                {
                    MeasurementButtonSymbol.Symbol = Symbol.Stop;
                });
            int autoSaveHowMany = App.AppData.ApplicationSettings.AutoSaveHowMany;
            // The flag is cleared first so that a stop left over from an earlier series does not
            // end this one at once.
            Spectrometer.abortAutoMeasurement = false;
            for (int i = 0; i < autoSaveHowMany; i++)
            {
                Spectrometer.AutoSaveMeasurement();
                // This check comes right after starting a round, and the flag is cleared again so
                // the next series starts fresh.
                if (Spectrometer.AbortAutoMeasurement)
                {
                    Spectrometer.abortAutoMeasurement = false;
                    break;
                }

                try
                {
                    // In modes starting with "Scope", a round only starts a measurement and waits
                    // for the pause, with no save.
                    if (!App.AppData.ApplicationSettings.Mode.StartsWith("Scope"))
                    {
                        // A stop during the measurement ends the series without a save.
                        while (!Spectrometer.AutoMeasurementReady && !Spectrometer.AbortAutoMeasurement) await Task.Delay(100); ;
                        if (Spectrometer.AbortAutoMeasurement)
                        {
                            Spectrometer.abortAutoMeasurement = false;
                            break;
                        }
                        bool done = false;
                        // A save that returns false is retried every 50 ms until it succeeds, with
                        // no limit on attempts.
                        while (!done)
                        {
                            done = await SaveFullMeasurement();
                            await Task.Delay(50);
                        }
                    }
                }
                catch(Exception ex) { }

                // Pause between consecutive measurements, taken from settings, in seconds.
                await Task.Delay(App.AppData.ApplicationSettings.AutoSaveTimeBetween * 1000);
            }
            // Reached both when the count runs out and after a stop.
            Spectrometer.DeleteTrace();
            await MeasurementButtonSymbol.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, 
                delegate
                {
                    // The Play symbol comes back only when live preview is off and the Measure
                    // page is showing. Otherwise the symbol is left unchanged.
                    if (!App.AppData.ApplicationSettings.LivePreview && MainPage.CurrentPageName == "Measure")
                    {
                        MeasurementButtonSymbol.Symbol = Symbol.Play;
                    }
                    // Queued at Low priority, so the button is enabled only after the
                    // Normal-priority work already waiting on the dispatcher.
                    Dispatcher.RunAsync(CoreDispatcherPriority.Low, new DispatchedHandler(() =>
                    {
                        MeasurementButton.IsEnabled = true;
                    }));

                });
        }

        /// <summary>
        /// Debounces typing. The handler notes the text length, waits 300 ms and gives up if the
        /// length has changed, so only the last event of a burst goes on. Only the length is
        /// compared.
        /// </summary>
        private async void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(300);
            if (startLength != tb.Text.Length)
                return;
            FilteringRing.IsActive = true;
            // The folder is opened, or created on first use, and .Result blocks until that is
            // done.
            if (searchFolder == null)
            {
                searchFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;
            }
            string Filter = FilterTextBox.Text;
            // An empty filter or "*" means show everything. If a filter search is still running,
            // the handler runs again after the debounce.
            if (Filter == "*" || Filter == "")
            {
                if (!Filtering)
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                delegate
                {
                    lock (originalList)
                    {
                        lock (listOfMeasurements)
                        {
                            int newest = 0;
                            // Rows that originalList already holds keep their index. Rows it lacks
                            // go in at the front in display order: new rows A then B become
                            // originalList[0] and originalList[1].
                            foreach (LazyListItem item in listOfMeasurements)
                            {
                                if (originalList.Contains(item))
                                {
                                    int index = originalList.IndexOf(item);
                                    originalList.Remove(item);
                                    originalList.Insert(index, item);
                                }
                                else
                                {
                                    // A row saved since the list was kept goes in as the newest.
                                    originalList.Insert(newest++, item);
                                }
                            }
                            // An empty originalList means no filter was ever applied, so the rows
                            // now shown are the full list.
                            if (originalList.Count() == 0)
                            {
                                originalList = new ObservableCollection<LazyListItem>(listOfMeasurements);
                            }
                            // Rows deleted meanwhile, filtered or not, stay out.
                            originalList = new ObservableCollection<LazyListItem>(originalList.Where(x => File.Exists(x.fileName)));
                            // The shown list becomes a new copy of originalList, so later changes
                            // to the shown list do not change what originalList holds.
                            listOfMeasurements.Clear();
                            listOfMeasurements = new ObservableCollection<LazyListItem>(originalList);
                            RefreshList(null);
                            RefreshList(listOfMeasurements);
                        }
                    }
                    FilteringRing.IsActive = false;

                });
                }
                else
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, new DispatchedHandler(() =>
                      {
                          // Every retry goes through the 300 ms wait again, because the text
                          // length is the same between calls.
                          FilterTextBox_TextChanged(sender, e);
                      }));
                }
            }
            else
            {
                // Setting this before the merge makes an empty-filter event that arrives during
                // the search wait, instead of restoring the list mid-search.
                Filtering = true;
                lock (originalList)
                {
                    lock (listOfMeasurements)
                    {
                        // On the first filter the shown list is the full one and is kept as
                        // originalList. Later filters keep the stored full list and fold in any
                        // new rows.
                        if (originalList.Count == 0) originalList = new ObservableCollection<LazyListItem>(listOfMeasurements);
                        else
                        {
                            int newest = 0;
                            foreach (LazyListItem item in listOfMeasurements)
                            {
                                if (originalList.Contains(item))
                                {
                                    int index = originalList.IndexOf(item);
                                    originalList.Remove(item);
                                    originalList.Insert(index, item);
                                }
                                else
                                {
                                    // A row saved since the list was kept goes in as the newest.
                                    originalList.Insert(newest++, item);
                                }
                            }
                        }
                    }
                }
                listOfFilteredMeasurements.Clear();

                // Task.Run unwraps the async method, so the continuation runs only after
                // FilterFilesEx has finished, whether it succeeded or threw. The continuation
                // clears Filtering and stops the ring.
                _ = Task.Run(() => FilterFilesEx(Filter)).ContinueWith((Task t) =>
                 {
                     Filtering = false;
                     this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate ()
                     {
                         FilteringRing.IsActive = false;
                     });
                 });
            }
        }


        /// <summary>
        /// Runs findstr over the measurement folder and rebuilds the shown list on the UI thread
        /// from the paths it prints. For example, the filter red*2 becomes the pattern
        /// .*&lt;Tag&gt;.*red.*2.*&lt;/Tag&gt;.
        /// </summary>
        private async Task FilterFilesEx(string filter)
        {
            if (searchFolder == null)
            {
                searchFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;
            }
            // The filter text is placed inside a findstr regular expression: quotes are stripped
            // so it cannot close the quoted argument early, and each "*" becomes ".*" so it acts
            // as a wildcard. /R /C: keeps it one expression even when it holds spaces, and the
            // folder path is quoted for the same reason. /M prints only the names of files whose
            // Tag element matches.
            ProcessStartInfo startInfo = new ProcessStartInfo(@"c:\windows\system32\findstr.exe", "/M /R /C:\".*<Tag>.*" + filter.Replace("\"", "").Replace("*", ".*")+".*</Tag>\" \"" + Path.Combine(searchFolder.Path, "*") + "\"" );
            Process process = new Process();
            process.StartInfo = startInfo;
            // The output is redirected so the matching file names can be read back below.
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true; // Don't create a console window

            process.Start();
            // The read completes when findstr closes its output, and each matching path is on its
            // own line.
            string output = await process.StandardOutput.ReadToEndAsync();
            // Every line ends in CRLF, so the split leaves an empty last element, which the loop
            // skips by stopping at Length - 1. With no matches the output is "", the split yields
            // one element, and the list stays empty.
            string[] files = output.Split("\r\n");
            await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate ()
            {
                lock (originalList)
                {
                    lock (listOfMeasurements)
                    {
                        listOfMeasurements.Clear();
                        for (int i = 0; i < files.Length - 1; i++)
                        {
                            string path = files[i];
                            LazyListItem tempitem = new LazyListItem(path);
                            // A path already known reuses its existing item object from
                            // originalList. Other paths get a new item.
                            LazyListItem knownItem = originalList.Where(x => x.fileName == tempitem.fileName).FirstOrDefault();
                            if (knownItem != null)
                            {
                                // Inserting at index 0 shows the matches in the reverse of
                                // findstr's output order.
                                listOfMeasurements.Insert(0, knownItem);
                            }
                            else
                            {
                                listOfMeasurements.Insert(0, new LazyListItem(path));
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Validates the equation, then builds a Calculation from the form fields and runs
        /// CalculationTest on it. Errors thrown while building or testing are caught and do not
        /// change TestCalcWorks, which comes only from ValidateFormula.
        /// </summary>
        private async void CalculationUpdated(object sender, TextChangedEventArgs e)
        {

            TestCalcWorks = await MyBarGraph.ValidateFormula(EquationTextBox.Text);
            try
            {
                Calculation ctest = new Calculation();
                ctest.Mask = MaskTextBox.Text;
                ctest.Equation = EquationTextBox.Text;
                ctest.Title = CalculationTitleTextBox.Text;
                ctest.Description = CalculationDescriptionTextBox.Text;
                ctest.Notes = CalculationNotesTextBox.Text;
                ctest.Color = myColor;
                ctest.TitleColor = TitleColor;
                await CalculationTest(ctest);

            }
            catch (Exception k)
            {

            }


            await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate ()
            {
                // A valid formula shows the save button and a transparent background. An invalid
                // one hides the button and turns the box red.
                SaveCalculationButton.Visibility = (TestCalcWorks) ? Visibility.Visible : Visibility.Collapsed;
                EquationTextBox.Background = new SolidColorBrush(TestCalcWorks ? UI.Colors.Transparent : UI.Colors.Red);
                if (TestCalcWorks)
                {
                    // testequation keeps the last valid equation, so an invalid edit leaves the
                    // previous valid text in place.
                    testequation = EquationTextBox.Text;
                }
            });

        }
    }
}
