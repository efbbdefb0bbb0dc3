/*
 * Brings up the board link behind the main page and turns its readings into status values.
 * StartArduino finds the serial device, opens a RemoteWiring connection over USB serial and wires
 * its events. When the connection is established, Arduino_DeviceReady configures the pins and sets
 * ArduinoCommunication, which CoolerControl, StartCooler and PauseAnalog check before touching any
 * pin. Analog updates send A1 to the cooler loop, A3 to board temperature and a throttled A7 to
 * the battery estimate, and each result is posted to the UI thread through the Dispatcher. The
 * file also watches storage folders and keeps the selected measurement and calculation lists in
 * step with the lazy lists, loads spectrometer fit coefficients, and starts system shutdown from
 * two places.
 */
using avaspec;
using Microsoft.Maker.RemoteWiring;
using Microsoft.Maker.Serial;
using SpectraSnap.SettingsPages;
using SpectraSnap.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources.Core;
using Windows.Devices.Enumeration;
using Windows.Devices.SerialCommunication;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Search;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// Runs display, GPS and sound setup without waiting on any of it: the batch run and the
        /// GPS connect are fire-and-forget, and an exception in the synchronous part is swallowed,
        /// which leaves the later steps unrun without telling the caller.
        /// </summary>
        private void SetupDisplayGPSAndSound()
        {
            try
            {
                _ = Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                {
                    // RunToCompletionAsync's task is discarded, so neither the batch's exit code
                    // nor a launch failure is observed here.
                    _ = Windows.System.ProcessLauncher.RunToCompletionAsync("c:\\in\\fixdisplay.bat", "");
                });
                if (App.DeviceType == DeviceTypes.Spectrometer)
                {
                    // Only spectrometer devices connect the GPS, and they do it on a pool thread
                    // so the UI thread is not held while it connects.
                    _ = Task.Run(() => { GPSsystem.ConnectGPS(); });
                }

                // The indicator is hidden for every device type; nothing in this method shows it
                // again.
                GPSIndicator.Visibility = Visibility.Collapsed;

                // Turns on XAML element sounds app-wide, with spatial audio and full volume (1.0
                // is the top of the 0–1 range).
                ElementSoundPlayer.State = ElementSoundPlayerState.On;
                ElementSoundPlayer.SpatialAudioMode = ElementSpatialAudioMode.On;
                ElementSoundPlayer.Volume = 1.0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wires storage, keyboard and list events. The calling thread blocks on the two folder
        /// creations through .Result until they finish.
        /// </summary>
        private void AddEvents()
        {
            // OpenIfExists returns an existing folder as it is, so repeated starts keep the files
            // already stored.
            StorageFolder XmlMeasuremnetsFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists).AsTask().Result;
            QueryOptions queryXmlOptions = new QueryOptions();
            // Deep depth makes both queries include files in subfolders, so a change anywhere
            // under either folder raises ContentsChanged.
            queryXmlOptions.FolderDepth = FolderDepth.Deep;
            StorageFolder XmlCalcFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists).AsTask().Result;

            // Held in fields so the query objects, and their ContentsChanged subscriptions, stay
            // referenced after this method returns.
            CalcQuery = XmlCalcFolder.CreateFileQueryWithOptions(queryXmlOptions);
            CalcQuery.ContentsChanged += new TypedEventHandler<IStorageQueryResultBase, object>(CalcQuery_ContentsChanged);
            // A storage query raises ContentsChanged only after its results have been requested
            // once, so this discarded GetFilesAsync call is what starts change tracking (the same
            // holds for the measurement query below).
            _ = CalcQuery.GetFilesAsync();

            query = XmlMeasuremnetsFolder.CreateFileQueryWithOptions(queryXmlOptions);
            query.ContentsChanged += new TypedEventHandler<IStorageQueryResultBase, object>(Query_ContentsChanged);
            _ = query.GetFilesAsync();
            GeneralPage.LanguageChange += GeneralPage_LanguageChange;
            CoreWindow CWindow = CoreWindow.GetForCurrentThread();
            // GetForCurrentThread returns the window of the calling thread, so this method has to
            // run on the page's UI thread for KeyDown to be attached.
            CWindow.KeyDown += CoreWindow_KeyDown;

            listOfMeasurements.CollectionChanged += ListOfMeasurements_CollectionChanged;
            // These are events on the LazyListItem and LazyCalculation types, not on an instance,
            // so calling AddEvents twice delivers each of them twice.
            LazyListItem.MeasurementAddedToLazyList += LazyListItem_MeasurementAddedToLazyList;
            LazyListItem.MeasurementRemovedFromLazyList += LazyListItem_MeasurementRemovedFromLazyList;
            LazyCalculation.CalculationAddedToLazyList += LazyCalculation_CalculationAddedToLazyList;
        }

        /// <summary>
        /// Passes removals from listOfMeasurements on to the lazy list. Add, Move and Replace do
        /// nothing here.
        /// </summary>
        private void ListOfMeasurements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        // OldItems holds the removed items. Each one must be a LazyListItem, or
                        // the cast throws inside the collection's change notification.
                        foreach (var item in e.OldItems)
                        {
                            LazyListItem _it = (LazyListItem)item;
                            _it.DeleteFromList(_it);
                        }
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    {
                        // Reset, which Clear raises, carries no OldItems, so the whole lazy list
                        // is emptied in one call instead.
                        LazyListItem.DeleteAllFromList();
                        break;
                    }
            }
        }

        private void GeneralPage_LanguageChange()
        {
            // The language is read from App.AppData when the event fires, so the settings must
            // already hold the new language when the event is raised.
            ResetUILanguage(App.AppData.ApplicationSettings.Language);
        }

        /// <summary>
        /// A measurement that App.AppData.SelectedMeasurements names is selected again once it is
        /// read.
        /// </summary>
        private void LazyListItem_MeasurementAddedToLazyList(Measurement aMeasurement)
        {
            // Contains keeps one entry per measurement, as Measurement's equality defines it.
            if (aMeasurement.IsSelectedVisiblity == Visibility.Visible && !SelectedMeasurements.Contains(aMeasurement))
            {
                SelectedMeasurements.Add(aMeasurement);
            }
        }

        private void LazyListItem_MeasurementRemovedFromLazyList(Measurement aMeasurement)
        {
            // Remove does nothing when the measurement is not in SelectedMeasurements, so
            // unselected measurements can be reported here without error.
            SelectedMeasurements.Remove(aMeasurement);
        }

        /// <summary>
        /// Works like the measurement handler, but duplicates are matched by Title instead of by
        /// equality: a calculation whose title is already selected is not added, even when it is a
        /// different object.
        /// </summary>
        private void LazyCalculation_CalculationAddedToLazyList(Calculation aCalculation)
        {
            bool wasAlreadyThere = false;
            if (aCalculation.IsSelectedVisiblity == Visibility.Visible)
            {
                foreach (var item in SelectedCalculations)
                {
                    if (item.Title == aCalculation.Title)
                    {
                        wasAlreadyThere = true;
                    }
                }

                if (!wasAlreadyThere)
                {
                    SelectedCalculations.Add(aCalculation);
                }
            }
        }

        /// <summary>
        /// Starts a full system shutdown after one second. The method awaits nothing, so it returns
        /// as soon as the work is queued on the dispatcher.
        /// </summary>
        private async void RestartScreen()
        {
            // Close computer
            _ = Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                ShutdownManager.BeginShutdown(ShutdownKind.Shutdown, new TimeSpan(0, 0, 1));
            });
        }

        /// <summary>
        ///  Adjusts the spectrometer fit coefficients to match the hardware
        /// </summary>
        public static void SetCoefficients()
        {
            // If both GetConfig attempts fail, this freshly constructed value is what the
            // coefficients are read from, and any exception while reading them leads to
            // RestartUSB.
            DeviceConfigType Config = new DeviceConfigType();
            try
            {
                // Waits once, blocking for one second, for Avantes to be set. If it is still null,
                // GetConfig throws and the retry path below runs.
                if (Avantes == null)
                {
                    Task.Delay(1000).Wait();

                }
                Config = Avantes.GetConfig();
            }
            catch (Exception e)
            {
                ExceptionLogging(e, "Avantes.Getconfig();");
                // Only one retry is made, and a second failure is swallowed.
                try
                {
                    Config = Avantes.GetConfig();
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // The first five fit coefficients each pass through BigEndian.Swap, and SetupEx
                // receives them in index order 0–4. An array with fewer than five entries throws
                // here, which triggers RestartUSB.
                float Coef0 = BigEndian.Swap(Config.m_Detector.m_aFit[0]);
                float Coef1 = BigEndian.Swap(Config.m_Detector.m_aFit[1]);
                float Coef2 = BigEndian.Swap(Config.m_Detector.m_aFit[2]);
                float Coef3 = BigEndian.Swap(Config.m_Detector.m_aFit[3]);
                float Coef4 = BigEndian.Swap(Config.m_Detector.m_aFit[4]);

                Spectrometer.SetupEx(new float[] { Coef0, Coef1, Coef2, Coef3, Coef4 });
            }
            catch (Exception)
            {
                RestartUSB();
            }
        }

        /// <summary>
        /// Closes the wiring com port
        /// </summary>
        public void CloseArduino()
        {
            // Takes the same lock object as RTC, so the connection is not ended while code holding
            // RTC.i2cLock runs. If end() throws, the error is ignored and LattePandaArduino is
            // left as it was.
            lock (RTC.i2cLock)
            {
                try
                {
                    App.ArduinoConnection.end();
                    App.LattePandaArduino = null;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Connects the wiring com port
        /// </summary>
        public async void StartArduino()
        {
            // Every exception is swallowed. A failure during the port lookup skips the connection
            // setup entirely, so Arduino_DeviceReady is never reached.
            try
            {
                // Only spectrometer devices look up the COM port. Other device types go straight
                // to opening the USB serial link.
                if (App.DeviceType == DeviceTypes.Spectrometer)
                {
                    // Both branches run the same lookup, so ArduinoPort is recomputed whether or
                    // not it already held a port.
                    if (ArduinoPort == string.Empty)
                    {
                        String selector;
                        if (App.DeviceType == DeviceTypes.Spectrometer)
                            selector = UsbBaudRateAndPin.PIC32maxArduino;
                        else
                            selector = UsbBaudRateAndPin.UruginSolAGT;
                        DeviceInformationCollection deviceList = null;
                        int wart = 10;
                        // Up to 10 attempts, one second apart, are made, and only while
                        // FindAllAsync throws. An empty result ends the loop at once, and the
                        // indexing below then throws.
                        while (deviceList == null && wart > 0)
                        {
                            try
                            {

                                deviceList = await DeviceInformation.FindAllAsync(selector);
                            }
                            catch (Exception)
                            {

                                await Task.Delay(1000);
                                wart--;
                            }
                        }
                        var spdevice = SerialDevice.FromIdAsync(deviceList[0].Id);
                        // Takes the text between the first '(' and the next ')' and strips "COM".
                        // A name like "Device (COM7)" gives "COM7)", then "COM7", then 7, so
                        // ArduinoPort becomes "COM7". A name without parentheses throws.
                        Int32 usedPort = Int32.Parse(deviceList[0].Name.Split('(')[1].Split(')')[0].Replace("COM", ""));
                        ArduinoPort = "COM" + usedPort;
                    }
                    else
                    {
                        String selector;
                        if (App.DeviceType == DeviceTypes.Spectrometer)
                            selector = UsbBaudRateAndPin.PIC32maxArduino;
                        else
                            selector = UsbBaudRateAndPin.UruginSolAGT;

                        DeviceInformationCollection deviceList = null;
                        int wart = 10;
                        while (deviceList == null && wart > 0)
                        {
                            try
                            {
                                deviceList = await DeviceInformation.FindAllAsync(selector);
                            }
                            catch (Exception)
                            {
                                await Task.Delay(1000);
                                wart--;
                            }
                        }

                        var spdevice = SerialDevice.FromIdAsync(deviceList[0].Id);
                        Int32 usedPort = Int32.Parse(deviceList[0].Name.Split('(')[1].Split(')')[0].Replace("COM", ""));
                        ArduinoPort = "COM" + usedPort;
                    }
                }

                // The link is opened by USB vendor and product id, not by the ArduinoPort found
                // above.
                App.ArduinoConnection = new UsbSerial("VID_2A03", "PID_804D");

                // 115200 baud, 8 data bits, no parity, 2 stop bits.
                App.ArduinoConnection.begin(115200, SerialConfig.SERIAL_8N2);
                App.ArduinoConnection.ConnectionFailed += Arduino_DeviceConnectionFailed;
                App.ArduinoConnection.ConnectionEstablished += Arduino_DeviceReady;

                // RemoteDevice runs the wiring protocol over the serial link. A lost connection is
                // only logged, and I2C replies go to I2c_I2cReplyEvent.
                App.LattePandaArduino = new RemoteDevice(App.ArduinoConnection);
                App.LattePandaArduino.DeviceConnectionLost += LattePandaArduino_DeviceConnectionLost;
                App.LattePandaArduino.I2c.I2cReplyEvent += I2c_I2cReplyEvent;

                await Task.Delay(1000);
            }
            catch (Exception)
            {
            }
        }

        private void Arduino_DeviceConnectionFailed(string message)
        {
            // Logs without an exception object and then restarts USB. A lost connection, by
            // contrast, is only logged.
            ExceptionLogging(null, message + " Arduino_DeviceConnectionFailed");
            RestartUSB();
        }

        private void LattePandaArduino_DeviceConnectionLost(string message)
        {
            ExceptionLogging(null, message + " LattePandaArduino_DeviceConnectionLost");
        }

        /// <summary>
        /// Runs the pin setup again on the UI thread without reopening the serial link, so
        /// App.LattePandaArduino must still be set.
        /// </summary>
        private async void RestartArduino()
        {
            await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
    () => Arduino_DeviceReady()
);
        }

        /// <summary>
        /// Starts analog inputs on the Arduino board
        /// </summary>
        private void Arduino_DeviceReady()
        {
            // Set first because StartCooler and CoolerControl below write no pins unless
            // ArduinoCommunication is true.
            ArduinoCommunication = true;
            // Every pin is first set to IGNORED, so only the pins configured after these two loops
            // are in use.
            foreach (byte pin in App.LattePandaArduino.DeviceHardwareProfile.AnalogPins)
            {
                App.LattePandaArduino.pinMode(pin, PinMode.IGNORED);
            }
            foreach (byte pin in App.LattePandaArduino.DeviceHardwareProfile.DigitalPins)
            {
                App.LattePandaArduino.pinMode(pin, PinMode.IGNORED);
            }
            App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[LedPowerPin], PinMode.INPUT); // laser power
            App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[5], PinMode.OUTPUT); // Cooler power
            App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[10], PinMode.OUTPUT); // led

            // The analog pins at profile indexes 3 and 7 are put in ANALOG mode. The analog update
            // handler acts on readings named A3 and A7.
            App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.AnalogPins[3], PinMode.ANALOG);
            App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.AnalogPins[7], PinMode.ANALOG);

            // Bloodanalyzer devices get StartCooler, which puts analog index 1 in ANALOG mode for
            // cooler readings. Other devices make that pin an OUTPUT, and the analog handler
            // ignores A1 for them.
            if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                StartCooler();
            }
            else
            {
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.AnalogPins[1], PinMode.OUTPUT);
                CoolerControl(false); // cooler off
            }


            App.LattePandaArduino.digitalWrite(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[10], PinState.HIGH); // board led on
            App.LattePandaArduino.digitalWrite(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[5], PinState.HIGH); //cooler on

            // TopState also gates the cooler: while it is LOW, CheckCoolerTemperature turns the
            // cooler off and skips control.
            Spectrometer.TopState = PinState.HIGH;    // Activates UVC LED
            Spectrometer.BottomState = PinState.HIGH; // Activates SPECTROMETER


            // I2c
            App.LattePandaArduino.pinMode(2, PinMode.I2C);
            // I2C uses raw pin numbers 2 and 3, not hardware-profile indexes. Both are switched to
            // I2C mode before enable() is called.
            App.LattePandaArduino.pinMode(3, PinMode.I2C);

            App.LattePandaArduino.I2c.enable();
            var time = DateTime.UtcNow;
            //  http://ww1.microchip.com/downloads/en/DeviceDoc/21260f.pdf

            RTC.WriteRTCRegister(0x37, 0x9C);// Seconds tmr calibration
            RTC.ReadRTCRegister(0x37, 1);


            // RTC polling starts on a pool thread and is not awaited.
            _ = Task.Run(RTC.ReadAsync);
            // The pin-update handlers are attached only after all pin modes above are set. Each
            // run of this method attaches them again.
            App.LattePandaArduino.DigitalPinUpdated += Arduino_OnDigitalPinUpdated;
            App.LattePandaArduino.AnalogPinUpdated += Arduino_OnAnalogPinUpdated;

            // CoolerAverage keeps 32 samples for the displayed cooler temperature, while the
            // control loop uses the 6-sample SmallAverage.
            CoolerAverage.windowSize = 32;
            // The measurement button is enabled here, on the UI thread, after the board setup
            // above has run.
            _ = Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                Spectrometer.ShutOffLights();

                MeasurementButton.IsEnabled = true;
            });
        }

        /// <summary>
        /// Turn on cooler and led
        /// </summary>
        private void StartCooler()
        {
            // Writes nothing until Arduino_DeviceReady has set ArduinoCommunication. It then
            // leaves the cooler off, and CheckCoolerTemperature drives it afterwards.
            if (ArduinoCommunication)
            {
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.AnalogPins[1], PinMode.ANALOG); // normal on dtt
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[12], PinMode.OUTPUT);
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[13], PinMode.OUTPUT);

                CoolerControl(false); // cooler off
            }
        }

        /// <summary>
        /// Estimates charge from voltage using one temperature-dependent curve per step. aTerms,
        /// bTerms and cTerms hold quadratic coefficients, and step i's threshold voltage is a·T² +
        /// b·T + c at the clamped temperature.
        /// </summary>
        public static int getBatteryLevel(double aTemp, double aBatteryVoltage)
        {
            //Interpolate
            int wynik = 0;
            // The temperature is clamped to 0–40 before the curves are evaluated, so 55 is treated
            // as 40 and −5 as 0.
            aTemp = Math.Max(Math.Min(aTemp, 40), 0);
            // Scans from index 0 and stops at the first threshold at or below the measured
            // voltage. The result counts down from the end, so a match at index 0 gives
            // aTerms.Length − 1, and no match leaves 0.
            for (int i = 0; i < aTerms.Length; i++)
            {
                float ret = (float)(aTerms[i] * Math.Pow(aTemp, 2) + bTerms[i] * aTemp + cTerms[i]);
                if (ret <= aBatteryVoltage)
                {
                    wynik = aTerms.Length - i - 1;
                    break;
                }
            }
            // Clamped to 0–100 whatever the number of coefficients.
            wynik = Math.Max(Math.Min(wynik, 100), 0);
            return wynik;
        }

        /// <summary>
        /// Checks cooler temperature change
        /// </summary>
        /// <param name="value">new temperature in raw adc format</param>
        private void CheckCoolerTemperature(ushort value)
        {
            // The control window is set back to 6 samples on every reading.
            SmallAverage.windowSize = 6;
            if (value == 0)
            {
                // This wire is not connected. Just ignore it
                return;
            }

            // Calculate temperature
            double A = 1024;
            double B = 0;
            double NowE = 5;
            double MinE = 0;
            // Scales the 10-bit reading to 0–5 V (x = value·5/1024), then to the divider
            // resistance against 30100 Ω. For value 512, x = 2.5 V and Rbeta = (5/2.5 − 1)·30100 =
            // 30100.
            double x = (((value - B) * (NowE - MinE)) / (A - B)) + MinE;
            double Rbeta = (5 / x - 1) * (30100);
            // Beta-parameter form with B = 3970 and 30000 Ω at 298.15 K. For Rbeta = 30100,
            // ln(30100/30000) ≈ 0.00333, which gives about 298.08 K, or 24.93 °C.
            double Toutside = (3970 * 298.15) / (3970 + 298.15 * Math.Log(Rbeta / 30000.0));

            // A reading above 1024 makes Rbeta negative and its logarithm NaN, so that sample is
            // dropped before it reaches either average.
            if (Double.IsNaN(Toutside))
            { return; }
            var celsius = Toutside - 273.15;

            // Both averages take every valid sample. The displayed value is the 32-sample average
            // rounded to one decimal.
            CoolerAverage.ComputeAverage((Decimal)celsius);
            SmallAverage.ComputeAverage((Decimal)celsius);
            CoolerTemperature = (decimal)Math.Round(CoolerAverage.Average, 1);
            Math.Round(Toutside - 273.15, 2);

            // Low-priority UI update. It sets the colour only when the cooler is off; otherwise
            // the CoolerOn branch below picks the colour.
            _ = this.Dispatcher.RunAsync(CoreDispatcherPriority.Low,
                            () =>
                            {
                                CurrentTempIndicator.Visibility = Visibility.Visible;
                                CurrentTempIndicator.Text = CoolerTemperature.ToString() + " °C";
                                // jak cooler off to w kolorze czarnym
                                if (!CoolerOn)
                                    CurrentTempIndicator.Foreground = new SolidColorBrush(Colors.Black);
                            }
                );

            if (Spectrometer.TopState == PinState.LOW)
            {
                CoolerControl(false);
                return;
            }
            if (CoolerOn)
            {
                _ = this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                 {
                     // Compares the one-decimal display value exactly. Equal is green, exactly 0.1
                     // away is chartreuse, anything else red. With DesiredTemperature 37.0: 37.0
                     // is green, 36.9 or 37.1 chartreuse, 37.2 red.
                     if (CoolerTemperature == DesiredTemperature)
                     {
                         // jak osiągnie to że na zielono
                         CurrentTempIndicator.Foreground = new SolidColorBrush(Colors.Green);
                         return;
                     }
                     if (CoolerTemperature == DesiredTemperature + (decimal)0.1 || CoolerTemperature == DesiredTemperature - (decimal)0.1)
                     {
                         // w oscylacji +-0.1
                         CurrentTempIndicator.Foreground = new SolidColorBrush(Colors.Chartreuse);
                         return;
                     }
                     //w oscylacji porządnej lub oscyluje jak gdyby nie było przy opcji 
                     CurrentTempIndicator.Foreground = new SolidColorBrush(Colors.Red);
                 });
                // Control uses the faster 6-sample average at three decimals, not the rounded
                // display value.
                CoolerControl((double)Math.Round(SmallAverage.Average, 3));
            }
            else CoolerControl(false);
        }

        /// <summary>
        /// Turns the A3 reading into a whole-degree board temperature with a logarithmic fit of the
        /// divider resistance. For value 512, Rbeta = 30100 and ln ≈ 10.312, so −22.26·10.312 +
        /// 256.74 ≈ 27.19, and TemperatureValue is 27.
        /// </summary>
        private void CheckBoardTemperature(ushort value)
        {
            // Calculate temperature
            double A = 1024;
            double B = 0;
            double NowE = 5;
            double MinE = 0;
            double x = (((value - B) * (NowE - MinE)) / (A - B)) + MinE;
            double Rbeta = (5 / x - 1) * (30100);

            // TemperatureValue also selects the battery method: a nonzero value makes the battery
            // code call getBatteryLevel with it.
            TemperatureValue = (int)Math.Round((-22.26) *
                   Math.Log(Rbeta) + 256.74);

            // The test is strictly above 65, so a reading of exactly 65 does not shut down.
            if (TemperatureValue > 65)
            {
                ShutdownManager.BeginShutdown(ShutdownKind.Shutdown, TimeSpan.FromSeconds(1));
            }
        }

        /// <summary>
        /// Checks battery voltage
        /// </summary>
        /// <param name="value">new value in raw adc format</param>
        private void CheckBatteryLevel(ushort value)
        {
            // Follows the battery steps of the A7 branch in Arduino_OnAnalogPinUpdated, but
            // without its two-second gate, first-reading skip or zero check. PauseAnalog is
            // started first on a pool thread.
            _ = Task.Run(() => { PauseAnalog(); });
            // Map the value to (0...100) range 
            double A = 950;
            double B = 0;
            double NowE = 8.2;      //G4 //lw800: 8.2
            double MinE = 1.0;      //G3
            // Linear map from 0–950 onto 1.0–8.2 V. 0 gives 1.0 V, 950 gives 8.2 V, and 855 gives
            // 855·7.2/950 + 1.0 = 7.48 V.
            BatteryVoltage = (((value - B) * (NowE - MinE)) / (A - B)) + MinE;

            int currentBatt = 0;
            // Until A3 yields a nonzero board temperature, BatteryGuess's voltage table is used. A
            // board temperature that rounds to exactly 0 also falls back to it.
            if (TemperatureValue != 0)
            {
                //calculate depending on voltage and temperature of the device
                currentBatt = getBatteryLevel(TemperatureValue, BatteryVoltage);
            }
            else
            {
                //Don't use temperature information
                currentBatt = BatteryGuess(BatteryVoltage);
            }


            // The level is smoothed before display, and the int cast truncates the average toward
            // zero.
            BatteryMovingAverage.ComputeAverage(currentBatt);
            BatteryAverage = (int)BatteryMovingAverage.Average;
            CurrentBatteryValue = BatteryAverage;
            _ = this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                BatteryIndicator.Visibility = Visibility.Visible;
                // alert about low battery
                if (CurrentBatteryValue < 7.0 & !LowBatteryNote2)
                {
                    // assuming ok instead of warning
                    LowBatteryNote2 = !LowBatteryNote2;
                    // The dialog and the settings save run only while LowBatteryNote2 is still
                    // false, and the line above sets it true.
                    try
                    {
                        ResourceContext resourceContext = new ResourceContext();
                        resourceContext.Languages = new[] { App.AppData.ApplicationSettings.Language };
                        var resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

                        // ShowAsync is not awaited. Opening a ContentDialog while another one is
                        // shown throws, and the catch absorbs that.
                        _ = new ContentDialog()
                        {
                            Title = resourceMap.GetValue("BatteryLowHeader/Text", resourceContext).ValueAsString,
                            Content = resourceMap.GetValue("BatteryLowHeader/Text", resourceContext).ValueAsString,
                            CloseButtonText = "Ok"
                        }.ShowAsync();
                    }
                    catch (Exception)
                    {
                    } // don't want to crash because of that

                    // The settings are saved even when the dialog fails, because the save comes
                    // after the catch.
                    var localFolder = ApplicationData.Current.LocalFolder;
                    // Save last settings
                    XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", localFolder);
                    XmlIO.SaveObjectToXml(App.AppData.CalibrationSettings, "CalibrationSettings.xml", localFolder);
                }
            });

            // Picks one of eleven icon glyphs using fixed thresholds of 97, 94, 90, 80, 70, 50,
            // 40, 30, 20 and 10. Anything below 10 takes the last glyph.
            _ = this.Dispatcher.RunAsync(CoreDispatcherPriority.Low,
                () =>
                {
                    if (CurrentBatteryValue >= 97)
                        BatteryIndicator.Text = "\uE83F";
                    else if (CurrentBatteryValue >= 94)
                        BatteryIndicator.Text = "\uE859";
                    else if (CurrentBatteryValue >= 90)
                        BatteryIndicator.Text = "\uE858";
                    else if (CurrentBatteryValue >= 80)
                        BatteryIndicator.Text = "\uE857";
                    else if (CurrentBatteryValue >= 70)
                        BatteryIndicator.Text = "\uE856";
                    else if (CurrentBatteryValue >= 50)
                        BatteryIndicator.Text = "\uE855";
                    else if (CurrentBatteryValue >= 40)
                        BatteryIndicator.Text = "\uE854";
                    else if (CurrentBatteryValue >= 30)
                        BatteryIndicator.Text = "\uE853";
                    else if (CurrentBatteryValue >= 20)
                        BatteryIndicator.Text = "\uE852";
                    else if (CurrentBatteryValue >= 10)
                        BatteryIndicator.Text = "\uE851";
                    else
                        BatteryIndicator.Text = "\uE996";
                }
            );
        }

        /// <summary>
        /// Update analog values from the Wiring board
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="value"></param>
        private void Arduino_OnAnalogPinUpdated(string pin, ushort value)
        {
            // A1 returns before the two-second gate, so on device type 1 every cooler reading is
            // handled; other device types ignore A1. A3 is handled on every reading too: the gate
            // is the battery pin's alone.
            if (pin == "A1")
            {
                if (App.DeviceType == DeviceTypes.Bloodanalyzer)
                    CheckCoolerTemperature(value);
                return;
            }
            else if (pin == "A3")
            {
                CheckBoardTemperature(value);
            }

            // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds as a truncated long,
            // and passing 1.93 needs at least 2 full seconds. Only A7 readings renew the
            // timestamp, so the A3 reading just before each one cannot take its slot.
            if (pin.Equals("A7") && (DateTime.Now.Ticks - lastAnalogUpdate) / TimeSpan.TicksPerSecond > 1.93)
            {
                // The timestamp is renewed before the skip and zero checks, so a skipped or zero
                // reading still uses up its two-second slot.
                lastAnalogUpdate = DateTime.Now.Ticks;

                if (pin.Equals("A7"))
                {
                    // IgnoreFirstArduinoReadings counts down by one on each gated A7 reading, and
                    // those readings are dropped until it reaches 0.
                    if (IgnoreFirstArduinoReadings != 0)
                    {
                        IgnoreFirstArduinoReadings -= 1;
                        return;
                    }

                    if (value == 0)
                    {
                        // This wire is not connected. Just ignore it
                        return;
                    }
                    // PauseAnalog runs on a pool thread and is not awaited, so the battery
                    // calculation below goes on at once.
                    Task.Run(() => { PauseAnalog(); });


                    // Map the value to (0...100) range 
                    double A = 950;
                    double B = 0;
                    double NowE = 8.2;      //G4 //lw800: 8.2
                    double MinE = 1.0;      //G3
                    BatteryVoltage = (((value - B) * (NowE - MinE)) / (A - B)) + MinE;

                    int currentBatt = 0;
                    if (TemperatureValue != 0)
                    {
                        //calculate depending on voltage and temperature of the device
                        currentBatt = getBatteryLevel(TemperatureValue, BatteryVoltage);
                    }
                    else
                    {
                        //Don't use temperature information
                        currentBatt = BatteryGuess(BatteryVoltage);
                    }


                    BatteryMovingAverage.ComputeAverage(currentBatt);
                    BatteryAverage = (int)BatteryMovingAverage.Average;
                    CurrentBatteryValue = BatteryAverage;
                    _ = this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                    {
                        BatteryIndicator.Visibility = Visibility.Visible;
                        // alert about low battery
                        if (CurrentBatteryValue < 7.0 & !LowBatteryNote2)
                        {
                            // assuming ok instead of warning
                            LowBatteryNote2 = !LowBatteryNote2;
                            try
                            {
                                ResourceContext resourceContext = new ResourceContext();
                                resourceContext.Languages = new[] { App.AppData.ApplicationSettings.Language };
                                var resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

                                _ = new ContentDialog()
                                {
                                    Title = resourceMap.GetValue("BatteryLowHeader/Text", resourceContext).ValueAsString,
                                    Content = resourceMap.GetValue("BatteryLowHeader/Text", resourceContext).ValueAsString,
                                    CloseButtonText = "Ok"
                                }.ShowAsync();
                            }
                            catch (Exception)
                            {
                            } // don't want to crash because of that

                            var localFolder = ApplicationData.Current.LocalFolder;
                            // Save last settings
                            XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", localFolder);
                            XmlIO.SaveObjectToXml(App.AppData.CalibrationSettings, "CalibrationSettings.xml", localFolder);
                        }
                    });

                    _ = this.Dispatcher.RunAsync(CoreDispatcherPriority.Low,
                        () =>
                        {
                            if (CurrentBatteryValue >= 97)
                                BatteryIndicator.Text = "\uE83F";
                            else if (CurrentBatteryValue >= 94)
                                BatteryIndicator.Text = "\uE859";
                            else if (CurrentBatteryValue >= 90)
                                BatteryIndicator.Text = "\uE858";
                            else if (CurrentBatteryValue >= 80)
                                BatteryIndicator.Text = "\uE857";
                            else if (CurrentBatteryValue >= 70)
                                BatteryIndicator.Text = "\uE856";
                            else if (CurrentBatteryValue >= 50)
                                BatteryIndicator.Text = "\uE855";
                            else if (CurrentBatteryValue >= 40)
                                BatteryIndicator.Text = "\uE854";
                            else if (CurrentBatteryValue >= 30)
                                BatteryIndicator.Text = "\uE853";
                            else if (CurrentBatteryValue >= 20)
                                BatteryIndicator.Text = "\uE852";
                            else if (CurrentBatteryValue >= 10)
                                BatteryIndicator.Text = "\uE851";
                            else
                                BatteryIndicator.Text = "\uE996";
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Controls the cooling system
        /// </summary>
        /// <param name="Temp">Current temperatue from the sensor</param>
        public static void CoolerControl(double Temp)
        {
            // Three bands around DesiredTemperature, compared in decimal. Above +0.05: pin 12 LOW
            // and 13 HIGH. Below −0.2: alternates on each call between both LOW and 12 HIGH with
            // 13 LOW. In between: both LOW. With 37.0 desired, 37.06 falls in the first band,
            // 36.79 in the second and 36.9 in the third.
            if (ArduinoCommunication)
            {
                // The cast to decimal throws OverflowException for NaN or for values beyond
                // decimal's range. Pins 12 and 13 are written by raw number.
                if ((decimal)Temp > DesiredTemperature + (decimal)0.05) //heat 0.05
                {
                    // warm up
                    App.LattePandaArduino.digitalWrite(12, PinState.LOW);
                    App.LattePandaArduino.digitalWrite(13, PinState.HIGH);
                }
                else if ((decimal)Temp < DesiredTemperature - (decimal)0.2)  // cold 0.2
                {
                    //keep cold, depending on the oscillation
                    if (!slowCooler)
                    {
                        // slowCooler is static and flips on each call in this band, so consecutive
                        // cold readings toggle between the two pin states.
                        slowCooler = !slowCooler;
                        App.LattePandaArduino.digitalWrite(12, PinState.LOW);
                        App.LattePandaArduino.digitalWrite(13, PinState.LOW);
                    }
                    else
                    {
                        slowCooler = !slowCooler;
                        App.LattePandaArduino.digitalWrite(12, PinState.HIGH);
                        App.LattePandaArduino.digitalWrite(13, PinState.LOW);

                    }
                }
                else
                {
                    App.LattePandaArduino.digitalWrite(12, PinState.LOW);
                    App.LattePandaArduino.digitalWrite(13, PinState.LOW);
                }
            }
        }

        /// <summary>
        /// Turning on/off cooling system
        /// </summary>
        /// <param name="Power"></param>
        public static void CoolerControl(bool Power)
        {
            // Both values of Power write LOW to pins 12 and 13, the same state as the middle band
            // of the double overload. Nothing is written before ArduinoCommunication is set.
            if (ArduinoCommunication)
            {
                App.LattePandaArduino.digitalWrite(12, PinState.LOW);
                App.LattePandaArduino.digitalWrite(13, PinState.LOW);
            }
        }

        /// <summary>
        /// Guesses the charge of a battery from voltage
        /// </summary>
        /// <param name="voltage">Volatage value</param>
        /// <returns></returns>
        private int BatteryGuess(double voltage)
        {
            // Thresholds run from highest down, and the first one strictly exceeded wins. 7.48 V
            // passes 7.3 but not 7.5, giving 65; 6.2 V or less gives 0.
            int ret = 0;
            if (voltage > 8.0) ret = 99;            //OP60: 8.0 //LW800: 7.8
            else if (voltage > 7.8) ret = 85;       //OP60: 7.8 //LW800: 7.5
            else if (voltage > 7.7) ret = 75;       //OP60: 7.7 //LW800: 7.45
            else if (voltage > 7.5) ret = 70;       //OP60: 7.5 //LW800: 7.4
            else if (voltage > 7.3) ret = 65;       //OP60: 7.3 //LW800: 7.35
            else if (voltage > 7.0) ret = 50;       //OP60: 7.0 //LW800: 7.3
            else if (voltage > 6.8) ret = 30;       //OP60: 6.8 //LW800: 7.2 
            else if (voltage > 6.2) ret = 1;        //OP60: 6.2 //LW800: 7.0
            return ret;
        }


        /// <summary>
        /// Stops battery and temperature checking for a while to let the fan be more quiet
        /// </summary>
        public async void PauseAnalog()
        {
            // Both pin changes are skipped while hibernate is true. The flag is read again after
            // the 2.5-second wait, so hibernating during the wait stops the second change.
            if (ArduinoCommunication)
            {
                if (!hibernate)
                {
                    try
                    {
                        App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[LedPowerPin], PinMode.INPUT);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Because the method is async void, a caller's Task.Run completes at this await,
                // not after the pause.
                await Task.Delay(2500);
                if (!hibernate)
                {
                    try
                    {
                        App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.AnalogPins[7], PinMode.ANALOG);
                    }
                    catch (Exception)
                    {
                    }
                }

            }
        }

        /// <summary>
        /// Acts only on pin 4. LOW and HIGH run the same check, so any update on pin 4 while the
        /// LedPowerPin pin reads LOW calls Spectrometer.LampPower on the UI thread. Updates on
        /// other pins are ignored.
        /// </summary>
        private async void Arduino_OnDigitalPinUpdated(byte pin, PinState state)
        {
            switch (pin)
            {
                case 4: // laser !!
                    switch (state)
                    {
                        case PinState.LOW:
                            {
                                // odczytać stan pinu
                                if (App.LattePandaArduino.digitalRead(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[LedPowerPin]) == PinState.LOW)
                                {
                                    await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                                            () => Spectrometer.LampPower()
                                    );
                                }
                                break;
                            }
                        case PinState.HIGH:
                            {
                                // odczytać stan pinu
                                if (App.LattePandaArduino.digitalRead(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[LedPowerPin]) == PinState.LOW)
                                {
                                    await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                                            () => Spectrometer.LampPower()
                                    );
                                }
                                break;
                            }
                    }

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Device selectors for the serial port of the board's Arduino. The board is opened by its USB
    /// VID_2A03 and PID_804D (StartArduino), so both boards are found by that id.
    /// </summary>
    public static class UsbBaudRateAndPin
    {
        /// <summary>
        /// Built once, when the class is first used. StartArduino passes the selector to
        /// DeviceInformation.FindAllAsync.
        /// </summary>
        public static string PIC32maxArduino = SerialDevice.GetDeviceSelectorFromUsbVidPid(0x2A03, 0x804D);
        public static string UruginSolAGT = SerialDevice.GetDeviceSelectorFromUsbVidPid(0x2A03, 0x804D);
    }
}
