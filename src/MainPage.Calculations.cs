/*
 * Screens a calculation's equation by its characters and then by a test run through
 * MyBarGraph.BuildJavaScriptForCalculation, writes calculations as XML files named by their titles
 * in the local XmlCalculations folder, and deletes them again. The three methods share the page's
 * listOfCalculations and SelectedCalculations, and saving also edits CalcUtils.SystemCalculations.
 * IsCalculationValid drives the error block and the save button's enabled state. SaveCalculation
 * drops any older entry and file with the same title before writing the new one and calling
 * Updater(true); DeleteCalculations ends with Updater(false) only when everything is removed.
 */
using SpectraSnap.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Core;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// Returns true only when the equation passes the character screen and the test build's
        /// result holds no "Expected". For example "a+2" passes the screen, while "a+" (ends in
        /// '+') and "a^2" (has '^') show the error block at once.
        /// </summary>
        private async Task<bool> IsCalculationValid(Calculation calc)
        {
            List<Calculation> calculations = null;
            // An empty equation returns before any UI change, so the error block and save button
            // keep whatever state they had.
            if (calc.Equation == "")
            {
                return false;
            }
            // Only an equation made up of letters, digits, spaces, '.', ',', '+', '-', '*', '/' and
            // parentheses, ending in a digit or ')', reaches the test run. Anything else shows the
            // error block, disables saving and returns false.
            if (calc.Equation.All(x => Char.IsLetterOrDigit(x) || Char.IsWhiteSpace(x) || Char.IsSeparator(x) || x == '.' || x == '+' || x == '-' || x == '/' || x == ',' || x == '*' || x == '(' || x == ')') & (char.IsDigit(calc.Equation.Last()) || calc.Equation.Last() == ')'))
            {
                // The test build gets a list holding just this one calculation.
                calculations = new List<Calculation>();

                if (calc.Equation != "")
                {
                    calculations.Add(calc);
                }
            }
            else
            {
                CalcEquationIncorrectBlock.Visibility = Visibility.Visible;
                SaveCalculationButton.IsEnabled = false;
                return false;
            }
            try
            {
                // Null measurements and those with an empty or null date are left out of the test
                // input.
                List<Measurement> colInput = SelectedMeasurements.Where(x => x != null && x.Date != null && x.Date != "").ToList();
                // A fake reflectance measurement is built once, on the first test, and kept.
                if (FakeMeasurement.ReflectanceData == null)
                {
                    // The fake gets the current integration time, smoothing and scans-to-average
                    // settings, the spectrometer's wavelengths and 2048 random adjusted values in
                    // [0, 1); its Values array stays all zero.
                    Measurement fake = new Measurement();
                    DateTime date = DateTime.Now;
                    string filename = date.ToString("yyyyMMddHHmmssfff");
                    DateTime importTime = DateTime.Now;
                    fake.IntegrationTime = CurrentIntegrationTime.ToString();
                    fake.Smoothing = App.AppData.ApplicationSettings.Smoothing.ToString();
                    fake.ScansToAverage = App.AppData.ApplicationSettings.ScansToAverage.ToString();
                    fake.ReflectanceData = new SpectrometerData();
                    fake.ReflectanceData.Wavelengths = Spectrometer.m_waveLengths;
                    fake.ReflectanceData.AdjustedValues = new double[2048];
                    fake.ReflectanceData.Values = new double[2048];
                    fake.Mode = "Reflectance";
                    Random rand = new Random();

                    for (int i = 0; i < fake.ReflectanceData.AdjustedValues.Length; i++)
                    {
                        fake.ReflectanceData.AdjustedValues[i] = rand.NextDouble();
                    }
                    FakeMeasurement = fake;
                }
                // Index 0 puts the fake ahead of the selected measurements, so the test has at
                // least one measurement even when none is selected.
                colInput.Insert(0, FakeMeasurement);
                var cts = new CancellationTokenSource();
                CancellationToken token = cts.Token;
                string results = await MyBarGraph.BuildJavaScriptForCalculation(colInput, calculations, token);
                // Any result text containing "Expected" is taken as an equation error.
                if (results.Contains("Expected"))
                {
                    CalcEquationIncorrectBlock.Visibility = Visibility.Visible;
                    SaveCalculationButton.IsEnabled = false;
                    return false;
                }
                else
                {
                    CalcEquationIncorrectBlock.Visibility = Visibility.Collapsed;
                    SaveCalculationButton.IsEnabled = true;
                    return true;
                }
            }
            catch (Exception except)
            {
                // Any exception from the test run is also treated as an invalid equation.
                CalcEquationIncorrectBlock.Visibility = Visibility.Visible;
                SaveCalculationButton.IsEnabled = false;
                return false;
            }
        }

        /// <summary>
        /// Builds a Calculation from the text boxes and the two current colors, then updates the
        /// system list, the page lists and the XML folder according to whether the title matches a
        /// system calculation.
        /// </summary>
        private async Task SaveCalculation()
        {
            // The folder is created on first use and opened after that; DeleteCalculations uses
            // the same folder.
            StorageFolder localFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists).AsTask().Result;
            bool isSystemCalc = false;

            Calculation TempNewCalc = new Calculation();
            string equation = EquationTextBox.Text;
            string title = CalculationTitleTextBox.Text;
            string description = CalculationDescriptionTextBox.Text;
            string notes = CalculationNotesTextBox.Text;
            string mask = MaskTextBox.Text;
            Color color = myColor;
            Color titleColor = TitleColor;
            TempNewCalc.Mask = mask;
            TempNewCalc.Equation = equation;
            TempNewCalc.Title = title;
            TempNewCalc.Description = description;
            TempNewCalc.Notes = notes;
            TempNewCalc.Color = color;
            TempNewCalc.TitleColor = titleColor;

            // The loop does not stop at a match; any title equal to the new one sets the flag.
            foreach (Calculation calc in CalcUtils.getSystemCalculations())
            {
                if (calc.Title == title)
                {
                    isSystemCalc = true;
                }
            }

            if (!isSystemCalc)
            {
                // A new title is added to SystemCalculations unless it is "Custom".
                if (TempNewCalc.Title != "Custom")
                {
                    CalcUtils.SystemCalculations.Add(TempNewCalc);
                }
            }
            else
            {
                Calculation tempCalc = CalcUtils.SystemCalculations.Where(x => x.Title == TempNewCalc.Title).FirstOrDefault();
                // A title that also appears in DefaultIndices keeps its existing
                // SystemCalculations entry; other matching titles are swapped for the new
                // calculation.
                if (tempCalc != null && DefaultIndices.Where(x => x.Title == TempNewCalc.Title).FirstOrDefault() == null)
                {
                    CalcUtils.SystemCalculations.Remove(tempCalc);

                    CalcUtils.SystemCalculations.Add(TempNewCalc);
                }

                LazyCalculation DuplicateCalc = listOfCalculations.Where(x => x.CalculationAccess.Title == TempNewCalc.Title).FirstOrDefault();
                if (DuplicateCalc != null)
                {
                    // The file name is the bare title, matching the name passed to
                    // SaveObjectToXmlAsync below.
                    StorageFile sampleFile = await localFolder.GetFileAsync(TempNewCalc.Title);
                    await sampleFile.DeleteAsync();
                    listOfCalculations.Remove(DuplicateCalc);
                }

                // The old calculation is taken out of SelectedCalculations so the reloaded copy
                // does not sit next to it.
                Calculation selectedCalc = SelectedCalculations.Where(x => x.Title == TempNewCalc.Title).FirstOrDefault();
                if (selectedCalc != null)
                {
                    SelectedCalculations.Remove(selectedCalc);
                }
            }

            // With an empty equation nothing is written, but the list changes made above still
            // stand.
            if (equation != "")
            {
                string fileTitle = TempNewCalc.Title;
                TempNewCalc.IsSelectedVisiblity = Visibility.Visible;

                if (await XmlIO.SaveObjectToXmlAsync(TempNewCalc, fileTitle, localFolder))
                {
                    // The lazy entry gets the full path, for a title "T" that is the folder path
                    // followed by "\T".
                    fileTitle = localFolder.Path + "\\" + fileTitle;
                    LazyCalculation lc = new LazyCalculation(fileTitle);
                    listOfCalculations.Insert(0, lc);
                    // Reading it back puts it in SelectedCalculations (it is saved as shown).
                    await lc.NotLazyLoadValue();
                    await Task.Delay(500);
                    Updater(true);
                }
                else
                {
                    // A false result from SaveObjectToXmlAsync becomes an exception for the
                    // caller, after the list changes above.
                    throw new Exception();
                }
            }
        }

        /// <summary>
        /// Repeats passes until ToBeRemoved is empty, either clearing everything at once or
        /// removing entries one by one together with their files.
        /// </summary>
        public async static Task DeleteCalculations(List<LazyCalculation> ToBeRemoved)
        {
            StorageFolder localFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists).AsTask().Result;

            bool passed = true;

            while (passed)
            {
                // Equal counts are taken to mean that every calculation is removed: with 3 listed
                // and 3 to remove, both lists and ToBeRemoved are cleared and every file in the
                // folder is deleted. With both counts at zero the folder is still emptied.
                if (ToBeRemoved.Count == listOfCalculations.Count)
                {
                    if (listOfCalculations.Count != 0)
                    {
                        listOfCalculations.Clear();

                        SelectedCalculations.Clear();

                        ToBeRemoved.Clear();
                    }
                    // The file deletes run on the thread pool, and any exception from listing or
                    // deleting is swallowed.
                    await Task.Run(async () =>
                    {
                        try
                        {
                            var sampleFile = await localFolder.GetFilesAsync();
                            foreach (var file in sampleFile)
                            {
                                file.DeleteAsync();
                            }
                        }
                        catch (Exception exc)
                        {

                        }
                    });

                    System.GC.Collect();
                    Updater(false);
                }
                else
                {
                    // Iterates over a copy because entries are removed from ToBeRemoved inside the
                    // loop, which would break enumeration of the list itself.
                    foreach (LazyCalculation lc in ToBeRemoved.ToList())
                    {
                        // A null title means the entry has not been read yet; loading the file
                        // fills it.
                        if (lc.CalculationAccess.Title == null)
                        {
                            await lc.NotLazyLoadValue();
                        }

                        // An entry whose title is still null after loading stays in ToBeRemoved,
                        // so the outer loop comes back to it on the next pass.
                        if (lc.CalculationAccess.Title != null)
                        {
                            SelectedCalculations.Remove(lc.CalculationAccess);
                            listOfCalculations.Remove(lc);
                            ToBeRemoved.Remove(lc);
                            string fileTitle = lc.CalculationAccess.Title;
                            try
                            {
                                var sampleFile = await localFolder.GetFileAsync(fileTitle);
                                await sampleFile.DeleteAsync();
                            }
                            catch (Exception except)
                            {
                            }
                        }
                    }
                }

                // The outer loop ends only once ToBeRemoved is empty.
                if (ToBeRemoved.Count() == 0)
                {
                    passed = false;
                }
            }
        }
    }
}
