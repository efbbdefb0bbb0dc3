/*
 * Tests the saturation check on small three-point spectra, and that a Measurement survives an XML
 * round trip with its tag, colour, shown state and spectrum.
 */
using System.IO;
using System.Xml.Serialization;
using SpectraSnap;
using Windows.UI.Xaml;
using Xunit;

namespace SpectraSnap.Tests
{
    public class MeasurementTests
    {
        /// <summary>
        /// The first wavelength has a fraction, so SaturatedValues shows how a wavelength is
        /// printed.
        /// </summary>
        static SpectrometerData Spectrum(params double[] counts) => new SpectrometerData
        {
            wavelengths = new[] { 450.04, 500.0, 550.0 },
            values = counts
        };

        [Fact]
        public void ACountNearTheDetectorMaximumMarksTheMeasurementSaturated()
        {
            // MaxCountValue is static, so this sets the limit for any other test that reads it.
            SpectrometerCommunication.MaxCountValue = 35000;

            var saturated = new Measurement { Mode = "Reflectance", ReflectanceData = Spectrum(34600, 1000, 2000) };
            // Mode chooses which spectrum is checked; 34600 counts out of 35000 is saturated and
            // 34400 is not, so the threshold lies between them.
            var clear = new Measurement { Mode = "Transmittance", TransmittanceData = Spectrum(34400, 1000, 2000) };

            Assert.Equal(1, saturated.Saturated);
            // The saturated point is listed by its wavelength, with 450.04 shown as 450.
            Assert.Equal("450", saturated.SaturatedValues);
            Assert.Equal(0, clear.Saturated);
        }

        [Fact]
        public void ASavedMeasurementReadsBackShownWithItsTagAndSpectrum()
        {
            // XmlIO writes and reads measurement files with XmlSerializer.
            var saved = new Measurement
            {
                Mode = "Reflectance",
                sDate = "20261214120000123",
                Date = "12/14/2026 12:00:00 PM",
                Tag = "sample 7",
                IsSelectedVisiblity = Visibility.Visible,
                Color = Windows.UI.Color.FromArgb(196, 10, 20, 30),
                ReflectanceData = Spectrum(1, 2, 3)
            };
            var serializer = new XmlSerializer(typeof(Measurement));
            var stream = new MemoryStream();
            serializer.Serialize(stream, saved);
            stream.Position = 0;

            var read = (Measurement)serializer.Deserialize(stream);

            // UniqueID is never set, so this checks that it comes back equal once the other
            // members are restored.
            Assert.Equal(saved.UniqueID, read.UniqueID);
            Assert.Equal("sample 7", read.Tag);
            Assert.Equal("20261214120000123 Reflectance", read.sDate + " " + read.Mode);
            Assert.Equal(Visibility.Visible, read.IsSelectedVisiblity);
            // Alpha 196 rather than 255 checks that the alpha channel is kept too.
            Assert.Equal(saved.Color, read.Color);
            Assert.Equal(new double[] { 1, 2, 3 }, read.ReflectanceData.Values);
        }
    }
}
