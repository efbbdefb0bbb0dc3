/*
 * Evaluates user-written calculation formulas against spectrometer measurements and draws one bar
 * graph per calculation, with one bar per measurement. Formula tokens made of R, T or A plus a
 * wavelength are replaced by averaged spectral values. Every calculation–measurement pair then
 * becomes one statement in a single script run by the shared static script host, and its
 * comma-separated output is split back into per-calculation arrays. UpdateGraph hands those arrays
 * to DrawValues, which lays out panels on the UI dispatcher and calls MakeBarGraph per
 * calculation; UpdateCalculationValues hands them to StoreValues, which only writes values into
 * selected measurements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace SpectraSnap
{
    public sealed partial class MyBarGraph : UserControl
    {
        #region Member Variables
        /// <summary>
        /// One script host shared by every instance and static method; ValidateFormula and both
        /// script builders run their generated JavaScript through it.
        /// </summary>
        static ChakraHost.ChakraHost host = new ChakraHost.ChakraHost();
        /// <summary>
        /// Static scratch references reassigned for each bar canvas and its label inside
        /// MakeBarGraph; after a draw they point at the last ones created or styled.
        /// </summary>
        static Canvas newRect = new Canvas();
        static TextBlock words = new TextBlock();
        public List<Calculation> testcalcs;
        public List<Measurement> testlist;
        public Measurement testmeasurement;
        static Measurement tempReplaceMeasurement = new Measurement();
        /// <summary>
        /// The lookbehind keeps the letter out of the match, so Value holds only the digits and
        /// Index points at the first digit; GetResults depends on the letter sitting at Index - 1.
        /// IgnoreCase means lowercase r, t and a tokens are substituted too.
        /// </summary>
        static Regex regexR = new Regex(@"(?<=R)\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static Regex regexT = new Regex(@"(?<=T)\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static Regex regexA = new Regex(@"(?<=A)\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static Dictionary<double, string> ResultDictR = new Dictionary<double, string>();
        static Dictionary<double, string> ResultDictT = new Dictionary<double, string>();
        /// <summary>
        /// Cache of substituted formulas keyed by the measurement UniqueID text followed by the raw
        /// formula; ReplaceWavelengthsWithValues keeps it at no more than 500 entries and does not
        /// use it for the measurement in CurrentMeas.
        /// </summary>
        static Dictionary<string, string> ResultDict = new Dictionary<string, string>();
        /// <summary>
        /// Maps an integer wavelength to the sample indexes that match it. The key is the
        /// wavelength alone, and both average methods read and fill the same map, so whichever call
        /// first builds an entry decides its index list for all later spectra.
        /// </summary>
        static Dictionary<int, List<int>> wavelengthIndexes = new Dictionary<int, List<int>>();
        /// <summary>
        /// Set to each measurement in turn while a script is built; afterwards it holds the last
        /// measurement in the list.
        /// </summary>
        public static Measurement JavaMeasurement = new Measurement();
        /// <summary>
        /// Calculations and MeasurementList are the lists DrawValues last drew; StoreValues also
        /// replaces Calculations.
        /// </summary>
        static List<Calculation> Calculations = new List<Calculation>();
        static List<Measurement> MeasurementList = new List<Measurement>();
        /// <summary>
        /// One array per calculation, each holding one result per measurement in the measurement
        /// list's order; rebuilt by DrawValues and StoreValues.
        /// </summary>
        static List<double[]> calcSpecificValues = new List<double[]>();
        static List<Calculation> CalculationList = new List<Calculation>();
        /// <summary>
        /// Rendered height of the label measured last by FindFontSizeWorked; MakeBarGraph uses it
        /// as the label allowance in bar heights and margins.
        /// </summary>
        double lastFontHeightUsed = 0;
        private static double barPadding = 0;
        /// <summary>
        /// Magnitude of the bar being processed; static scratch shared by every instance.
        /// </summary>
        private static double barHeight = 0;
        /// <summary>
        /// Vertical space left for bars after reserving one label height above and one below.
        /// </summary>
        double actualHeight;

        /// <summary>
        /// UniqueID of the measurement passed to the latest UpdateGraph or UpdateCalculationValues
        /// call; its formulas skip ResultDict, so their substitution is always recomputed from that
        /// measurement's current data.
        /// </summary>
        public static Guid CurrentMeas;

        /// <summary>
        /// When true the control is used to test calculations: Loaded hides the no-calculations
        /// text, and DrawValues clears both panels and forces the global bar graph height to 250.
        /// </summary>
        public bool TestCalcOnly;
        private bool skip = false;

        /// <summary>
        /// Measurement list for the current update; the continuations in UpdateGraph and
        /// UpdateCalculationValues read this field when they run, and DrawValues and StoreValues
        /// reverse it in place.
        /// </summary>
        private List<Measurement> UpdateBarGraphMeasurementList;
        private List<Measurement> SendMeas;
        private List<Calculation> SendCalc;

        public static long lastBarGraphUpdate = 0;

        /// <summary>
        /// Buffer reused by MakeBarGraph for the values plus one mirrored extreme; reallocated only
        /// when the needed length changes. Each call overwrites it, so it holds only the latest
        /// calculation's values.
        /// </summary>
        private double[] newValues = new double[0];
        /// <summary>
        /// UpdatetokenSource belongs to the newest update; updatingGraphs tells the next call that
        /// an update is in flight and must be cancelled first.
        /// </summary>
        private CancellationTokenSource UpdatetokenSource;
        private bool updatingGraphs = false;
        private static bool sending = false;
        #endregion

        public MyBarGraph()
        {
            // Texts are set when the control loads and again on every language change raised by
            // the settings page.
            this.InitializeComponent();
            this.Loaded += MyBarGraph_Loaded;
            SettingsPages.GeneralPage.LanguageChange += GeneralPage_LanguageChange;
        }

        // changes in UI layout when language is changed.
        private void GeneralPage_LanguageChange()
        {
            // The event carries no argument, so the language is read from the current app
            // settings.
            UpdateText(App.AppData.ApplicationSettings.Language);
        }

        public void UpdateText(string language)
        {
            // A null language leaves both messages as they are.
            if (language == null)
                return;

            // A context holding only this language makes both lookups use it rather than the
            // default resource language.
            ResourceContext context = new ResourceContext();
            context.Languages = new string[] { language };
            var resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            NoCalculationTextBlock.Text = resourceMap.GetValue("NoCalculations/Text", context).ValueAsString;
            NoMeasurementTextBlock.Text = resourceMap.GetValue("NoMeasurements/Text", context).ValueAsString;
        }

        async void MyBarGraph_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateText(App.AppData.ApplicationSettings.Language);
            // In test mode the no-calculations message is hidden and emptied on the UI dispatcher
            // right after the texts are filled in.
            if (TestCalcOnly)
            {
                // making sure that "No calculations" message is cleared
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    NoCalculationTextBlock.Visibility = Visibility.Collapsed;
                    NoCalculationTextBlock.Text = "";
                });
            }
        }

        /// <summary>
        /// Value appended after the real values by MakeBarGraph: the opposite-signed copy of
        /// whichever extreme has the larger magnitude, which makes the scale symmetric around zero.
        /// </summary>
        double largestValue = 0;

        /// <summary>
        /// Font size chosen for this graph's value labels by FindFontSize.
        /// </summary>
        int fontSize;

        /// <summary>
        /// Per-graph layout values recomputed by each MakeBarGraph call.
        /// </summary>
        double offsetForMargin;
        double range;
        double scalar;
        bool isMinUnderZero;
        double offset;
        Rectangle lineRect;
        TextBlock CalcWords;
        double testmargin;

        /// <summary>
        /// Measures every value, formatted with the mask, as an unconstrained TextBlock at the
        /// given font size, and fails as soon as one is at least MaxWidth wide. lastFontHeightUsed
        /// ends as the height of the last text measured, so after a success it matches the tested
        /// size; an empty array succeeds without changing it.
        /// </summary>
        bool FindFontSizeWorked(double[] aValues, string aFormatMask, double MaxWidth, int aCurrentFontSize)
        {
            TextBlock words = null;
            for (int i = 0; i < aValues.Length; i++)
            {
                words = new TextBlock() { Text = aValues[i].ToString(aFormatMask), FontSize = aCurrentFontSize };
                words.Measure(new Windows.Foundation.Size(double.PositiveInfinity, double.PositiveInfinity));
                lastFontHeightUsed = words.ActualHeight;
                if (words.ActualWidth >= MaxWidth)
                {
                    words = null;
                    return false;
                }
            }

            words = null;
            return true;
        }

        /// <summary>
        /// Searches downward one point at a time for the largest font whose labels fit in 75% of
        /// MaxWidth. Only when the global graph height is 250 and MaxWidth is over 120 does the
        /// search start at 40 and return five points more than the size that fit; otherwise it
        /// starts at 80 and returns the fitting size. Example: MaxWidth 160 gives a 120 limit; if
        /// 28 is the first size that fits, 33 is returned.
        /// </summary>
        int FindFontSize(double[] aValues, string aFormatMask, double MaxWidth)
        {
            int tempFontSize = 80;
            bool aWorked;

            if (MainPage.DesiredBarGraphHeight == 250)
            {
                if (MaxWidth > 120)
                {
                    if (tempFontSize > 40)
                    {
                        tempFontSize = 40;
                    }

                    for (int i = tempFontSize;; i--) // do this to allow the font size adjustments to revert to the larger selected font
                    {
                        aWorked = FindFontSizeWorked(aValues, aFormatMask, MaxWidth * 0.75, i);
                        if (aWorked)
                        {
                            // The returned size is larger than the tested one, so
                            // lastFontHeightUsed reflects the smaller tested size.
                            i += 5;
                            return i;
                        }
                    }
                }

                for (;; tempFontSize--)
                {
                    aWorked = FindFontSizeWorked(aValues, aFormatMask, MaxWidth * 0.75, tempFontSize);
                    if (aWorked)
                    {
                        break;
                    }
                }
                return tempFontSize;
            }

            for (;; tempFontSize--) // do this to allow the font size adjustments to revert to the larger selected font
            {
                aWorked = FindFontSizeWorked(aValues, aFormatMask, MaxWidth * 0.75, tempFontSize);
                if (aWorked)
                {
                    break;
                }
            }
            return tempFontSize;
        }

        /// <summary>
        /// BarSize is the font size used to measure the calculation title, which sets each bar's
        /// width; CalculationRectangleHeight is the height of the zero band.
        /// </summary>
        public static int BarSize = 10;
        public static int CalculationRectangleHeight = 30;
        /// <summary>
        /// Pixels added to bar heights in the all-positive and all-negative layouts; MakeBarGraph
        /// recomputes it for every graph.
        /// </summary>
        public static int BarScaler;

        /// <summary>
        /// Set per graph from every calculation's values, so all graphs share the same baseline
        /// placement.
        /// </summary>
        Boolean AllPositive = false;
        Boolean AllNegative = false;
        /// <summary>
        /// Rebuilds one calculation's graph: the zero band and title go into stackline, and one
        /// bottom-aligned Canvas per measurement, with its value label, goes into newStackPanel.
        /// Values must be index-aligned with MeasurementList, whose colors fill the bars;
        /// allCalcValues decides whether the layout is all positive, all negative or mixed.
        /// </summary>
        Windows.UI.Xaml.Controls.StackPanel MakeBarGraph(Grid stackline, Windows.UI.Xaml.Controls.StackPanel newStackPanel, double[] calculationValues, string mask, Calculation Calculation, List<Measurement> MeasurementList, List<double[]> allCalcValues)
        {
            // For a calculation selected on the main page, stores the plain values, before the
            // mirrored extreme is appended, and each measurement's Coordinates in the same order.
            string[] CalculationSpectraNames = new string[MeasurementList.Count()];
        if (MainPage.SelectedCalculations.Contains(Calculation))
        {
            int index = MainPage.SelectedCalculations.IndexOf(Calculation);
            MainPage.SelectedCalculations[index].Values = calculationValues;
            for (int i = 0; i < MeasurementList.Count(); i++)
            { 
                CalculationSpectraNames[(i)] = MeasurementList[i].Coordinates;
            }
            MainPage.SelectedCalculations[index].Coordinates = CalculationSpectraNames;
        }

        largestValue = 0;
            // The band and title are recreated on every call.
            stackline.Children.Clear();


            AllPositive = false;
            AllNegative = false;

            // Checks every calculation's array, not just this one.
            AllPositive = allCalcValues.Count(calc => calc.Min() >= 0) == allCalcValues.Count();
            AllNegative = allCalcValues.Count(calc => calc.Max() < 0) == allCalcValues.Count();
            // Picks the mirrored extreme. Example: {-8, 3} gives 8, so the scale runs from -8 to
            // 8; {2, 5} gives -5, range 10; {4, -4} gives 4; {3, 3} gives -3; all zeros give zero.
            if (Math.Abs(calculationValues.Min()) == Math.Abs(calculationValues.Max()))
            {
                if (calculationValues.Min() < 0)
                {
                    largestValue = Math.Abs(calculationValues.Min());
                }
                else
                {
                    largestValue = Math.Abs(calculationValues.Min()) * -1;
                }
            }
            else if (Math.Abs(calculationValues.Min()) > Math.Abs(calculationValues.Max()))
            {
                largestValue = Math.Abs(calculationValues.Min());
            }
            else
            {
                largestValue = Math.Abs(calculationValues.Max()) * -1;
            }

            // Copies into the reused buffer and appends the mirrored extreme as the last element;
            // from here calculationValues is one longer than the measurement list, and the bar
            // loops stop before that last element.
            if (newValues.Length != calculationValues.Length + 1)
            {
                newValues = new double[calculationValues.Length + 1];
            }

            calculationValues.CopyTo(newValues, 0);
            newValues[newValues.Length - 1] = largestValue;
            calculationValues = newValues;

            // Because of the mirrored entry this is false only when every value is zero.
            isMinUnderZero = calculationValues.Min() < 0;

            double measurementLength = 0;
            newStackPanel.Orientation = Orientation.Horizontal;

            // Each bar is as wide as the calculation title measured at font size BarSize, so
            // longer titles give wider bars and a wider graph.
            TextBlock HolderTextBlock = new TextBlock();
            HolderTextBlock.Text = Calculation.Title;
            HolderTextBlock.FontSize = BarSize;
            HolderTextBlock.Measure(new Windows.Foundation.Size(double.PositiveInfinity, double.PositiveInfinity));
            measurementLength = HolderTextBlock.DesiredSize.Width;


            // The mirrored entry is measured too, so its label width also limits the font size.
            fontSize = FindFontSize(calculationValues, mask, measurementLength);

            // The mirrored entry gets no bar, so it is left out of the width.
            newStackPanel.Width = (calculationValues.Length - 1) * measurementLength;

            // Example: a graph height of 250 and labels 20 high leave 210 pixels; a negative
            // result is replaced by 1.
            actualHeight = MainPage.DesiredBarGraphHeight - (lastFontHeightUsed * 2);
            if (actualHeight < 0) actualHeight = 1;
            offsetForMargin = lastFontHeightUsed;

            // Pixels per unit. With the mirrored entry the range is twice the largest magnitude:
            // {-8, 3} with 210 pixels gives range 16 and scalar 13.125.
            range = Math.Abs(calculationValues.Min() - calculationValues.Max());

            scalar = actualHeight / range;

            /* line of all zeroes */
            stackline.Width = (newStackPanel.Width);
            stackline.Height = (newStackPanel.Height);
            // The band is CalculationRectangleHeight tall, spans the graph width and uses the
            // calculation's color; the title is centered on it.
            lineRect = new Rectangle();
            lineRect.Height = CalculationRectangleHeight;
            lineRect.Width = stackline.Width;
            lineRect.Fill = new SolidColorBrush(Calculation.Color);
            stackline.Children.Add(lineRect);

            CalcWords = new TextBlock();
            CalcWords.HorizontalAlignment = HorizontalAlignment.Center;
            CalcWords.VerticalAlignment = VerticalAlignment.Center;
            CalcWords.FontStretch = FontStretch.Expanded;

            // All-positive graphs put the band at the bottom, all-negative ones at the top and
            // mixed ones in the middle, matching how the bars are placed below.
            if (AllPositive)
            {
                lineRect.VerticalAlignment = VerticalAlignment.Bottom;
                CalcWords.VerticalAlignment = VerticalAlignment.Bottom;
                lineRect.Margin = new Thickness(0, 0, 0, testmargin);
                CalcWords.Margin = new Thickness(0, 0, 0, testmargin);
            }
            else if (AllNegative)
            {
                lineRect.VerticalAlignment = VerticalAlignment.Top;
                CalcWords.VerticalAlignment = VerticalAlignment.Top;
                lineRect.Margin = new Thickness(0, 0, 0, 0);
                CalcWords.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                lineRect.VerticalAlignment = VerticalAlignment.Center;
                CalcWords.VerticalAlignment = VerticalAlignment.Center;
                lineRect.Margin = new Thickness(0, 0, 0, 0);
                CalcWords.Margin = new Thickness(0, 0, 0, 0);
            }


            CalcWords.Text = Calculation.Title;
            CalcWords.Foreground = new SolidColorBrush(Calculation.TitleColor);

            stackline.Children.Add(CalcWords);


            // Keeps one Canvas per entry, mirrored one included, each with a TextBlock as its only
            // child; the styling loop reads that child at index 0 and leaves the last Canvas
            // unstyled.
            while (newStackPanel.Children.Count < calculationValues.Length)
            {
                newRect = new Canvas();
                words = new TextBlock();
                newRect.Children.Add(words);
                newStackPanel.Children.Add(newRect);
            }

            while (newStackPanel.Children.Count > calculationValues.Length)
            {
                newStackPanel.Children.RemoveAt(newStackPanel.Children.Count - 1);
            }

            // set the scaler down as a constant, then check all bars to see if they are below it.
            // if they are, then add to the scaler.
            BarScaler = 0;

            // Raises BarScaler until 2·h·scalar − label height + BarScaler is not negative for
            // every bar, so it ends at the largest need. Example: a value of 0.5 with scalar
            // 13.125 and label height 20 gives 13.125 − 20 = −6.875, so BarScaler becomes 7.
            for(int i = 0; i < calculationValues.Length - 1; i += 1)
            {
                barHeight = Math.Abs(calculationValues[i]);

                while ((((barHeight * scalar) * 2) - lastFontHeightUsed + BarScaler) < 0)
                {
                    BarScaler += 1;
                }
            }
            // Passes a copy without the mirrored entry, so selected measurements receive the plain
            // values before drawing.
            MatchMeastoCalc(calculationValues.Take(calculationValues.Length - 1).ToArray(), Calculation, MeasurementList);

            for (int i = 0; i < calculationValues.Length - 1; i += 1)
            {
                barHeight = 0;
                barPadding = 0;
                if (isMinUnderZero)
                {
                    if (calculationValues[i] >= 0)
                    {
                        offset = offsetForMargin + lineRect.Height / 2;
                        barPadding = Math.Abs(calculationValues.Min());
                    }
                    else if (calculationValues[i] < 0)
                    {
                        offset = offsetForMargin - (lineRect.Height/2 - 1);
                        barPadding = Math.Abs(calculationValues.Min() - calculationValues[i]);
                    }
                }
                barHeight = Math.Abs(calculationValues[i]);

                newRect = (Canvas)(newStackPanel.Children[i]);
                // Bars are bottom-aligned, so each case below positions a bar through its bottom
                // margin and height.
                newRect.VerticalAlignment = VerticalAlignment.Bottom;

                // In single-sign layouts the scale spans twice the largest magnitude, so the
                // height is doubled to let the largest bar fill the drawable area. Example: {2, 5}
                // with 210 pixels gives scalar 21, and the bar for 5 is 210 − 20 + BarScaler high.
                if (AllPositive)
                {
                    newRect.Margin = new Thickness(0, 0, 0, 0);
                    newRect.Height = (((barHeight * scalar) * 2) - lastFontHeightUsed) + BarScaler;
                }
                else if(AllNegative)
                {
                    // Bottom margin plus height equals the panel height plus 0.5, so every
                    // negative bar hangs from the top edge.
                    newRect.Margin = new Thickness(0, 0, 0, (((barHeight * scalar) * -2) + MyStackPanel.Height) + .5 + lastFontHeightUsed - BarScaler);
                    newRect.Height = (((barHeight * scalar) * 2) - lastFontHeightUsed) + BarScaler;
                }
                else if (calculationValues[i] >= 0)
                {
                    // A positive bar starts at the upper edge of the centered band: half the panel
                    // height plus half the band height, e.g. 125 + 15 = 140 for a 250-pixel panel.
                    newRect.Margin = new Thickness(0, 0, 0, (MyStackPanel.Height / 2) + (CalculationRectangleHeight / 2)); 
                    newRect.Height = (barHeight * scalar);

                }
                else
                {
                    // Margin plus height equals half the panel minus half the band plus 0.5, so a
                    // negative bar hangs down from the band's lower edge.
                    newRect.Margin = new Thickness(0, 0, 0, ((MyStackPanel.Height / 2) + (barHeight * scalar) * -1) + .5 - (CalculationRectangleHeight/2));
                    newRect.Height = (barHeight * scalar);

                }
                newRect.Width = measurementLength;

                newRect.UpdateLayout();
                // Bar color comes from the measurement at the same index with alpha forced to 255;
                // MeasurementList must have at least as many entries as there are values.
                newRect.Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, MeasurementList[i].Color.R, MeasurementList[i].Color.G, MeasurementList[i].Color.B));
                words = (TextBlock)(newRect.Children[0]);
                words.TextAlignment = TextAlignment.Center;
                
                // Label placement inside the Canvas: below the bar when all values are negative,
                // above it when all are positive or this value is positive, below a negative bar
                // in mixed layouts, and at the band's upper edge for a zero in mixed layouts.
                if(AllNegative)
                {
                    // A zero pushes its label down by one label height instead of by the bar
                    // height.
                    if (calculationValues[i] == 0)
                    {
                        words.Margin = new Thickness(0, lastFontHeightUsed, 0, 0);
                    }
                    else
                    {
                        words.Margin = new Thickness(0, newRect.Height, 0, 0);
                    }
                }
                else if (AllPositive)
                {
                    if(calculationValues[i] == 0)
                    {
                        words.Margin = new Thickness(0, lastFontHeightUsed * -1, 0, 0);
                    }
                    else
                    {
                        words.Margin = new Thickness(0, lastFontHeightUsed * -1, 0, 0);
                    }
                }
                else if (calculationValues[i] > 0)
                {
                    //the text at the top of the bar is offset by the height of the font.
                    //the negative margin makes it go up.
                    words.Margin = new Thickness(0, lastFontHeightUsed * -1, 0, 0);
                }
                else if(calculationValues[i] < 0)
                {
                    //the text at the bottom of the bar is offset by the height of the element.
                    words.Margin = new Thickness(0, newRect.Height - 1, 0, 0);
                }
                else
                {
                    //the text at the middle of the bar is offset by 0.
                    newRect.Background = new SolidColorBrush(Windows.UI.Colors.Transparent);
                    // A zero in a mixed layout draws no bar, only its label.
                    newRect.Height = 0;

                    words.Margin = new Thickness(0, 0, 0, 0);

                }
                // The label is as wide as the bar and centered, black, at the graph's font size.
                words.Width = measurementLength;
                words.Foreground = new SolidColorBrush(Windows.UI.Colors.Black);
                words.FontSize = fontSize;
                Canvas.SetZIndex(words, 50);

                // since the bars do not show floating point, display rounded values 
                if (calculationValues[i] > 0)
                {
                    // The sign is restored from the magnitude: positive values show barHeight,
                    // while zero and negatives show its negation.
                    words.Text = barHeight.ToString(mask);
                }
                else
                {
                    words.Text = (barHeight * -1).ToString(mask);
                }
            }

            // Returns the panel it was given, now filled.
            return newStackPanel;

        }

        /// <summary>
        /// Turns a formula into a plain expression by replacing each R, T or A token with the
        /// measurement's averaged reflectance, transmittance or absorbance at that wavelength. A
        /// null Mode returns the formula untouched. The three Mode branches run the same
        /// substitutions in the same R, T, A order.
        /// </summary>
        public static string ReplaceWavelengthsWithValues(Measurement aMeasurement, string aFormula)
        {
            if (aMeasurement.Mode == null)
                return aFormula;

            string tempString = "";

            // A Reflectance measurement with no uppercase R anywhere in the formula, or a
            // Transmittance one with no uppercase T, yields the expression 0; string Contains is
            // case-sensitive here, unlike the token regexes.
            if(aMeasurement.Mode.Contains("Reflectance") && !aFormula.Contains("R"))
            {
                return "0";
            }
            if (aMeasurement.Mode.Contains("Transmittance") && !aFormula.Contains("T"))
            {
                return "0";
            }

            string tempkey = aMeasurement.UniqueID.ToString() + aFormula;

            // Comparing with the same formula appended on both sides is the same as comparing the
            // IDs; the current measurement is always substituted afresh and not cached.
            if (aMeasurement.UniqueID.ToString() + aFormula == CurrentMeas.ToString() + aFormula)
            {

                string aTempformula = "";

            if ((aMeasurement.Mode == "Reflectance"))
            {
                aTempformula = GetResults("Reflectance", regexR, aMeasurement.ReflectanceData, aFormula);
                    aTempformula = GetResults("Transmittance", regexT, aMeasurement.TransmittanceData, aTempformula);
                    aTempformula = GetResults("Absorbance", regexA, aMeasurement.AbsorbanceData, aTempformula);
                    aFormula = aTempformula;
            }
            else if ((aMeasurement.Mode == "Transmittance"))
            {
                    aTempformula = GetResults("Reflectance", regexR, aMeasurement.ReflectanceData, aFormula);
                    aTempformula = GetResults("Transmittance", regexT, aMeasurement.TransmittanceData, aTempformula);
                    aTempformula = GetResults("Absorbance", regexA, aMeasurement.AbsorbanceData, aTempformula);
                    aFormula = aTempformula;
            }
            else
            {
                    aTempformula = GetResults("Reflectance", regexR, aMeasurement.ReflectanceData, aFormula);
                    aTempformula = GetResults("Transmittance", regexT, aMeasurement.TransmittanceData, aTempformula);
                    aTempformula = GetResults("Absorbance", regexA, aMeasurement.AbsorbanceData, aTempformula);
                    aFormula = aTempformula;
            }
            }
            else
            {

                // Any other measurement reuses a cached result for the same ID and formula.
                if (ResultDict.TryGetValue(tempkey, out tempString))
                {

                    return tempString;
                }
                else
                {

                    string tempself = "";

                    
                    if ((aMeasurement.Mode == "Reflectance"))
                    {
                        tempself = GetResults("Reflectance", regexR, aMeasurement.ReflectanceData, aFormula);
                        tempself = GetResults("Transmittance", regexT, aMeasurement.TransmittanceData, tempself);
                        tempself = GetResults("Absorbance", regexA, aMeasurement.AbsorbanceData, tempself);
                        aFormula = tempself;
                    }
                    else if ((aMeasurement.Mode == "Transmittance"))
                    {
                        tempself = GetResults("Reflectance", regexR, aMeasurement.ReflectanceData, aFormula);
                        tempself = GetResults("Transmittance", regexT, aMeasurement.TransmittanceData, tempself);
                        tempself = GetResults("Absorbance", regexA, aMeasurement.AbsorbanceData, tempself);
                        aFormula = tempself;
                    }
                    else
                    {
                        tempself = GetResults("Reflectance", regexR, aMeasurement.ReflectanceData, aFormula);
                        tempself = GetResults("Transmittance", regexT, aMeasurement.TransmittanceData, tempself);
                        tempself = GetResults("Absorbance", regexA, aMeasurement.AbsorbanceData, tempself);
                        aFormula = tempself;
                    }

                    // After adding, one entry is removed whenever the count passes 500, so the
                    // cache holds at most 500.
                    ResultDict.Add(tempkey, aFormula);
                    if(ResultDict.Count > 500)
                    {
                        var lastEntry = ResultDict.Last();
                        ResultDict.Remove(lastEntry.Key);

                    }
                }
            }

            return aFormula;
        }

        /// <summary>
        /// Replaces every token matched by aRegEx with the average at that wavelength, with aMode
        /// choosing how to average. Tokens outside the spectrum's wavelength range, or any token
        /// when aSpectra is null, become 0. The search restarts from the beginning after each
        /// replacement and ends because each pass removes one letter and its digits. Example:
        /// R550/R650 with an average of 42.1 at 550 becomes 42.1/R650 after the first pass.
        /// </summary>
        static string GetResults(string aMode, Regex aRegEx, SpectrometerData aSpectra, string aInput)
        {
            string results = aInput;
            double min = 0;
            double max = 0;
            if(aSpectra != null)
            {
                min = aSpectra.Wavelengths.Min();
                max = aSpectra.Wavelengths.Max();
            }
            Match m = aRegEx.Match(aInput);
            while (m.Success)
            {
                // A digit run too large for an int makes Int32.Parse throw.
                int tempWavelength = Int32.Parse(m.Value);
                double AvgValue = 0;

                if (aSpectra == null)
                {
                    AvgValue = 0;
                }
                else if ((tempWavelength >= min) && (tempWavelength <= max))
                {
                    AvgValue = GetAverageValueForWavelength(aMode, aSpectra, tempWavelength);
                }

                // m.Index − 1 is the token letter, so the letter and its digits are both replaced
                // by the formatted number.
                results = results.Substring(0, m.Index - 1) + AvgValue.ToString() + results.Substring(m.Index + m.Length);

                m = aRegEx.Match(results);
            }

            return results;
        }

        /// <summary>
        /// Averages the adjusted values of every sample whose wavelength rounds to aWavelength,
        /// scaling each Absorbance sample by 3/100 first. Example: samples at 549.6 and 550.4 with
        /// 40 and 44 give 42 in other modes, and for Absorbance 1.2 and 1.32, averaging 1.26. With
        /// no matching samples the result is 0.
        /// </summary>
        public static double GetAverageValueForWavelength(string aMode, SpectrometerData aData, int aWavelength)
        {
            List<int> indexes;
            double result;
            float count;
            // The index list comes from the shared cache when present; otherwise the wavelengths
            // are scanned once and the list stored, even when it is empty.
            if (!wavelengthIndexes.TryGetValue(aWavelength, out indexes))
            {

                indexes = new List<int>();

                for (int i = 0; i < aData.Wavelengths.Length; ++i)
                {
                    if (Math.Round(aData.Wavelengths[i]) == aWavelength)
                    {
                        indexes.Add(i);
                    }
                }

                wavelengthIndexes.Add(aWavelength, indexes);
            }

            result = 0;
            count = 0;

            if (aData == null)
            {
                count = 0;
            }
            else
            {
                foreach (int index in indexes)
                {
                    if (aMode == "Absorbance")
                    {
                        result += aData.AdjustedValues[index] * 3 / 100;
                    }
                    else
                    {
                        result += aData.AdjustedValues[index];
                    }
                    ++count;
                }
            }

            if (count > 0)
            {
                // The sum is narrowed to float before dividing, so the average has float
                // precision; dividing and then multiplying by 100 leaves the value as it is.
                result = (float)result / count / 100d * 100d;
            }

            return result;
        }

        /// <summary>
        /// Like GetAverageValueForWavelength, but uses the unadjusted Values, truncates each sample
        /// wavelength to an int instead of rounding, and for Absorbance returns the base-10
        /// logarithm of the mean. Example: a mean of 100 gives 2.
        /// </summary>
        public static double GetAverageValueForWavelengthRAW(string aMode, SpectrometerData aData, int aWavelength)
        {
            List<int> indexes;
            double result;
            float count;
            if (!wavelengthIndexes.TryGetValue(aWavelength, out indexes))
            {

                indexes = new List<int>();

                for (int i = 0; i < aData.Wavelengths.Length; ++i)
                {
                    if ((int)aData.Wavelengths[i] == aWavelength)
                    {
                        indexes.Add(i);
                    }
                }

                wavelengthIndexes.Add(aWavelength, indexes);
            }

            result = 0;
            count = 0;

            if (aData == null)
            {
                count = 0;
            }
            else
            {
                foreach (int index in indexes)
                {

                    result += aData.Values[index];

                    ++count;
                }
            }

            // With no matching samples this is 0 divided by 0, giving NaN; the logarithm step
            // below is then skipped because count is 0.
            result = result / count;

            if (count > 0 && aMode == "Absorbance" && result != 0)
            {
                result = Math.Log10(result);
            }

            return result;
        }

        /// <summary>
        /// Judges a formula valid when, after substitution against a synthetic measurement, the
        /// script host runs it without throwing. The synthetic data uses the spectrometer's
        /// wavelengths with values 1 to n and the same data object for all three modes, so any
        /// in-range token becomes a nonzero number. Mode Absorbance avoids the early 0 result that
        /// Reflectance or Transmittance modes can produce. Nothing is awaited, so the task
        /// completes synchronously.
        /// </summary>
        public async static Task<Boolean> ValidateFormula(string formula)
        {
            Measurement testMeasurement = new Measurement();
            testMeasurement.Mode = "Absorbance";
            SpectrometerData specData = new SpectrometerData();
            specData.Wavelengths = Spectrometer.m_waveLengths;
            specData.AdjustedValues = new double[specData.Wavelengths.Length];
            specData.Values = new double[specData.Wavelengths.Length];

            for (int i = 0; i < Spectrometer.m_waveLengths.Length; ++i)
            {
                specData.AdjustedValues[i] = i+1;
                specData.Values[i] = i+1;
            }
            testMeasurement.AbsorbanceData = specData;
            testMeasurement.ReflectanceData = specData;
            testMeasurement.TransmittanceData = specData;

            string aformula = ReplaceWavelengthsWithValues(testMeasurement, formula);
            try
            {
                // Wrapping in parentheses and calling toString makes the formula a single
                // expression; any exception from runScript is treated as an invalid formula.
                String testjs = "(" + aformula + ").toString();";
                

                host.runScript(testjs);

            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one script that fills a zero-initialized results array with one entry per
        /// calculation and measurement in calculation-major order: entry c is calculation index ×
        /// measurement count + measurement index. Each entry is wrapped in try/catch, so a failing
        /// formula yields 0 without stopping the rest, and the final toString expression makes the
        /// script's result a comma-separated list. Example: 2 calculations and 3 measurements start
        /// with [0,0,0,0,0,0], and the second calculation fills entries 3 to 5.
        /// </summary>
        public static async Task<string> BuildJavaScriptForCalculation(List<Measurement> aMeasurements, List<Calculation> calcs, CancellationToken ct)
        {
            try
            {
                // Cancellation before or during building returns an empty string, while a failure
                // when running the script returns null; DrawValues and StoreValues stop at once
                // only on null and rely on their own cancellation checks otherwise.
                ct.ThrowIfCancellationRequested();
            } catch(Exception)
            {
                return "";
            }
            // string.Join over a new int array writes one 0 per entry.
            string javascript = "var results = [" + string.Join(',', new int[aMeasurements.Count * calcs.Count]) + "];";
            int c = 0;

            foreach (Calculation calc in calcs)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                } catch (Exception)
                {
                    return "";
                }
                string formula = calc.Equation;

                for (int i = 0; i < aMeasurements.Count; ++i)
                {
                    JavaMeasurement = aMeasurements[i];
                    string aformula = ReplaceWavelengthsWithValues(JavaMeasurement, formula);
                    javascript += "try { ";
                    javascript += "results[" + c.ToString() + "] = (" + aformula + "); ";
                    javascript += "} catch (err) { results[" + c.ToString() + "] = 0; };\r\n\r\n ";
                    ++c;
                }


            }
            javascript += "results.toString();";

            string result = null;

            try
            {
                result = host.runScript(javascript);
            }
            catch (Exception ex)
            {
            }

            return result;
        }

        /// <summary>
        /// Same script as BuildJavaScriptForCalculation without cancellation; the result is
        /// delivered only through the StringArrived event, and any exception from the script host
        /// or from raising the event is discarded.
        /// </summary>
        public async Task BuildJavaScriptForCalculationEx(List<Measurement> aMeasurements, List<Calculation> calcs)
        {
            string javascript = "var results = [" + string.Join(',', new int[aMeasurements.Count * calcs.Count]) + "];";
            int counter = 0;

            foreach (Calculation calc in calcs)
            {
                string formula = calc.Equation;

                for (int i = 0; i < aMeasurements.Count; ++i)
                {
                    JavaMeasurement = aMeasurements[i];
                    string aformula = ReplaceWavelengthsWithValues(JavaMeasurement, formula);
                    javascript += "try { ";
                    javascript += "results[" + counter.ToString() + "] = (" + aformula + "); ";
                    javascript += "} catch (err) { results[" + counter.ToString() + "] = 0; };\r\n\r\n ";
                    ++counter;
                }
            }
            javascript += "results.toString();\r\n";

            string result = null;

            try
            {
                result = host.runScript(javascript);
                StringArrived(result);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Receives the comma-separated script output raised by BuildJavaScriptForCalculationEx.
        /// </summary>
        public delegate void DataArrivedHandler(string e);
        public static event DataArrivedHandler StringArrived;

        /// <summary>
        /// Turns the script output into per-calculation arrays and redraws all graphs on the UI
        /// thread. MyStackPanel holds pairs of a bar StackPanel and a 50-pixel white separator, and
        /// StackpanelLine holds matching pairs of a band Grid and separator, so index 2·x holds
        /// calculation x's graph. Cancellation is checked before dispatching, inside the dispatched
        /// work and before each graph; a cancelled run stops at the next check and leaves graphs
        /// already drawn in place.
        /// </summary>
        async void DrawValues(string result, List<Calculation> aCalculationList, List<Measurement> aMeasurementList, CancellationToken ct)
        {
            if(result == null)
            {
                return;
            }
            try
            {
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {
                return;
            }
            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception)
                {
                    return;
                }
                //Display/Hide the text if there are calculations to calculate

                if (aCalculationList.Count != 0)
                {
                    // The no-measurements message shows only when calculations exist; with no
                    // calculations only the no-calculations message shows.
                    NoCalculationTextBlock.Visibility = Visibility.Collapsed;
                    if (aMeasurementList.Count != 0)
                    {
                        NoMeasurementTextBlock.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        NoMeasurementTextBlock.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    NoCalculationTextBlock.Visibility = Visibility.Visible;
                    NoMeasurementTextBlock.Visibility = Visibility.Collapsed;
                }

                //interpret the given result

                if (aMeasurementList.Count == 0)
                {
                    // With no measurements no graph is drawn, so Calculations is emptied.
                    Calculations = new List<Calculation>();
                }
                else
                {
                    Calculations = aCalculationList;
                }

                // MeasurementList becomes the same list object the caller passed, so the reversal
                // below changes the caller's list too.
                MeasurementList = aMeasurementList;
                //can't cancel this since it is throwing an error when cancelled and then immediatly being called again
                if (MeasurementList.Count() != 0)
                {
                    try
                    {
                        // When the first measurement has spectrum data it stays first and the rest
                        // are reversed; otherwise the whole list is reversed. The value arrays are
                        // reversed with the same kind of split further down, so index i of each
                        // array matches MeasurementList[i]. If reading the first item throws
                        // because it is null, that item is dropped and the rest reversed.
                        if (MeasurementList[0].SpectraData != null)
                        {
                            MeasurementList.Reverse(1, MeasurementList.Count - 1);
                        }
                        else
                        {
                            MeasurementList.Reverse(0, MeasurementList.Count);
                        }
                    }
                    catch (Exception)
                    {
                        if (MeasurementList[0] == null)
                        {
                            MeasurementList.RemoveAt(0);
                            MeasurementList.Reverse(0, MeasurementList.Count);
                        }
                    }
                }

                //split the result up into the values required for j measurements and k calculations.
                string[] splitResults = result.Split(',');
                double[] calculatedResults = new double[splitResults.Length];

                for (int i = 0; i < splitResults.Length; ++i)
                {
                    // Entries that fail to parse or are NaN become 0. Example: 1,2,3,4,5,6 for 2
                    // calculations and 3 measurements gives {1,2,3} and {4,5,6}.
                    if (!double.TryParse(splitResults[i], out calculatedResults[i]))
                    {
                        calculatedResults[i] = 0;
                    }

                    if (double.IsNaN(calculatedResults[i]))
                    {
                        calculatedResults[i] = 0;
                    }
                }


                int c = 0;
                calcSpecificValues = new List<double[]>();

                //check sizes to make sure they are correct.
                if ((CalculationList.Count != 0) && (MeasurementList.Count() != 0) && ((Calculations.Count() * MeasurementList.Count()) != calculatedResults.Length))
                {
                    return;
                }

                //move the results into smaller arrays that correspond to the average of each calculation
                try
                {
                    // Consumes results in the calculation-major order the script wrote them; too
                    // few results throw out of range and end the draw.
                    for (int i = 0; i < Calculations.Count; i++)
                    {
                        double[] measurements = new double[aMeasurementList.Count];
                        for (int j = 0; j < aMeasurementList.Count; ++j)
                        {
                            measurements[j] = calculatedResults[c];
                            c++;
                        }
                        calcSpecificValues.Add(measurements);
                    }
                }
                catch (Exception)
                {
                    return;
                }


                try
                {
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception)
                {
                    return;
                }

                if (calcSpecificValues.Count() != 0)
                {
                    for (int x = 0; x < calcSpecificValues.Count; x++)
                    {
                        double[] tempVals = calcSpecificValues[x];
                        if (MeasurementList.Count != 0)
                        {
                            // Each array's length must equal the measurement count, otherwise
                            // nothing more is drawn.
                            if (calcSpecificValues[x].Length != MeasurementList.Count)
                            {
                                return;
                            }

                            if (MeasurementList[0].SpectraData != null)
                            {

                                if (tempVals.Length > 1)
                                {
                                    Array.Reverse(tempVals, 1, tempVals.Length - 1);
                                    calcSpecificValues[x] = tempVals;
                                }
                            }
                            else
                            {
                                if (tempVals.Length > 1)
                                {
                                    Array.Reverse(tempVals, 0, tempVals.Length - 0);
                                    calcSpecificValues[x] = tempVals;
                                }
                            }
                        }
                    }
                }

                // Default label format with up to three decimals. It is not reset per calculation,
                // so a calculation without its own Mask uses the last Mask set before it.
                string mask = "0.###";

                if (TestCalcOnly == true)
                {
                    NoCalculationTextBlock.Visibility = Visibility.Collapsed;

                    MyStackPanel.Children.Clear();
                    StackpanelLine.Children.Clear();

                    // Writes the global height, which FindFontSize also checks for its 250 case.
                    MainPage.DesiredBarGraphHeight = 250;

                }

                double LineWidth = 0;

                // The panel height is set before the graphs are built because MakeBarGraph reads
                // it for bar margins.
                MyStackPanel.Height = MainPage.DesiredBarGraphHeight;

                //Now check for graphs that need to be added
                while ((MyStackPanel.Children.Count / 2) < calcSpecificValues.Count())
                {
                    // Adds a bar panel with separator and a band grid with separator for each
                    // missing calculation; the next loop removes surplus pairs from the front.
                    MyStackPanel.Children.Add(new StackPanel());
                    MyStackPanel.Children.Add(new Rectangle());
                    StackpanelLine.Children.Add(new Grid());
                    StackpanelLine.Children.Add(new Rectangle());
                }
                while ((MyStackPanel.Children.Count / 2) > calcSpecificValues.Count())
                {
                    MyStackPanel.Children.RemoveAt(0);
                    MyStackPanel.Children.RemoveAt(0);
                    StackpanelLine.Children.RemoveAt(0);
                    StackpanelLine.Children.RemoveAt(0);
                }

                if (MeasurementList.Count() != 0)
                {
                    int panelIndex = 0;
                    for (int x = 0; x < calcSpecificValues.Count; x++)
                    {
                        try
                        {
                            ct.ThrowIfCancellationRequested();
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        Grid stackline = (Grid)(StackpanelLine.Children[panelIndex]);
                        Windows.UI.Xaml.Controls.StackPanel newStackPanel = (Windows.UI.Xaml.Controls.StackPanel)(MyStackPanel.Children[panelIndex]);
                        if (Calculations[x].Mask != null)
                        {
                            mask = Calculations[x].Mask;
                        }

                        newStackPanel = MakeBarGraph(stackline, newStackPanel, calcSpecificValues[x], mask, Calculations[x], MeasurementList, calcSpecificValues);

                        Rectangle RectBetweenGraphsLine = (Rectangle)(MyStackPanel.Children[panelIndex + 1]);
                        RectBetweenGraphsLine.Fill = new SolidColorBrush(Windows.UI.Colors.White);
                        RectBetweenGraphsLine.Width = 50;
                        RectBetweenGraphsLine.Height = MainPage.DesiredBarGraphHeight;

                        LineWidth += 50 + newStackPanel.Width;

                        Rectangle RectBetweenGraphs = (Rectangle)(StackpanelLine.Children[panelIndex + 1]);
                        RectBetweenGraphs.Fill = new SolidColorBrush(Windows.UI.Colors.White);
                        RectBetweenGraphs.Width = 50;
                        RectBetweenGraphs.Height = MainPage.DesiredBarGraphHeight;

                        // Only the first graph and its band get a 13-pixel left margin.
                        if (panelIndex == 0)
                        {
                            newStackPanel.Margin = new Thickness(13, 0, 0, 0);
                            stackline.Margin = new Thickness(13, 0, 0, 0);
                        }

                        // Steps over the separator to the next graph's pair.
                        panelIndex = panelIndex + 2;
                    }
                }
                else
                {
                    int i = 0;
                    for(int x = 0; x < calcSpecificValues.Count; x++)
                    {
                        try
                        {
                            ct.ThrowIfCancellationRequested();
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        Grid stackline = (Grid)(StackpanelLine.Children[i]);
                        Windows.UI.Xaml.Controls.StackPanel newStackPanel = (Windows.UI.Xaml.Controls.StackPanel)(MyStackPanel.Children[i]);
                        if (Calculations[x].Mask != null)
                        {
                            mask = Calculations[x].Mask;
                        }

                        newStackPanel = MakeBarGraph(stackline, newStackPanel, calcSpecificValues[x], mask, Calculations[x], MeasurementList, calcSpecificValues);

                        Rectangle RectBetweenGraphsLine = (Rectangle)(MyStackPanel.Children[i + 1]);
                        RectBetweenGraphsLine.Fill = new SolidColorBrush(Windows.UI.Colors.White);
                        RectBetweenGraphsLine.Width = 50;
                        RectBetweenGraphsLine.Height = MainPage.DesiredBarGraphHeight;

                        LineWidth += 50 + newStackPanel.Width;

                        Rectangle RectBetweenGraphs = (Rectangle)(StackpanelLine.Children[i + 1]);
                        RectBetweenGraphs.Fill = new SolidColorBrush(Windows.UI.Colors.White);
                        RectBetweenGraphs.Width = 50;
                        RectBetweenGraphs.Height = MainPage.DesiredBarGraphHeight;

                        if (i == 0)
                        {
                            newStackPanel.Margin = new Thickness(13, 0, 0, 0);
                            stackline.Margin = new Thickness(13, 0, 0, 0);
                        }

                        i = i + 2;
                    }
                }
            });
        }

        /// <summary>
        /// Entry point for a redraw: builds the measurement list, cancels any update in flight,
        /// runs the combined script and hands its output to DrawValues. It does nothing unless the
        /// main page is the Measure page.
        /// </summary>
        public async Task UpdateGraph(List<Measurement> aMeasurementList, List<Calculation> aCalculationList, Measurement aMeasurement)
        {
            if (MainPage.CurrentPageName != "Measure")
                return;

            MainPage.UpdateCalcs = false;

            CurrentMeas = aMeasurement.UniqueID;

            // Scope measurements are excluded, and the given measurement is put first unless it is
            // Scope.
            UpdateBarGraphMeasurementList = new List<Measurement>(aMeasurementList.Where(x => x.Mode != "Scope"));
            if (aMeasurement.Mode != "Scope")
            {
                UpdateBarGraphMeasurementList.Insert(0, aMeasurement);
            }

            // Without live preview the given measurement is removed again, so only the listed
            // measurements are graphed.
            if (App.AppData.ApplicationSettings.LivePreview == false)
            {
                if (aMeasurement.Mode != "Scope")
                    UpdateBarGraphMeasurementList.RemoveAt(0);
            }
            else
            {
                // With live preview, an empty list, a first measurement without spectrum data, or
                // one whose first and 21st points sum to zero ends the call without redrawing; an
                // empty spectrum only drops that measurement.
                if (UpdateBarGraphMeasurementList.Count == 0)
                {
                    return;
                }

                if(UpdateBarGraphMeasurementList[0].SpectraData == null)
                {
                    UpdateBarGraphMeasurementList.RemoveAt(0);
                    return;
                }

                if (UpdateBarGraphMeasurementList[0].SpectraData.Count == 0)
                {
                    UpdateBarGraphMeasurementList.RemoveAt(0);
                }
                else if ((UpdateBarGraphMeasurementList[0].SpectraData[0].Value + UpdateBarGraphMeasurementList[0].SpectraData[20].Value) == 0)
                {
                    return;
                }
            }

            try
            {
                // A run still in flight is cancelled, and after a 100 ms delay a new token source
                // replaces it.
                if (updatingGraphs == true)
                {
                    UpdatetokenSource.Cancel();
                    await Task.Delay(100);
                    updatingGraphs = false;
                }

                UpdatetokenSource = new CancellationTokenSource();
                CancellationToken ct = UpdatetokenSource.Token;

                updatingGraphs = true;

                // DrawValues is async void, so the continuation returns once DrawValues reaches
                // its dispatcher call, and updatingGraphs is cleared before drawing ends. The
                // continuation reads UpdateBarGraphMeasurementList at the moment it runs.
                await BuildJavaScriptForCalculation(UpdateBarGraphMeasurementList, aCalculationList, ct).ContinueWith(t =>
                {
                    DrawValues(t.Result, aCalculationList, UpdateBarGraphMeasurementList, ct);
                });

                updatingGraphs = false;
            }
            catch (Exception ex)
            {

            }
        }

		/// <summary>
		/// Same flow as UpdateGraph but without the page check or drawing: the output goes to
		/// StoreValues, which only updates selected measurements.
		/// </summary>
		public async Task UpdateCalculationValues(List<Measurement> aMeasurementList, List<Calculation> aCalculationList, Measurement aMeasurement)
        {
            CurrentMeas = aMeasurement.UniqueID;

            UpdateBarGraphMeasurementList = new List<Measurement>(aMeasurementList.Where(x => x.Mode != "Scope"));
            if (aMeasurement.Mode != "Scope")
            {
                UpdateBarGraphMeasurementList.Insert(0, aMeasurement);
            }

            if (App.AppData.ApplicationSettings.LivePreview == false)
            {
                if (aMeasurement.Mode != "Scope")
                    UpdateBarGraphMeasurementList.RemoveAt(0);
            }
            else
            {
                if (UpdateBarGraphMeasurementList.Count == 0)
                {
                    return;
                }

                // With live preview the first measurement is dropped when it is in Absorbance mode
                // and has no absorbance data or no adjusted values.
                if ((UpdateBarGraphMeasurementList[0].Mode == "Absorbance") && (UpdateBarGraphMeasurementList[0].AbsorbanceData == null))
                {
                    UpdateBarGraphMeasurementList.RemoveAt(0);
                }
                else if ((UpdateBarGraphMeasurementList[0].Mode == "Absorbance") && (UpdateBarGraphMeasurementList[0].AbsorbanceData.AdjustedValues == null))
                {
                    UpdateBarGraphMeasurementList.RemoveAt(0);
                }
            }

            try
            {
                if (updatingGraphs == true)
                {
                    UpdatetokenSource.Cancel();
                    await Task.Delay(100);
                    updatingGraphs = false;
                }

                UpdatetokenSource = new CancellationTokenSource();
                CancellationToken ct = UpdatetokenSource.Token;

                updatingGraphs = true;

                await BuildJavaScriptForCalculation(UpdateBarGraphMeasurementList, aCalculationList, ct).ContinueWith(t =>
                {
                    
                    StoreValues(t.Result, aCalculationList, UpdateBarGraphMeasurementList, ct);
                });
                updatingGraphs = false;
            }
            catch  (Exception ex)
            {
            }
        }

        /// <summary>
        /// Parses the script output as DrawValues does, with the same reversal of the measurement
        /// list and value arrays, then writes each calculation's values into the selected
        /// measurements. It runs on the continuation's thread and touches no UI element;
        /// Calculations is replaced but MeasurementList is not.
        /// </summary>
        async void StoreValues(string result, List<Calculation> aCalculationList, List<Measurement> aMeasurementList, CancellationToken ct)
        {
            if (result == null)
            {
                return;
            }
            try
            {
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {
                return;
            }

            if (aMeasurementList.Count == 0)
            {
                Calculations = new List<Calculation>();
            }
            else
            {
                Calculations = aCalculationList;
            }

            //can't cancel this since it is throwing an error when cancelled and then immediatly being called again
            if (aMeasurementList.Count() != 0)
            {
                // Reverses the caller's list in place, as DrawValues does.
                try
                {
                    if (aMeasurementList[0].SpectraData != null)
                    {
                        aMeasurementList.Reverse(1, aMeasurementList.Count - 1);
                    }
                    else
                    {
                        aMeasurementList.Reverse(0, aMeasurementList.Count);
                    }
                }
                catch (Exception)
                {
                    if (aMeasurementList[0] == null)
                    {
                        aMeasurementList.RemoveAt(0);
                        aMeasurementList.Reverse(0, aMeasurementList.Count);
                    }
                }
            }

            try
            {
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
                return;
            }

            //split the result up into the values required for j measurements and k calculations.
            string[] splitResults = result.Split(',');
            double[] calculatedResults = new double[splitResults.Length];

            for (int i = 0; i < splitResults.Length; ++i)
            {
                if (!double.TryParse(splitResults[i], out calculatedResults[i]))
                {
                    calculatedResults[i] = 0;
                }

                if (double.IsNaN(calculatedResults[i]))
                {
                    calculatedResults[i] = 0;
                }
            }

            try
            {
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
                return;
            }

            int c = 0;
            calcSpecificValues = new List<double[]>();

            //check sizes to make sure they are correct.
            if ((CalculationList.Count != 0) && (aMeasurementList.Count() != 0) && ((Calculations.Count() * aMeasurementList.Count()) != calculatedResults.Length))
            {
                return;
            }
            
            //move the results into smaller arrays that correspond to the average of each calculation
            try
            {
                // Calculation-major order matches the script; a short result throws out of range
                // and ends the call.
                for (int i = 0; i < Calculations .Count; i++)
                {
                    double[] measurements = new double[aMeasurementList.Count];
                    for (int j = 0; j < aMeasurementList.Count; ++j)
                    {
                        measurements[j] = calculatedResults[c];
                        c++;
                    }
                    calcSpecificValues.Add(measurements);
                }
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
                return;
            }

            if (calcSpecificValues.Count() != 0)
            {
                for (int x = 0; x < calcSpecificValues.Count; x++)
                {
                    double[] tempVals = calcSpecificValues[x];
                    if (aMeasurementList.Count != 0)
                    {
                        if (calcSpecificValues[x].Length != aMeasurementList.Count)
                        {
                            return;
                        }

                        if (aMeasurementList[0].SpectraData != null)
                        {

                            if (tempVals.Length > 1)
                            {
                                Array.Reverse(tempVals, 1, tempVals.Length - 1);
                                calcSpecificValues[x] = tempVals;
                            }
                        }
                        else
                        {
                            if (tempVals.Length > 1)
                            {
                                Array.Reverse(tempVals, 0, tempVals.Length - 0);
                                calcSpecificValues[x] = tempVals;
                            }
                        }
                    }
                }
            }

            if (aMeasurementList.Count != 0)
            {
                for (int x = 0; x < calcSpecificValues.Count; x++)
                {
                    try
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    // Values and measurements share the reversed order here.
                    MatchMeastoCalc(calcSpecificValues[x], Calculations[x], aMeasurementList);
                }
            }
        }


        /*  this function matches calculation values to measurements. */
        void MatchMeastoCalc(double[] calculationValues, Calculation calc, List<Measurement> aMeasurementList)
        {
            // For each value, finds the selected measurement with the same UniqueID as the
            // measurement at that index and sets the value under the calculation's Title,
            // replacing any earlier one, so calculations sharing a Title overwrite each other.
            // Unselected measurements are skipped, and aMeasurementList must be at least as long
            // as the values.
            for (int i = 0; i < calculationValues.Length; i++)
            {
                Measurement selectedMeasurement = MainPage.SelectedMeasurements.FirstOrDefault(Measurement => Measurement.UniqueID.Equals(aMeasurementList[i].UniqueID));
                if (selectedMeasurement != null)
                {
                    if (selectedMeasurement.CalculationValues.ContainsKey(calc.Title))
                    {
                        selectedMeasurement.CalculationValues.Remove(calc.Title);
                        selectedMeasurement.CalculationValues.Add(calc.Title, calculationValues[i]);
                    }
                    else
                    {
                        selectedMeasurement.CalculationValues.Add(calc.Title, calculationValues[i]);
                    }
                }
            }
        }
        private void HideNoCalculationText()
        {
            NoCalculationTextBlock.Visibility = Visibility.Collapsed;
            NoCalculationTextBlock.Text = "";
        }
    }
}
