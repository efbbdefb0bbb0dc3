/*
 * Implements a vertical two-thumb range slider. RangeMin and RangeMax are dependency properties
 * kept inside [Minimum, Maximum] and, when the span allows, at least 130 apart. Values map
 * linearly onto the canvas height, with Minimum at the top. Dragging converts a thumb's pixel
 * offset back to a value, places the thumb directly, then writes the rounded value to its
 * property; the changed-handlers clamp it and enforce the gap. The Update*Thumb methods skip a
 * thumb that is being dragged unless update is true, and a canvas resize recomputes every position
 * from the stored values.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace SpectraSnap
{
    public sealed partial class RangeSelector : UserControl
    {
        /// <summary>
        /// Minimum and Maximum have no change callback, so changing them moves nothing until a
        /// range property changes or the canvas resizes.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum),
           typeof(double), typeof(RangeSelector), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum),
            typeof(double), typeof(RangeSelector), new PropertyMetadata(1.0d));

        public static readonly DependencyProperty RangeMinProperty = DependencyProperty.Register(nameof(RangeMin),
            typeof(double), typeof(RangeSelector), new PropertyMetadata(default(double), OnRangeMinPropertyChanged));

        public static readonly DependencyProperty RangeMaxProperty = DependencyProperty.Register(nameof(RangeMax),
            typeof(double), typeof(RangeSelector), new PropertyMetadata(1.0d, OnRangeMaxPropertyChanged));

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double RangeMin
        {
            get => (double)GetValue(RangeMinProperty);
            set => SetValue(RangeMinProperty, value);
        }

        public double RangeMax
        {
            get => (double)GetValue(RangeMaxProperty);
            set => SetValue(RangeMaxProperty, value);
        }

        public RangeSelector()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clamps RangeMin into [Minimum, Maximum], then pushes RangeMax up so the pair stays at
        /// least 130 apart, when Maximum - Minimum leaves room for that gap. Writing RangeMin from
        /// inside its own handler re-enters this handler, which ends once the value no longer
        /// changes.
        /// </summary>
        private static void OnRangeMinPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RangeSelector)d;
            var value = (double)e.NewValue;
            if (value < control.Minimum) control.RangeMin = control.Minimum;
            else if (value > control.Maximum) control.RangeMin = control.Maximum;
            else control.RangeMin = value;
            // Example with Minimum 0, Maximum 1000 and RangeMax 500: setting RangeMin to 400 gives
            // 400 > 370, so RangeMax becomes 530 and its own handler then clamps and redraws it.
            if (control.Maximum - control.Minimum >= 130 && control.RangeMin > control.RangeMax - 130) { control.RangeMax = control.RangeMin + 130; }
            control.UpdateMinThumb(control.RangeMin, false);
        }

        /// <summary>
        /// Mirror of the RangeMin handler. It clamps RangeMax and pulls RangeMin down to keep
        /// RangeMax - RangeMin at 130 or more, when the range leaves room for that gap.
        /// </summary>
        private static void OnRangeMaxPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RangeSelector)d;
            var value = (double)e.NewValue;
            if (value < control.Minimum) control.RangeMax = control.Minimum;
            else if (value > control.Maximum) control.RangeMax = control.Maximum;
            else control.RangeMax = value;
            if (control.Maximum - control.Minimum >= 130 && control.RangeMax < control.RangeMin + 130) { control.RangeMin = control.RangeMax - 130; }
            control.UpdateMaxThumb(control.RangeMax, false);
        }

        public void UpdateMinThumb(double min, bool update = false)
        {
            // Skip layout while the named canvas is not yet connected.
            if (ContainerCanvas != null)
            {
                // A property write made during a drag passes update false, so it does not snap the
                // thumb under the pointer to the rounded value.
                if (update || !MinThumb.IsDragging)
                {
                    // Example: Minimum 0, Maximum 1000, canvas height 200, min 250 gives a top of
                    // 0.25 * 200 = 50 pixels.
                    var yValue = (min - Minimum) / (Maximum - Minimum) * ContainerCanvas.ActualHeight;
                    Canvas.SetTop(MinThumb, yValue);
                    Canvas.SetTop(ActiveRectangle, yValue);
                    // The active bar starts at the min thumb and its height spans from min to the
                    // current RangeMax.
                    ActiveRectangle.Height = ((RangeMax - min) / (Maximum - Minimum) * ContainerCanvas.ActualHeight);
                }
            }
        }

        public void UpdateMaxThumb(double max, bool update = false)
        {
            if (ContainerCanvas != null)
            {
                if (update || !MaxThumb.IsDragging)
                {
                    var yValue = (max - Minimum) / (Maximum - Minimum) * ContainerCanvas.ActualHeight;
                    Canvas.SetTop(MaxThumb, yValue);
                    // Only the height changes here, because the bar's top stays tied to the min
                    // thumb.
                    ActiveRectangle.Height = ((max - RangeMin) / (Maximum - Minimum) * ContainerCanvas.ActualHeight);
                }
            }
        }

        /// <summary>
        /// Pixel positions scale with the canvas height, so a resize recomputes both thumbs and the
        /// bar from the stored values.
        /// </summary>
        private void ContainerCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var yMinValue = (RangeMin - Minimum) / (Maximum - Minimum) * ContainerCanvas.ActualHeight;
            var yMaxValue = (RangeMax - Minimum) / (Maximum - Minimum) * ContainerCanvas.ActualHeight;
            Canvas.SetTop(MinThumb, yMinValue);
            Canvas.SetTop(ActiveRectangle, yMinValue);
            Canvas.SetTop(MaxThumb, yMaxValue);
            ActiveRectangle.Height =((RangeMax - RangeMin) / (Maximum - Minimum) * ContainerCanvas.ActualHeight);
        }

        private void MinThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The min thumb may move from the canvas top down to the max thumb's top, but no
            // further, so it cannot pass it.
            var value = DragThumb(MinThumb, 0, Canvas.GetTop(MaxThumb), e.VerticalChange);
            UpdateMinThumb(value, true);
            // This write runs OnRangeMinPropertyChanged, which clamps the value and may push
            // RangeMax to keep the gap.
            RangeMin = Math.Round(value);
        }

        private void MaxThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The max thumb is held between the min thumb's top and the bottom of the canvas.
            var value = DragThumb(MaxThumb, Canvas.GetTop(MinThumb), ContainerCanvas.ActualHeight, e.VerticalChange);
            UpdateMaxThumb(value, true);
            RangeMax = Math.Round(value);
        }

        private double DragThumb(Thumb thumb, double min, double max, double offset)
        {
            var yValue = Canvas.GetTop(thumb) + offset;
            yValue = Math.Max(min, yValue);
            yValue = Math.Min(max, yValue);
            // Inverse of the mapping in UpdateMinThumb: with height 200, a top of 50, Minimum 0
            // and Maximum 1000, this returns 250.
            return Minimum + ((yValue  / ContainerCanvas.ActualHeight) * (Maximum - Minimum));
        }

        private void MinThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Requests a redraw of the thumb from the stored, rounded RangeMin.
            UpdateMinThumb(RangeMin);
            // The thumb dragged last is drawn above the other, which matters when the two overlap.
            Canvas.SetZIndex(MinThumb, 10);
            Canvas.SetZIndex(MaxThumb, 0);
        }

        private void MaxThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            UpdateMaxThumb(RangeMax);
            Canvas.SetZIndex(MinThumb, 0);
            Canvas.SetZIndex(MaxThumb, 10);
        }
    }
}
