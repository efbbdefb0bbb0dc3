/*
 * Drives a USB spectrometer through WinRT bulk pipes. It opens the device matching a fixed vendor
 * and product ID, sends command packets, reads fixed-size replies and turns each raw reply into a
 * 2048-value spectrum. The constructor starts opening the device in the background, and the ready
 * flag holds QuickMeasure back until a device is open. QuickMeasure then sends the measurement
 * setup from PrepMeasure and a start command, reads the pixel data and finishes with two further
 * packets. StartMeasurement, CalibrationMeasurement and AutoIntegration build on QuickMeasure and
 * average single scans. AutoIntegration also searches for an integration time whose peak lands
 * just under MaxCountValue.
 */
namespace SpectraSnap
{
    using avaspec;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Windows.Devices.Usb;
    using SpectraSnap.Utils;
    using Windows.Security.Cryptography;
    using Windows.Storage.Streams;
    using Windows.System;

    public sealed class SpectrometerCommunication
    {
        /// <summary>
        /// Null until a device opens and again after Close. Execute returns null while it is null,
        /// and QuickMeasure reopens it through RestartAvantes.
        /// </summary>
        public UsbDevice USBDevice;

        /// <summary>
        /// Set by InitUsb and RestartAvantes. QuickMeasure polls it every 100 ms before touching
        /// the pipes.
        /// </summary>
        private bool ready;

        public SpectrometerCommunication()
        {
            // Opening runs on the thread pool and is not awaited, so the constructor returns
            // before USBDevice exists. Callers depend on QuickMeasure's wait on ready.
            Task.Run(() => InitUsb());
        }

        /// <summary>
        /// Static, so every instance shares this lock. AutoIntegration holds it for a whole search
        /// and QuickMeasure takes it again inside. Monitor locks are re-entrant on one thread, so
        /// that nesting does not block, but other threads wait for the whole search.
        /// </summary>
        private static readonly object SpectrometerLock = new();
        /// <summary>
        /// Makes at most three attempts: one plain enumeration, then two rounds that each run the
        /// restart batch script, wait 1 s and enumerate again. The first of those rounds waits
        /// another 300 ms before opening. Only the first device in each enumeration is opened.
        /// </summary>
        private async Task InitUsb()
        {
            // The selector arguments are the USB vendor and product IDs, and every enumeration in
            // this class uses the same pair.
            var collection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(UsbDevice.GetDeviceSelector(0x1992, 0x668));
            if (collection.Count != 0)
            {
                USBDevice = await UsbDevice.FromIdAsync(collection[0].Id);
            }

            if (USBDevice == null)
            {
                await ProcessLauncher.RunToCompletionAsync("c:\\in\\restartusbdevs.bat", "");
                await Task.Delay(1000);
                collection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(UsbDevice.GetDeviceSelector(0x1992, 0x668));
                if (collection.Count != 0)
                {
                    await Task.Delay(300);
                    USBDevice = await UsbDevice.FromIdAsync(collection[0].Id);
                }
            }

            if (USBDevice == null)
            {
                await ProcessLauncher.RunToCompletionAsync("c:\\in\\restartusbdevs.bat", "");
                await Task.Delay(1000);
                collection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(UsbDevice.GetDeviceSelector(0x1992, 0x668));
                if (collection.Count != 0)
                {
                    USBDevice = await UsbDevice.FromIdAsync(collection[0].Id);
                }
            }

            // ready is set even if no device was found; later calls then reach USBDevice as null,
            // except QuickMeasure, whose RestartAvantes clears it again until a device opens.
            MainPage.SetCoefficients();
            ready = true;
        }

        /// <summary>
        /// Throws NullReferenceException when no device is open. After Close, the next QuickMeasure
        /// reopens the device through RestartAvantes.
        /// </summary>
        public void Close()
        {
            USBDevice.Dispose();
            USBDevice = null;
        }

        public bool GetID()
        {
            bool result = false;
            byte[] response = Execute(new byte[6]{
                32,
                0,
                2,
                0,
                19,
                0
            }, 92);
            string id = Encoding.ASCII.GetString(response, 18, 9);
            return result;
        }

        public DeviceConfigType GetConfig()
        {
            // The reply starts with a 6-byte header that fromBytes skips. After unmarshalling,
            // only the pixel count and length fields go through BigEndian.Swap; the other fields
            // are kept as read.
            byte[] aDataToReceive = Execute(new byte[6]{
                32,
                0,
                2,
                0,
                1,
                0
            }, 63490);
            DeviceConfigType Result = fromBytes(aDataToReceive, 6);
            Result.m_Detector.m_NrPixels = BigEndian.Swap(Result.m_Detector.m_NrPixels);
            Result.m_Len = BigEndian.Swap(Result.m_Len);
            return Result;
        }

        /// <summary>
        /// Marshals a MeasConfigType and sends it behind a 6-byte header, reading a 6-byte reply.
        /// Non-zero multi-byte fields pass through BigEndian.Swap before marshalling, while zero
        /// fields need no swap because zero has the same bytes in either order.
        /// </summary>
        public void PrepMeasure(double IntegrationTime, int Smoothing, int ScansToAverage)
        {
            var cfg = new MeasConfigType();
            cfg.m_StartPixel = 0;
            // Pixels 0 to 2047 inclusive give the 2048 values that QuickMeasure reads back.
            cfg.m_StopPixel = BigEndian.Swap((ushort)2047);
            cfg.m_NrAverages = BigEndian.Swap((uint)ScansToAverage);
            cfg.m_IntegrationTime = BigEndian.Swap((float)IntegrationTime);
               
            cfg.m_IntegrationDelay = BigEndian.Swap(Convert.ToUInt16(10));
               
            cfg.m_Trigger.m_Mode = 0;
            cfg.m_Trigger.m_Source = 0;
            cfg.m_Trigger.m_SourceType = 0;
               
            cfg.m_CorDynDark.m_Enable = 0;
            cfg.m_CorDynDark.m_ForgetPercentage = 0;
               
            // Convert.ToUInt16 throws OverflowException for a Smoothing below 0 or above 65535.
            cfg.m_Smoothing.m_SmoothPix = BigEndian.Swap(Convert.ToUInt16(Smoothing));
            cfg.m_Smoothing.m_SmoothModel = 0;
               
            cfg.m_Control.m_StrobeControl = BigEndian.Swap(Convert.ToUInt16(0));
            cfg.m_Control.m_LaserDelay = 0;
            cfg.m_Control.m_LaserWidth = 0;
            cfg.m_Control.m_StoreToRam = 0;
            cfg.m_Control.m_LaserWaveLength = 0f;
            byte[] bytes = getBytes(cfg);
            byte[] header = new byte[6]{
                32,
                0,
                43,
                0,
                5,
                0
            };
            // The packet length is 6 plus Marshal.SizeOf of MeasConfigType.
            byte[] packet = new byte[header.Length + bytes.Length];
            System.Buffer.BlockCopy(header, 0, packet, 0, header.Length);
            System.Buffer.BlockCopy(bytes, 0, packet, header.Length, bytes.Length);

            Execute(packet, 6);
        }

        /// <summary>
        /// Copies the bytes from aPos to the end of arr into unmanaged memory sized for
        /// DeviceConfigType, marshals them into the struct and frees the memory.
        /// </summary>
        private DeviceConfigType fromBytes(byte[] arr, int aPos)
        {
            var str = new DeviceConfigType();
            IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(str));
            Marshal.Copy(arr, aPos, intPtr, arr.Length - aPos);
            str = (DeviceConfigType)Marshal.PtrToStructure(intPtr, str.GetType());
            Marshal.FreeHGlobal(intPtr);
            return str;
        }

        /// <summary>
        /// Passes the struct through unmanaged memory to get its marshalled layout as bytes; the
        /// array length equals Marshal.SizeOf of the struct.
        /// </summary>
        private byte[] getBytes(MeasConfigType str)
        {
            int size = Marshal.SizeOf(str);
            var bytes = new byte[size];
            IntPtr intPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(str, intPtr, true);
            Marshal.Copy(intPtr, bytes, 0, size);
            Marshal.FreeHGlobal(intPtr);
            return bytes;
        }

        /// <summary>
        /// When a device is already open nothing is awaited, so ready is true before the call
        /// returns. Otherwise it enumerates once, then keeps running the restart script, waiting 1
        /// s and enumerating again, with no limit on attempts, until a device opens. The first
        /// branch is taken when a device was listed but failed to open, and it also waits 300 ms
        /// before each reopen.
        /// </summary>
        public async void RestartAvantes()
        {
            if (USBDevice == null)
            {
                // Cleared before the first await, so QuickMeasure's wait holds until a device opens.
                ready = false;
                var collection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(UsbDevice.GetDeviceSelector(0x1992, 0x668));
                if (collection.Count != 0)
                {
                    USBDevice = await UsbDevice.FromIdAsync(collection[0].Id);

                    while (USBDevice == null)
                    {
                        await ProcessLauncher.RunToCompletionAsync("c:\\in\\restartusbdevs.bat", "");
                        await Task.Delay(1000);
                        collection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(UsbDevice.GetDeviceSelector(0x1992, 0x668));
                        if (collection.Count != 0)
                        {
                            await Task.Delay(300);
                            USBDevice = await UsbDevice.FromIdAsync(collection[0].Id);
                        }
                    }
                }
                else
                {
                    while (USBDevice == null)
                    {
                        await ProcessLauncher.RunToCompletionAsync("c:\\in\\restartusbdevs.bat", "");
                        await Task.Delay(1000);
                        collection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(UsbDevice.GetDeviceSelector(0x1992, 0x668));
                        if (collection.Count != 0)
                        {
                            USBDevice = await UsbDevice.FromIdAsync(collection[0].Id);
                        }
                    }
                }
            }

            ready = true;
        }

        /// <summary>
        /// Takes ScansToAverage single scans and folds them with a running pairwise average, not an
        /// arithmetic mean. For example, 10, 20 and 30 counts at a pixel give (10+20)/2 = 15, then
        /// (15+30)/2 = 22.5. The first scan's array is changed in place and returned. With
        /// ScansToAverage at 0 or below the list stays empty, and First throws
        /// InvalidOperationException.
        /// </summary>
        public double[] CalibrationMeasurement(double IntegrationTime, int Smoothing, int ScansToAverage)
        {
            var spectrum = new double[2048];
            var list = new List<double[]>();
            for (int i = 0; i < ScansToAverage; i++)
            {
                list.Add(QuickMeasure(IntegrationTime, Smoothing, 1));
            }

            spectrum = list.First<double[]>();
            list.RemoveAt(0);
            foreach (double[] current in list)
            {
                for (int i = 0; i < spectrum.Length; i++)
                {
                    spectrum[i] = (spectrum[i] + current[i]) / 2d;
                }
            }
            return spectrum;
        }
        /// <summary>
        /// The integration time is the argument, or AutoIntegration's result when auto mode is on
        /// (also stored in MainPage.CurrentIntegrationTime), or MainPage.CurrentIntegrationTime
        /// when SkipAuto is set. Returns null when Spectrometer.Reading is false after that choice,
        /// or when Spectrometer.AbortReading is set before a scan or after averaging.
        /// </summary>
        public double[] StartMeasurement(double IntegrationTime, int Smoothing, int ScansToAverage, bool SkipAuto)
        {
            var spectrum = new double[2048];
            var list = new List<double[]>();
            double time = IntegrationTime;
            if (!SkipAuto)
            {
                if (App.AppData.ApplicationSettings.AutoIntegrationToggled)
                {
                    time = AutoIntegration(Smoothing, ScansToAverage);
                    MainPage.CurrentIntegrationTime = time;
                }
            }
            else
            {
                time = MainPage.CurrentIntegrationTime;
            }

            if (!Spectrometer.Reading)
            {
                return null;
            }

            for (int i = 0; i < ScansToAverage; i++)
            {
                if (Spectrometer.AbortReading)
                {
                    return null;
                }

                // For times below 1, each scan is preceded by a 20 ms pause.
                if (time < 1d)
                {
                    Task.Delay(20).Wait();
                }

                list.Add(QuickMeasure(time, Smoothing, 1));
            }

            // Same pairwise fold as CalibrationMeasurement, so later scans weigh more than earlier
            // ones.
            spectrum = list.First<double[]>();
            list.RemoveAt(0);
            foreach (double[] current in list)
            {
                for (int i = 0; i < spectrum.Length; i++)
                {
                    spectrum[i] = (spectrum[i] + current[i]) / 2d;
                }
            }

            double peak = spectrum.Max<double>();
            if (Spectrometer.AbortReading)
            {
                return null;
            }

            return spectrum;
        }
        /// <summary>
        /// Blocks the calling thread while it polls ready and while it waits on each USB transfer.
        /// </summary>
        public double[] QuickMeasure(double IntegrationTime, int Smoothing, int ScansToAverage)
        {
            byte[] response;
            DataReader Mreader;
            // Reopens the device if it is null. When a device is open, ready is already true on
            // return and the loop below does not sleep.
            RestartAvantes();
            while (!ready)
            {
                Thread.Sleep(100);
            }
            UsbBulkInPipe usbBulkInPipe = USBDevice.DefaultInterface.BulkInPipes[0];
               
            usbBulkInPipe.ReadOptions = usbBulkInPipe.ReadOptions | UsbReadOptions.AutoClearStall;
            usbBulkInPipe.ReadOptions = usbBulkInPipe.ReadOptions | UsbReadOptions.AllowPartialReads;
            var transitInputStream = usbBulkInPipe.InputStream;
               
            // This reader is created before PrepMeasure and the start command, which run their own
            // exchanges through Execute. It reads only after those replies have been consumed.
            Mreader = new DataReader(transitInputStream);
            // The buffer holds 4106 bytes: 10 bytes ahead of the pixel data, then 2048 pixels of
            // two bytes each. The parse loop therefore ends exactly at the last byte (10 + 2048 ×
            // 2 = 4106).
            response = new byte[4105 + 1];
            // ScansToAverage goes into the device setup. Every caller in this class passes 1 and
            // averages on the host.
            PrepMeasure(IntegrationTime, Smoothing, ScansToAverage);
            var spectrum = new double[2048];
            // The lock covers the start command, the spectrum read and both follow-up packets, so
            // exchanges from other threads cannot interleave with them.
            lock (SpectrometerLock)
            {
                // Bytes 3, 5 and 6 stay zero from the array's initialisation.
                byte[] startPacket = new byte[8];
                startPacket[0] = 32;
                startPacket[1] = 0;
                startPacket[2] = 4;
               
                startPacket[4] = 6;
                startPacket[7] = 1;

                // Execute consumes the 6-byte reply to the start command, and the spectrum is read
                // separately below.
                Execute(startPacket, 6);
                _ = Task.Run(async () =>
                {
                    return await Mreader.LoadAsync((uint)response.Length);
                }).Result;
                Mreader.ReadBytes(response);
                int offset = 10;
               
                int pixel = 0;
                // Pixel n comes from bytes 10 + 2n and 11 + 2n, read with BitConverter and then
                // passed through BigEndian.Swap. For example, pixel 2047 uses bytes 4104 and 4105.
                while (pixel < spectrum.Length)
                {
                    spectrum[pixel] = BigEndian.Swap(BitConverter.ToUInt16(new byte[2]
                    {
                        response[offset],
                        response[offset + 1]
                    }, 0));
                    offset += 2;
                    pixel++;
                }

                byte[] ackPacket = new byte[6]{
                    33,
                    0,
                    2,
                    0,
                    192,
                    0
                };
                CryptographicBuffer.CreateFromByteArray(ackPacket);
                UsbBulkOutPipe usbBulkOutPipe = USBDevice.DefaultInterface.BulkOutPipes[0];
                 
                usbBulkOutPipe.WriteOptions = usbBulkOutPipe.WriteOptions | UsbWriteOptions.ShortPacketTerminate;
                usbBulkOutPipe.WriteOptions = usbBulkOutPipe.WriteOptions | UsbWriteOptions.AutoClearStall;
                var outputTransitStream = usbBulkOutPipe.OutputStream;
                 
                // This packet is written straight to the output pipe and no reply is read. The
                // command sent through Execute next does wait for a 6-byte reply.
                var dw = new DataWriter(outputTransitStream);
                dw.WriteBytes(ackPacket);
                _ = Task.Run(async () =>
                {
                    return await dw.StoreAsync();
                }).Result;
                Execute(new byte[6]{
                    32,
                    0,
                    2,
                    0,
                    15,
                    0
                }, 6);
            }
            return spectrum;
        }
        /// <summary>
        /// Searches for a time whose single-scan peak falls strictly between 0.9 and 0.98 of
        /// MaxCountValue. It starts from the last time found and stores a success in
        /// FoundIntegrationTime. Failure exits return codes rather than times: 2 when neither
        /// calibrating nor reading or when the time reaches 60000, 1 on QuickStop (which it clears)
        /// or AbortReading, and 0.03 when readings saturate.
        /// </summary>
        public double AutoIntegration(int Smoothing, int ScansToAverage)
        {
            bool saturatedBefore = false;
            // Forced to 1, so the loop below takes one scan and the fold has nothing to combine.
            ScansToAverage = 1;
            double integrationTime = FoundIntegrationTime;
            bool found = false;
            lock (SpectrometerLock)
            {
                while (!found)
                {
                    if (!Spectrometer.Calibrating & !Spectrometer.Reading)
                    {
                        return 2d;
                    }

                    var spectrum = new double[2048];
                    var list = new List<double[]>();
                    for (int i = 0; i < ScansToAverage; i++)
                    {
                        if (integrationTime < 1d)
                        {
                            Task.Delay(20).Wait();
                        }

                        list.Add(QuickMeasure(integrationTime, Smoothing, 1));
                    }

                    spectrum = list.First<double[]>();
                    list.RemoveAt(0);
                    foreach (double[] current in list)
                    {
                        for (int i = 0; i < spectrum.Length; i++)
                        {
                            spectrum[i] = (spectrum[i] + current[i]) / 2d;
                        }
                    }

                    double peak = spectrum.Max<double>();
                    // The exact comparison matches the literal 0.03 that the saturation path
                    // assigns.
                    if (integrationTime == 0.03 & peak >= MaxCountValue)
                    {
                        return 0.03;
                    }

                    if (Spectrometer.QuickStop)
                    {
                        Spectrometer.QuickStop = false;
                        return 1d;
                    }

                    if (Spectrometer.AbortReading)
                    {
                        return 1d;
                    }

                    // This is the accept window. With MaxCountValue 1000, a peak of 950 is
                    // accepted, while 980 or 900 is not. Max here gives the same value as peak.
                    if (peak < MaxCountValue * 0.98 & spectrum.Max() > MaxCountValue * 0.9)
                    {
                        found = true;
                    }
                    else
                    {
                        if (!Spectrometer.Calibrating & !Spectrometer.Reading)
                        {
                            return 2d;
                        }

                        // The search gives up once the time reaches 60000, whether a growth step
                        // lands on it or past it.
                        if (integrationTime >= 60000d)
                        {
                            return 2d;
                        }

                        // With MaxCountValue at 0, any non-negative peak counts as saturated here:
                        // the time drops to 0.03, and the next reading returns 0.03 at the check
                        // after its scan.
                        if (peak >= MaxCountValue)
                        {
                            double percentDifference = MathUtils.PercentDifference(peak, MaxCountValue);
                            if (integrationTime == 0.03)
                            {
                                return 0.03;
                            }

                            if (saturatedBefore)
                            {
                                return 0.03;
                            }

                            saturatedBefore = true;
                            // After one saturated reading the time drops straight to 0.03; a
                            // second saturated reading (saturatedBefore already set) gives up and returns
                            // 0.03 rather than looping.
                            if (peak >= MaxCountValue)
                            {
                                integrationTime = 0.03;
                            }
                        }
                        else if (MaxCountValue > peak)
                        {
                            // Growth steps are checked in this order. With MaxCountValue 1000 and
                            // time 10, a peak of 850 gives 10.1, 800 gives 10.5, 150 gives 15, 400
                            // gives 10 + 10/1.5 ≈ 16.67, and 600 gives 12. Peaks from 980 to just
                            // below 1000 also take the 1% step.
                            if (peak > MaxCountValue * 0.84)
                            {
                                integrationTime += integrationTime * 0.01;
                            }
                            else if (peak > MaxCountValue * 0.75)
                            {
                                integrationTime += integrationTime * 0.05;
                            }
                            else if (peak < MaxCountValue * 0.2)
                            {
                                integrationTime = integrationTime * 1.5;
                            }
                            else if (peak < MaxCountValue * 0.5)
                            {
                                integrationTime += integrationTime / 1.5;
                            }
                            else if (peak < MaxCountValue * 0.75)
                            {
                                integrationTime += integrationTime / 5d;
                            }
                            else
                            {
                                // Reached only when the peak equals exactly 0.75 of MaxCountValue,
                                // which none of the comparisons above include.
                                integrationTime += 0.05;
                            }
                        }
                    }
                }
            }
            // Only a found time is stored, so a failed search leaves the next search's starting
            // point unchanged.
            FoundIntegrationTime = integrationTime;
            return integrationTime;
        }

        // The first search starts from 1 ms, the app's default integration time: every growth
        // step scales the current time, so a search from 0 would never leave 0.
        private static double FoundIntegrationTime = 1;

        /// <summary>
        /// Never assigned in this class. AutoIntegration scales every threshold from it.
        /// </summary>
        public static double MaxCountValue;

        /// <summary>
        /// Sends one packet and reads back aResponseSize bytes, blocking on both transfers. When no
        /// device is open it returns null without any transfer.
        /// </summary>
        private byte[] Execute(byte[] aDataToSend, int aResponseSize)
        {
            byte[] response;
            DataReader reader;
               

            if (USBDevice == null)
            {
                return null;
            }
             
            CryptographicBuffer.CreateFromByteArray(aDataToSend);
            UsbBulkInPipe usbBulkInPipe = USBDevice.DefaultInterface.BulkInPipes[0];
               
            UsbBulkOutPipe usbBulkOutPipe = USBDevice.DefaultInterface.BulkOutPipes[0];
               
            usbBulkOutPipe.WriteOptions = usbBulkOutPipe.WriteOptions | UsbWriteOptions.ShortPacketTerminate;
            usbBulkOutPipe.WriteOptions = usbBulkOutPipe.WriteOptions | UsbWriteOptions.AutoClearStall;
            // Discards bytes still buffered on the input pipe, so a leftover reply is not read as
            // this command's response.
            usbBulkInPipe.FlushBuffer();
            var outputTransitStream = usbBulkOutPipe.OutputStream;
               
            var dw = new DataWriter(outputTransitStream);
            dw.WriteBytes(aDataToSend);
            // The await runs on the thread pool, and Result blocks until the write completes.
            _ = Task.Run(async () =>
            {
                return await dw.StoreAsync();
            }).Result;
            response = new byte[aResponseSize];
            // Partial reads let LoadAsync complete with fewer bytes than requested.
            usbBulkInPipe.ReadOptions = usbBulkInPipe.ReadOptions | UsbReadOptions.AutoClearStall;
            usbBulkInPipe.ReadOptions = usbBulkInPipe.ReadOptions | UsbReadOptions.AllowPartialReads;
            var transitInputStream = usbBulkInPipe.InputStream;
               
            reader = new DataReader(transitInputStream);
            _ = Task.Run(async () =>
            {
                return await reader.LoadAsync((uint)response.Length);
            }).Result;
            reader.ReadBytes(response);

            return response;
        }
    }
}
