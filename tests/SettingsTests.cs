/*
 * Tests that application settings, the graph threshold and calibration data survive XML
 * serialization, that absent elements fall back to defaults, and the dot count used to pick a
 * network address. The serialization cases go through a RoundTrip helper that serializes to memory
 * and deserializes, the same work XmlIO does on files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using SpectraSnap;
using SpectraSnap.Utils;
using Xunit;

namespace SpectraSnap.Tests
{
    public class SettingsTests
    {
        // XmlIO.SaveObjectToXml and ReadObjectFromXmlFileAsync use a plain XmlSerializer of the
        // stored type; this does the same on a memory stream.
        private static T RoundTrip<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            var stream = new MemoryStream();
            serializer.Serialize(stream, value);
            // Rewinds the stream, since Serialize leaves it at the end and Deserialize reads from
            // the current position.
            stream.Position = 0;
            return (T)serializer.Deserialize(stream);
        }

        [Fact]
        public void ApplicationSettingsKeepWhatTheSettingsPagesWrite()
        {
            // Values as the Spectrometer, Graph and General pages leave them, including false for
            // the two switches that default to true.
            var settings = new AppSettings
            {
                Mode = "Transmittance",
                IntegrationTime = 12.5,
                ScansToAverage = 4,
                Smoothing = 3,
                AutoIntegrationToggled = false,
                AutomaticTimeSet = false,
                LampOnTime = 1500,
                LampOffTime = 200,
                AutoSaveHowMany = 10,
                AutoSaveTimeBetween = 30,
                PromptForTag = true,
                LivePreview = true,
                BarSize = 40,
                Brightness = 75,
                Volume = 0.4,
                Language = "es-419",
                TimeZone = 12,
                SerialNumber = "SN-0042",
                MinVisibleWavelength = 420,
                MaxVisibleWavelength = 900
            };

            // Where the next test shows a default, the value here differs from it (4 not 16 scans,
            // 75 not 50 brightness, false not true for both switches), so those asserts prove the
            // element was read and not just constructed.
            AppSettings read = RoundTrip(settings);

            Assert.Equal("Transmittance", read.Mode);
            Assert.Equal(12.5, read.IntegrationTime);
            Assert.Equal(4, read.ScansToAverage);
            Assert.Equal(3, read.Smoothing);
            Assert.False(read.AutoIntegrationToggled);
            Assert.False(read.AutomaticTimeSet);
            Assert.Equal(1500, read.LampOnTime);
            Assert.Equal(200, read.LampOffTime);
            Assert.Equal(10, read.AutoSaveHowMany);
            Assert.Equal(30, read.AutoSaveTimeBetween);
            Assert.True(read.PromptForTag);
            Assert.True(read.LivePreview);
            Assert.Equal(40, read.BarSize);
            Assert.Equal(75, read.Brightness);
            Assert.Equal(0.4, read.Volume);
            Assert.Equal("es-419", read.Language);
            Assert.Equal(12, read.TimeZone);
            Assert.Equal("SN-0042", read.SerialNumber);
            Assert.Equal(420, read.MinVisibleWavelength);
            Assert.Equal(900, read.MaxVisibleWavelength);
        }

        [Fact]
        public void ApplicationSettingsMissingFromTheFileTakeTheDefaults()
        {
            // A file saved before a setting existed has no element for it.
            var serializer = new XmlSerializer(typeof(AppSettings));
            // XmlSerializer creates the object with its parameterless constructor and sets only
            // members that have an element, so an empty AppSettings element leaves every
            // initializer's value in place.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><AppSettings />"));

            var read = (AppSettings)serializer.Deserialize(stream);

            // A change to any of these initial values must be matched here, as files without the
            // element depend on them.
            Assert.Equal(16, read.ScansToAverage);
            Assert.Equal("en-US", read.Language);
            Assert.True(read.AutoIntegrationToggled);
            Assert.True(read.AutomaticTimeSet);
            Assert.Equal(50, read.Brightness);
            Assert.Equal(1000, read.LampOnTime);
            Assert.Equal(1000, read.LampOffTime);
            Assert.Equal(1, read.Volume);
            Assert.Equal(380, read.MinVisibleWavelength);
            Assert.Equal(1100, read.MaxVisibleWavelength);
        }

        [Fact]
        public void GraphThresholdIsStoredInTheSettingsAsEntered()
        {
            // The Graph page's threshold box is bound to MinimumThreshold, which writes it
            // through to the application settings.
            var graph = new GraphSettings { MinimumThreshold = 10 };

            // App.AppData is reached through the type and is shared, so GraphSettings needs no
            // save call: the setter alone stores the value, and the change stays in place for
            // later tests in the run.
            Assert.Equal(10, App.AppData.ApplicationSettings.MinimumThreshold);
        }

        [Fact]
        public void CalibrationKeepsTheReferencesAndIntegrationTimesTheMeasurementsUse()
        {
            // CalPage stores 2048-pixel references and the calibrated integration times;
            // ApplySettings hands them back to Spectrometer and MainPage at the next start.
            double[] Spectrum(double offset) => Enumerable.Range(0, 2048).Select(i => offset + i / 3.0).ToArray();
            // Each reference has 2048 values stepping by thirds, which are not exact in binary, so
            // equality checks that every double is written with full precision.
            var calibration = new Calibration
            {
                ReflectanceIntegrationTime = 7.25,
                TransmittanceIntegrationTime = 0.03,
                ReflectanceDarknessCalibrationValues = Spectrum(100),
                ReflectanceLightCalibrationValues = Spectrum(5300),
                TransmittanceDarknessCalibrationValues = Spectrum(90),
                TransmittanceLightCalibrationValues = Spectrum(4100),
                ReflectanceDarknessLampOFFCalibrationValues = Spectrum(25),
                CalibrationID = Guid.NewGuid()
            };

            Calibration read = RoundTrip(calibration);

            // 7.25 is exact in binary while 0.03 is not, so the second needs the full round-trip
            // text too.
            Assert.Equal(7.25, read.ReflectanceIntegrationTime);
            Assert.Equal(0.03, read.TransmittanceIntegrationTime);
            Assert.Equal(calibration.ReflectanceDarknessCalibrationValues, read.ReflectanceDarknessCalibrationValues);
            Assert.Equal(calibration.ReflectanceLightCalibrationValues, read.ReflectanceLightCalibrationValues);
            Assert.Equal(calibration.TransmittanceDarknessCalibrationValues, read.TransmittanceDarknessCalibrationValues);
            Assert.Equal(calibration.TransmittanceLightCalibrationValues, read.TransmittanceLightCalibrationValues);
            Assert.Equal(calibration.ReflectanceDarknessLampOFFCalibrationValues, read.ReflectanceDarknessLampOFFCalibrationValues);
            // A new Guid is made on each run, so this cannot pass on a fixed value.
            Assert.Equal(calibration.CalibrationID, read.CalibrationID);
        }

        [Fact]
        public void WifiAddressPickCountsTheDotsOfEachHostName()
        {
            // UpdateConnectivityLevel shows the host name with more than two dots: the IPv4
            // address, not the device name.
            Assert.Equal(3, WifiUtils.WiFiNetworkDisplay.countLetters("192.168.1.20", '.'));
            // countLetters counts occurrences of the given character: the dotted address has
            // three, the local name one, so only the address passes the more-than-two test.
            Assert.Equal(1, WifiUtils.WiFiNetworkDisplay.countLetters("minwinpc.local", '.'));
        }
    }
}
