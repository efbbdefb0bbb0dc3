/*
 * Draws spectrometer measurements as XAML Path lines on DrawingPanel. Axis labels go in XAxis and
 * YAxis1, faint grid lines in drawingGrid, calculation bars in CalculationGrid and peak labels in
 * PeakGrid. Measurements, Paths and the children of DrawingPanel are parallel lists with one entry
 * per drawn slot, and an absorbance measurement can take up to three consecutive slots. The
 * drawing methods turn MainPage.LineGraphSettings' visible wavelength window into start and end
 * indices of a wavelength array, share a cache of those indices, and place most values against the
 * static MaxPercent scale. ScanForMaxValue refits that scale and then schedules UpdateGraphs for
 * the axes and, after a one-second debounce in AdjustYAxis, UpdateAllLines for the lines; both
 * cancel the token of a run still in progress before starting. Scroll and zoom changes are
 * coalesced into one idle-time UpdateGraphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SpectraSnap.Utils;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

// The User Control item template is documented at https://go.microsoft.com/fwlink/?LinkId=234236

namespace SpectraSnap
{
    public sealed partial class MyGraph : UserControl
    {
        /// <summary>
        /// Replaced on every UpdateGraphs call; the previous source is cancelled only when
        /// updatingGraphs still shows a run in progress, and StaticUpdateGraphs polls its token
        /// between stages.
        /// </summary>
        private CancellationTokenSource UpdatetokenSource = new CancellationTokenSource();
        /// <summary>
        /// True while UpdateGraphs is starting or waiting on a redraw; a second call that sees it
        /// cancels the first run's token and waits 100 ms before starting its own.
        /// </summary>
        private bool updatingGraphs;
        /// <summary>
        /// Static, so shared by every MyGraph; when ScanForMaxValue changes the scale while
        /// AdjustingY is set, it raises CancelAdjusting and waits 110 ms before scheduling the
        /// redraws.
        /// </summary>
        private static bool AdjustingY = false, CancelAdjusting = false;
        private static double LowerMax = 100;
        private CancellationTokenSource tokenSource2 = new CancellationTokenSource();
        /// <summary>
        /// Static call counter for the AdjustYAxis debounce: only the call whose number is still
        /// current after its one-second wait goes on to redraw the lines.
        /// </summary>
        private static int lastRun = 0;
        /// <summary>
        /// Visible wavelength window, in nm, that the measurement paths were last rebuilt for;
        /// StaticUpdateGraphs rebuilds them when the current settings differ, and AdjustSizes
        /// stores the new window first so that comparison then finds no change.
        /// </summary>
        private int oldMinWavelength = 0, oldMaxWavelength = 0;
        /// <summary>
        /// Last non-zero size of DrawingPanel, recorded by StaticUpdateGraphs; every line point is
        /// scaled into this box, so until the first successful update both are 0 and lines collapse
        /// to the origin.
        /// </summary>
        private double LastDrawingPanelHeight, LastDrawingPanelWidth;
        /// <summary>
        /// Static view geometry shared by all instances and recomputed by StaticUpdateGraphs,
        /// UpdateVerticalBars and UpdatePeaks. With window 400 to 900 nm, zoom 2 and horizontal
        /// offset 452 px: VirtualWidthPx is 1808, the left edge is 452/1808 = 0.25 of the range, so
        /// 525 nm, the right edge 1356/1808 = 0.75, so 775 nm, and XAxisWidthNm is 904/1808 × 500 =
        /// 250.
        /// </summary>
        private static double FirstWavelengthNm = 325, LastWavelengthNm = 1652, TotalWavelengthsNm = 1327, CanvasZoomPerc = 1,
                             CanvasWidthPx = 904, VirtualWidthPx = 904, OffsetPx = 0, XAxisUpperleftPos = 0, XAxisUpperleftPosNm = 325,
                             XAxisUpperRightPos = 0.99999999999999989, XAxisUpperRightPosNm = 1652, XAxisWidthPx = 904, XAxisWidthNm = 1327.0000000000002;

        /// <summary>
        /// Each pattern uses a lookbehind so the match holds only the digits after the letter, in
        /// either case: in "R550/T600" regexR matches "550" at index 1 and regexT matches "600".
        /// The calculation-bar code parses the match as the wavelength and uses match.Index - 1 to
        /// reach the letter itself.
        /// </summary>
        static Regex regexR = new Regex(@"(?<=R)\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static Regex regexT = new Regex(@"(?<=T)\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        static Regex regexA = new Regex(@"(?<=A)\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Static cache of peak-finding results shared by all instances, matched in UpdatePeaks by
        /// measurement UniqueID, the four peak settings and a sampled value; UpdatePeaks drops the
        /// oldest entry when the count passes 90.
        /// </summary>
        public static List<SingleListOfPeaks> ListofPeaks = new List<SingleListOfPeaks>();
        /// <summary>
        /// Labels placed during the current UpdatePeaks pass as (top in px, wavelength in nm); the
        /// list is replaced with an empty one at the start of each pass and used only to nudge
        /// overlapping labels.
        /// </summary>
        public static List<(double, double)> ListofTextBoxes = new List<(double, double)>();

        /// <summary>
        /// One entry per drawn slot, parallel to Paths and to DrawingPanel.Children, so index i in
        /// each refers to the same line. An absorbance measurement added while other slots exist
        /// appears two or three times in a row, once per series.
        /// </summary>
        public List<Measurement> Measurements = new List<Measurement>();
        /// <summary>
        /// Path objects in slot order; RemoveMeasurement removes the same index from this list,
        /// Measurements and DrawingPanel.Children, so all three must stay aligned.
        /// </summary>
        private List<Path> Paths = new List<Path>(30);

        /// <summary>
        /// Set when an idle-time redraw has been queued and cleared by IdleDispatchedHandler, so a
        /// burst of ViewChanged events queues a single UpdateGraphs.
        /// </summary>
        private bool lazyDrawingTriggered = false;

        private static bool NormMax = true, NormMin;
        /// <summary>
        /// MaxPercent is the top of the y scale for most lines: a value equal to it plots at the
        /// top of the panel and 0 at the bottom. Static, so every instance shares one scale, and
        /// ScanForMaxValue keeps it at 100 or more.
        /// </summary>
        private static double MaxPercent = 100, MinPercent = 0, oldMax = MaxPercent;

        /// <summary>
        /// Same cancel-and-restart scheme as UpdatetokenSource, for UpdateAllLines; its token is
        /// also handed to each UpdateMeasurementSeries so a newer pass can stop an older one
        /// partway through a line.
        /// </summary>
        private CancellationTokenSource UpdateLinestokenSource = new CancellationTokenSource();
        private bool updatingLines = false;
        /// <summary>
        /// Cache for the visible window: LastTargetNumMin and LastTargetNumMax hold the last
        /// requested min and max wavelengths, LastMin and LastMax the array indices they resolved
        /// to. Every method that finds these indices reads and writes the same four fields, so a
        /// lookup done by one is reused by the others while the settings stay the same.
        /// </summary>
        private double LastTargetNumMin = 0;
        private double LastMin = 3;
        private double LastTargetNumMax = 2047;
        private double LastMax = 3;

        /// <summary>
        /// Axis setup waits for Loaded because InitializeGraphs sizes its labels from the scroll
        /// viewer's ActualWidth and ActualHeight, which are only known after layout.
        /// </summary>
        public MyGraph()
        {
            this.InitializeComponent();
            Loaded += MyGraph_Loaded;
        }

        private void MyGraph_Loaded(object sender, RoutedEventArgs e)
        {
            // Static labels and grid lines are built first, then the full redraw relabels them for
            // the current zoom and offset.
            InitializeGraphs();
            UpdateGraphs();
        }
        //Draw static black lines behind data
        public void InitializeGraphs()
        {
            // Builds fixed y and x labels plus vertical grid lines before any zoom is applied;
            // StaticUpdateGraphs later overwrites their texts. The y labels run down from
            // MaxPercent in steps of a ninth of the range, so the lowest sits one step above 0:
            // with MaxPercent 100 they read 100, 89, 78, 67, 56, 44, 33, 22 and 11 %.
            float max = (float)MaxPercent;
            float min = 0;

            float minNm = MainPage.LineGraphSettings.MinVisibleWavelength;
            float maxNm = MainPage.LineGraphSettings.MaxVisibleWavelength;
            //First YAxis

            YAxis1.Children.Clear();
            float YAxis1TextBlockWidth = 40;
            var numberOfYTextBoxes = 9;
            // Each label is a ninth of the viewer height tall, so the stack of nine fills it.
            float resultY = (float)(MainScrollViewer.ActualHeight / numberOfYTextBoxes);
            float textBoxValRangeY = (max - min) / numberOfYTextBoxes;

            for (int i = 0; i < numberOfYTextBoxes; i++)
            {
                var newTextBox = new TextBlock();
                newTextBox.HorizontalTextAlignment = TextAlignment.Left;
                newTextBox.Width = YAxis1TextBlockWidth; newTextBox.Height = resultY;
                newTextBox.Text = (max - i * textBoxValRangeY).ToString("0.") + " %";
                YAxis1.Children.Add(newTextBox);
            }

            //Top TextBox
            XAxis.Children.Clear();
            double XAxisTextBlockWidth = 0;
            // Before the viewer is measured its width is 0, so a fixed 75 1/3 px is used, which is
            // 904 / 12, the unzoomed scroll width split among 12 labels.
            if (MainScrollViewer.ActualWidth == 0)
            {
                XAxisTextBlockWidth = 75 + 1.0F / 3.0F;
            }
            else
            {
                XAxisTextBlockWidth = MainScrollViewer.ActualWidth / 12;
            }
            var numberOfXTextBoxes = 12;
            // Labels step through the visible window in twelfths: for 325 to 1652 nm the step is
            // 110.58, giving 325, 436, 546 nm and so on, each printed with no decimals.
            float textBoxValRangeX = (maxNm - minNm) / numberOfXTextBoxes;
            for (int i = 0; i < numberOfXTextBoxes; i++)
            {
                var newTextBox = new TextBlock();
                newTextBox.HorizontalTextAlignment = TextAlignment.Left;
                newTextBox.Width = XAxisTextBlockWidth;
                newTextBox.Text = (minNm + i * textBoxValRangeX).ToString("0.") + " nm";
                XAxis.Children.Add(newTextBox);

                // One faint vertical line (alpha 20 of 255, black) through the centre of each
                // label cell, spanning the viewer's height; for 75 1/3 px cells, i × width + width
                // / 2 puts them at 37.7, 113 and 188.3 px.
                var line = new Line();
                line.X1 = i * XAxisTextBlockWidth + XAxisTextBlockWidth / 2;
                line.X2 = i * XAxisTextBlockWidth + XAxisTextBlockWidth / 2;
                line.Y1 = 0;
                line.Y2 = MainScrollViewer.ActualHeight;
                line.StrokeThickness = 2;
                line.Stroke = new SolidColorBrush(Windows.UI.Color.FromArgb(20, 0, 0, 0));
                drawingGrid.Children.Add(line);
            }

        }

        /// <summary>
        /// Restarts the axis and grid redraw. A run still flagged is cancelled and given 100 ms to
        /// notice, then a fresh token is made and StaticUpdateGraphs runs on the UI thread,
        /// directly when already there or queued at Low priority otherwise. Being async void,
        /// callers cannot wait for it or observe its exceptions.
        /// </summary>
        public async void UpdateGraphs()
        {
            if (updatingGraphs)
            {
                UpdatetokenSource.Cancel();
                await Task.Delay(100);
                updatingGraphs = false;
            }
            UpdatetokenSource = new CancellationTokenSource();
            var ct = UpdatetokenSource.Token;
            updatingGraphs = true;
            if (Dispatcher.HasThreadAccess)
            {
                StaticUpdateGraphs(this, ct);
            }
            else
            {
                // Task.Run does not unwrap the IAsyncAction returned by RunAsync, so this await
                // ends once the work is queued, not once StaticUpdateGraphs has run.
                await Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    StaticUpdateGraphs(this, ct);
                }));
            }
            updatingGraphs = false;
        }

        /// <summary>
        /// Debounce for y-axis changes: each call bumps the static counter, waits one second, and
        /// redraws every line only if no newer call arrived. Three calls within a second are
        /// numbered 1, 2 and 3, and only the third, still seeing 3, calls UpdateAllLines.
        /// </summary>
        public async void AdjustYAxis()
        {
            lastRun++;
            int startLength = lastRun;
            await Task.Delay(1000);
            if (startLength == lastRun)
            {
                UpdateAllLines();
                // Only a call that won the debounce wraps the counter to 0 after 1000, so
                // numbering restarts at 1 with the next call.
                if (lastRun > 1000)
                {
                    lastRun = 0;
                }
            }
        }

        /// <summary>
        /// Records the current wavelength window so that StaticUpdateGraphs does not rebuild a
        /// second time, then re-adds every measurement against the new window. The live trace in
        /// Scope mode keeps its slot, since AddMeasurement would not add it back.
        /// </summary>
        public void AdjustSizes()
        {
            oldMinWavelength = MainPage.LineGraphSettings.MinVisibleWavelength;
            oldMaxWavelength = MainPage.LineGraphSettings.MaxVisibleWavelength;
            // Each rebuilt measurement is appended again, so its slots move to the end of
            // Measurements, Paths and DrawingPanel.Children. An absorbance measurement held in
            // several slots is met once per slot in the copy; each time, RemoveMeasurement drops
            // all of its slots and AddMeasurement adds them back.
            foreach (var meas in new List<Measurement>(Measurements))
            {
                if (meas.Mode == "Scope") continue;
                RemoveMeasurement(meas);
                AddMeasurement(meas);
            }
        }

        /// <summary>
        /// Full redraw of everything except the measurement lines, run on the UI thread with the
        /// token from UpdateGraphs. In order it records the panel size, clears grid lines,
        /// refreshes the window-index cache and view geometry, relabels the x axis, sizes and
        /// relabels the y axis, draws calculation bars, rebuilds the paths if the wavelength window
        /// changed, and refreshes or clears peak labels. Cancellation is checked between stages; a
        /// cancelled run returns and leaves whatever it drew so far. Being static, it reaches the
        /// control only through the parameter.
        /// </summary>
        private static void StaticUpdateGraphs(MyGraph control, CancellationToken ct)
        {
            // Only the Measure page draws; on any other page the call does nothing.
            if (MainPage.CurrentPageName != "Measure") return;
            try
            {
                // ThrowIfCancellationRequested caught straight away works as an
                // IsCancellationRequested check; the same pattern is repeated at each later stage.
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {

                return;
            }
            // An unmeasured x axis means layout has not run yet, and the label positions below
            // come from layout, so nothing is drawn.
            if (control.XAxis.ActualWidth == 0)
            {
                return;
            }
            // The size is stored only when non-zero, so while the panel is collapsed the lines
            // keep scaling to the last real size.
            if (control.DrawingPanel.ActualHeight != 0)
            {
                control.LastDrawingPanelHeight = control.DrawingPanel.ActualHeight;
                control.LastDrawingPanelWidth = control.DrawingPanel.ActualWidth;
            }
            

            // Removes every grid line, including those from InitializeGraphs; the vertical and
            // horizontal lines are all added again below.
            control.drawingGrid.Children.Clear();
            float max = (float)MaxPercent;
            // Top of the OD axis, scaled with MaxPercent: 3 at 100, 3.6 at 120.
            float max2 = 3 * ((float)MaxPercent / 100);

            int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
            int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

            double closestMin = 0; double closestMax = 0;
            // The window is resolved to indices only when the requested wavelength changed since
            // the last lookup, and the result goes into the cache that the line-drawing methods
            // read. Each entry is cast to long before subtracting, so any fraction is dropped: for
            // a target of 325, entries 324.8 and 325.6 score 1 and 0, and 325.6 wins; ties keep
            // the earlier entry because OrderBy is stable. IndexOf then gives the chosen value's
            // first index. An empty array makes First throw.
            if (targetNumberMin == control.LastTargetNumMin)
            {
                closestMin = control.LastMin;
            }
            else
            {
                control.LastTargetNumMin = targetNumberMin;
                closestMin = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                control.LastMin = closestMin;
            }
            if (targetNumberMax == control.LastTargetNumMax)
            {
                closestMax = control.LastMax;
            }
            else
            {
                control.LastTargetNumMax = targetNumberMax;
                // Same nearest-value lookup for the upper end of the window.
                closestMax = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                control.LastMax = closestMax;
            }

            // Recomputes the view geometry from the settings and the scroll viewer; with no zoom
            // and offset 0 the view spans exactly the min to max wavelength and XAxisWidthNm
            // equals TotalWavelengthsNm. The unzoomed width is set to 904 px here rather than read
            // from layout.
            FirstWavelengthNm = MainPage.LineGraphSettings.MinVisibleWavelength;
            LastWavelengthNm = MainPage.LineGraphSettings.MaxVisibleWavelength;
            TotalWavelengthsNm = LastWavelengthNm - FirstWavelengthNm;
            CanvasZoomPerc = control.MainScrollViewer.ZoomFactor; //This is a value of 1 when there is no zoom applied. 
            CanvasWidthPx = 904; //This is the width (in px) of the scrolling region when there is no zoom applied.
            VirtualWidthPx = CanvasWidthPx * CanvasZoomPerc;
            OffsetPx = control.MainScrollViewer.HorizontalOffset; //This is the px from the left 
            XAxisUpperleftPos = OffsetPx / VirtualWidthPx;
            XAxisUpperleftPosNm = TotalWavelengthsNm * XAxisUpperleftPos + FirstWavelengthNm;
            XAxisUpperRightPos = (OffsetPx + CanvasWidthPx) / VirtualWidthPx;
            XAxisUpperRightPosNm = TotalWavelengthsNm * XAxisUpperRightPos + FirstWavelengthNm;
            XAxisWidthPx = CanvasWidthPx;
            XAxisWidthNm = XAxisWidthPx / VirtualWidthPx * TotalWavelengthsNm;
            try
            {
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {

                return;
            }
            //Get & Set the XAxis of the graph
            //calculate the Px location of the edges of the XAxis

            int numberOfXTextBoxes = 12;

            //TextLabels first 
            bool FirstLoad = false;
            // FirstLoad is true only when YAxis1 had no labels on entry; it decides below whether
            // label blocks are created and appended or the existing ones are reused by index.
            if (control.YAxis1.Children.Count == 0)
            {

                FirstLoad = true;

            }
            TextBlock textBlock = null;
            double XAxisTextBlockWidth = 0;
            // Same fallback as InitializeGraphs: 75 1/3 px (904 / 12) before the viewer has a
            // width.
            if (control.MainScrollViewer.ActualWidth == 0)
            {
                XAxisTextBlockWidth = 75 + 1.0F / 3.0F;
            }
            else
            {
                XAxisTextBlockWidth = control.MainScrollViewer.ActualWidth / numberOfXTextBoxes;
            }

            //At the moment below statement Textbox's dont leave the screen
            //They dont compensate for the zoomfactor
            while (control.XAxis.Children.Count < numberOfXTextBoxes)
            {
                // Pads XAxis up to 12 blank labels; extra children are not removed, and only the
                // first 12 are relabelled below.
                var newTextBox = new TextBlock();
                newTextBox.HorizontalTextAlignment = TextAlignment.Left;
                newTextBox.Width = XAxisTextBlockWidth;
                newTextBox.Text = "";
                control.XAxis.Children.Add(newTextBox);
            }
            // Each label shows the wavelength under its own centre, so the texts follow zoom and
            // scroll while the blocks themselves stay put.
            for (int i = 0; i < numberOfXTextBoxes; i++)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception)
                {

                    return;
                }
                textBlock = (TextBlock)control.XAxis.Children[i];
                textBlock.Width = XAxisTextBlockWidth;
                //Get where the text block is located relative to the page.

                Point pt = textBlock.TransformToVisual(control.XAxis).TransformPoint(new Point(0, 0));

                // The block's left edge relative to XAxis plus half its width gives its centre,
                // which is then mapped through the scroll offset and zoomed width into nm. With no
                // zoom, offset 0 and the 325 to 1652 window, the first centre at 37.7 px is 37.7 /
                // 904 = 0.0417 of the range, and 325 + 55.3 = 380.3 is shown as "380nm".
                double textBlockXPosition = pt.X + textBlock.Width / 2;

                double textBlockXPosition2 = (OffsetPx + textBlockXPosition) / VirtualWidthPx;
                double textBlockXNmPosition = TotalWavelengthsNm * textBlockXPosition2 + FirstWavelengthNm;

                // In the "0nm" format the letters n and m are not format specifiers, so they are
                // copied after the rounded number.
                textBlock.Text = textBlockXNmPosition.ToString("0nm");


                var line = new Line();
                // Grid lines are placed by index and width, at each label cell's centre, not from
                // the transformed position.
                line.X1 = i * textBlock.Width + textBlock.Width / 2;
                line.X2 = i * textBlock.Width + textBlock.Width / 2;
                line.Y1 = 0;
                line.Y2 = control.MainScrollViewer.ActualHeight;
                line.StrokeThickness = 2;
                line.Stroke = new SolidColorBrush(Windows.UI.Color.FromArgb(20, 0, 0, 0));
                control.drawingGrid.Children.Add(line);
            }

            // Vertical mapping in unzoomed pixels: the visible height and top offset are divided
            // by the zoom, and the value per pixel is the scale top over the viewer height. The
            // *MinOffset values hold the value at the top of the view and the *MaxOffset values
            // the one at the bottom. With height 450, zoom 2 and vertical offset 450, 225 px are
            // visible starting 225 px down at 100/450 per px, so the view shows 50 down to 0 %, or
            // 1.5 down to 0 OD on a scale of 3.
            double YAxisZoomFactorHeight = control.MainScrollViewer.ViewportHeight / control.MainScrollViewer.ZoomFactor;
            double YAxisOffsetPx = control.MainScrollViewer.VerticalOffset / control.MainScrollViewer.ZoomFactor;
            double YAxisUnitsPerPx = max / control.MainScrollViewer.ActualHeight;
            double YAxisOdPerPx = max2 / control.MainScrollViewer.ActualHeight;
            double YAxisMinOffset = max2 - YAxisOffsetPx * YAxisOdPerPx;
            double YAxisMaxOffset = max2 - (YAxisOffsetPx + YAxisZoomFactorHeight) * YAxisOdPerPx;
            double YAxisMinOffset2 = max - YAxisOffsetPx * YAxisUnitsPerPx;
            double YAxisMaxOffset2 = max - (YAxisOffsetPx + YAxisZoomFactorHeight) * YAxisUnitsPerPx;

            //Textblock placements
            var TextBlockGraphYWidth = 40.0f;
            var TextBlockGraphAutoWidth = 50.0f;
            int numberOfYTextBoxes = 9;

            
            try
            {
                // Shorter controls get fewer y labels: above 500 px 9, above 400 px 7, above 200
                // px 5, otherwise 3. A 450 px control gets 7.
                if (control.ActualHeight > 500)
                {
                    numberOfYTextBoxes = 9;
                }
                else if (control.ActualHeight > 400)
                {
                    numberOfYTextBoxes = 7;
                }
                else if (control.ActualHeight > 300)
                {
                    numberOfYTextBoxes = 5;

                }
                else if (control.ActualHeight > 200)
                {
                    numberOfYTextBoxes = 5;

                }
                else
                {
                    numberOfYTextBoxes = 3;
                }
            }
            catch (Exception)
            {

                
            }
            // Value step between labels: 50 down to 0 over 5 labels is 10 per label. resultY is
            // each label's height, chosen so the labels fill the viewer.
            double textBoxValRangeY = (YAxisMinOffset2 - YAxisMaxOffset2) / numberOfYTextBoxes;
            double textBoxValRangeY2 = (YAxisMinOffset - YAxisMaxOffset) / numberOfYTextBoxes;
            float resultY = (float)(control.MainScrollViewer.ActualHeight / numberOfYTextBoxes);
            TextBlock textBox = null;

            // Trims labels from the front or appends blank ones until YAxis1 holds exactly the
            // chosen count; cancellation can stop it part way.
            while (control.YAxis1.Children.Count != numberOfYTextBoxes)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception)
                {

                    return;
                }
                //Clear all text boxes if updating based on screen ratio and more boxes suddenly need to be created
                if (control.YAxis1.Children.Count > numberOfYTextBoxes)
                {
                    control.YAxis1.Children.RemoveAt(0);
                }
                //Dynamically Create Text boxes to fill the amount neeeded to stretch across 
                else if (control.YAxis1.Children.Count < numberOfYTextBoxes)
                {

                    textBox = new TextBlock();
                    textBox.HorizontalTextAlignment = TextAlignment.Left; textBox.Width = TextBlockGraphYWidth; textBox.Height = resultY;
                    control.YAxis1.Children.Add(textBox);
                }
            }

            //Get heights of text boxes to create text box ranges 
            textBox = null;
            int gridLineCount = 0;
            // The scope modes label raw counts, with SpectrometerCommunication.MaxCountValue at
            // the top and no unit. For example, with a top of 4000, a 400 px viewer showing all of
            // its height and 5 labels, they read 4000, 3200, 2400, 1600 and 800.
            if (MainPage.CurrentMode == "Scope(Reflectance)" | MainPage.CurrentMode == "Scope(Transmittance)")
            {
                float scopemax = (float)SpectrometerCommunication.MaxCountValue;

                YAxisUnitsPerPx = scopemax / control.MainScrollViewer.ActualHeight;
                double YAxisMinOffset3 = scopemax - YAxisOffsetPx * YAxisUnitsPerPx;
                double YAxisMaxOffset3 = scopemax - (YAxisOffsetPx + YAxisZoomFactorHeight) * YAxisUnitsPerPx;
                double textBoxValRangeY3 = (YAxisMinOffset3 - YAxisMaxOffset3) / numberOfYTextBoxes;
                for (int i = 0; i < numberOfYTextBoxes; i++)
                {
                    try
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {

                        return;
                    }
                    // On a first load a new block is built and appended; otherwise the existing
                    // block at index i is relabelled and resized.
                    if (FirstLoad)
                    {
                        textBox = new TextBlock();
                        textBox.HorizontalTextAlignment = TextAlignment.Left; textBox.Width = TextBlockGraphYWidth; textBox.Height = resultY;
                    }
                    else
                    {
                        textBox = (TextBlock)control.YAxis1.Children[i];
                        textBox.Height = resultY;
                    }
                    textBox.Text = (YAxisMinOffset3 - i * textBoxValRangeY3).ToString("0.");
                    if (FirstLoad)
                    {
                        control.YAxis1.Children.Add(textBox);
                    }
                    if (FirstLoad)
                    {
                        textBox = new TextBlock();
                        textBox.HorizontalTextAlignment = TextAlignment.Left; textBox.Width = TextBlockGraphAutoWidth; textBox.Height = resultY;
                    }
                    else
                    {
                        textBox = (TextBlock)control.YAxis1.Children[i];
                        textBox.Height = resultY;
                    }

                    if (gridLineCount % 1 == 0)
                    {
                        // A faint horizontal line (alpha 15) 10 px below the top of each label
                        // cell, spanning the last known panel width; for 80 px cells they fall at
                        // 10, 90, 170 px and so on.
                        var line = new Line();
                        line.X1 = 0;
                        line.X2 = control.LastDrawingPanelWidth;
                        line.Y1 = resultY * i + 10;
                        line.Y2 = resultY * i + 10;
                        line.StrokeThickness = 2;
                        line.Stroke = new SolidColorBrush(Windows.UI.Color.FromArgb(15, 0, 0, 0));
                        control.drawingGrid.Children.Add(line);
                    }
                    gridLineCount++;

                }
            }
            else
            {
                for (int i = 0; i < numberOfYTextBoxes; i++)
                {
                    try
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {

                        return;
                    }
                    //Set the text boxes placements so that they fit in the XAxis
                    //Similarly adjust the YAxis
                    //Set the values of the text boxes so that they stroke through the graph currently visible
                    if (FirstLoad)
                    {
                        textBox = new TextBlock();
                        textBox.HorizontalTextAlignment = TextAlignment.Left;
                        textBox.VerticalAlignment = VerticalAlignment.Stretch;
                        textBox.TextAlignment = TextAlignment.Left;
                        textBox.Height = resultY;

                    }
                    else
                    {
                        textBox = (TextBlock)control.YAxis1.Children[i];

                        textBox.Height = resultY;
                    }
                    // The unit follows MainPage.CurrentMode, not the measurements' modes.
                    // Reflectance and Transmittance get percent labels 40 px wide, and any other
                    // mode gets OD labels 50 px wide. "0.##" keeps up to two decimals, so 9 labels
                    // on a scale of 3 read 3, 2.67, 2.33, 2, 1.67, 1.33, 1, 0.67 and 0.33 OD.
                    if (MainPage.CurrentMode == "Reflectance" || MainPage.CurrentMode == "Transmittance")
                    {
                        textBox.Width = TextBlockGraphYWidth;
                        textBox.Text = (YAxisMinOffset2 - i * textBoxValRangeY).ToString("0.") + " %";
                    }
                    else
                    {
                        textBox.Width = TextBlockGraphAutoWidth;
                        textBox.Text = (YAxisMinOffset - i * textBoxValRangeY2).ToString("0.##") + " OD";
                    }
                    //if its the first graphing pass, add the textboxes
                    if (FirstLoad)
                    {
                        control.YAxis1.Children.Add(textBox); ;
                    }

                    if (gridLineCount % 1 == 0)
                    {
                        var line = new Line();
                        line.X1 = 0;
                        line.X2 = control.LastDrawingPanelWidth;
                        line.Y1 = resultY * i + 10;
                        line.Y2 = resultY * i + 10;
                        line.StrokeThickness = 2;
                        line.Stroke = new SolidColorBrush(Windows.UI.Color.FromArgb(15, 0, 0, 0));
                        control.drawingGrid.Children.Add(line);
                    }
                    gridLineCount++;
                }
            }


            //Calculate & draw Calculation Bars
            control.CalculationGrid.Children.Clear();
            // Each selected calculation's equation is scanned for numbers after T, R and A. Each
            // number inside the visible window gets a bar 1 nm wide in the calculation's colour.
            if (MainPage.LineGraphSettings.DisplayCalculationBarsOnGraph)
            {
                foreach (var calculation in MainPage.SelectedCalculations)
                {
                    try
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {

                        return;
                    }
                    string equation = calculation.Equation;
                    //do paths
                    Match match = regexT.Match(equation);
                    // Loops until no T number is left; each pass rewrites the equation so the same
                    // match is not found again.
                    while (match.Success)
                    {
                        int wavelengthT = int.Parse(match.Value);
                        if (wavelengthT >= XAxisUpperleftPosNm && wavelengthT <= XAxisUpperRightPosNm)
                        {
                            // Pixels per nm across the visible window; the bar spans round(w -
                            // 0.5) ± 0.5 nm, and Math.Round takes halves to even. For w = 550 in
                            // an unzoomed 325 to 1652 window, 549.5 rounds to 550, so the bar
                            // covers 549.5 to 550.5 nm, starts at (549.5 - 325) × 904 / 1327 =
                            // 152.9 px and is 0.68 px wide.
                            double PixelOfNmT = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            double beforeT = Math.Round(wavelengthT - 0.5f) - 0.5f;
                            double afterT = Math.Round(wavelengthT - 0.5f) + 0.5f;
                            double beforeXPx2 = (beforeT - XAxisUpperleftPosNm) * PixelOfNmT;
                            double afterXPx2 = (afterT - XAxisUpperleftPosNm) * PixelOfNmT;
                            var newCalRec = new Rectangle();
                            newCalRec.Height = control.drawingGrid.Height;
                            newCalRec.Width = afterXPx2 - beforeXPx2;
                            newCalRec.Fill = new SolidColorBrush(calculation.Color);
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(newCalRec, beforeXPx2);
                            newCalRec.Opacity = 50;
                            control.CalculationGrid.Children.Add(newCalRec);
                        }
                        // The letter before the digits (at match.Index - 1) is cut out and the
                        // number kept, so "T550/T600" becomes "550/T600" and then "550/600". The
                        // numbers left behind carry no letter, so the R and A passes below do not
                        // match them again.
                        equation = equation.Substring(0, match.Index - 1) + wavelengthT.ToString() + equation.Substring(match.Index + match.Length);
                        match = regexT.Match(equation);
                    }
                    match = regexR.Match(equation);
                    // Same bar for each R number; numbers that followed T have already lost their
                    // letter.
                    while (match.Success)
                    {
                        int wavelengthR = int.Parse(match.Value);
                        if (wavelengthR >= XAxisUpperleftPosNm && wavelengthR <= XAxisUpperRightPosNm)
                        {
                            double PixelOfNmR = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            double beforeR = Math.Round(wavelengthR - 0.5f) - 0.5f;
                            double afterR = Math.Round(wavelengthR - 0.5f) + 0.5f;
                            double beforeXPx2 = (beforeR - XAxisUpperleftPosNm) * PixelOfNmR;
                            double afterXPx2 = (afterR - XAxisUpperleftPosNm) * PixelOfNmR;
                            var newCalRec = new Rectangle();
                            newCalRec.Height = control.drawingGrid.Height;
                            newCalRec.Width = afterXPx2 - beforeXPx2;
                            newCalRec.Fill = new SolidColorBrush(calculation.Color);
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(newCalRec, beforeXPx2);
                            newCalRec.Opacity = 50;
                            control.CalculationGrid.Children.Add(newCalRec);
                        }
                        equation = equation.Substring(0, match.Index - 1) + wavelengthR.ToString() + equation.Substring(match.Index + match.Length);
                        match = regexR.Match(equation);
                    }

                    match = regexA.Match(equation);
                    // Same bar for each A number, after the T and R numbers have lost their
                    // letters.
                    while (match.Success)
                    {
                        int wavelengthA = int.Parse(match.Value);
                        if (wavelengthA >= XAxisUpperleftPosNm && wavelengthA <= XAxisUpperRightPosNm)
                        {
                            double PixelOfNmA = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            double beforeA = Math.Round(wavelengthA - 0.5f) - 0.5f;
                            double afterA = Math.Round(wavelengthA - 0.5f) + 0.5f;
                            double beforeXPx2 = (beforeA - XAxisUpperleftPosNm) * PixelOfNmA;
                            double afterXPx2 = (afterA - XAxisUpperleftPosNm) * PixelOfNmA;
                            var newCalRec = new Rectangle();
                            newCalRec.Height = control.drawingGrid.Height;
                            newCalRec.Width = afterXPx2 - beforeXPx2;
                            newCalRec.Fill = new SolidColorBrush(calculation.Color); ;
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(newCalRec, beforeXPx2);
                            newCalRec.Opacity = 50;
                            control.CalculationGrid.Children.Add(newCalRec);
                        }
                        equation = equation.Substring(0, match.Index - 1) + wavelengthA.ToString() + equation.Substring(match.Index + match.Length);
                        match = regexA.Match(equation);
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
            // A change in the visible wavelength window is detected here, and every measurement's
            // path is then rebuilt from scratch. The list is copied first because
            // RemoveMeasurement and AddMeasurement both change Measurements. The live trace in
            // Scope mode keeps its slot, since AddMeasurement would not add it back.
            if (control.oldMinWavelength != MainPage.LineGraphSettings.MinVisibleWavelength ||
                  control.oldMaxWavelength != MainPage.LineGraphSettings.MaxVisibleWavelength)
            {
                // Recording the window before the loop means a later call with unchanged settings
                // skips this rebuild.
                control.oldMinWavelength = MainPage.LineGraphSettings.MinVisibleWavelength;
                control.oldMaxWavelength = MainPage.LineGraphSettings.MaxVisibleWavelength;
                foreach (var meas in new List<Measurement>(control.Measurements))
                {
                    if (meas.Mode == "Scope") continue;
                    control.RemoveMeasurement(meas);
                    control.AddMeasurement(meas);
                }
            }


            // Peak labels are redrawn with the new geometry, or removed when the setting is off.
            if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
            {
                control.UpdatePeaks();
            }
            else
            {
                control.PeakGrid.Children.Clear();
            }
        }

        //Redraw all lines
        private static async void MoveLines(MyGraph control)
        {
            // Redraws every slot's line in place, without adding or removing paths, after matching
            // the panel height to the viewer. Reflectance and Transmittance slots go through
            // UpdatePlot. Other slots with non-empty SpectraData, absorbance included, are redrawn
            // here from the raw values. An Absorbance slot with empty SpectraData redraws itself
            // and the next two slots, and any other slot ends the whole pass.
            control.DrawingPanel.Height = control.MainScrollViewer.ActualHeight;
            var tmpCount = control.Measurements.Count;
            for (int i = 0; i < control.Measurements.Count; i++)
            {
                // If the list size changes while drawing, a fresh pass is started after 100 ms.
                if (tmpCount != control.Measurements.Count)
                {
                    await Task.Delay(100);
                    MoveLines(control);
                }
                Measurement meas = control.Measurements[i];
                if (meas.Mode == "Reflectance")
                {
                    control.UpdatePlot(control.Paths[i], meas.ReflectanceData, meas.Color);
                }
                else if (meas.Mode == "Transmittance")
                {
                    control.UpdatePlot(control.Paths[i], meas.TransmittanceData, meas.Color);
                }
                else if (meas.SpectraData.Count() != 0)
                {
                    PathFigure myPathFigure = ((PathGeometry)control.Paths[control.Measurements.IndexOf(meas)].Data).Figures[0];
                    PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
                    if (myPathFigure.Segments != null)
                    {
                        var waveLengths = Spectrometer.m_waveLengths;
                        int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
                        int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

                        double closestMin = 0; double closestMax = 0;
                        if (targetNumberMin == control.LastTargetNumMin)
                        {
                            closestMin = control.LastMin;
                        }
                        else
                        {
                            control.LastTargetNumMin = targetNumberMin;
                            closestMin = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                            closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                            control.LastMin = closestMin;
                        }
                        if (targetNumberMax == control.LastTargetNumMax)
                        {
                            closestMax = control.LastMax;
                        }
                        else
                        {
                            control.LastTargetNumMax = targetNumberMax;
                            closestMax = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                            closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                            control.LastMax = closestMax;
                        }

                        double DifferenceBetween = closestMax - closestMin;

                        // This is due to the panel not updating fast enough in the case for the second measurement and above.
                        control.DrawingPanel.UpdateLayout();
                        // Y maps a value v to H - v / MaxPercent × H, so on a 400 px panel with
                        // MaxPercent 120 a value of 60 lands at 200. X spreads indices min to max
                        // across the width, so with indices 10 to 1010 on 900 px, index 510 is at
                        // 450. The loop stops one short of max, so the last point sits just left
                        // of the right edge.
                        Point localPoint = new Point();
                        localPoint.X = 0;
                        localPoint.Y = control.LastDrawingPanelHeight - meas.SpectraData[(int)closestMin].Value /
                                 MaxPercent * control.LastDrawingPanelHeight;
                        myPathFigure.StartPoint = localPoint;

                        for (int i2 = (int)closestMin; i2 < (int)closestMax; i2++)
                        {
                            MainChartData spectraData = meas.SpectraData[i2];
                            LineSegment myLineSegment = new LineSegment();
                            Point myPointCollection = new Point();
                            // keep first point in z-axis, multiple in y axis
                            //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                            myPointCollection.X = (i2 - closestMin) / DifferenceBetween * control.LastDrawingPanelWidth;
                            // keep first point in z-axis, multiple in y axis
                            //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                            myPointCollection.Y = control.LastDrawingPanelHeight - spectraData.Value / MaxPercent *
                                 control.LastDrawingPanelHeight;
                            myLineSegment.Point = myPointCollection;
                            myPathSegmentCollection.Add(myLineSegment);
                        }
                        myPathFigure.Segments = myPathSegmentCollection;
                    }
                }
                else if (meas.Mode == "Absorbance")
                {
                    control.UpdatePlot(control.Paths[i], meas.ReflectanceData, meas.Color);
                    // Expects reflectance, transmittance and absorbance in three consecutive
                    // slots, and moves i past the two extra slots it drew.
                    i += 1;
                    control.UpdatePlot(control.Paths[i], control.Measurements[i].TransmittanceData, control.Measurements[i].Color);
                    i += 1;
                    control.UpdatePlot(control.Paths[i], control.Measurements[i].AbsorbanceData, control.Measurements[i].Color);


                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Redraws only the calculation bars, with the same geometry and bar rules as
        /// StaticUpdateGraphs. When the setting is off it does nothing, so bars already drawn stay.
        /// </summary>
        public void UpdateVerticalBars()
        {
            if (MainPage.LineGraphSettings.DisplayCalculationBarsOnGraph)
            {
                // The view geometry is recomputed here as well, because this method also runs
                // outside StaticUpdateGraphs.
                FirstWavelengthNm = MainPage.LineGraphSettings.MinVisibleWavelength;
                LastWavelengthNm = MainPage.LineGraphSettings.MaxVisibleWavelength;
                TotalWavelengthsNm = LastWavelengthNm - FirstWavelengthNm;
                CanvasZoomPerc = MainScrollViewer.ZoomFactor; //This is a value of 1 when there is no zoom applied. 
                CanvasWidthPx = 904; //This is the width (in px) of the scrolling region when there is no zoom applied.
                VirtualWidthPx = CanvasWidthPx * CanvasZoomPerc;
                OffsetPx = MainScrollViewer.HorizontalOffset; //This is the px from the left
                XAxisUpperleftPos = OffsetPx / VirtualWidthPx;
                XAxisUpperleftPosNm = TotalWavelengthsNm * XAxisUpperleftPos + FirstWavelengthNm;
                XAxisUpperRightPos = (OffsetPx + CanvasWidthPx) / VirtualWidthPx;
                XAxisUpperRightPosNm = TotalWavelengthsNm * XAxisUpperRightPos + FirstWavelengthNm;
                XAxisWidthPx = CanvasWidthPx;
                XAxisWidthNm = XAxisWidthPx / VirtualWidthPx * TotalWavelengthsNm;
                CalculationGrid.Children.Clear();
                foreach (var calculation in MainPage.SelectedCalculations)
                {
                    string equation = calculation.Equation;
                    //do paths
                    Match match = regexT.Match(equation);
                    while (match.Success)
                    {
                        int wavelengthT = int.Parse(match.Value);
                        if (wavelengthT >= XAxisUpperleftPosNm && wavelengthT <= XAxisUpperRightPosNm)
                        {
                            double PixelOfNmT = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            double beforeT = Math.Round(wavelengthT - 0.5f) - 0.5f;
                            double afterT = Math.Round(wavelengthT - 0.5f) + 0.5f;
                            double beforeXPx2 = (beforeT - XAxisUpperleftPosNm) * PixelOfNmT;
                            double afterXPx2 = (afterT - XAxisUpperleftPosNm) * PixelOfNmT;
                            var newCalRec = new Rectangle();
                            newCalRec.Height = drawingGrid.Height;
                            newCalRec.Width = afterXPx2 - beforeXPx2;
                            newCalRec.Fill = new SolidColorBrush(calculation.Color);
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(newCalRec, beforeXPx2);
                            newCalRec.Opacity = 50;
                            CalculationGrid.Children.Add(newCalRec);
                        }
                        // Cuts out the T so the next match moves on, as in StaticUpdateGraphs.
                        equation = equation.Substring(0, match.Index - 1) + wavelengthT.ToString() + equation.Substring(match.Index + match.Length);
                        match = regexT.Match(equation);
                    }

                    match = regexR.Match(equation);
                    while (match.Success)
                    {
                        int wavelengthR = int.Parse(match.Value);
                        if (wavelengthR >= XAxisUpperleftPosNm && wavelengthR <= XAxisUpperRightPosNm)
                        {
                            double PixelOfNmR = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            double beforeR = Math.Round(wavelengthR - 0.5f) - 0.5f;
                            double afterR = Math.Round(wavelengthR - 0.5f) + 0.5f;
                            double beforeXPx2 = (beforeR - XAxisUpperleftPosNm) * PixelOfNmR;
                            double afterXPx2 = (afterR - XAxisUpperleftPosNm) * PixelOfNmR;
                            var newCalRec = new Rectangle();
                            newCalRec.Height = drawingGrid.Height;
                            newCalRec.Width = afterXPx2 - beforeXPx2;
                            newCalRec.Fill = new SolidColorBrush(calculation.Color);
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(newCalRec, beforeXPx2);
                            newCalRec.Opacity = 50;
                            CalculationGrid.Children.Add(newCalRec);
                        }
                        equation = equation.Substring(0, match.Index - 1) + wavelengthR.ToString() + equation.Substring(match.Index + match.Length);
                        match = regexR.Match(equation);
                    }

                    match = regexA.Match(equation);
                    while (match.Success)
                    {
                        int wavelengthA = int.Parse(match.Value);
                        if (wavelengthA >= XAxisUpperleftPosNm && wavelengthA <= XAxisUpperRightPosNm)
                        {
                            double PixelOfNmA = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            double beforeA = Math.Round(wavelengthA - 0.5f) - 0.5f;
                            double afterA = Math.Round(wavelengthA - 0.5f) + 0.5f;
                            double beforeXPx2 = (beforeA - XAxisUpperleftPosNm) * PixelOfNmA;
                            double afterXPx2 = (afterA - XAxisUpperleftPosNm) * PixelOfNmA;
                            var newCalRec = new Rectangle();
                            newCalRec.Height = drawingGrid.Height;
                            newCalRec.Width = afterXPx2 - beforeXPx2;
                            newCalRec.Fill = new SolidColorBrush(calculation.Color);
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(newCalRec, beforeXPx2);
                            newCalRec.Opacity = 50;
                            CalculationGrid.Children.Add(newCalRec);
                        }
                        equation = equation.Substring(0, match.Index - 1) + wavelengthA.ToString() + equation.Substring(match.Index + match.Length);
                        match = regexA.Match(equation);
                    }
                }
            }
        }

        /// <summary>
        /// Queued by ScrollViewer_ViewChanged to run when the dispatcher is idle; clearing the flag
        /// lets the next view change queue another redraw.
        /// </summary>
        public void IdleDispatchedHandler(IdleDispatchedHandlerArgs e)
        {
            UpdateGraphs();
            lazyDrawingTriggered = false;
        }

        /// <summary>
        /// Coalesces scroll and zoom events: only the first event after a redraw queues an
        /// idle-time UpdateGraphs and resets the zoom limit. The count is of slots, so an
        /// absorbance measurement with three series counts three. Under 10 slots allow zoom 10, 10
        /// to 19 allow 8, 20 to 50 allow 6, and over 50 allow 2.
        /// </summary>
        private async void ScrollViewer_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            if (!lazyDrawingTriggered)
            {
                lazyDrawingTriggered = true;
                Dispatcher.RunIdleAsync(IdleDispatchedHandler);

                //  if we add more than 10 measurements, limit the zoom.
                if (Measurements.Count < 10)
                {
                    MainScrollViewer.MaxZoomFactor = 10;
                }
                else if (Measurements.Count < 20)
                {
                    MainScrollViewer.MaxZoomFactor = 8;
                }
                else if (Measurements.Count > 50)
                {
                    MainScrollViewer.MaxZoomFactor = 2;

                }
                else
                {
                    MainScrollViewer.MaxZoomFactor = 6;
                }
            }

        }

        /// <summary>
        /// Redraws every line on a worker task, cancelling any pass still flagged as running. Slots
        /// are visited 100 ms apart and their drawing is marshalled to the UI thread. Slots with
        /// SpectraData use UpdateMeasurement; the others pick a series by mode and go through
        /// UpdateMeasurementSeries with the token, so a newer pass can stop them partway.
        /// </summary>
        public async void UpdateAllLines()
        {
            if (updatingLines)
            {
                UpdateLinestokenSource.Cancel();
                await Task.Delay(100);
                updatingLines = false;
            }
            UpdateLinestokenSource = new CancellationTokenSource();
            var ct = UpdateLinestokenSource.Token;
            // The dispatcher is captured so the worker can test HasThreadAccess on it.
            CoreDispatcher dispatch = Dispatcher;
            updatingLines = true;
            // Passing the token to Task.Run as well means a pass cancelled before it starts never
            // runs.
            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception)
                {

                    return;
                }
                // The list is changed on the UI thread, so it is copied there and the copy is
                // walked here.
                List<Measurement> measurements = null;
                await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => measurements = new List<Measurement>(Measurements));
                // slot is the position in the copy, which matches Measurements as long as the list
                // has not changed since the copy was taken.
                int slot = -1;
                foreach (Measurement meas in measurements)
                {
                    slot++;

                    //This is important to keep to prevent an error.
                    await Task.Delay(100);
                    try
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {

                        return;
                    }
                    // Any measurement with SpectraData goes through UpdateMeasurement, whatever
                    // its mode, and that method redraws the first slot the measurement holds.
                    if (meas.SpectraData != null)
                    {
                        if (dispatch.HasThreadAccess)
                        {
                            UpdateMeasurement(meas);
                        }
                        else
                        {
                            await Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                UpdateMeasurement(meas);
                            }));
                        }
                    }
                    else if (meas.Mode == "Reflectance")
                    {
                        if (dispatch.HasThreadAccess)
                        {
                            UpdateMeasurementSeries(meas, meas.ReflectanceData, ct);
                        }
                        else
                        {
                            await Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                UpdateMeasurementSeries(meas, meas.ReflectanceData, ct);
                            }));
                        }
                    }
                    else if (meas.Mode == "Transmittance")
                    {
                        if (dispatch.HasThreadAccess)
                        {
                            UpdateMeasurementSeries(meas, meas.TransmittanceData, ct);
                        }
                        else
                        {
                            await Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                UpdateMeasurementSeries(meas, meas.TransmittanceData, ct);
                            }));
                        }
                    }
                    else if (meas.Mode == "Absorbance")
                    {
                        // An absorbance measurement fills consecutive slots ending with
                        // [reflectance,] transmittance, absorbance, so the slot's distance from
                        // its last one picks the series.
                        int fromLast = measurements.LastIndexOf(meas) - slot;
                        // For slots 3, 4 and 5 holding one absorbance measurement, LastIndexOf
                        // gives 5: slot 3 is 2 from the last and draws reflectance, slot 4
                        // transmittance, slot 5 absorbance. A measurement in two slots, with no
                        // reflectance series, gets transmittance and then absorbance.
                        SpectrometerData data = fromLast == 0 ? meas.AbsorbanceData : fromLast == 1 ? meas.TransmittanceData : meas.ReflectanceData;
                        if (dispatch.HasThreadAccess)
                        {
                            UpdateMeasurementSeries(meas, data, ct);
                        }
                        else
                        {
                            await Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                            {
                                UpdateMeasurementSeries(meas, data, ct);
                            }));
                        }
                    }
                }
            }, UpdateLinestokenSource.Token);
            updatingLines = false;
        }

        //redraw a specific line
        public void UpdatePlot(Path Path, SpectrometerData spectrometerData, Windows.UI.Color color)
        {
            // Rebuilds the segments of an existing path from one series' AdjustedValues over the
            // visible window, keeping every point and using the MaxPercent scale; a null series
            // leaves the path unchanged. The path must already carry a PathGeometry with at least
            // one figure.
            if (spectrometerData == null) return;
            PathFigure myPathFigure = ((PathGeometry)Path.Data).Figures[0];
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            DrawingPanel.UpdateLayout();
            if (myPathFigure.Segments != null)
            {

                // This shouldnt be runngin every tiem.
                var waveLengths = Spectrometer.m_waveLengths;

                //Adjust for screen size
                int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
                int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

                double closestMin = 0; double closestMax = 0;
                if (targetNumberMin == LastTargetNumMin)
                {
                    closestMin = LastMin;
                }
                else
                {
                    LastTargetNumMin = targetNumberMin;
                    closestMin = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                    closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                    LastMin = closestMin;

                }
                if (targetNumberMax == LastTargetNumMax)
                {
                    closestMax = LastMax;
                }
                else
                {
                    LastTargetNumMax = targetNumberMax;
                    closestMax = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                    closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                    LastMax = closestMax;
                }

                double DifferenceBetween = closestMax - closestMin;

                //First Point
                Point localPoint = new Point();
                localPoint.X = 0;
                // Same mapping as MoveLines: a value equal to MaxPercent sits at y 0 and a value
                // of 0 at the bottom edge.
                localPoint.Y = LastDrawingPanelHeight - spectrometerData.AdjustedValues[(int)closestMin] /
                                 MaxPercent * LastDrawingPanelHeight;
                myPathFigure.StartPoint = localPoint;

                // Subsequent points
                for (int i = (int)closestMin; i < closestMax; i++)
                {
                    double datapoint = spectrometerData.AdjustedValues[i];
                    LineSegment myLineSegment = new LineSegment();
                    Point myPointCollection = new Point();
                    // keep first point in z-axis, multiple in y axis
                    //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                    myPointCollection.X = (i - closestMin) / DifferenceBetween * LastDrawingPanelWidth;
                    // keep first point in z-axis, multiple in y axis
                    //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                    myPointCollection.Y = LastDrawingPanelHeight - datapoint /
                             MaxPercent * LastDrawingPanelHeight;
                    myLineSegment.Point = myPointCollection;
                    myPathSegmentCollection.Add(myLineSegment);
                }
                myPathFigure.Segments = myPathSegmentCollection;
            }
            // Peak labels are queued on the dispatcher at Low priority rather than rebuilt here.
            if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
            {
                Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    UpdatePeaks();
                }));
            }
            else
            {
                PeakGrid.Children.Clear();
            }
        }
        /// <summary>
        /// Adds a measurement that is not yet listed. Otherwise, when it has spectra data, its
        /// first slot's path is redrawn from the SpectraData values in its current colour. Scope
        /// traces are scaled against a fixed top of 100 instead of MaxPercent, and points are
        /// thinned as the slot count grows.
        /// </summary>
        public async void UpdateMeasurement(Measurement aMeasurement)
        {
            if (Measurements.IndexOf(aMeasurement) == -1)
            {
                AddMeasurement(aMeasurement);
            }
            else if (aMeasurement.SpectraData.Count() != 0)
            {
                // the figure stores multiple single path segments, which you can see by inspecting myPathFigure.Segments.
                // myPathFigure.Segments has MyLineSegment, which stores (x, y) coordinates of the next line.
                // you change the stored value to move the line.

                var path1 = Paths[Measurements.IndexOf(aMeasurement)];
                path1.Stroke = new SolidColorBrush(aMeasurement.Color);

                PathFigure myPathFigure = ((PathGeometry)path1.Data).Figures[0];
                PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

                if (myPathFigure.Segments != null)
                {
                    // This shouldnt be runngin every tiem.
                    var waveLengths = Spectrometer.m_waveLengths;

                    //Adjust for screen size
                    int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
                    int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

                    double closestMin = 0; double closestMax = 0;
                    // closestMax has just been set to 0, so both indices are resolved from the
                    // wavelength array on every call and written to the cache; the two checks
                    // below then read the same values back.
                    if (closestMax == 0)
                    {
                        LastTargetNumMin = targetNumberMin;
                        closestMin = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                        closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                        LastMin = closestMin;


                        LastTargetNumMax = targetNumberMax;
                        closestMax = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                        closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                        LastMax = closestMax;
                    }
                    if (targetNumberMin == LastTargetNumMin)
                    {
                        closestMin = LastMin;
                    }
                    else
                    {
                        LastTargetNumMin = targetNumberMin;
                        closestMin = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                        closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                        LastMin = closestMin;
                    }
                    if (targetNumberMax == LastTargetNumMax)
                    {
                        closestMax = LastMax;
                    }
                    else
                    {
                        LastTargetNumMax = targetNumberMax;
                        closestMax = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                        closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                        LastMax = closestMax;
                    }

                    double DifferenceBetween = closestMax - closestMin;

                    DrawingPanel.UpdateLayout();

                    // Thinning by slot count: up to 10 slots keep every point, 11 to 80 every
                    // second one, over 80 every third. The test is on the absolute index, so with
                    // modVal 2 and a window starting at index 5 the points kept are 6, 8, 10 and
                    // so on.
                    int modVal = 1;
                    if (Measurements.Count() > 80)
                    {
                        modVal = 3;
                    }
                    else if (Measurements.Count() > 10)
                    {
                        modVal = 2;
                    }
                    Point localPoint = new Point();
                    if (aMeasurement.Mode == "Scope")
                    {
                        // Scope values are scaled against a fixed 100: on a 400 px panel a value
                        // of 50 sits at 200, and values over 100 land above the top edge.
                        int maxCountConstant = 100;
                        localPoint.X = 0;
                        localPoint.Y = LastDrawingPanelHeight - aMeasurement.SpectraData[(int)closestMin].Value /
                            maxCountConstant * LastDrawingPanelHeight;
                        myPathFigure.StartPoint = localPoint;
                        // Awaited before the points are added, so the rescale check runs first;
                        // the scope points ignore MaxPercent, but a change still schedules axis
                        // and line redraws.
                        await ScanForMaxValue(aMeasurement);
                        for (int i = (int)closestMin; i < (int)closestMax; i++)
                        {
                            if (i % modVal == 0)
                            {
                                MainChartData spectraData = aMeasurement.SpectraData[i];
                                LineSegment myLineSegment = new LineSegment();
                                Point myPointCollection = new Point();
                                // keep first point in z-axis, multiple in y axis
                                //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                                myPointCollection.X = (i - closestMin) / DifferenceBetween * LastDrawingPanelWidth;
                                // keep first point in z-axis, multiple in y axis
                                //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                                myPointCollection.Y = LastDrawingPanelHeight - spectraData.Value /
                                     maxCountConstant * LastDrawingPanelHeight;
                                myLineSegment.Point = myPointCollection;
                                myPathSegmentCollection.Add(myLineSegment);
                            }

                        }
                        myPathFigure.Segments = myPathSegmentCollection;
                    }
                    else
                    {
                        localPoint.X = 0;
                        localPoint.Y = LastDrawingPanelHeight - aMeasurement.SpectraData[(int)closestMin].Value /
                            MaxPercent * LastDrawingPanelHeight;
                        myPathFigure.StartPoint = localPoint;
                        // The segment points below read MaxPercent after this call has had a
                        // chance to change it.
                        await ScanForMaxValue(aMeasurement);
                        for (int i = (int)closestMin; i < (int)closestMax; i++)
                        {

                            if (i % modVal == 0)
                            {
                                MainChartData spectraData = aMeasurement.SpectraData[i];
                                LineSegment myLineSegment = new LineSegment();
                                Point myPointCollection = new Point();
                                // keep first point in z-axis, multiple in y axis
                                //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                                myPointCollection.X = (i - closestMin) / DifferenceBetween * LastDrawingPanelWidth;
                                // keep first point in z-axis, multiple in y axis
                                //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                                myPointCollection.Y = LastDrawingPanelHeight - spectraData.Value / MaxPercent *
                                     LastDrawingPanelHeight;
                                myLineSegment.Point = myPointCollection;
                                myPathSegmentCollection.Add(myLineSegment);
                            }

                        }
                        myPathFigure.Segments = myPathSegmentCollection;
                    }
                }
            }
            // Peak labels are queued at Low priority when shown, or cleared at once when hidden.
            if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
            {
                Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    UpdatePeaks();
                }));
            }
            else
            {
                PeakGrid.Children.Clear();
            }
        }

        /// <summary>
        /// Fits the shared y scale to the largest MaxValue among all slots and the optional extra
        /// measurement, then schedules redraws if the scale changed. During select-all it returns
        /// at once until MeasurementNumber is at least the list count minus 2. Without any values
        /// it returns and the scale is unchanged.
        /// </summary>
        public async Task ScanForMaxValue(Measurement Meas)
        {
            if (MeasurePage.SelectingAll && MeasurePage.MeasurementNumber < MainPage.listOfMeasurements.Count - 2)
            {
                return;
            }
            double oldMax = MaxPercent;
            List<double> possibleValues = new List<double>();
            // A measurement held in several slots is counted once per slot, which does not change
            // the maximum.
            foreach (Measurement meas in Measurements)
            {
                possibleValues.Add(meas.MaxValue);
            }
            if (Meas != null)
            {
                possibleValues.Add(Meas.MaxValue);
            }
            if (possibleValues.Count == 0) return;
            double maxVal = possibleValues.Max();
            // Growing and shrinking both set the top to 1.2 times the maximum, and the floor keeps
            // it at 100 or more. A maximum of 150 under a scale of 100 gives 180, and a maximum of
            // 50 under a scale of 100 ends at 100 whatever the shrink test decides.
            if (MaxPercent < maxVal)
            {
                MaxPercent = maxVal * 1.2;
            }
            if (MaxPercent > maxVal && Utils.MathUtils.PercentDifference(MaxPercent, maxVal) > 25)
            {
                MaxPercent = maxVal * 1.2;
            }
            if (MaxPercent < 100)
            {
                MaxPercent = 100;
            }
            // On a change, AdjustYAxis starts a debounced redraw of all lines and UpdateGraphs
            // relabels the axes. Both are started on the thread pool without being awaited, and
            // UpdateGraphs moves its drawing onto the UI thread itself.
            if (MaxPercent != oldMax)
            {
                if (AdjustingY)
                {
                    CancelAdjusting = true;
                    await Task.Delay(110);
                }

                Task.Run(() => AdjustYAxis());

                Task.Run(() => UpdateGraphs());
            }
        }

        /// <summary>
        /// Same redraw as UpdatePlot, but it rescales first, thins points, and stops as soon as the
        /// token is cancelled. A measurement missing from the list gives index -1, and the failed
        /// lookup ends the call. An absorbance measurement's series is drawn on its own slot,
        /// counted back from its last one: absorbance, transmittance, then reflectance.
        /// </summary>
        public async void UpdateMeasurementSeries(Measurement aMeasurement, SpectrometerData spectrometerData, CancellationToken ct)
        {
            Path path1;
            try
            {
                int slot = Measurements.IndexOf(aMeasurement);
                // For an absorbance measurement in slots 4, 5 and 6, LastIndexOf is 6 and
                // TransmittanceData maps to slot 5; a series that is neither absorbance nor
                // transmittance counts as reflectance, two back. A measurement held in a single
                // slot keeps that slot.
                if (aMeasurement.Mode == "Absorbance" && Measurements.LastIndexOf(aMeasurement) != slot)
                    slot = Measurements.LastIndexOf(aMeasurement) - (spectrometerData == aMeasurement.AbsorbanceData ? 0 : spectrometerData == aMeasurement.TransmittanceData ? 1 : 2);
                path1 = Paths[slot];
            }
            catch (Exception)
            {

                return;
            }

            // the figure stores multiple single path segments, which you can see by inspecting myPathFigure.Segments.
            // myPathFigure.Segments has MyLineSegment, which stores (x, y) coordinates of the next line.
            // you change the stored value to move the line.
            PathFigure myPathFigure = ((PathGeometry)path1.Data).Figures[0];
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            if (myPathFigure.Segments != null)
            {
                //Adjust for screen size
                int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
                int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

                double closestMin = 0; double closestMax = 0;
                if (targetNumberMin == LastTargetNumMin)
                {
                    closestMin = LastMin;
                }
                else
                {
                    LastTargetNumMin = targetNumberMin;
                    closestMin = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                    closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                    LastMin = closestMin;
                }
                if (targetNumberMax == LastTargetNumMax)
                {
                    closestMax = LastMax;
                }
                else
                {
                    LastTargetNumMax = targetNumberMax;
                    closestMax = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                    closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                    LastMax = closestMax;
                }
                // Rescales from every slot plus MainPage.between before the points are placed.
                await ScanForMaxValue(MainPage.between);
                double DifferenceBetween = closestMax - closestMin;

                DrawingPanel.UpdateLayout();

                //First Point
                Point localPoint = new Point();
                localPoint.X = 0;
                localPoint.Y = LastDrawingPanelHeight - spectrometerData.AdjustedValues[(int)closestMin] / MaxPercent *
                    LastDrawingPanelHeight;
                myPathFigure.StartPoint = localPoint;

                // Subsequent points
                double spectrumValue = 0;
                // Same thinning as UpdateMeasurement: every point up to 10 slots, every second one
                // up to 80, every third beyond.
                int modVal = 1;
                if (Measurements.Count() > 80)
                {
                    modVal = 3;
                }
                else if (Measurements.Count() > 10)
                {
                    modVal = 2;
                }
                for (int i = (int)closestMin; i < (int)closestMax; i++)
                {
                    // The new segments are assigned only after the loop, so a cancelled pass
                    // leaves the previous segments on the figure.
                    try
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {

                        return;
                    }

                    if (i % modVal == 0)
                    {
                        spectrumValue = spectrometerData.AdjustedValues[i];
                        LineSegment myLineSegment = new LineSegment();
                        Point myPointCollection = new Point();
                        // keep first point in z-axis, multiple in y axis
                        //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                        myPointCollection.X = (i - closestMin) / DifferenceBetween * LastDrawingPanelWidth;
                        // keep first point in z-axis, multiple in y axis
                        //all X points occur directly in line with a stickingoutthing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                        myPointCollection.Y = LastDrawingPanelHeight - spectrumValue /
                            MaxPercent * LastDrawingPanelHeight;
                        myLineSegment.Point = myPointCollection;
                        myPathSegmentCollection.Add(myLineSegment);
                    }

                }
                myPathFigure.Segments = myPathSegmentCollection;
            }
            if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
            {
                Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    UpdatePeaks();
                }));
            }
            else
            {
                PeakGrid.Children.Clear();
            }

        }

        /// <summary>
        /// Creates the line or lines for a measurement and appends them to Measurements, Paths and
        /// DrawingPanel together; a UniqueID already listed is ignored. A null mode gets a flat
        /// placeholder line, and Reflectance and Transmittance get one path each. Absorbance gets
        /// two or three dashed and solid series when other slots exist, or a single path from
        /// SpectraData when the list is empty. Afterwards the scale is rechecked and SaturationTest
        /// is raised.
        /// </summary>
        public async void AddMeasurement(Measurement aMeasurement)
        {
            if (Measurements.FirstOrDefault(x => x.UniqueID == aMeasurement.UniqueID) != null)
            {
                return;
            }
            Path path1 = new Path();

            // The measurement's three series paths are replaced on every call, so re-adding it
            // after RemoveMeasurement draws on fresh objects.
            aMeasurement.AbsorbancePath = new Path();
            aMeasurement.TransmittancePath = new Path();
            aMeasurement.ReflectancePath = new Path();

            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            PathFigure myPathFigure = new PathFigure();
            // Scope traces get no slot here; they return after their paths have already been
            // replaced.
            if (aMeasurement.Mode == "Scope")
            {
                return;
            }
            if (aMeasurement.Mode == null)
            {
                PathSegmentCollection myPathSegmentCollection2 = new PathSegmentCollection();
                Path path2 = new Path();
                PathFigure myPathFigure2 = new PathFigure();


                myPathFigure.StartPoint = new Point(0, DrawingPanel.Height);


                // Kind of silly and can be improved but we draw a line to show there are no measurements.
                for (int i = 324; i < 324 + 1270; i++)
                {
                    var lineSegment = new LineSegment();
                    // A null mode draws a flat line at a value of 1 across the full width: 1270
                    // points with x from 0 to the width in 1269 steps, and y = 396 on a 400 px
                    // panel with MaxPercent 100.
                    lineSegment.Point = new Point((i - 324) / 1269d * LastDrawingPanelWidth, LastDrawingPanelHeight - 1 / MaxPercent *
                            LastDrawingPanelHeight);
                    myPathSegmentCollection2.Add(lineSegment);
                }
                myPathFigure2.Segments = myPathSegmentCollection2;

                var myPathFigureCollection2 = new PathFigureCollection();
                myPathFigureCollection2.Add(myPathFigure2);

                var myPathGeometry2 = new PathGeometry();
                myPathGeometry2.Figures = myPathFigureCollection2;

                path2.Stroke = new SolidColorBrush(aMeasurement.Color);
                path2.StrokeThickness = 2;
                path2.Data = myPathGeometry2;

                // The new slot goes into Measurements, Paths and the panel's children, all at the
                // same index.
                Measurements.Add(aMeasurement);
                Paths.Add(path2);
                DrawingPanel.Children.Add(path2);
            }
            // Mode == reflect, trans, or absorb
            else if (aMeasurement.Mode == "Reflectance")
            {
                // PlotMeasurement appends the path to Paths and DrawingPanel after awaiting
                // ScanForMaxValue, which finishes without yielding unless it waits on AdjustingY,
                // so the path is normally in place before Measurements.Add keeps the lists
                // aligned.
                PlotMeasurement(aMeasurement.ReflectancePath, aMeasurement.ReflectanceData, aMeasurement.Color);
                Measurements.Add(aMeasurement);
                if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
                {
                    Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                    {
                        UpdatePeaks();
                    }));
                }
                else
                {
                    PeakGrid.Children.Clear();
                }
            }
            else if (aMeasurement.Mode == "Transmittance")
            {
                PlotMeasurement(aMeasurement.TransmittancePath, aMeasurement.TransmittanceData, aMeasurement.Color);
                Measurements.Add(aMeasurement);
                if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
                {
                    Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                    {
                        UpdatePeaks();
                    }));
                }
                else
                {
                    PeakGrid.Children.Clear();
                }
            }
            else if (aMeasurement.Mode == "Absorbance")
            {
                // With other slots present, absorbance is split into series slots: reflectance
                // only for the Spectrometer device type, then transmittance and absorbance. Each
                // is a separate Measurements entry pointing at the same measurement, and lookups
                // elsewhere count back from the last of them.
                if(Measurements.Count() != 0)
                {
                    if(App.DeviceType == DeviceTypes.Spectrometer)
                    {
                        // Dash pattern 12,12 makes long dashes, and 2,2 below makes dots,
                        // so the three series can be told apart in the same colour.
                        aMeasurement.ReflectancePath.StrokeDashArray = new DoubleCollection() { 12, 12 };       //First value is dash size, second value is the gap size
                        PlotMeasurement(aMeasurement.ReflectancePath, aMeasurement.ReflectanceData, aMeasurement.Color);
                        Measurements.Add(aMeasurement);
                    }
                    aMeasurement.TransmittancePath.StrokeDashArray = new DoubleCollection() { 2, 2 }; //First value is dash size, second value is the gap size
                    PlotMeasurement(aMeasurement.TransmittancePath, aMeasurement.TransmittanceData, aMeasurement.Color);
                    Measurements.Add(aMeasurement);
                    PlotMeasurement(aMeasurement.AbsorbancePath, aMeasurement.AbsorbanceData, aMeasurement.Color);
                    Measurements.Add(aMeasurement);
                }
                else
                {
                    // First absorbance on an empty graph: one path from the raw SpectraData
                    // values, starting at the bottom-left corner and keeping every point; with no
                    // spectra data the path has only its start point.
                    myPathFigure.StartPoint = new Point(0, LastDrawingPanelHeight);
                    if (aMeasurement.SpectraData != null)
                    {
                        var waveLengths = Spectrometer.m_waveLengths;

                        int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
                        int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;
                        double closestMin = 0; double closestMax = 0;
                        if (targetNumberMin == LastTargetNumMin)
                        {
                            closestMin = LastMin;
                        }
                        else
                        {
                            LastTargetNumMin = targetNumberMin;
                            closestMin = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                            closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                            LastMin = closestMin;
                        }
                        if (targetNumberMax == LastTargetNumMax)
                        {
                            closestMax = LastMax;
                        }
                        else
                        {
                            LastTargetNumMax = targetNumberMax;
                            closestMax = waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                            closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                            LastMax = closestMax;
                        }
                        double DifferenceBetween = closestMax - closestMin;

                        for (int i = (int)closestMin; i < (int)closestMax; i++)
                        {
                            MainChartData spectraData = aMeasurement.SpectraData[i];
                            LineSegment myLineSegment = new LineSegment();
                            Point myPointCollection = new Point();
                            myPointCollection.X = (i - closestMin) / DifferenceBetween * LastDrawingPanelWidth;
                            myPointCollection.Y = LastDrawingPanelHeight - spectraData.Value / MaxPercent * LastDrawingPanelHeight;
                            myLineSegment.Point = myPointCollection;
                            myPathSegmentCollection.Add(myLineSegment);
                        }
                    }
                    myPathFigure.Segments = myPathSegmentCollection;

                    var myPathFigureCollection = new PathFigureCollection();
                    myPathFigureCollection.Add(myPathFigure);

                    var myPathGeometry = new PathGeometry();
                    myPathGeometry.Figures = myPathFigureCollection;

                    path1.Stroke = new SolidColorBrush(aMeasurement.Color);
                    path1.StrokeThickness = 2;
                    // The path takes the measurement's Date as its XAML Name when one is set.
                    if (aMeasurement.Date != null)
                    {
                        path1.Name = aMeasurement.Date;
                    }
                    path1.Data = myPathGeometry;

                    Paths.Add(path1);
                    Measurements.Add(aMeasurement);
                    DrawingPanel.Children.Add(path1);
                }

                if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
                {
                    Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                    {
                        UpdatePeaks();
                    }));
                }
                else
                {
                    PeakGrid.Children.Clear();
                }
            }
            // ScanForMaxValue is not awaited here and may rescale MaxPercent and schedule redraws.
            // SaturationTest is static, so its handlers are told about adds on any instance.
            ScanForMaxValue(null);
            if (SaturationTest != null) { SaturationTest(); }
        }
        /// <summary>
        /// Builds a new figure for one series over the visible window and appends the path to Paths
        /// and DrawingPanel; the caller adds the matching Measurements entry. Indices are resolved
        /// against the series' own Wavelengths array and written into the cache. Points are thinned
        /// harder than in redraws: under 10 slots every second point, under 40 every third,
        /// otherwise every sixth, so 1000 indices from 0 give 500, 334 or 167 segments.
        /// </summary>
        private async void PlotMeasurement(Path Path, SpectrometerData spectrometerData, Windows.UI.Color color)
        {
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            PathFigure myPathFigure = new PathFigure();

            //Adjust for screen size
            int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
            int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;
            double closestMin = 0; double closestMax = 0;
            if (targetNumberMin == LastTargetNumMin && closestMin != 0)
            {
                closestMin = LastMin;
            }
            else
            {
                LastTargetNumMin = targetNumberMin;
                closestMin = spectrometerData.Wavelengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                closestMin = Array.IndexOf(spectrometerData.Wavelengths, closestMin);
                LastMin = closestMin;
            }
            if (targetNumberMax == LastTargetNumMax && closestMax != 0)
            {
                closestMax = LastMax;
            }
            else
            {
                LastTargetNumMax = targetNumberMax;
                closestMax = spectrometerData.Wavelengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                closestMax = Array.IndexOf(spectrometerData.Wavelengths, closestMax);
                LastMax = closestMax;
            }
            double DifferenceBetween = closestMax - closestMin;
            

                myPathFigure.StartPoint = new Point(0, LastDrawingPanelHeight - spectrometerData.AdjustedValues[(int)closestMin] / MaxPercent *
                    LastDrawingPanelHeight);
                // Awaited before the path is added, so the path joins Paths and DrawingPanel only
                // after the rescale check.
                await ScanForMaxValue(MainPage.between);
                int modVal = 1;
                if (Measurements.Count() < 10)
                {
                    modVal = 2;
                }
                else if (Measurements.Count() < 40)
                {
                    modVal = 3;
                }
                else
                {
                    modVal = 6;
                }
                for (int i = (int)closestMin; i < closestMax; i++)
                {
                    if (i % modVal == 0)
                    {
                        double value = spectrometerData.AdjustedValues[i];
                        LineSegment myLineSegment = new LineSegment();
                        Point myPointCollection = new Point();
                        // keep first point in z-axis, multiple in y axis
                        //all X points occur directly in line with a sticking out thing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                        myPointCollection.X = (i - closestMin) / DifferenceBetween * LastDrawingPanelWidth;
                        // keep first point in z-axis, multiple in y axis
                        //all X points occur directly in line with a sticking out thing because "scaleFactor" is based on the current position of the grid backed by the xaxis
                        myPointCollection.Y = LastDrawingPanelHeight - value / MaxPercent * LastDrawingPanelHeight;
                        myLineSegment.Point = myPointCollection;
                        myPathSegmentCollection.Add(myLineSegment);
                    }

                }
                myPathFigure.Segments = myPathSegmentCollection;
                PathFigureCollection myPathFigureCollection = new PathFigureCollection();
                myPathFigureCollection.Add(myPathFigure);
                PathGeometry myPathGeometry = new PathGeometry();
                myPathGeometry.Figures = myPathFigureCollection;
                // Stroke width is 2 in the given colour; any dash pattern was already set on the
                // path by the caller.
                Path.Stroke = new SolidColorBrush(color);
                Path.StrokeThickness = 2;
                Path.Data = myPathGeometry;
                Paths.Add(Path);
                DrawingPanel.Children.Add(Path);
          

        }

        /// <summary>
        /// Removes every slot the measurement holds, one index at a time, from Paths,
        /// DrawingPanel.Children and Measurements. This relies on the panel's children being
        /// exactly the paths in slot order. An exception stops the loop and keeps whatever was
        /// already removed. Peak labels and the y scale are refreshed afterwards, so removing the
        /// tallest line can shrink the scale.
        /// </summary>
        public async void RemoveMeasurement(Measurement aMeasurement)
        {
            while (Measurements.IndexOf(aMeasurement) != -1)
            {
                try
                {
                    // Measurements is removed from last, because its IndexOf supplies the index
                    // for the other two lists.
                    Paths.RemoveAt(Measurements.IndexOf(aMeasurement));
                    DrawingPanel.Children.RemoveAt(Measurements.IndexOf(aMeasurement));
                    Measurements.RemoveAt(Measurements.IndexOf(aMeasurement));
                }
                catch (Exception)
                {

                    //If something is deleted while this is going on, it should just break
                    //The sample only needs to be removed once
                    break;
                }
            }
            if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
            {
                Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    UpdatePeaks();
                }));
            }
            else
            {
                // Clearing is queued on the dispatcher as well rather than done at once.
                Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                {
                    PeakGrid.Children.Clear();
                }));
            }
            ScanForMaxValue(null);
        }
        /// <summary>
        /// Clears every slot except the first, keeping its path, its measurement and the panel's
        /// first child, then refreshes peaks and the scale on the UI thread. With no slots,
        /// Paths[0] throws before anything is cleared.
        /// </summary>
        public async void RemoveAllMeasurements()
        {
            // The first slot is captured before the queued work runs.
            Path firstp = Paths[0];
            Measurement firstm = Measurements[0];
            await Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                UIElement FirstLine = DrawingPanel.Children[0];
                DrawingPanel.Children.Clear();
                Paths.Clear();
                Measurements.Clear();
                Paths.Add(firstp);
                Measurements.Add(firstm);
                DrawingPanel.Children.Add(FirstLine);
                if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
                {
                    Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                    {
                        UpdatePeaks();
                    }));
                }
                else
                {
                    Task.Run(() => Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                    {
                        PeakGrid.Children.Clear();
                    }));
                }
                ScanForMaxValue(null);
            }));
        }

        /// <summary>
        /// Handler shape for SaturationTest, which AddMeasurement raises at its end.
        /// </summary>
        public delegate void TestSaturationHandler();
        public static event TestSaturationHandler SaturationTest;

        /// <summary>
        /// Places wavelength labels over the peaks of every slot whose mode is Reflectance,
        /// Transmittance or Absorbance. Peaks come from ListofPeaks when an entry matches the
        /// UniqueID, the four peak settings and, when spectra data exists, the value at index 500.
        /// Otherwise MathUtils.FindPeaks runs on that mode's AdjustedValues and the result is
        /// cached. Labels are nudged down when they would overlap earlier ones, and those off the
        /// left or right of the view or above its top are skipped.
        /// </summary>
        public void UpdatePeaks()
        {

            // Reset on each pass, so overlap checks only see labels from this pass.
            ListofTextBoxes = new List<(double, double)>();

            //Adjust for screen size
            int targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
            int targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

            // Refreshes the window-index cache; the labels below are placed by wavelength instead
            // of by index.
            double closestMin = 0; double closestMax = 0;
            if (targetNumberMin == LastTargetNumMin)
            {
                closestMin = LastMin;
            }
            else
            {
                LastTargetNumMin = targetNumberMin;
                closestMin = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                closestMin = Array.IndexOf(Spectrometer.m_waveLengths, closestMin);
                LastMin = closestMin;
            }
            if (targetNumberMax == LastTargetNumMax)
            {
                closestMax = LastMax;
            }
            else
            {
                LastTargetNumMax = targetNumberMax;
                closestMax = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                closestMax = Array.IndexOf(Spectrometer.m_waveLengths, closestMax);
                LastMax = closestMax;
            }

            FirstWavelengthNm = MainPage.LineGraphSettings.MinVisibleWavelength;
            LastWavelengthNm = MainPage.LineGraphSettings.MaxVisibleWavelength;
            TotalWavelengthsNm = LastWavelengthNm - FirstWavelengthNm;
            CanvasZoomPerc = MainScrollViewer.ZoomFactor; //This is a value of 1 when there is no zoom applied. 
            CanvasWidthPx = 904; //This is the width (in px) of the scrolling region when there is no zoom applied.
            VirtualWidthPx = CanvasWidthPx * CanvasZoomPerc;
            OffsetPx = MainScrollViewer.HorizontalOffset; //This is the px from the left
            XAxisUpperleftPos = OffsetPx / VirtualWidthPx;
            XAxisUpperleftPosNm = TotalWavelengthsNm * XAxisUpperleftPos + FirstWavelengthNm;
            XAxisUpperRightPos = (OffsetPx + CanvasWidthPx) / VirtualWidthPx;
            XAxisUpperRightPosNm = TotalWavelengthsNm * XAxisUpperRightPos + FirstWavelengthNm;
            XAxisWidthPx = CanvasWidthPx;
            XAxisWidthNm = XAxisWidthPx / VirtualWidthPx * TotalWavelengthsNm;
            // Unzoomed height and current top offset of the viewer, used to turn peak values into
            // label tops.
            double YAxisMaxPx = MainScrollViewer.ActualHeight; //This is the height (in px) of the scrolling region when there is no zoom applied.
            double YAxisOffsetPx = MainScrollViewer.VerticalOffset; //This is the px from the top

            PeakGrid.Children.Clear();

            int humanMinimumThreshold = MainPage.LineGraphSettings.MinimumThreshold;
            int humanRangeOfPeaks = MainPage.LineGraphSettings.RangeofPeaks;
            int humanMinPeakHeight = MainPage.LineGraphSettings.MinPeakHeight;
            int humanMinPeakWidth = MainPage.LineGraphSettings.MinPeakWidth;

            SingleListOfPeaks tmpList = new SingleListOfPeaks();
            TextBlock tmpText = new TextBlock();

            SingleListOfPeaks LOP = new SingleListOfPeaks();
            bool cached = false;
            foreach (Measurement measurement in Measurements)
            {
                cached = false;
                if (measurement.Mode != null && measurement.Mode != "Scope")
                {

                    // Every entry is checked and the last match wins; a stored testpoint that no
                    // longer equals the value at index 500 leaves the entry unmatched and forces a
                    // fresh search.
                    foreach (var lop in ListofPeaks)
                    {
                        if (lop.UniqueID == measurement.UniqueID.ToString() && lop.Baseline == humanMinimumThreshold &&
                            lop.RangeOfPeaks == humanRangeOfPeaks && lop.minPeakHeight == humanMinPeakHeight &&
                            lop.minPeakWidth == humanMinPeakWidth)
                        {
                            if (measurement.SpectraData != null)
                            {
                                if (measurement.SpectraData[500].Value == lop.testpoint)
                                {
                                    cached = true;
                                    tmpList = lop;

                                }
                            }
                            else
                            {
                                cached = true;
                                tmpList = lop;
                            }
                        }
                    }


                    if (!cached)
                    {
                        LOP = new SingleListOfPeaks();
                        if (measurement.Mode == "Transmittance")
                        {
                            // FindPeaks returns indices into the series, used below to look up
                            // both the wavelength and the value.
                            LOP.Peaks = MathUtils.FindPeaks(measurement.TransmittanceData.AdjustedValues, humanMinimumThreshold,
                           minPeakWidth: humanMinPeakWidth, minPeakHeight: humanMinPeakHeight, rangeOfPeaks: humanRangeOfPeaks);
                        }
                        else if (measurement.Mode == "Reflectance")
                        {
                            LOP.Peaks = MathUtils.FindPeaks(measurement.ReflectanceData.AdjustedValues, humanMinimumThreshold,
                            minPeakWidth: humanMinPeakWidth, minPeakHeight: humanMinPeakHeight, rangeOfPeaks: humanRangeOfPeaks);
                        }

                        else if (measurement.Mode == "Absorbance")
                        {
                            LOP.Peaks = MathUtils.FindPeaks(measurement.AbsorbanceData.AdjustedValues, humanMinimumThreshold,
                            minPeakWidth: humanMinPeakWidth, minPeakHeight: humanMinPeakHeight, rangeOfPeaks: humanRangeOfPeaks);
                        }
                        // Stored with the settings it was found under, so a later call with
                        // different settings does not match this entry.
                        LOP.Baseline = humanMinimumThreshold; LOP.UniqueID = measurement.UniqueID.ToString();
                        LOP.RangeOfPeaks = humanRangeOfPeaks;
                        LOP.minPeakHeight = humanMinPeakHeight;
                        LOP.minPeakWidth = humanMinPeakWidth;
                        if (measurement.SpectraData != null)
                        {
                            LOP.testpoint = measurement.SpectraData[500].Value;
                        }
                        ListofPeaks.Add(LOP);
                        tmpList = LOP;
                    }

                    double pixelsPerNm = 0; double labelX = 0; double afterX = 0; double peakValue = 0; double textboxposY = 0;

                    // The Reflectance case's comments cover the placement maths; the Transmittance
                    // and Absorbance cases repeat it on their own series.
                    foreach (int SinglePeak in tmpList.Peaks)
                    {
                        tmpText = new TextBlock();
                        if (measurement.Mode == "Reflectance")
                        {
                            // Label x is the peak's wavelength in pixels from the left edge of the
                            // view. Label y uses the lines' 0 to MaxPercent scale: value 50 with
                            // MaxPercent 100 on a 400 px panel with no zoom or offset sits at 200,
                            // and the label is placed 15 px above that, at 185. Anything above
                            // 30 px is pushed down by 30.
                            pixelsPerNm = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            labelX = ((Math.Round(measurement.ReflectanceData.Wavelengths[SinglePeak] - 0.5f) - XAxisUpperleftPosNm) * pixelsPerNm);
                            peakValue = Math.Round(measurement.ReflectanceData.AdjustedValues[SinglePeak] - 0.5f);
                            double peakY = (YAxisMaxPx * (1 - (peakValue / MaxPercent)) * CanvasZoomPerc) - YAxisOffsetPx;
                            textboxposY = 15;
                            tmpText.Text = measurement.ReflectanceData.Wavelengths[SinglePeak].ToString("0nm");
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(tmpText, labelX); textboxposY = peakY - textboxposY;
                            if (textboxposY < 30) { textboxposY += 30; }
                            tmpText.Foreground = new SolidColorBrush(measurement.Color);


                            // finds closest point thats already in the textbox queue, and is within 30 px of the peak its testing
                            var closest = ListofTextBoxes.FirstOrDefault(t => t.Item2 > measurement.ReflectanceData.Wavelengths[SinglePeak] - 30 & t.Item2 < measurement.ReflectanceData.Wavelengths[SinglePeak] + 30);
                            // The ±30 window is on wavelength in nm, and only the first earlier
                            // label inside it is tested; a default (0, 0) means none was found. An
                            // earlier label at (185, 550) and a new peak at 560 nm with a top of
                            // 190 are within 20 px of each other, so the new label moves down to
                            // 205.
                            if (closest.Item1 != 0 || closest.Item2 != 0) { if (closest.Item1 > textboxposY - 20 & closest.Item1 < textboxposY + 20) { textboxposY += 15; } }
                            ListofTextBoxes.Add((textboxposY, measurement.ReflectanceData.Wavelengths[SinglePeak]));
                            Windows.UI.Xaml.Controls.Canvas.SetTop(tmpText, textboxposY);

                        }
                        else if (measurement.Mode == "Transmittance")
                        {
                            // Same placement as Reflectance, using the transmittance series.
                            pixelsPerNm = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            labelX = ((Math.Round(measurement.TransmittanceData.Wavelengths[SinglePeak] - 0.5f) - XAxisUpperleftPosNm) * pixelsPerNm);
                            peakValue = Math.Round(measurement.TransmittanceData.AdjustedValues[SinglePeak] - 0.5f);
                            double peakY = (YAxisMaxPx * (1 - (peakValue / MaxPercent)) * CanvasZoomPerc) - YAxisOffsetPx;
                            textboxposY = 15;
                            tmpText.Text = measurement.TransmittanceData.Wavelengths[SinglePeak].ToString("0nm");
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(tmpText, labelX); textboxposY = peakY - textboxposY;
                            if (textboxposY < 30) { textboxposY += 30; }
                            tmpText.Foreground = new SolidColorBrush(measurement.Color);

                            // finds closest point thats already in the textbox queue, and is within 30 px of the peak its testing
                            var closest = ListofTextBoxes.FirstOrDefault(t => t.Item2 > measurement.TransmittanceData.Wavelengths[SinglePeak] - 30 & t.Item2 < measurement.TransmittanceData.Wavelengths[SinglePeak] + 30);
                            if (closest.Item1 != 0 || closest.Item2 != 0) { if (closest.Item1 > textboxposY - 20 & closest.Item1 < textboxposY + 20) { textboxposY += 15; } }
                            ListofTextBoxes.Add((textboxposY, measurement.TransmittanceData.Wavelengths[SinglePeak]));
                            Windows.UI.Xaml.Controls.Canvas.SetTop(tmpText, textboxposY);
                        }
                        else if (measurement.Mode == "Absorbance")
                        {
                            // Same placement as Reflectance, using the absorbance series.
                            pixelsPerNm = XAxisWidthPx / (XAxisUpperRightPosNm - XAxisUpperleftPosNm);
                            labelX = ((Math.Round(measurement.AbsorbanceData.Wavelengths[SinglePeak] - 0.5f) - XAxisUpperleftPosNm) * pixelsPerNm);
                            peakValue = Math.Round(measurement.AbsorbanceData.AdjustedValues[SinglePeak] - 0.5f);
                            double peakY = (YAxisMaxPx * (1 - (peakValue / MaxPercent)) * CanvasZoomPerc) - YAxisOffsetPx;
                            textboxposY = 15;
                            tmpText.Text = measurement.AbsorbanceData.Wavelengths[SinglePeak].ToString("0nm");
                            Windows.UI.Xaml.Controls.Canvas.SetLeft(tmpText, labelX); textboxposY = peakY - textboxposY;
                            if (textboxposY < 30) { textboxposY += 30; }
                            tmpText.Foreground = new SolidColorBrush(measurement.Color);

                            // finds closest point thats already in the textbox queue, and is within 30 px of the peak its testing
                            var closest = ListofTextBoxes.FirstOrDefault(t => t.Item2 > measurement.AbsorbanceData.Wavelengths[SinglePeak] - 30 & t.Item2 < measurement.AbsorbanceData.Wavelengths[SinglePeak] + 30);
                            if (closest.Item1 != 0 || closest.Item2 != 0) { if (closest.Item1 > textboxposY - 20 & closest.Item1 < textboxposY + 20) { textboxposY += 15; } }
                            ListofTextBoxes.Add((textboxposY, measurement.AbsorbanceData.Wavelengths[SinglePeak]));
                            Windows.UI.Xaml.Controls.Canvas.SetTop(tmpText, textboxposY);
                        }

                        // A label is kept only when it starts between 0 and 900 px across and not
                        // above the top.
                        if (!(labelX < 0 | textboxposY < 0 | labelX > 900))
                        {
                            PeakGrid.Children.Add(tmpText);
                        }
                    }
                }
            }
            // Only the oldest entry is removed, one per call, so a pass that adds several entries
            // leaves the cache above 90.
            if (ListofPeaks.Count() > 90)
            {
                ListofPeaks.RemoveAt(0);
            }



        }
    }
}
