/*
 * Tests the peak finder on a short spectrum, the byte swaps used for big-endian device fields, and
 * an XML round trip of SpectrometerData.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SpectraSnap;
using SpectraSnap.Utils;
using Xunit;

namespace SpectraSnap.Tests
{
    public class DataTests
    {
        [Fact]
        public void FindPeaksReturnsTheIndexOfEachPeakAboveTheBaseline()
        {
            // Peaks of 5 at index 2 and 9 at index 8 are expected; the 3 at index 12 is not among
            // them.
            var spectrum = new List<double> { 0, 1, 5, 1, 0, 0, 0, 2, 9, 2, 0, 0, 3, 0 };

            IList<int> peaks = MathUtils.FindPeaks(spectrum, 4, 5, 2, 3);

            Assert.Equal(new[] { 2, 8 }, peaks);
        }

        [Fact]
        public void BigEndianSwapReversesTheBytes()
        {
            // Each swap reverses byte order: 0x1234 becomes 0x3412, and the same holds for the
            // four- and eight-byte values.
            Assert.Equal((ushort)0x3412, ((ushort)0x1234).Swap());
            Assert.Equal(0x44332211u, 0x11223344u.Swap());
            Assert.Equal(0x8877665544332211ul, 0x1122334455667788ul.Swap());
            // Reversing a float's bytes twice restores it, since the swap is its own inverse.
            Assert.Equal(1.5f, 1.5f.Swap().Swap());
        }

        [Fact]
        public void SpectrometerDataSurvivesAnXmlRoundTrip()
        {
            var data = new SpectrometerData
            {
                wavelengths = new[] { 400.0, 401.5 },
                values = new[] { 10.0, 20.0 },
                AdjustedValues = new[] { 0.1, 0.2 },
                IntegrationTime = 12.5,
                Smoothing = 2,
                ScansToAverage = 3
            };
            var serializer = new XmlSerializer(typeof(SpectrometerData));
            var stream = new MemoryStream();
            serializer.Serialize(stream, data);
            stream.Position = 0;

            var read = (SpectrometerData)serializer.Deserialize(stream);

            // The lower-case members are written and Wavelengths and Values are read, so both
            // names must reach the same arrays.
            Assert.Equal(data.wavelengths, read.Wavelengths);
            Assert.Equal(data.values, read.Values);
            Assert.Equal(data.AdjustedValues, read.AdjustedValues);
            Assert.Equal(12.5, read.IntegrationTime);
            Assert.Equal(3, read.ScansToAverage);
        }
    }
}
