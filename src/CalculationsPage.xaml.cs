/*
 * Code-behind for a page that lists the shared calculations from MainPage, lets the user toggle
 * which ones are selected, delete them by swipe, and edit them in a popup. Toggling or saving a
 * calculation writes it as XML into the local "XmlCalculations" folder, named by its title. The
 * edit popup keeps its state in static fields (EdittedCalc, EdittingCalc) and in MainPage's static
 * colors and colorSelector, so one swipe-to-edit must open the popup before its save or exit runs.
 * Equation edits are checked by a character filter and then a trial chart build against a
 * synthetic reflectance measurement, which enables or disables the Save button.
 */
using System;
using System.Collections.Generic;
using Windows.ApplicationModel.Resources.Core;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;

namespace SpectraSnap
{
    /// <summary>
    /// Page for listing calculations
    /// </summary>
    public sealed partial class CalculationsPage : Page
    {
        public CalculationsPage()
        {
            InitializeComponent();
            // The list is bound directly to MainPage's shared collection, so additions and
            // removals made there appear on this page as well.
            CalculationsList.ItemsSource = MainPage.listOfCalculations;
        }

        private async void CalculationsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Waits for App.AppData, polling every 100 ms, and then for its Language, polling
            // every 200 ms, because the header cannot be localized before the language setting
            // exists.
            ResourceContext loader = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            
            while(App.AppData == null)
            {
                await Task.Delay(100);
            }
            while (App.AppData.ApplicationSettings.Language == null)
            {
                await Task.Delay(200);
            }
            loader.Languages = new string[] { App.AppData.ApplicationSettings.Language };

            ResourceMap rMap = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            // The header text comes from the "Calculations/Text" entry of the "Resources" subtree,
            // looked up in the configured language.
            CalculationsHeader.Text = rMap.GetValue("Calculations/Text", loader).ValueAsString;

            ResetUILanguage(App.AppData.ApplicationSettings.Language);
        }
        private void ResetUILanguage(string language)
        {
            try
            {
                ResourceContext loader = new Windows.ApplicationModel.Resources.Core.ResourceContext();
                loader.Languages = new string[] { language };

                ResourceMap rMap = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
                
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Selects an unselected calculation or deselects a selected one, using its visibility flag
        /// as the state. Example: Collapsed leads to adding it to SelectedCalculations (without
        /// duplicating it), setting Visible and loading the value; Visible leads to setting
        /// Collapsed and removing it.
        /// </summary>
        private async Task ShowHideCalculation(LazyCalculation item)
        {
            if (item != null)
            {
                Calculation selected = item.CalculationAccess;
                if (selected.IsSelectedVisiblity == Windows.UI.Xaml.Visibility.Collapsed)
                {
                    if(!(MainPage.SelectedCalculations.Contains(selected)))
                    {
                        MainPage.SelectedCalculations.Add(selected);
                    }

                    selected.IsSelectedVisiblity = Windows.UI.Xaml.Visibility.Visible;
                    // update lazy when it becomes visible..for some reason it gets set to NULL
                    await item.NotLazyLoadValue();
                }
                else
                {
                    selected.IsSelectedVisiblity = Windows.UI.Xaml.Visibility.Collapsed;
                    MainPage.SelectedCalculations.Remove(selected);
                }
                
                // Either way, the new selection state is saved to disk, overwriting the file named
                // by the calculation's title in the XmlCalculations folder, which is created if it
                // is absent.
                var folder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists).AsTask().Result;
                string fileName = selected.Title;
                await XmlIO.SaveObjectToXmlAsync(selected, fileName, folder);
            }
        }

        private void DeleteCalc_Swipe (Windows.UI.Xaml.Controls.SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            // The swiped row's DataContext is the LazyCalculation it displays; it is wrapped in a
            // one-item list because MainPage's delete routine works on lists.
            LazyCalculation calc = (LazyCalculation) (args.SwipeControl).DataContext;
            List<LazyCalculation> ToBeRemoved = new List<LazyCalculation>();
            ToBeRemoved.Add(calc);
            DeleteCalculationWork(ToBeRemoved);
        }
        private void ShowHide_Swipe(Windows.UI.Xaml.Controls.SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            LazyCalculation calc = (LazyCalculation)(args.SwipeControl).DataContext;
            ShowHideCalculation(calc);
        }
        private async Task DeleteCalculationWork(List<LazyCalculation> ToBeRemoved)
        {
            // All deletion work is handed to MainPage; this method only forwards the list.
            MainPage.DeleteCalculationWork(ToBeRemoved);
        }

        private void CalculationsList_ItemClick(object sender, ItemClickEventArgs e)
        {
            LazyCalculation item = (LazyCalculation)e.ClickedItem;
            ShowHideCalculation(item);
        }
        /// <summary>
        /// True from the edit swipe until the popup is exited or saved successfully; it is public
        /// and static, so code outside this page can read it.
        /// </summary>
        public static bool EdittingCalc = false;
        private void CalculationsList_Loaded(object sender, RoutedEventArgs e)
        {
            MainPage.lineloaded = true;
        }

        /// <summary>
        /// colorSelector records which flyout opened the shared picker: 1 for the bar color, 2 for
        /// the title color. Confirming copies the picker color into the matching MainPage field,
        /// resets the selector to 0 and closes that flyout; any other value just resets it.
        /// </summary>
        private void confirmColor_Click(object sender, TappedRoutedEventArgs e)
        {
            if (MainPage.colorSelector == 1)
            {
                MainPage.myColor = myColorPicker.Color;
                MainPage.colorSelector = 0;
                EditBarColorPickerButton.Flyout.Hide();
            }
            else if (MainPage.colorSelector == 2)
            {
                MainPage.TitleColor = myColorPicker.Color;
                MainPage.colorSelector = 0;
                EditTitleColorPickerButton.Flyout.Hide();
            }
            else
            {
                MainPage.colorSelector = 0;
            }
        }

        private void EditCalc_Swipe(SwipeItem sender, SwipeItemInvokedEventArgs args)
        {
            // The edit form is filled from the swiped calculation, and MainPage.myColor and
            // TitleColor are seeded with its colors so that the color picker and a later save
            // start from the existing values.
            EdittingCalc = true;
            if (!EditCalcPopup.IsOpen)
            {
             
                EditCalcPopup.IsOpen = true;
            }
               

            LazyCalculation calc = (LazyCalculation)(args.SwipeControl).DataContext;
            // calculations in the list are from a different place in memory
            // so we need to carefully copy it over
            EdittedCalc = calc;
            EditCalcTitle.Text = calc.CalculationAccess.Title;
            EditCalcDescription.Text = calc.CalculationAccess.Description;
            EditCalcNotes.Text = calc.CalculationAccess.Notes;
            EditCalcEquation.Text = calc.CalculationAccess.Equation;
            MainPage.myColor = calc.CalculationAccess.Color;
            MainPage.TitleColor = calc.CalculationAccess.TitleColor;

            
        }
        /// <summary>
        /// The LazyCalculation being edited, replaced on each edit swipe. Save compares list
        /// entries against it by reference to skip the calculation's own title in the duplicate
        /// check.
        /// </summary>
        static LazyCalculation EdittedCalc = new LazyCalculation(null);

        /// <summary>
        /// Color given to the trial calculation that CalculationTest builds from the form fields.
        /// </summary>
        public static Windows.UI.Color EditCalcColor;

        private void EditCalcPopup_Opened(object sender, object e)
        {
            ResourceContext loader = new Windows.ApplicationModel.Resources.Core.ResourceContext();
            loader.Languages = new string[] { App.AppData.ApplicationSettings.Language };

            ResourceMap rMap = Windows.ApplicationModel.Resources.Core.ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            // Each label is looked up in turn; if any lookup throws, the catch ends the block, so
            // the labels after the failing key keep their current text.
            try
            {
                EditCalculationHeader.Text = rMap.GetValue("EditCalculationHeader/Text", loader).ValueAsString;
                EditCalcTitle.Header = rMap.GetValue("Title/Text", loader).ValueAsString;
                EditCalcDescription.Header = rMap.GetValue("Description/Text", loader).ValueAsString;
                EditCalcNotes.Header = rMap.GetValue("Notes/Text", loader).ValueAsString;
                 EditCalcEquation.Header = rMap.GetValue("EquationHeader/Text", loader).ValueAsString;

                EditBarColorPickerButton.Content = rMap.GetValue("BarColor/Text", loader).ValueAsString;
                EditTitleColorPickerButton.Content = rMap.GetValue("TitleColor/Text",loader).ValueAsString;

                EditCalcExitButton.Content = rMap.GetValue("Exit/Text", loader).ValueAsString;
                EditCalcSaveButton.Content = rMap.GetValue("Save/Text", loader).ValueAsString;

                EditCalcIncorrect.Text = rMap.GetValue("EditCalcIncorrect/Text", loader).ValueAsString;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared synthetic measurement for trial chart builds; its ReflectanceData stays null
        /// until the first validation creates it, and it is reused afterwards.
        /// </summary>
        static Measurement FakeMeasurement = new Measurement();
        /// <summary>
        /// Waits one second after a change and runs validation only if the text length is
        /// unchanged, so typing quickly does not start a chart build per keystroke. Only the length
        /// is compared, not the text itself.
        /// </summary>
        private async void EditCalcEquation_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(1000);
            if (startLength == tb.Text.Length)
            {
                EditCalcEquation_TextChangedEx(sender, e);
            }
        }
        private async void EditCalcEquation_TextChangedEx(object sender, TextChangedEventArgs e)
        {
            // Builds a calculation from the current form fields so the test sees what the user
            // typed.
            Calculation calc = new Calculation();
            calc.Equation = EditCalcEquation.Text;
            calc.Title = EditCalcTitle.Text;
            calc.Description = EditCalcDescription.Text;
            calc.Color = MainPage.EditCalcColor;
            calc.Notes = EditCalcNotes.Text;
            await CalculationTest(calc); 
        }
        private void EditCalcExit(object sender, TappedRoutedEventArgs e)
        {
            if (EditCalcPopup.IsOpen == true)
            {
            
               EditCalcPopup.IsOpen = false;
            }
            EdittingCalc = false;
        }
        /// <summary>
        /// Returns true and enables Save only when the equation passes both the character check and
        /// a trial chart build; otherwise it shows the error text and disables Save.
        /// </summary>
        private async Task<bool> CalculationTest(Calculation calc)
        {
            // can you actually compute all the equations
            if ((calc.Equation.All(x => Char.IsLetterOrDigit(x) || Char.IsWhiteSpace(x) || Char.IsSeparator(x) || x == '.' || x == '+' || x == '-' || x == '/' || x == ',' || x == '*' || x=='(' || x==')')) && 
                (char.IsDigit(calc.Equation.LastOrDefault()) || (calc.Equation.LastOrDefault() == ')')) )     // need to be able to add a decimal
            {
                // Example: "a + b*2" passes, since every character is allowed and it ends in a
                // digit; "a+" or "(a" fails, since the last character is neither a digit nor ')'.
                // An empty equation also fails, because LastOrDefault gives '\0', which is not a
                // digit.
                List<Calculation> calcList = new List<Calculation>();
                // blank equations are fine, but we don't show them
                if(EditCalcEquation.Text !="")
                {
                    // The trial calculation is taken from the text boxes and not from calc, so a
                    // call from Save that sets only Equation still tests the full form.
                    calcList.Add(
                         new Calculation()
                         {
                             Equation = EditCalcEquation.Text,
                             Title = EditCalcTitle.Text,
                             Description = EditCalcDescription.Text,
                             Color = EditCalcColor,
                             Notes = EditCalcNotes.Text,
                            
                         });
                }
               
                
                try
                {
                    // Measurements in "Scope" mode are left out of the trial build.
                    List<Measurement> ms = new List<Measurement>(MainPage.SelectedMeasurements.Where(x => x.Mode != "Scope"));
                    // make a "string measurement, so that we have something to graph"
                    if(FakeMeasurement.ReflectanceData == null)
                    {
                        // The synthetic measurement takes its integration time, smoothing and
                        // scans-to-average from the current settings, takes its wavelengths from
                        // the spectrometer, and gets 2048 random adjusted values in [0, 1), so
                        // there is always data to chart.
                        Measurement newMeasurement = new Measurement();
                        newMeasurement.IntegrationTime =  MainPage.CurrentIntegrationTime.ToString();
                        newMeasurement.Smoothing = App.AppData.ApplicationSettings.Smoothing.ToString();
                        newMeasurement.ScansToAverage = App.AppData.ApplicationSettings.ScansToAverage.ToString();

                        newMeasurement.ReflectanceData = new SpectrometerData();
                        newMeasurement.ReflectanceData.Wavelengths = Spectrometer.m_waveLengths;

                        newMeasurement.ReflectanceData.AdjustedValues = new double[2048];
                        newMeasurement.ReflectanceData.Values = new double[2048];

                        newMeasurement.Mode = "Reflectance";

                        var rand = new System.Random();
                        for (int ch = 0; ch < newMeasurement.ReflectanceData.AdjustedValues.Length; ch++)
                        {
                            newMeasurement.ReflectanceData.AdjustedValues[ch]= rand.NextDouble();
                         }
                        FakeMeasurement = newMeasurement;

                    }
                   
                    // The synthetic measurement goes first in the list; the real selected
                    // measurements follow it.
                    ms.Insert(0, FakeMeasurement);

                    CancellationTokenSource tokenSource = new System.Threading.CancellationTokenSource();
                    CancellationToken token = tokenSource.Token;
                    // The build itself is the validation: an exception from it lands in the catch
                    // and marks the equation as incorrect.
                    await MyBarGraph.BuildJavaScriptForCalculation(ms, calcList, token);

                    EditCalcIncorrect.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                    EditCalcSaveButton.IsEnabled = true;
                    return true;
                }
                catch (Exception)
                {
                    EditCalcIncorrect.Visibility = Windows.UI.Xaml.Visibility.Visible;
                    EditCalcSaveButton.IsEnabled = false;
                    return false;
                }
            }
            EditCalcIncorrect.Visibility = Windows.UI.Xaml.Visibility.Visible;
            EditCalcSaveButton.IsEnabled = false;
            return false;
        }
        private void BarColorPickerButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Marks the shared picker as editing the bar color and loads it with the current bar
            // color; confirm and cancel act on this selector.
            MainPage.colorSelector = 1;
            myColorPicker.Color = MainPage.myColor;
        }

        private void TitleColorPickerButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // As with the bar color, but selector 2 and the title color.
            MainPage.colorSelector = 2;
            myColorPicker.Color = MainPage.TitleColor;
        }
        /// <summary>
        /// Cancelling leaves the MainPage colors unchanged and only resets the selector and closes
        /// the open flyout; selector 0 does nothing.
        /// </summary>
        private void cancelColor_Click(object sender, TappedRoutedEventArgs e)
        {
            if (MainPage.colorSelector == 1)
            {
              
                MainPage.colorSelector = 0;
                EditBarColorPickerButton.Flyout.Hide();
            }
            else if (MainPage.colorSelector == 2)
            {
                 MainPage.colorSelector = 0;
                EditTitleColorPickerButton.Flyout.Hide();
              
            }
        }

        /// <summary>
        /// The equation is re-tested before saving. The duplicate check compares the file-name part
        /// of each other calculation's fileName with the new title, ignoring case, so renaming
        /// "Ratio" to "ratio" is refused only if a different calculation already has that name.
        /// </summary>
        private async void EditCalcSave(object sender, TappedRoutedEventArgs e)
        {
            // The title names the file, so a title already held by another calculation is not saved.
            if (await CalculationTest(new Calculation() { Equation = EditCalcEquation.Text }) &&
                !MainPage.listOfCalculations.Any(x => x != EdittedCalc && string.Equals(System.IO.Path.GetFileName(x.fileName), EditCalcTitle.Text, StringComparison.OrdinalIgnoreCase)))
            {
                // stash the old name incase the user changed it
                string oldTitle = EdittedCalc.CalculationAccess.Title;
                // The edited fields are written into the existing Calculation object, so any other
                // holder of that object, such as SelectedCalculations, sees the new values.
                EdittedCalc.CalculationAccess.Title = EditCalcTitle.Text;
                EdittedCalc.CalculationAccess.Description = EditCalcDescription.Text;
                EdittedCalc.CalculationAccess.Notes = EditCalcNotes.Text;
                EdittedCalc.CalculationAccess.Equation = EditCalcEquation.Text;
                
                // Colors come from MainPage's fields, which hold either the values seeded at edit
                // time or the values confirmed in the picker.
                EdittedCalc.CalculationAccess.Color = MainPage.myColor;
                EdittedCalc.CalculationAccess.TitleColor = MainPage.TitleColor;
              

                var folder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists).AsTask().Result;
                // we try to rebuild IVars after save, but sometimes it fails, so it is critical at this point that we delete last saved
                // if there is a failure
                // get rid of files that failed to rebuild Ivars

                try
                {
                    // Removes every file in the folder whose display name equals the old title, so
                    // a rename leaves no file under the old name; errors here are ignored.
                    IReadOnlyList<StorageFile> files = await folder.GetFilesAsync();
                    for (int i = 0; i < files.Count(); i++)
                    {
                        StorageFile item = files[i];
                        if (item.DisplayName == oldTitle)
                        {
                            await item.DeleteAsync();
                        }
                    }
                }
                catch (Exception) { }   // don't care if it fails

                // now that we know we can actually save..remove it from the list
                MainPage.listOfCalculations.Remove(EdittedCalc);
                // The calculation is also taken out of the selection, since its list entry was
                // removed just above.
                if (MainPage.SelectedCalculations.Contains(EdittedCalc.CalculationAccess))
                {
                    MainPage.SelectedCalculations.Remove(EdittedCalc.CalculationAccess);
                }

                // The file is named by the new title.
                string fileName = EdittedCalc.CalculationAccess.Title;
                // Saved under the new title; no other calculation holds that name.
                await XmlIO.SaveObjectToXmlAsync(EdittedCalc.CalculationAccess, fileName, folder);

                
                // The popup closes and the edit flag clears only on a successful save; on failure
                // the popup stays open with Save disabled.
                if (EditCalcPopup.IsOpen == true)
                {
                    EditCalcPopup.IsOpen = false;
                }
                
                
                EdittingCalc = false;
            }
            // and rebuild list?
            CalculationsList.ItemsSource = null;
            // Setting ItemsSource to null and back makes the list redraw from MainPage's
            // collection; this runs whether or not the save succeeded.
            CalculationsList.ItemsSource = MainPage.listOfCalculations;
        }
    }
}
