/*
 * Keeps the mean of the last windowSize samples, holding them in a queue beside their running sum
 * so each sample is added once on arrival and subtracted once when it leaves.
 */
using System.Collections.Generic;

namespace SpectraSnap.Utils
{
    public sealed class MovingAverage
    {
        #region Construction

        public int windowSize = 16;
        Queue<decimal> samples = new Queue<decimal>();
        decimal sampleAccumulator;

        #endregion Construction

        #region Accessors

        public decimal Average { get; private set; }

        #endregion Accessors

        #region Methods

        /// <summary>
        /// Computes a new windowed average each time a new sample arrives
        /// </summary>
        /// <param name="newSample"></param>
        public void ComputeAverage(decimal newSample)
        {
            sampleAccumulator += newSample;
            samples.Enqueue(newSample);

            // Lowering windowSize between samples trims all the excess here at once.
            while (samples.Count > windowSize)
            {
                sampleAccumulator -= samples.Dequeue();
            }

            // With windowSize 3, samples 90, 60 and 30 sum to 180; adding 0 and dropping 90 leaves
            // 90 / 3 = 30.
            Average = sampleAccumulator / samples.Count;
        }
        #endregion Methods
    }
}
