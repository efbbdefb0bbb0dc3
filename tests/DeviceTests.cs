/*
 * Tests the clock's BCD conversions, the pixel-to-wavelength fit, NMEA position parsing under two
 * cultures, and the moving average used for battery readings.
 */
using System;
using System.Globalization;
using SpectraSnap;
using SpectraSnap.Utils;
using Xunit;

namespace SpectraSnap.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void ClockRegistersWrittenAsBcdReadBackAsTheDate()
        {
            // SetRTCTime writes seconds..year with IntToBCD; the I2C reply handler reads the same
            // registers back with BCDToInt.
            var date = new DateTime(2026, 12, 31, 23, 59, 58);
            byte[] reply =
            {
                RTC.IntToBCD(date.Second), RTC.IntToBCD(date.Minute), RTC.IntToBCD(date.Hour), RTC.IntToBCD(4),
                RTC.IntToBCD(date.Day), RTC.IntToBCD(date.Month), RTC.IntToBCD(date.Year % 100)
            };

            // BCD puts one decimal digit in each nibble: 58 seconds become 0x58, and the two-digit
            // year is encoded the same way.
            Assert.Equal(0x58, reply[0]);
            Assert.Equal(0x26, reply[6]);
            // Only the year's last two digits are stored, so 2000 is added back; the fourth
            // register is not part of the date.
            var read = new DateTime(RTC.BCDToInt(reply[6]) + 2000, RTC.BCDToInt(reply[5]), RTC.BCDToInt(reply[4]),
                RTC.BCDToInt(reply[2]), RTC.BCDToInt(reply[1]), RTC.BCDToInt(reply[0]));
            Assert.Equal(date, read);
        }

        [Fact]
        public void IntToBcdRefusesValuesOutsideFourDigits()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => RTC.IntToBCD(10000));
            Assert.Throws<ArgumentOutOfRangeException>(() => RTC.IntToBCD(-1));
        }

        [Fact]
        public void FitCoefficientsGiveOneWavelengthPerPixel()
        {
            // The five coefficients form a polynomial in the pixel index: at pixel 100, 300 + 0.5
            // × 100 + 0.001 × 100² = 360. The result lands in the static m_waveLengths, shared by
            // every test in the run.
            Spectrometer.SetupEx(new float[] { 300f, 0.5f, 0.001f, 0f, 0f });

            Assert.Equal(2048, Spectrometer.m_waveLengths.Length);
            Assert.Equal(300, Spectrometer.m_waveLengths[0], 3);
            Assert.Equal(300 + 50 + 10, Spectrometer.m_waveLengths[100], 3);
        }

        [Fact]
        public void NmeaPositionsBecomeSignedDecimalDegrees()
        {
            // Degrees come before the last two whole-minute digits: 48 + 7.038/60 = 48.1173, and
            // 11 + 31/60 = 11.5167, negated for W.
            Assert.Equal(48.1173, GPS.NEMADegreesMinutesToFloat("4807.038", "N"), 4);
            Assert.Equal(-11.5167, GPS.NEMADegreesMinutesToFloat("01131.000", "W"), 4);
            // A field without a decimal point is not a position.
            Assert.Equal(float.Epsilon, GPS.NEMADegreesMinutesToFloat("4807", "N"));
        }

        [Fact]
        public void NmeaPositionsReadTheSameUnderACommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so this passes only if
            // parsing ignores the current culture; the finally block restores it for other tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(48.1173, GPS.NEMADegreesMinutesToFloat("4807.038", "N"), 4);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void BatteryReadingsAreAveragedOverTheWindow()
        {
            var average = new MovingAverage { windowSize = 3 };
            foreach (var sample in new decimal[] { 90, 60, 30, 0 })
                average.ComputeAverage(sample);

            // With a window of 3, the 90 drops out: (60 + 30 + 0) / 3 = 30.
            Assert.Equal(30m, average.Average);
        }
    }
}
