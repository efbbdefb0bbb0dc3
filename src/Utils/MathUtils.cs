/*
 * Finds local maxima in a series of readings and measures how far two values differ relative to
 * their mean. SingleListOfPeaks carries a list of peak indices together with search settings and
 * an identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml.Media;

namespace SpectraSnap.Utils
{
    sealed class MathUtils
    {
        public static double PercentDifference(double First, double Second)
        {
            // Difference divided by the mean, in percent: 90 and 110 give |−20/100|×100 = 20. When
            // the two values sum to zero, the result is infinity or NaN.
            return Math.Abs((First - Second) / ((First + Second) / 2d)) * 100;
        }

        public static IList<int> FindPeaks(IList<double> values, double aBaseline, int rangeOfPeaks, double minPeakHeight, int minPeakWidth)
        {
            IList<int> peaks = new List<int>();

            double point;
            IEnumerable<double> subrange;

            // The window for index n starts half a range before n, clamped at 0, and holds up to
            // rangeOfPeaks values. With rangeOfPeaks 5, n = 7 checks indices 5 to 9, and n = 1
            // checks 0 to 4.
            int startOfSearch = rangeOfPeaks / 2;
            
            for (int n = 0; n < values.Count; n++)
            {
                 point = values[n];
                // Take the Range of Peaks around the Current Point
                 subrange = values;
                if (n > startOfSearch)
                {
                    subrange = subrange.Skip(n - startOfSearch);
                }

                subrange = subrange.Take(rangeOfPeaks);
                // Check to make sure it is the max Y Value of the Range and above the baseline
                if (subrange.Count() > 0 && point == subrange.Max() && subrange.Max() != subrange.Min()
                    && point >= aBaseline
                    && subrange.Max() - subrange.Min() >= minPeakHeight
                    && subrange.Count() >= minPeakWidth)
                {
                    // Equal maxima within one window are each recorded.
                    peaks.Add(n);
                }
            }
            return peaks;
        }
    }

    public sealed class SingleListOfPeaks
    {
        public IList<int> Peaks;
        public double Baseline;
        public double RangeOfPeaks;
        public double minPeakHeight;
        public double minPeakWidth;
        public string UniqueID;
        public double testpoint;


    }
}
