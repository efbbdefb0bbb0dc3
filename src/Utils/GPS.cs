/*
 * Reads NMEA text from the COM1 serial port and keeps the latest position, fix flag, satellite
 * count, HDOP and altitude in static fields that the rest of the app reads. ConnectGPS opens and
 * configures the port, then starts Listen, which calls ReadAsync about every two seconds until the
 * port is cleared. ReadAsync appends the received bytes to a shared text buffer, parses the last
 * GGA sentence in it, raises GPSLocked and trims the processed text; until the clock has been set,
 * it also reads an RMC sentence to set the RTC. A failure while connecting or listening disposes
 * the port and reconnects after 500 ms, and CloseGPS stops the loop by clearing the port.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Devices.SerialCommunication;
using Windows.Devices.Enumeration;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Graphics.Imaging;
using Windows.Storage.Pickers;
using Windows.Storage;
using Windows.Graphics.Display;
using Windows.Storage.FileProperties;
using Windows.UI.Xaml.Media.Imaging;
using File = System.IO.File;

namespace SpectraSnap.Utils
{
    /// <summary>
    /// ConnectGPS and CloseGPS are instance methods, but every field they use is static, so all
    /// instances share one port, buffer and position.
    /// </summary>
    sealed public class GPS
    {
        private static int identifierPos = 0;
        private static int suffixPos = 0;
        private static string rawData;
        /// <summary>
        /// Local-time ticks of the last GGA sentence that reported a fix; stays 0 until the first
        /// one arrives.
        /// </summary>
        public static long LastUpdated = 0;
        public static long LastShutdown = 0;

        public static bool Fix = false; // Have we got a fix?
        public static bool Fix3D = false; // Have we got a fix?
        public static int Satellites = 0;

        public static float LastLongitude = 0; // Holds last known position
        public static float LastLatitude = 0; //as above

        public static float Longitude = 0; // Current longitude;
        public static float Latitude = 0; // Current Latitude
        public static float Accuracy = 0; // Current Lat/Long accuracy
        /// <summary>
        /// Holds GGA field 8 (HDOP), and 0 when that field is empty.
        /// </summary>
        public static float FixQuality = 0;
        public static float Altitude = 0; // Current Altitude in Meters

        private static SerialDevice serialDevice = null;
        private static DataWriter dataWriter = null;
        private static DataReader dataReader = null;
        /// <summary>
        /// Received text not yet consumed; it carries partial sentences from one read pass to the
        /// next and is trimmed after each parsed GGA.
        /// </summary>
        private static string stringBuffer = "";
        private static string parsedDataLine = "";
        private static string parsedDataCheckSum = "";
        private static string calculatedCheckSum = "";
        private static string[] parsedDataParams = new string[] { };
        private static string[] RMCParam = new string[] { };
        /// <summary>
        /// Set once the RTC has been written from an RMC sentence; while it is false, every read
        /// pass parses RMC again.
        /// </summary>
        public static bool TimeAlreadySet = false;

        public delegate void GPSLockHandler(bool GPSLocked);
        /// <summary>
        /// Raised after each parsed GGA sentence with the current fix flag, so subscribers get one
        /// call per pass, not only when the state changes.
        /// </summary>
        public static event GPSLockHandler GPSLocked;

        public static DateTime GPSTime = new DateTime();
        public static DateTime RMCTime = new DateTime();

        /// <summary>
        /// Keeps a second Listen call from starting another read loop while one is running.
        /// </summary>
        private static bool listening = false;

        /// <summary>
        /// Set true when received text contains a '$'; cleared by CloseGPS, by Listen's error path
        /// and by ConnectGPS when the port is already open.
        /// </summary>
        public static bool ReceivingData = false;

        /// <summary>
        /// Uses only the first device that matches COM1, and when there is none it returns without
        /// retrying. When the port is already open, it only clears ReceivingData, which the next
        /// read with data sets again.
        /// </summary>
        async public void ConnectGPS()
        {
            try
            {
                if (GPS.serialDevice == null)
                {
                    IReadOnlyList<DeviceInformation> dis = await DeviceInformation.FindAllAsync(SerialDevice.GetDeviceSelector("COM1"));

                    if (dis.Count > 0)
                    {

                        GPS.serialDevice = await SerialDevice.FromIdAsync(dis[0].Id);

                        // The port runs at 9600 baud with 8 data bits, one stop bit, no parity and
                        // no handshake.
                        GPS.serialDevice.BaudRate = 9600;
                        GPS.serialDevice.DataBits = 8;
                        GPS.serialDevice.StopBits = SerialStopBitCount.One;
                        GPS.serialDevice.Parity = SerialParity.None;
                        GPS.serialDevice.Handshake = SerialHandshake.None;

                        GPS.serialDevice.ReadTimeout = new TimeSpan(0, 0, 10);
                        GPS.serialDevice.WriteTimeout = new TimeSpan(0, 0, 10);

                        GPS.serialDevice.ErrorReceived += SerialDevice_ErrorReceived;

                        // Starts the read loop; ConnectGPS does not wait for it, so it returns
                        // while reading goes on.
                        Listen();
                    }
                }
                else
                {
                    GPS.ReceivingData = false;
                }
            }
            catch (Exception ex)
            {
                MainPage.ExceptionLogging(ex, "ConnectGPS");
                GPS.serialDevice?.Dispose();
                GPS.serialDevice = null;
                // Blocks the calling thread for 500 ms and then retries by calling itself, so a
                // port that keeps failing keeps being retried.
                Task.Delay(500).Wait();
                ConnectGPS();
            }
        }
        /// <summary>
        /// Clearing serialDevice ends Listen's loop at its next check, because the loop breaks once
        /// the port is null.
        /// </summary>
        public void CloseGPS()
        {
            listening = false;
            ReceivingData = false;

            serialDevice?.Dispose();
            serialDevice = null;

            // Both are cleared, so ReadAsync makes new ones on the next connection's streams.
            dataWriter = null;
            dataReader = null;
        }
        /// <summary>
        /// Only logs the kind of error; it does not close or reopen the port.
        /// </summary>
        void SerialDevice_ErrorReceived(SerialDevice sender, ErrorReceivedEventArgs args)
        {
            MainPage.ExceptionLogging(null, args.Error.ToString() + "SerialDevice_ErrorReceived");
        }
        /// <summary>
        /// Each pass reads once and then waits two seconds, so with ReadAsync's own 50 ms delay a
        /// pass takes a little over two seconds plus the read time.
        /// </summary>
        private static async Task Listen()
        {
            try
            {
                if (listening == false)
                {
                    listening = true;
                    while (true)
                    {
                        if (serialDevice != null)
                        {
                            await ReadAsync();
                        }
                        else
                        {
                            break;
                        }

                        await Task.Delay(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from ReadAsync, such as one from a GGA sentence with too few
                // fields, lands here. The port is disposed, and because this method is static, the
                // reconnect goes through the shared MainPage.GPSsystem instance.
                MainPage.ExceptionLogging(ex, "Listen");
                listening = false;
                ReceivingData = false;
                serialDevice.Dispose();
                serialDevice = null;
                // The reader and writer of the old port are dropped with it.
                dataWriter = null;
                Task.Delay(500).Wait();
                MainPage.GPSsystem.ConnectGPS();
            }

        }
        private static async Task ReadAsync()
        {
            uint ReadBufferLength = 4096;
            if (serialDevice != null)
            {
                await Task.Delay(50);

                // The reader and writer are created together on the first pass after connecting,
                // but only dataWriter is checked.
                if ((dataWriter == null) && (serialDevice != null))
                {
                    dataWriter = new DataWriter(serialDevice.OutputStream);
                    dataReader = new DataReader(serialDevice.InputStream);
                }

                {
                    if (dataReader != null)
                    {
                        // Partial lets LoadAsync finish as soon as any bytes arrive, up to the
                        // 4096 requested, instead of waiting for all of them.
                        dataReader.InputStreamOptions = InputStreamOptions.Partial;
                        // The bytes are later read raw and decoded as ASCII, so this encoding does
                        // not affect the parsed text.
                        dataReader.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

                        Task<UInt32> loadAsyncTask = dataReader.LoadAsync(ReadBufferLength).AsTask();
                    
                        uint ReadBytes = 0;
                        try
                        {
                            // A failed load is logged and leaves ReadBytes at 0, so this pass
                            // parses nothing.
                            ReadBytes = await loadAsyncTask;
                        }
                        catch (Exception ex)
                        {
                            MainPage.ExceptionLogging(ex, "loadAsyncTask");
                        }

                        if (ReadBytes > 0)
                        {
                            try
                            {
                                byte [] MsgData = new byte[ReadBytes];
                                dataReader.ReadBytes(MsgData);
                                GPS.stringBuffer += Encoding.ASCII.GetString(MsgData);

                                if (GPS.stringBuffer.Length < 0)
                                    return;
                            }
                            catch (Exception ex)
                            {
                                MainPage.ExceptionLogging(ex, "dataReader.ReadString");
                            }

                            // if we have a $ at the ned we have at least one data line capture
                            if (GPS.stringBuffer.LastIndexOf("$") > -1)
                            {
                                GPS.ReceivingData = true;

                                int pos = 0;
                                // Only the last GGA sentence in the buffer is used. With none, or
                                // with only the one at the start that the last pass kept, the
                                // buffer waits for more data.
                                int l1 = GPS.stringBuffer.LastIndexOf("GGA");
                                if (l1 < 1)
                                    return;

                                // string contin first data block to be deleted after we process it
                                string deleteMeAfterProc = GPS.stringBuffer.Substring(0, l1);

                                // l2 is the '$' that starts the next sentence, which marks the end
                                // of this GGA sentence, including its '*' checksum and line
                                // ending.
                                int l2 = GPS.stringBuffer.IndexOf("$", l1 + 1);

                                // partial data, dump it
                                if (l2 < l1)
                                {
                                    // No '$' follows the last GGA, so IndexOf gives -1; the whole
                                    // buffer, including that incomplete sentence, is discarded.
                                    GPS.stringBuffer = "";
                                    return;
                                }
                                else
                                {
                                    // check for RMC for GPS time
                                    if (!GPS.TimeAlreadySet)
                                    {
                                        if (GPS.stringBuffer.Contains("RMC"))
                                        {
                                            try
                                            {
                                                // Uses the last RMC in the buffer. If no '$' follows
                                                // it, the length goes negative, Substring throws and
                                                // the catch below logs it.
                                                int lineRMC = GPS.stringBuffer.LastIndexOf("RMC");
                                                int l2RMC = GPS.stringBuffer.IndexOf("$", lineRMC + 1);
                                                int RMClen = l2RMC - lineRMC;
                                                GPS.RMCParam = GPS.stringBuffer.Substring(lineRMC, RMClen).Split(",".ToCharArray());

                                                string time = GPS.RMCParam[1].ToString();
                                                if (time != null)
                                                    if (time.Length > 0)
                                                    {
                                                        // RMC field 1 is hhmmss UTC time, so "123519" gives
                                                        // hour 12, minute 35 and second 19. Field 9 is
                                                        // ddmmyy, and 2000 is added to the two-digit year.
                                                        string second = time.Substring(4, 2);
                                                        string minute = time.Substring(2, 2);
                                                        string hour = time.Substring(0, 2);

                                                        string ndate = GPS.RMCParam[9].ToString();
                                                        string ngDay = ndate.Substring(0, 2);
                                                        string ngMonth = ndate.Substring(2, 2);
                                                        string ngYear = ndate.Substring(4, 2);
                                                        GPS.RMCTime = new DateTime(int.Parse(ngYear) + 2000, int.Parse(ngMonth), int.Parse(ngDay), int.Parse(hour), int.Parse(minute), int.Parse(second));
                                                        // CompareTo is nonzero whenever the two times differ
                                                        // at all, so even a one-second gap rewrites the RTC
                                                        // when automatic time setting is on.
                                                        int timeDiff = GPS.RMCTime.CompareTo(RTC.RTCTime);
                                                        if (App.AppData.ApplicationSettings.AutomaticTimeSet == true && timeDiff != 0)
                                                        {
                                                            RTC.SetRTCTime(GPS.RMCTime);
                                                            RTC.ReadRTCTime();
                                                            GPS.TimeAlreadySet = true;
                                                        }
                                                    }
                                            }
                                            catch (Exception ex)
                                            {
                                                MainPage.ExceptionLogging(ex, "RMC Issue");
                                            }

                                          
                                        }
                                    }

                                    // Length from the GGA tag to the next '$'. The substring
                                    // starts at "GGA", so field 0 is "GGA" without the talker
                                    // prefix.
                                    pos = l2 - l1;

                                    // extract our GGA parameters
                                    GPS.parsedDataParams = GPS.stringBuffer.Substring(l1, pos).Split(",".ToCharArray());

                                    if (GPS.parsedDataParams[0].Contains("GGA"))
                                    {
                                        // GGA fields: 2/3 hold the latitude and its
                                        // hemisphere, 4/5 the longitude and its hemisphere, 6 the fix
                                        // flag, 7 the satellites, 8 HDOP, and 9 altitude. The "0"
                                        // prefix turns an empty field into 0.
                                        GPS.Satellites = int.Parse("0" + GPS.parsedDataParams[7]);

                                        // latitude and longitude decimal convert
                                        if (GPS.parsedDataParams[2] != "")
                                            GPS.Latitude = NEMADegreesMinutesToFloat(GPS.parsedDataParams[2], GPS.parsedDataParams[3]);
                                        if (GPS.parsedDataParams[4] != "")
                                            GPS.Longitude = NEMADegreesMinutesToFloat(GPS.parsedDataParams[4], GPS.parsedDataParams[5]);

                                        // Any value other than "0" counts as a fix, an empty field
                                        // included.
                                        GPS.Fix = GPS.parsedDataParams[6] == "0" ? false : true;
                                       
                                        // Invariant culture makes '.' the decimal separator on
                                        // every locale; "0.9" becomes "00.9", which parses to 0.9.
                                        GPS.FixQuality = (float)Convert.ToDouble("0"+GPS.parsedDataParams[8], CultureInfo.InvariantCulture);
                                        GPS.Altitude = (float)Convert.ToDouble("0" + GPS.parsedDataParams[9], CultureInfo.InvariantCulture);

                                        // Latitude and Longitude above change even without a fix;
                                        // only the Last* values and LastUpdated wait for one.
                                        if (GPS.Fix == true)
                                        {
                                            GPS.LastUpdated = DateTime.Now.Ticks;
                                            GPS.LastLatitude = GPS.Latitude;
                                            GPS.LastLongitude = GPS.Longitude;
                                            GPSLocked(true);
                                        }
                                        else
                                        {
                                            GPSLocked(false);
                                        }
                                    }

                                    // Removes the text before the last GGA, which includes that
                                    // sentence's '$' and talker prefix, so the buffer then starts
                                    // at "GGA". The l1 < 1 check above keeps that leftover from
                                    // being parsed again.
                                    GPS.stringBuffer = GPS.stringBuffer.Replace(deleteMeAfterProc, "");
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns lowercase hex padded with zeros to MinLength: 10 with MinLength 2 gives "0a",
        /// and longer values are not cut.
        /// </summary>
        public static string Dec2Hex(int Input, int MinLength = 0)
        {
            return Input.ToString("x" + MinLength.ToString());
        }
        public static byte XorChecksum(string Data)
        {
            return XorChecksum(Chars2Bytes(Data.ToCharArray()));
        }
        /// <summary>
        /// The cast keeps only the low 8 bits of each char.
        /// </summary>
        public static byte[] Chars2Bytes(Char[] Input)
        {
            Byte[] OutPut = new Byte[Input.Length];
            for (int i = 0; i < Input.Length; i++)
            {
                OutPut[i] = (Byte)Input[i];
            }
            return OutPut;
        }
        /// <summary>
        /// XOR of every byte, and 0 for empty input: "AB" gives 0x41 ^ 0x42 = 0x03.
        /// </summary>
        public static byte XorChecksum(byte[] Data)
        {
            byte CheckSum = 0;
            for (int i = 0; i < Data.Length; i++)
            {
                CheckSum ^= Data[i];
            }
            return (CheckSum);
        }
        /// <summary>
        /// Input is NMEA ddmm.mmmm or dddmm.mmmm. The digits before the last two ahead of '.' are
        /// the degrees, and the rest are minutes divided by 60: "4807.038" with "N" gives 48 +
        /// 7.038 / 60 ≈ 48.1173, and with "S" the result is negated. A null value, a value without
        /// '.' or one that fails to parse returns float.Epsilon, because the exception is swallowed
        /// before FReturn is assigned.
        /// </summary>
        public static float NEMADegreesMinutesToFloat(string aValue, string aPrefix)
        {
            float FReturn = float.Epsilon;
            try
            {
                if (aValue != null)
                {
                    FReturn = (float)(Double.Parse(aValue.Substring(0, aValue.IndexOf(".") - 2), CultureInfo.InvariantCulture)) + ((float)(Double.Parse(aValue.Substring(aValue.IndexOf(".") - 2), CultureInfo.InvariantCulture) / 60));

                    // Remove negative mark for South and West
                    if (aPrefix == "W" || aPrefix == "S")
                    {
                        FReturn *= -1;
                    }
                }
            }
            catch
            {
            }
            return FReturn;
        }
    }
}
