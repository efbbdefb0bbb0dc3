using System;
using Windows.Networking;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using Windows.System.Threading;
using Windows.UI.Xaml;
using Windows.Devices.I2c;
using Windows.Storage;
using static SpectraSnap.App;

namespace SpectraSnap.Utils
{
    sealed class RTC
    {
        public static byte NewTime;
        public static DateTime timeSet;
        public static DateTime RTCTime;
        public static readonly object i2cLock = new object();
        public static int setter;

        public static async Task ReadAsync()
        {
            // Waits for the board to exist, then allows a further settle delay before the first
            // read.
            while (App.LattePandaArduino == null)
                await Task.Delay(500);
            await Task.Delay(1500);
            ReadRTCTime();
        }

        /// <summary>
        /// Set Current time on RTC.
        /// </summary>
        /// <param name="date"></param>
        public static async void SetRTCTime(DateTime date)
        {
            // Holds the write back until a battery reading has arrived.
            while (MainPage.CurrentBatteryValue == 0)
                await Task.Delay(100);


            // Shares the lock with every other RTC call so that I2C transactions from different
            // callers never interleave.
            lock (i2cLock)
            {
                // Convert Time to BCD
                var second = IntToBCD(date.Second);
                var minute = IntToBCD(date.Minute);
                var hour = IntToBCD(date.Hour);
                var day = IntToBCD(date.Day);
                var dayofweek = IntToBCD((int)date.DayOfWeek);
                var month = IntToBCD(date.Month);
                // Only the last two year digits fit in one BCD byte, e.g. 2024 becomes 24, stored
                // as 0x24.
                var year = IntToBCD(date.Year % 100);

                if (App.LattePandaArduino != null)
                {
                    // The bytes go out in register order, from seconds to year, starting at
                    // register 0x00. Reordering the writes puts fields in the wrong registers.
                    App.LattePandaArduino.I2c.beginTransmission(0x52);
                    // Set Counter to Start at Register 0x00
                    App.LattePandaArduino.I2c.write(0x00);
                    // Seconds
                    App.LattePandaArduino.I2c.write(second);
                    // Minute
                    App.LattePandaArduino.I2c.write(minute);
                    // Hour
                    App.LattePandaArduino.I2c.write(hour);
                    // Day of the Week
                    App.LattePandaArduino.I2c.write(dayofweek);
                    // Date
                    App.LattePandaArduino.I2c.write(day);
                    // Month
                    App.LattePandaArduino.I2c.write(month);
                    // Year
                    App.LattePandaArduino.I2c.write(year);
                    // Stop Transmitting Data
                    App.LattePandaArduino.I2c.endTransmission();
                }
            }
        }

        /// <summary>
        /// Convert BCD to Integer
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static int BCDToInt(byte input)
        {

            int decVal = 0x0 * 100;
            // High nibble is tens and low nibble is units, e.g. 0x59 becomes 5 * 10 + 9 = 59.
            decVal = decVal + 10 * ((int)(input >> 4));
            decVal = decVal + ((int)input & 0x0f);
            return decVal;
        }

        /// <summary>
        /// Convert Integer to Binary-Coded Decimal (BCD)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte IntToBCD(int input)
        {
            // Accepts 0 to 9999. Thousands and hundreds are stripped, so only the last two digits
            // are encoded, e.g. 1234 becomes 0x34.
            if (input > 9999 || input < 0)
                throw new ArgumentOutOfRangeException("input");
            int thousands = input / 1000;
            input -= thousands * 1000;

            int hundreds = input / 100;
            input -= hundreds * 100;

            int tens = input / 10;
            input -= tens * 10;

            return (byte)((tens << 4) | input);
        }


        /// <summary>
        /// Read Time from RTC.
        /// </summary>
        public static void ReadRTCTime()
        {
            lock (i2cLock)
            {
                if (LattePandaArduino != null)
                {
                    // Sets the register pointer to 0x00, then asks for 7 bytes (seconds to year).
                    // The reply bytes are not read in this method.
                    App.LattePandaArduino.I2c.beginTransmission(0x52);
                    App.LattePandaArduino.I2c.write(0x00);
                    App.LattePandaArduino.I2c.endTransmission();
                    App.LattePandaArduino.I2c.requestFrom(0x52, 7);
                }
            }
        }

        /// <summary>
        /// Write command to RTC
        /// </summary>
        /// <param name="Register"></param>
        /// <param name="value"></param>
        public static async void WriteRTCRegister(byte Register, byte value)
        {
            lock (i2cLock)
            {
                // Unlike ReadRTCTime, this does not check for a null board first.
                App.LattePandaArduino.I2c.beginTransmission(0x52);
                App.LattePandaArduino.I2c.write(Register);
                App.LattePandaArduino.I2c.write(value);
                App.LattePandaArduino.I2c.endTransmission();
            }
         
        }

        /// <summary>
        /// Read command from RTC
        /// </summary>
        /// <param name="Register"></param>
        /// <param name="NumberOfReg"></param>
        public static void ReadRTCRegister(byte Register, byte NumberOfReg)
        {

            lock (i2cLock)
            {
                App.LattePandaArduino.I2c.beginTransmission(0x52);
                App.LattePandaArduino.I2c.write(Register);
                App.LattePandaArduino.I2c.endTransmission();
                App.LattePandaArduino.I2c.requestFrom(0x52, NumberOfReg);
            }

        }

        /// <summary>
        /// Set Network Time
        /// </summary>
        public static async void SetNetworkTime()
        {
            // Does nothing unless automatic time setting is enabled.
            if (!App.AppData.ApplicationSettings.AutomaticTimeSet)
                return;

            await Task.Delay(5000);
            // There is no Network Time on first startup of Latte Panda
            try
            {
                var time = GetNetworkTime();
                if (time.CompareTo(RTCTime) != 0)
                {
                    // The RTC is written in UTC, so the local time returned by GetNetworkTime is
                    // converted back.
                    SetRTCTime(time.ToUniversalTime());
                    ReadRTCTime();
                }
            }
            catch (Exception e)
            {
                //Skip Setting Network Time
            }
        }

        /// <summary>
        /// Network Time Protocal implementation
        /// </summary>
        /// <returns></returns>
        public static DateTime GetNetworkTime()
        {
            //default Windows time server
            const string NtpServer = "time.windows.com";

            // NTP message size (RFC 2030)
            var ntpData = new byte[48];

            //Setting the Leap Indicator, Version Number and Mode values
            ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

            // Only the first resolved address is tried.
            var addresses = Dns.GetHostEntry(NtpServer).AddressList;

            //The UDP port number assigned to NTP is 123
            var ipEndPoint = new IPEndPoint(addresses[0], 123);


            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(ipEndPoint);

                //Stops code hang if NTP is blocked
                socket.ReceiveTimeout = 3000;

                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
            }

            //Offset to get to the "Transmit Timestamp" field (time at which the reply 
            //departed the server for the client, in 64-bit timestamp format."
            const byte serverReplyTime = 40;

            //Get the seconds part
            ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);

            //Get the seconds fraction
            ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

            //Convert From big-endian to little-endian
            intPart = SwapEndianness(intPart);
            fractPart = SwapEndianness(fractPart);

            // The fraction counts units of 2^-32 s. For example, intPart 10 with fractPart
            // 0x80000000 gives 10000 + 500 = 10500 ms.
            var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

            // NTP seconds count from 1900-01-01 UTC.
            var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);
            return networkDateTime.ToLocalTime();

        }

        /// <summary>
        /// Convert Endianness
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private static uint SwapEndianness(ulong x)
        {
            // Reverses the low four bytes, e.g. 0x11223344 becomes 0x44332211. Any bits above 32
            // are dropped.
            return (uint)(((x & 0x000000ff) << 24) +
                           ((x & 0x0000ff00) << 8) +
                           ((x & 0x00ff0000) >> 8) +
                           ((x & 0xff000000) >> 24));
        }
    }
}
