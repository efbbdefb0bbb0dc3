/*
 * Runs spectrometer measurements and calibrations, switching two lamps through pin writes on
 * App.LattePandaArduino and reading spectra through MainPage.Avantes. StartMeasurement and
 * AutoSaveMeasurement read the current settings and call Measure, which dispatches by mode to the
 * reflectance, transmittance, absorbance or scope routines; each completed Measurement is handed
 * to the DataArrived event. Shared static flags coordinate the callers: MeasuringData marks a run
 * in progress, AbortReading asks that run to stop and is cleared by the run that honours it, and
 * m_Calibrating makes a newly started measurement pause. Reflectance and transmittance results are
 * normalised against the static calibration arrays and MainPage.CalibratedIntegrationTimeR/T, so
 * those must be set before measuring; LightMeasurement's auto-integration sets the times. SetupEx
 * must also have filled m_waveLengths, which every result shares.
 */
using Microsoft.Maker.RemoteWiring;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Xaml.Media;
using SpectraSnap.Utils;
using System.Threading;
using Microsoft.Win32.SafeHandles;
namespace SpectraSnap
{
    internal static partial class Spectrometer
    {
        public static double[] TempReflectanceDarknessCalibrationValues = null;

        public static double[] TempReflectanceLightCalibrationValues = null;

        public static double[] TempTransmittanceDarknessCalibrationValues = null;

        public static double[] TempTransmittanceLightCalibrationValues = null;

        /// <summary>
        /// Dark reference with the reflectance lamp state; ReflectanceMeasurement subtracts its
        /// excess over the lamp-off dark, scaled by the calibrated reflectance integration time.
        /// </summary>
        public static double[] ReflectanceDarknessCalibrationValues = null;

        /// <summary>
        /// Light reference for reflectance; its difference from the lamp-on dark reference is the
        /// 100 % level in ReflectanceMeasurement.
        /// </summary>
        public static double[] ReflectanceLightCalibrationValues = null;

        /// <summary>
        /// TransmittanceMeasurement overwrites this with a fresh lamp-off scan on every call and
        /// also stores it in App.AppData.CalibrationSettings; only its first 30 entries feed the
        /// offset.
        /// </summary>
        public static double[] TransmittanceDarknessCalibrationValues = null;

        /// <summary>
        /// Light reference for transmittance; after the dark offset is removed it is the 100 %
        /// level, divided by the calibrated transmittance integration time.
        /// </summary>
        public static double[] TransmittanceLightCalibrationValues = null;

        /// <summary>
        /// Lamp-off dark reference; ReflectanceMeasurement subtracts it from both the sample and
        /// the light reference.
        /// </summary>
        public static double[] ReflectanceDarknessLampOFFCalibrationValues = null;

        public static double MaximumValueCT;

        public static bool m_AbortRequested;

        private static readonly object ReadingLock = new object();

        public static bool QuickStop;

        /// <summary>
        /// True only while DarkMeasurement or LightMeasurement is scanning; exposed read-only
        /// through Calibrating.
        /// </summary>
        private static bool m_Calibrating;

        /// <summary>
        /// Cancels the live-preview loop in StartMeasurement. A new source is created at each
        /// start, so a cancel only reaches the loop holding the old token.
        /// </summary>
        private static CancellationTokenSource MeasuretokenSource = new CancellationTokenSource();

        public static long lastData = 0;

        public static bool UpdatingGraph = false;

        public static bool SkipMeasure;

        public static bool AlreadyReading;

        /// <summary>
        /// True while a measurement run is in progress; StartMeasurement polls it before starting,
        /// and each exit path of the measuring methods resets it.
        /// </summary>
        private static bool MeasuringData;

        /// <summary>
        /// Stop request set by StopMeasurement and by the calibration routines; the measuring
        /// methods check it between steps, return without publishing, and clear it again.
        /// </summary>
        public static bool AbortReading;

        /// <summary>
        /// Cleared when a single (non-live) measurement starts and set once its result has been
        /// passed to DataArrived.
        /// </summary>
        private static bool singleMeasurementReady = false;

        private static SpectrometerData xMeasurementResult = new SpectrometerData();

        /// <summary>
        /// Cleared when AutoSaveMeasurement starts a run and set after its result has been
        /// published.
        /// </summary>
        private static bool autoMeasurementReady = false;

        /// <summary>
        /// Set together with AbortReading by StopMeasurement when auto-save mode is on; exposed
        /// read-only through AbortAutoMeasurement.
        /// </summary>
        public static bool abortAutoMeasurement = false;

        /// <summary>
        /// Pixel-to-wavelength table filled by SetupEx; every SpectrometerData built here holds
        /// this same array, so a later SetupEx call changes the wavelengths seen by those results
        /// too.
        /// </summary>
        public static double[] m_waveLengths = new double[2048];

        public static int MinVisibleWavelength;

        public static int MaxVisibleWavelength;

        public static bool takingMeasurement;

        /// <summary>
        /// last non-changeable measure type
        /// </summary>
        public static string oldmode = "Reflectance";

        /// <summary>
        /// pinstate of top lamp
        /// </summary>
        public static PinState TopState;

        /// <summary>
        /// pinstate of the bottom lamp
        /// </summary>
        public static PinState BottomState;

        public static bool Calibrating
        {
            get { return m_Calibrating; }
        }

        /// <summary>
        /// Exposes MeasuringData; the calibration routines check it to decide whether a running
        /// measurement must be stopped first.
        /// </summary>
        public static bool Reading
        {
            get { return MeasuringData; }
        }

        public static bool SingleMeasurementReady
        {
            get { return singleMeasurementReady; }
        }

        public static bool AutoMeasurementReady
        {
            get { return autoMeasurementReady; }
        }

        public static bool AbortAutoMeasurement
        {
            get { return abortAutoMeasurement; }

        }

        /// <summary>
        /// start a new thread and handle the gathering/calculation of the data, then send the data to the main thread.
        /// </summary>
        public static async void AutoSaveMeasurement()
        {
            // A single one-second pause when a calibration is running; it does not wait for the
            // calibration to end.
            if (Calibrating)
            {
                await Task.Delay(1000);
            }
            // A run already in progress is told to stop, and this call polls every 500 ms until
            // that run clears AbortReading on its way out.
            if (MeasuringData)
            {
                StopMeasurement();
                while (AbortReading)
                {
                    await Task.Delay(500);
                }
            }
            else
            {
                // No run is active, so a leftover stop request is dropped and cannot cancel the
                // new measurement.
                AbortReading = false;
            }
            if (AbortReading)
            {
                MeasuringData = false;
                AbortReading = false;
                return;
            }
            // Settings are read once here, so changes made during the measurement apply only to
            // the next call.
            string Mode = App.AppData.ApplicationSettings.Mode;
            double IntegrationTime = App.AppData.ApplicationSettings.IntegrationTime;
            int ScansToAverage = App.AppData.ApplicationSettings.ScansToAverage;
            int Smoothing = App.AppData.ApplicationSettings.Smoothing;
            Measurement Measurement = new Measurement();

            try
            {
                autoMeasurementReady = false;
                MeasuringData = true;
                Measurement = await Measure(IntegrationTime, ScansToAverage, Smoothing, Mode);
                // A stop that arrived during Measure discards the result instead of publishing it
                // and clears the flag so the next measurement is unaffected.
                if (AbortReading)
                {
                    MeasuringData = false;
                    AbortReading = false;
                    return;
                }
                // With aborts already handled above, a null here means Measure hit a failure; the
                // thrown exception routes that case into the catch, which only clears
                // MeasuringData.
                if (Measurement is not null)
                {
                    DataArrived(Measurement);
                    autoMeasurementReady = true;
                }
                else
                {
                    throw new Exception();
                }
                MeasuringData = false;
            }
            catch (Exception E)
            {
                // Failures are swallowed: nothing is published and autoMeasurementReady stays
                // false.
                MeasuringData = false;
            }
        }

        /// <summary>
        /// start a new thread and handle the gathering/calculation of the data, then send the data to the main thread.
        /// </summary>
        public static async void StartMeasurement()
        {

            // Same single one-second pause as in AutoSaveMeasurement when a calibration is
            // running.
            if (Calibrating)
            {
                await Task.Delay(1000);
            }
            // A running live loop sees its token cancelled after its current measurement and
            // clears MeasuringData as it ends; the new measurement waits for that.
            if (MeasuringData)
            {
                MeasuretokenSource.Cancel();
                while (MeasuringData)
                    await Task.Delay(500);
            }
            // A cancelled source stays cancelled, so a new one is needed; the local token ties
            // this run to it.
            MeasuretokenSource = new CancellationTokenSource();
            CancellationToken token = MeasuretokenSource.Token;
            string Mode = App.AppData.ApplicationSettings.Mode;
            double IntegrationTime = App.AppData.ApplicationSettings.IntegrationTime;
            int ScansToAverage = App.AppData.ApplicationSettings.ScansToAverage;
            int Smoothing = App.AppData.ApplicationSettings.Smoothing;

            // After the wait above MeasuringData is normally false, so a leftover stop request is
            // cleared before the new run starts.
            if (!MeasuringData)
            {
                AbortReading = false;
            }
            Measurement Measurement = new Measurement();


            // Live preview repeats Measure until the token is cancelled, a stop is requested or a
            // measurement fails; without it a single measurement is taken.
            if (App.AppData.ApplicationSettings.LivePreview)
            {
                MeasuringData = true;
                while (MeasuringData && !token.IsCancellationRequested)
                {
                    try
                    {
                        // Checked before each scan so a stop requested between iterations ends the
                        // loop without starting another measurement.
                        if (AbortReading)
                        {
                            MeasuringData = false;
                            AbortReading = false;
                            return;
                        }
                        Measurement = await Spectrometer.Measure(IntegrationTime, ScansToAverage, Smoothing, Mode);
                        if (AbortReading)
                        {
                            MeasuringData = false;
                            AbortReading = false;
                            return;
                        }
                        // Each successful result is published with a sound, then the loop goes
                        // straight to the next measurement.
                        if (Measurement is not null)
                        {
                            DataArrived(Measurement);
                            MainPage.SoundPlayer.ButtonPush();
                            continue;
                        }
                        else
                        {
                            // A null result is handled as a communication failure: the USB link is
                            // restarted and, after a second, a fresh StartMeasurement call takes
                            // over with a new token and newly read settings while this call ends.
                            MainPage.RestartUSB();
                            await Task.Delay(1000);
                            MeasuringData = false;
                            Task.Run(StartMeasurement);
                            return;

                        }
                    }
                    catch (Exception E)
                    {
                        // Exceptions in the live loop are ignored and the loop retries at once.
                        continue;
                    }

                }
                // Reached when the token is cancelled; clearing MeasuringData releases a
                // StartMeasurement call waiting in its polling loop.
                MeasuringData = false;
                return;
            }
            else
            {
                try
                {
                    // The single-measurement path marks its result as not ready until DataArrived
                    // has been raised.
                    singleMeasurementReady = false;
                    MeasuringData = true;
                    Measurement = await Spectrometer.Measure(IntegrationTime, ScansToAverage, Smoothing, Mode);
                    if (AbortReading)
                    {
                        MeasuringData = false;
                        AbortReading = false;
                        return;
                    }
                    if (Measurement is not null)
                    {
                        DataArrived(Measurement);
                        singleMeasurementReady = true;
                        MainPage.SoundPlayer.ButtonPush();
                    }
                    else
                    {
                        // Same recovery as in live mode: restart USB, wait, and hand over to a new
                        // StartMeasurement call.
                        MainPage.RestartUSB();
                        await Task.Delay(1000);
                        MeasuringData = false;
                        Task.Run(StartMeasurement);

                        return;
                    }
                    MeasuringData = false;
                }
                catch (Exception E)
                {
                    // Any exception ends the single measurement with nothing published and
                    // singleMeasurementReady left false.
                    MeasuringData = false;
                    return;
                }
            }

        }

        /// <summary>
        /// stop the measurement from running
        /// </summary>
        public static void StopMeasurement()
        {
            // Only raises flags: the running measurement notices AbortReading at its next check
            // and clears it. The token is not cancelled here, so a live loop ends through its
            // AbortReading checks.
            if (App.AppData.ApplicationSettings.AutoSaveMode)
            {
                abortAutoMeasurement = true;
                AbortReading = true;
                return;
            }
            else
            {
                AbortReading = true;
            }    
            
            try
            {
                AbortReading = true;
            }
            catch (Exception e)
            {

            }


        }

        /// <summary>
        /// Control for every non darkness calibration measurement runned on the Vessel.
        /// </summary>
        /// <param name="IntegrationTime">The Integration Time the measurement is going to run on</param>
        /// <param name="ScansToAverage">how many times it will run the measurement</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <param name="Mode">Which Mode it'll be calculating</param>
        /// <returns>An entire measurement with all 5 modes</returns>
        private static async Task<Measurement> Measure(double IntegrationTime, int ScansToAverage, int Smoothing, string Mode)
        {
            // Each Measurement carries the calibration snapshot from GetCalibration, so saved
            // results record which calibration and integration times produced them.
            Measurement MeasureResult = new Measurement();
            // Set before any scan because the reflectance and transmittance routines divide by it
            // and copy it into their results.
            MainPage.CurrentIntegrationTime = IntegrationTime;
            MeasureResult.CalibrationData = GetCalibration();

            try
            {
                switch (Mode)
                {
                    case "Absorbance":
                        // Only the Spectrometer device type takes a reflectance scan; for other
                        // types ReflectanceData stays unset, and AbsorbanceMeasurement reads it
                        // only in its Spectrometer branch.
                        if (App.DeviceType is DeviceTypes.Spectrometer)
                        {
                            MeasureResult.ReflectanceData = await ReflectanceMeasurement(IntegrationTime, ScansToAverage, Smoothing);
                        }
                        MeasureResult.TransmittanceData = await TransmittanceMeasurement(IntegrationTime, ScansToAverage, Smoothing);
                        // A null transmittance result skips the absorbance step and leaves
                        // AbsorbanceData unset.
                        if (MeasureResult.TransmittanceData is not null)
                        {
                            MeasureResult.AbsorbanceData = AbsorbanceMeasurement(IntegrationTime, ScansToAverage, Smoothing, MeasureResult.ReflectanceData, MeasureResult.TransmittanceData);
                            // If AbsorbanceMeasurement returned null because of an abort, this
                            // dereference throws and the catch below returns null since
                            // AbortReading is set.
                            MeasureResult.AbsorbanceData.IntegrationTime = MeasureResult.TransmittanceData.IntegrationTime;
                        }
                        MeasureResult.Mode = "Absorbance";
                        break;

                    case "Reflectance":
                        MeasureResult.ReflectanceData = await ReflectanceMeasurement(IntegrationTime, ScansToAverage, Smoothing);
                        MeasureResult.Mode = "Reflectance";
                        break;

                    case "Transmittance":
                        MeasureResult.TransmittanceData = await TransmittanceMeasurement(IntegrationTime, ScansToAverage, Smoothing);
                        MeasureResult.Mode = "Transmittance";
                        break;

                    // Scope modes return scaled raw counts as chart points and record their
                    // settings as strings, under the common Mode name "Scope".
                    case "Scope(Reflectance)":
                        MeasureResult.SpectraData = await ScopeReflectanceMeasurement(IntegrationTime, ScansToAverage, Smoothing);
                        MeasureResult.Smoothing = Smoothing.ToString();
                        MeasureResult.ScansToAverage = ScansToAverage.ToString();
                        MeasureResult.IntegrationTime = IntegrationTime.ToString();
                        MeasureResult.Mode = "Scope";
                        break;

                    case "Scope(Transmittance)":
                        MeasureResult.SpectraData = await ScopeTransmittanceMeasurement(IntegrationTime, ScansToAverage, Smoothing);
                        MeasureResult.Smoothing = Smoothing.ToString();
                        MeasureResult.ScansToAverage = ScansToAverage.ToString();
                        MeasureResult.IntegrationTime = IntegrationTime.ToString();
                        MeasureResult.Mode = "Scope";
                        break;

                    // An unknown mode yields a non-null Measurement with no data and no Mode,
                    // which the callers still publish.
                    default:
                        break;
                }

            }
            catch (Exception E)
            {
                // An exception during an abort yields null quietly; any other exception restarts
                // the USB link and sets both lamp pins HIGH before returning null, which the
                // callers treat as a failure.
                if (AbortReading)
                {
                    return null;
                }
                MainPage.RestartUSB();
                LightControl(PinState.HIGH, PinState.HIGH);
                return null;
            }
            return MeasureResult;
        }

        /// <summary>
        /// handle reflectance measurement code 
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="ScansToAverage">how many times it will run the measurement</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <returns>SpectrometerData object that has the data on the measurement</returns>
        private static async Task<SpectrometerData> ReflectanceMeasurement(double IntegrationTime, int ScansToAverage, int Smoothing)
        {
            // Results always have 2048 points, matching m_waveLengths and the calibration arrays
            // indexed below.
            SpectrometerData ReflectanceData = new SpectrometerData();
            ReflectanceData.Wavelengths = m_waveLengths;
            ReflectanceData.Smoothing = Smoothing;
            ReflectanceData.ScansToAverage = ScansToAverage;
            ReflectanceData.AdjustedValues = new double[2048];


            // (HIGH, LOW) is the lamp state used for every reflectance scan here; LampOnTime gives
            // the lamp time before the scan.
            LightControl(PinState.HIGH, PinState.LOW);
            await Task.Delay(App.AppData.ApplicationSettings.LampOnTime);

            try
            {
                // A failed scan is swallowed here; Values stays null and the method returns null
                // below after the lamps are switched back.
                ReflectanceData.Values = MainPage.Avantes.StartMeasurement(IntegrationTime, Smoothing, ScansToAverage, false);
            }
            catch (Exception e)
            {

            }

            ReflectanceData.IntegrationTime = MainPage.CurrentIntegrationTime;


            // Lamps return to the both-HIGH state that ShutOffLights uses before any result check,
            // so the early returns below happen in that state.
            LightControl(PinState.HIGH, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOffTime);

            double SampleData = 0;
            double CalibrationData = 0;


            if (ReflectanceData.Values == null)
            {
                return null;
            }
            if (AbortReading)
            {
                return null;
            }
            // Sample and light reference are both dark-corrected and put on a per-time scale:
            // sample uses the current integration time for the lamp-off dark and the calibrated
            // time for the lamp-on excess. Example: value 3000, current time 100, lamp-off dark
            // 500, lamp-on dark 1000, calibrated time 50, light 6000 gives sample 30 − 5 − 10 =
            // 15, reference (6000 − 1000)/50 = 100, result 15 %.
            for (int i = 0; i < ReflectanceData.AdjustedValues.Length; i++)
            {
                SampleData = (ReflectanceData.Values[i] / MainPage.CurrentIntegrationTime) - (ReflectanceDarknessLampOFFCalibrationValues[i] / (MainPage.CurrentIntegrationTime)) - ((ReflectanceDarknessCalibrationValues[i] - ReflectanceDarknessLampOFFCalibrationValues[i]) / (MainPage.CalibratedIntegrationTimeR));
                CalibrationData = (ReflectanceLightCalibrationValues[i] - ReflectanceDarknessLampOFFCalibrationValues[i] - (ReflectanceDarknessCalibrationValues[i] - ReflectanceDarknessLampOFFCalibrationValues[i])) / (MainPage.CalibratedIntegrationTimeR);
                ReflectanceData.AdjustedValues[i] = (SampleData / CalibrationData) * 100;
                // NaN and negative values become 0; negative infinity is caught by the negative
                // test, so only positive infinity reaches the last test, where it copies the
                // previous value if positive or becomes 0.
                if (Double.IsNaN(ReflectanceData.AdjustedValues[i]))
                {
                    ReflectanceData.AdjustedValues[i] = 0;
                }
                if (ReflectanceData.AdjustedValues[i] < 0)
                {
                    ReflectanceData.AdjustedValues[i] = 0;
                }
                if (Double.IsInfinity(ReflectanceData.AdjustedValues[i]))
                {
                    if (i == 0)
                    {
                        ReflectanceData.AdjustedValues[i] = 0;
                    }
                    else
                    {
                        if (ReflectanceData.AdjustedValues[i - 1] > 0)
                        {
                            ReflectanceData.AdjustedValues[i] = ReflectanceData.AdjustedValues[i - 1];
                        }
                        else
                        {
                            ReflectanceData.AdjustedValues[i] = 0;
                        }
                    }
                }
            }
            // Smoothing is a moving average in three passes: the first Smoothing points average
            // forward only, the middle points average Smoothing neighbours on each side, and the
            // last Smoothing points average backward only. With Smoothing 1, a middle point
            // becomes the mean of itself and its two neighbours.
            if (Smoothing > 0)
            {
                double Sum = 0;
                // Head pass: index i averages itself with the next Smoothing points, dividing by
                // Smoothing + 1; it reads up to index 2·Smoothing − 1.
                for (int i = 0; i < Smoothing; i++)
                {
                    Sum = ReflectanceData.AdjustedValues[i];
                    for (int j = 1; j <= Smoothing; j++)
                    {
                        Sum = Sum + ReflectanceData.AdjustedValues[i + j];
                    }
                    Sum = Sum / (Smoothing + 1);
                    ReflectanceData.AdjustedValues[i] = Sum;
                }
                // Values are overwritten in place, so each window already contains the smoothed
                // values to its left.
                for (int i = Smoothing; i < ReflectanceData.AdjustedValues.Length - Smoothing; i++)
                {
                    Sum = ReflectanceData.AdjustedValues[i];
                    for (int j = 1; j <= Smoothing; j++)
                    {
                        Sum = Sum + ReflectanceData.AdjustedValues[i - j];
                        Sum = Sum + ReflectanceData.AdjustedValues[i + j];
                    }
                    Sum = Sum / (Smoothing * 2 + 1);
                    ReflectanceData.AdjustedValues[i] = Sum;
                }
                // Tail pass: each of the last Smoothing points averages itself with the Smoothing
                // points before it.
                for (int i = ReflectanceData.AdjustedValues.Length - Smoothing; i < ReflectanceData.AdjustedValues.Length; i++)
                {
                    Sum = ReflectanceData.AdjustedValues[i];
                    for (int j = 1; j <= Smoothing; j++)
                    {
                        Sum = Sum + ReflectanceData.AdjustedValues[i - j];
                    }
                    Sum = Sum / (Smoothing + 1);
                    ReflectanceData.AdjustedValues[i] = Sum;
                }
            }
            return ReflectanceData;
        }

        /// <summary>
        /// handle transmittance measurement code 
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="ScansToAverage">how many times it will run the measurement</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <returns>SpectrometerData object that has the data on the measurement</returns>
        private static async Task<SpectrometerData> TransmittanceMeasurement(double IntegrationTime, int ScansToAverage, int Smoothing)
        {
            SpectrometerData TransmittanceData = new SpectrometerData();
            TransmittanceData.Wavelengths = m_waveLengths;
            TransmittanceData.Smoothing = Smoothing;
            TransmittanceData.ScansToAverage = ScansToAverage;
            TransmittanceData.AdjustedValues = new double[2048];


            // (LOW, HIGH) is the lamp state used for every transmittance scan here.
            LightControl(PinState.LOW, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOnTime);
            // Unlike ReflectanceMeasurement this scan is not wrapped in a try, so an exception
            // from it reaches Measure's catch.
            TransmittanceData.Values = MainPage.Avantes.StartMeasurement(IntegrationTime, Smoothing, ScansToAverage, false);
            TransmittanceData.IntegrationTime = MainPage.CurrentIntegrationTime;



            LightControl(PinState.HIGH, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOffTime);
            // A fresh single dark scan at the current integration time, with both pins HIGH, is
            // taken and stored on every call, before the null and abort checks below.
            TransmittanceDarknessCalibrationValues = MainPage.Avantes.StartMeasurement(MainPage.CurrentIntegrationTime, 0, 1, true);


            App.AppData.CalibrationSettings.TransmittanceDarknessCalibrationValues = TransmittanceDarknessCalibrationValues;


            if (TransmittanceData.Values == null)
            {
                return null;
            }
            if (AbortReading)
            {
                return null;
            }
            // The dark offset is a single number, the mean of the first 30 dark pixels, subtracted
            // from every pixel of both the sample and the light reference.
            double Check = 0;
            for (int i = 0; i < 30; i++)
            {
                Check = Check + TransmittanceDarknessCalibrationValues[i];
            }

            Check = Check / 30.0;

            for (int i = 0; i < TransmittanceData.AdjustedValues.Length; i++)
            {
                // Example: value 1100, offset 100, current time 100, light reference 4100,
                // calibrated time 200 gives (1000/100)/(4000/200)·100 = 10/20·100 = 50 %. Clamping
                // below follows the same rules as ReflectanceMeasurement.
                TransmittanceData.AdjustedValues[i] = ((TransmittanceData.Values[i] - Check) / MainPage.CurrentIntegrationTime) / ((TransmittanceLightCalibrationValues[i] - Check) / MainPage.CalibratedIntegrationTimeT) * 100;
                if (Double.IsNaN(TransmittanceData.AdjustedValues[i]))
                {
                    TransmittanceData.AdjustedValues[i] = 0;
                }
                if (TransmittanceData.AdjustedValues[i] < 0)
                {
                    TransmittanceData.AdjustedValues[i] = 0;
                }
                if (Double.IsInfinity(TransmittanceData.AdjustedValues[i]))
                {
                    if (i == 0)
                    {
                        TransmittanceData.AdjustedValues[i] = 0;
                    }
                    else
                    {
                        if (TransmittanceData.AdjustedValues[i - 1] > 0)
                        {
                            TransmittanceData.AdjustedValues[i] = TransmittanceData.AdjustedValues[i - 1];
                        }
                        else
                        {
                            TransmittanceData.AdjustedValues[i] = 0;
                        }
                    }
                }
            }

            // Only the symmetric pass is applied here, so the first and last Smoothing points stay
            // unsmoothed; values are overwritten in place.
            if (Smoothing > 0)
            {
                double Sum = 0;
                for (int i = Smoothing; i < TransmittanceData.AdjustedValues.Length - Smoothing; i++)
                {
                    Sum = TransmittanceData.AdjustedValues[i];
                    for (int j = 1; j <= Smoothing; j++)
                    {
                        Sum = Sum + TransmittanceData.AdjustedValues[i - j];
                        Sum = Sum + TransmittanceData.AdjustedValues[i + j];
                    }
                    Sum = Sum / (Smoothing * 2 + 1);
                    TransmittanceData.AdjustedValues[i] = Sum;
                }
            }
            return TransmittanceData;
        }

        /// <summary>
        /// handle absorbance measurement code 
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="ScansToAverage">how many times the measurement will be saved into the averaging. It won't run it ScansToAverage times</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <param name="ReflectanceData">A completed ReflectanceData object, from the ReflectanceMeasurement function</param>
        /// <param name="TransmittanceData">A completed TransmittanceData object, from the TransmittanceMeasurement function</param>
        /// <returns>SpectrometerData object that has the data on the measurement</returns>
        private static SpectrometerData AbsorbanceMeasurement(double IntegrationTime, int ScansToAverage, int Smoothing, SpectrometerData ReflectanceData, SpectrometerData TransmittanceData)
        {
            // Built from the two finished results without a new scan; Values is filled with zeros
            // because absorbance has no raw counts.
            SpectrometerData AbsorbanceData = new SpectrometerData();
            AbsorbanceData.Smoothing = Smoothing;
            AbsorbanceData.ScansToAverage = ScansToAverage;
            AbsorbanceData.IntegrationTime = IntegrationTime;
            AbsorbanceData.Wavelengths = m_waveLengths;
            AbsorbanceData.AdjustedValues = new double[2048];
            AbsorbanceData.Values = new double[2048];
            for (int i = 0; i < AbsorbanceData.AdjustedValues.Length; i++)
            {
                if (App.DeviceType is DeviceTypes.Spectrometer)
                {
                    // Each percentage is floored at 0.05 before summing, which keeps log10 finite.
                    // Example: T 0.95 and R 0.05 sum to 1, 2 − log10(1) = 2, scaled by 100/3 to
                    // about 66.67.
                    AbsorbanceData.AdjustedValues[i] = 2 - Math.Log10(Math.Max(0.05, TransmittanceData.AdjustedValues[i]) + Math.Max(0.05, ReflectanceData.AdjustedValues[i]));
                    AbsorbanceData.AdjustedValues[i] = ((AbsorbanceData.AdjustedValues[i] * 100) / 3);
                }
                else if (App.DeviceType is DeviceTypes.Bloodanalyzer)
                {
                    // Example: T 10 gives (2 − 1)·100/3 ≈ 33.33. T 0 gives log10 of 0, negative
                    // infinity, so the result is positive infinity and is handled by the infinity
                    // rule below.
                    AbsorbanceData.AdjustedValues[i] = ((2 - Math.Log10(TransmittanceData.AdjustedValues[i])) * 100) / 3;
                }
                // Negative absorbance, reached when the summed percentage exceeds 100, is clamped
                // to 0 before the NaN and infinity checks.
                if (AbsorbanceData.AdjustedValues[i] < 0)
                {
                    AbsorbanceData.AdjustedValues[i] = 0;
                }
                AbsorbanceData.Values[i] = 0;
                if (Double.IsNaN(AbsorbanceData.AdjustedValues[i]))
                {
                    AbsorbanceData.AdjustedValues[i] = 0;
                }
                if (Double.IsInfinity(AbsorbanceData.AdjustedValues[i]))
                {
                    if (i == 0)
                    {
                        AbsorbanceData.AdjustedValues[i] = 0;
                    }
                    else
                    {
                        if (AbsorbanceData.AdjustedValues[i - 1] > 0)
                        {
                            AbsorbanceData.AdjustedValues[i] = AbsorbanceData.AdjustedValues[i - 1];
                        }
                        else
                        {
                            AbsorbanceData.AdjustedValues[i] = 0;
                        }
                    }
                }
            }
            // The abort check comes after the loop, so the work is done before a stop discards it.
            if (AbortReading)
            {
                return null;
            }
            // Same middle-only in-place smoothing as TransmittanceMeasurement.
            if (Smoothing > 0)
            {
                double Sum = 0;
                for (int i = Smoothing; i < AbsorbanceData.AdjustedValues.Length - Smoothing; i++)
                {
                    Sum = AbsorbanceData.AdjustedValues[i];
                    for (int j = 1; j <= Smoothing; j++)
                    {
                        Sum = Sum + AbsorbanceData.AdjustedValues[i - j];
                        Sum = Sum + AbsorbanceData.AdjustedValues[i + j];
                    }
                    Sum = Sum / (Smoothing * 2 + 1);
                    AbsorbanceData.AdjustedValues[i] = Sum;
                }
            }
            return AbsorbanceData;
        }

        /// <summary>
        /// handle scope measurement code 
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="ScansToAverage">how many times the measurement will be saved into the averaging. It won't run it ScansToAverage times</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <returns>List with all the Spectra Data, pre-mainly used as Scope mode.</returns>
        private static async Task<List<MainChartData>> ScopeReflectanceMeasurement(double IntegrationTime, int ScansToAverage, int Smoothing)
        {
            LightControl(PinState.HIGH, PinState.LOW);
            await Task.Delay(App.AppData.ApplicationSettings.LampOnTime);
            // Raw counts get no dark or calibration correction; they are only scaled to percent of
            // SpectrometerCommunication.MaxCountValue.
            double[] ScopeValues = MainPage.Avantes.StartMeasurement(IntegrationTime, Smoothing, ScansToAverage, false);
            if (ScopeValues == null)
            {
                return null;
            }
            LightControl(PinState.HIGH, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOffTime);
            List<MainChartData> ConvertedValues = new List<MainChartData>();
            for (int i = 0; i < ScopeValues.Count(); i++)
            {
                MainChartData MCDToConvert = new MainChartData();
                // Example: with MaxCountValue 4000, a count of 1000 becomes 25.
                MCDToConvert.Value = (ScopeValues[i] / SpectrometerCommunication.MaxCountValue) * 100;
                // Wavelength is truncated to a whole number for the chart, so neighbouring pixels
                // can share a wavelength value.
                MCDToConvert.Wavelength = (int)m_waveLengths[i];
                ConvertedValues.Add(MCDToConvert);
            }
            return ConvertedValues;
        }
        /// <summary>
        /// handle scope measurement code 
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="ScansToAverage">how many times the measurement will be saved into the averaging. It won't run it ScansToAverage times</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <returns>List with all the Spectra Data, pre-mainly used as Scope mode.</returns>
        private static async Task<List<MainChartData>> ScopeTransmittanceMeasurement(double IntegrationTime, int ScansToAverage, int Smoothing)
        {
            // Same as ScopeReflectanceMeasurement but with the transmittance lamp state.
            LightControl(PinState.LOW, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOnTime);
            double[] ScopeValues = MainPage.Avantes.StartMeasurement(IntegrationTime, Smoothing, ScansToAverage, false);
            if (ScopeValues == null)
            {
                return null;
            }
            LightControl(PinState.HIGH, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOffTime);
            List<MainChartData> ConvertedValues = new List<MainChartData>();
            for (int i = 0; i < ScopeValues.Count(); i++)
            {
                MainChartData MCDToConvert = new MainChartData();
                MCDToConvert.Value = (ScopeValues[i] / SpectrometerCommunication.MaxCountValue) * 100;
                MCDToConvert.Wavelength = (int)m_waveLengths[i];
                ConvertedValues.Add(MCDToConvert);
            }
            return ConvertedValues;
        }

        /// <summary>
        /// Gets the current calibration from the SpectrometerData instance
        /// </summary>
        /// <returns>Calibration struct</returns>
        private static Utils.Calibration GetCalibration()
        {
            // Captures the current static calibration arrays, the calibrated integration times and
            // MainPage.CurrentCalibrationID at the moment Measure starts.
            Utils.Calibration ToReturn = new Utils.Calibration
            {
                ReflectanceLightCalibrationValues = ReflectanceLightCalibrationValues,
                ReflectanceDarknessCalibrationValues = ReflectanceDarknessCalibrationValues,
                ReflectanceDarknessLampOFFCalibrationValues = ReflectanceDarknessLampOFFCalibrationValues,
                TransmittanceLightCalibrationValues = TransmittanceLightCalibrationValues,
                TransmittanceDarknessCalibrationValues = TransmittanceDarknessCalibrationValues,
                TransmittanceIntegrationTime = MainPage.CalibratedIntegrationTimeT,
                ReflectanceIntegrationTime = MainPage.CalibratedIntegrationTimeR,
                CalibrationID = MainPage.CurrentCalibrationID,
                Version = GetAppVersion()
            };
            return ToReturn;
        }

        /// <summary>
        /// Returns the current windows app version as a string.
        /// </summary>
        /// <returns>Version + Platform</returns>
        public static string GetAppVersion()
        {
            var Version = Windows.ApplicationModel.Package.Current.Id.Version;
            // Joins the four package version parts with dots, for example 1.4.12.0.
            return string.Format("{0}.{1}.{2}.{3}", Version.Major, Version.Minor, Version.Build, Version.Revision);
        }

        /// <summary>
        /// Fills m_waveLengths with a fourth-order polynomial of the pixel index px: Coeff[0] +
        /// Coeff[1]·px + Coeff[2]·px² + Coeff[3]·px³ + Coeff[4]·px⁴, so Coeff needs at least five
        /// entries. With Coeff {300, 0.5, 0, 0, 0}, pixel 10 maps to 305. The sum is formed as
        /// float before it is stored.
        /// </summary>
        public static void SetupEx(float[] Coeff)
        {
            float wavelength;

            for (int px = 0; px < m_waveLengths.Length; px++)
            {
                wavelength = Coeff[0] + Coeff[1] * px + (float)(Coeff[2] * Math.Pow((float)px, 2)) + (float)(Coeff[3] * Math.Pow((float)px, 3)) + (float)(Coeff[4] * Math.Pow((float)px, 4));
                m_waveLengths[px] = wavelength;

            }
        }

        /// <summary>
        /// When the app closes, shuts off lights.
        /// </summary>
        public static void ShutOffLights()
        {
            try
            {
                // Any exception from the pin writes is swallowed so closing the app is not
                // interrupted.
                LightControl(PinState.HIGH, PinState.HIGH);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// deletes current trace and sends nulled data to the main thread.
        /// </summary>
        public static async void DeleteTrace()
        {
            // Reuses the shared MainPage.between object rather than a new Measurement, so anything
            // holding that object sees the cleared data.
            string date = MainPage.CurrentDate();
            MainPage.between.Mode = App.AppData.ApplicationSettings.Mode;
            // Alpha 0 makes the colour fully transparent.
            MainPage.between.Color = Color.FromArgb(0, 0, 0, 0);
            MainPage.between.Date = date;
            // SpectraData becomes the same list as MainPage.listOfPoints, so the zeroing loop
            // below also zeroes every point of that list.
            MainPage.between.SpectraData = MainPage.listOfPoints;
            for (int i = 0; i < MainPage.between.SpectraData.Count(); i++)
            {
                MainPage.between.SpectraData[i].Value = 0;
            }
            MainPage.between.ReflectanceData = new SpectrometerData();
            MainPage.between.ReflectanceData.Wavelengths = m_waveLengths;
            MainPage.between.ReflectanceData.AdjustedValues = new double[2048];
            MainPage.between.AbsorbanceData = new SpectrometerData();
            MainPage.between.AbsorbanceData.Wavelengths = m_waveLengths;
            MainPage.between.AbsorbanceData.AdjustedValues = new double[2048];
            MainPage.between.TransmittanceData = new SpectrometerData();
            MainPage.between.TransmittanceData.Wavelengths = m_waveLengths;
            MainPage.between.TransmittanceData.AdjustedValues = new double[2048];
            // Published through DataArrived like a real measurement, with 2048 zero values for
            // each of the three modes.
            DataArrived(MainPage.between);

        }

        /// <summary>
        /// Extra measurements processing data with a Savitzky-Golay approach.
        /// Takes in an array of Absorbance Spectra and uses a 9 and 5 point quadratic algorithm to produce 
        /// absorbance data second derivative compensated, this can be used for turbid samples, clay soils,
        /// silty soils, and other applications where there may be background noise to reduce
        /// </summary>
        /// <param name="AbsorbanceSpectra"></param>
        /// <returns></returns>
        public static async Task<double[]> SecondDerivative(double[] AbsorbanceSpectra)
        {
            // Both work arrays start at zero, which matters because the loops below accumulate
            // with += and leave unreached positions at zero.
            double[] SecondDerivativeAbsorbanceData = new double[AbsorbanceSpectra.Length];
            double[] InitialConvolveRun = new double[AbsorbanceSpectra.Length];
            double[] SecondConvolveRun = new double[9] { -0.021645020693540573, -0.018398268148303032, -0.008658007718622684, 0.00757575873285532, 0.03030303120613098, 0.03030303120613098, 0.00757575873285532, -0.008658007718622684, -0.018398268148303032 };


            //STEP #1, 5-POINT SMOOTHING ALGORITHM
            int k = 5;
            int M = (k - 1) / 2;
            double[] x = new double[k];
            // All five weights are 1, so each output is the plain sum of five neighbours rather
            // than their mean; inputs 1, 2, 3, 4, 5 give a centre value of 15.
            for (int i = 0; i < k; i++)
            {
                x[i] = 1;
            }

            // Writes positions M through Length − 4 (2 to 2044 for 2048 points); the first two and
            // last three positions stay zero.
            for (int i = 0; i < InitialConvolveRun.Length - x.Length; i++)
            {
                for (int m = 1; m <= M; m++)
                {
                    // For m = 1..M this adds the neighbours at offsets −M..−1 and +1..+M around i
                    // + M; with all weights equal, the index order in x has no effect.
                    InitialConvolveRun[i + M] += AbsorbanceSpectra[i + (m - 1)] * x[(M - (m - 1))];
                    InitialConvolveRun[i + M] += AbsorbanceSpectra[i + m + M] * x[k - m];
                }
                InitialConvolveRun[i + M] += AbsorbanceSpectra[i + M] * x[0];
            }

            //STEP 2, 9-POINT DERIVATIVE POINT ALGORITHM
            for (int i = 0; i < SecondDerivativeAbsorbanceData.Length - SecondConvolveRun.Length; i++)
            {
                // Pairs left neighbours i..i+3 with SecondConvolveRun entries 4, 3, 2, 1, right
                // neighbours i+5..i+8 with entries 8, 7, 6, 5, and the centre i+4 with entry 0;
                // outputs span positions 4 to Length − 6.
                for (int m = 1; m <= 4; m++)
                {
                    SecondDerivativeAbsorbanceData[i + 4] += InitialConvolveRun[i + (m - 1)] * SecondConvolveRun[(4 - (m - 1))];
                    SecondDerivativeAbsorbanceData[i + 4] += InitialConvolveRun[i + m + 4] * SecondConvolveRun[9 - m];
                }
                SecondDerivativeAbsorbanceData[i + 4] += InitialConvolveRun[i + 4] * SecondConvolveRun[0];
            }

            //DISCARD IMPROPER POINTS AT BOTH ENDS
            for (int i = 0; i < 50; i++)
            {
                // Zeroing the first and last 50 points covers every position the two passes left
                // empty or filled from zero-padded neighbours; the input needs at least 50 points
                // or this loop indexes past the end.
                SecondDerivativeAbsorbanceData[i] = 0;
            }

            for (int i = (SecondDerivativeAbsorbanceData.Length) - 50; i < SecondDerivativeAbsorbanceData.Length; i++)
            {
                SecondDerivativeAbsorbanceData[i] = 0;
            }

            // The method contains no await, so the returned task is already complete when the call
            // returns.
            return SecondDerivativeAbsorbanceData;
        }

        /// <summary>
        /// Control the lamps using GPIO-Firmata.
        /// </summary>
        /// <param name="Clip">the top lamp</param>
        /// <param name="Internal">the bottom lamp</param>
        public static void LightControl(PinState Clip, PinState Internal)
        {
            // Runs only when the Arduino link is enabled and MainPage.LightControlSem is false;
            // otherwise the call does nothing and TopState/BottomState keep their old values. The
            // flag stays set during the writes, so another control call arriving meanwhile is
            // skipped.
            if (MainPage.ArduinoCommunication && MainPage.LightControlSem == false)
            {
                // Pins 5 and 10 are configured as outputs on every call, before they are written.
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[5], PinMode.OUTPUT);
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[10], PinMode.OUTPUT);
                Console.WriteLine("Enter arduino control");
                MainPage.LightControlSem = true;
                App.LattePandaArduino.digitalWrite(5, Clip);
                // TopState and BottomState record what was written, which LampPower writes again.
                TopState = Clip;
                App.LattePandaArduino.digitalWrite(10, Internal);
                BottomState = Internal;
                Console.WriteLine("Exit arduino control");
                MainPage.LightControlSem = false;
            }
        }

        /// <summary>
        /// Control the bottom lamp using GPIO-Firmata.
        /// </summary>
        /// <param name="Internal">the bottom lamp</param>
        public static void BottomLightControl(PinState Internal)
        {
            // Same guard as LightControl but touches only pin 10 and BottomState, leaving the top
            // lamp as it is.
            if (MainPage.ArduinoCommunication && MainPage.LightControlSem == false)
            {
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[10], PinMode.OUTPUT);
                Console.WriteLine("Enter arduino control");
                MainPage.LightControlSem = true;
                App.LattePandaArduino.digitalWrite(10, Internal);
                BottomState = Internal;
                MainPage.LightControlSem = false;
            }
        }

        /// <summary>
        /// Control the top lamp using GPIO-Firmata.
        /// </summary>
        /// <param name="Clip">the top lamp</param>
        public static void TopLightControl(PinState Clip)
        {
            // Same guard as LightControl but touches only pin 5 and TopState.
            if (MainPage.ArduinoCommunication && MainPage.LightControlSem == false)
            {
                App.LattePandaArduino.pinMode(App.LattePandaArduino.DeviceHardwareProfile.DigitalPins[5], PinMode.OUTPUT);
                Console.WriteLine("Enter arduino control");
                MainPage.LightControlSem = true;
                App.LattePandaArduino.digitalWrite(5, Clip);
                TopState = Clip;
                MainPage.LightControlSem = false;
            }
        }

        /// <summary>
        /// Re-applies lamp power: writes the lamp pins again with the states last set (TopState,
        /// BottomState).
        /// </summary>
        public static void LampPower()
        {
            LightControl(TopState, BottomState);
        }

        /// <summary>
        /// This function deals with all the process of measuring the whole calibration data without the lamps running.
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <param name="ScansToAverage">how many times it will run the measurement</param>
        /// <param name="Mode">the mode the measurement is going to fill on.</param>
        /// <returns>SpectrometerData with saved measurement data.</returns>
        public static async Task<SpectrometerData> DarkOFFMeasurement(double IntegrationTime, int Smoothing, int ScansToAverage, string Mode)
        {
            // A running measurement is stopped through both the live-loop token and AbortReading,
            // followed by a fixed 500 ms pause rather than a wait on MeasuringData.
            if (Reading)
            {
                try
                {
                    MeasuretokenSource.Cancel();
                }
                catch (Exception e)
                {

                }
                AbortReading = true;
                await Task.Delay(500);
            }
            SpectrometerData MeasurementResult = new SpectrometerData();
            MeasurementResult.Wavelengths = Spectrometer.m_waveLengths;
            MeasurementResult.AdjustedValues = new double[2048];

            // Both pins HIGH for the whole scan, the same state ShutOffLights uses. Unlike
            // DarkMeasurement this does not set m_Calibrating, so a measurement started meanwhile
            // does not pause.
            LightControl(PinState.HIGH, PinState.HIGH);
            await Task.Delay(App.AppData.ApplicationSettings.LampOffTime);
            // Any mode other than "Reflectance" scans at the transmittance calibrated integration
            // time, so that time has to be set beforehand.
            if (Mode == "Reflectance")
            {
                MeasurementResult.Values = MainPage.Avantes.CalibrationMeasurement(MainPage.CalibratedIntegrationTimeR, 0, 20);
            }
            else
            {
                MeasurementResult.Values = MainPage.Avantes.CalibrationMeasurement(MainPage.CalibratedIntegrationTimeT, 0, 20);
            }
            LightControl(PinState.HIGH, PinState.HIGH);

            return MeasurementResult;
        }

        /// <summary>
        /// This function deals with all the process of measuring the whole calibration data without one of the lamps running.
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <param name="ScansToAverage">how many times it will run the measurement</param>
        /// <param name="Mode">The mode the measurement is going to fill on.</param>
        /// <returns>SpectrometerData with saved measurement data.</returns>
        public static async Task<SpectrometerData> DarkMeasurement(double IntegrationTime, int Smoothing, int ScansToAverage, string Mode)
        {
            if (Reading)
            {
                try
                {
                    MeasuretokenSource.Cancel();
                }
                catch (Exception e)
                {

                }
                AbortReading = true;
                await Task.Delay(500);
            }
            SpectrometerData MeasurementResult = new SpectrometerData();
            MeasurementResult.Wavelengths = Spectrometer.m_waveLengths;
            MeasurementResult.AdjustedValues = new double[2048];

            // While set, a StartMeasurement or AutoSaveMeasurement call that begins now pauses one
            // second; it is cleared before the lamps are switched back.
            m_Calibrating = true;
            // Reflectance mode scans with the reflectance lamp state after LampOnTime; any other
            // mode scans with both pins HIGH after LampOffTime.
            if (Mode == "Reflectance")
            {
                LightControl(PinState.HIGH, PinState.LOW);
                await Task.Delay(App.AppData.ApplicationSettings.LampOnTime);
            }
            else
            {
                LightControl(PinState.HIGH, PinState.HIGH);
                await Task.Delay(App.AppData.ApplicationSettings.LampOffTime);
            }
            if (Mode == "Reflectance")
            {
                MeasurementResult.Values = MainPage.Avantes.CalibrationMeasurement(MainPage.CalibratedIntegrationTimeR, 0, 20);
            }
            else
            {
                MeasurementResult.Values = MainPage.Avantes.CalibrationMeasurement(MainPage.CalibratedIntegrationTimeT, 0, 20);
            }
            m_Calibrating = false;
            LightControl(PinState.HIGH, PinState.HIGH);

            return MeasurementResult;
        }

        /// <summary>
        /// This function deals with all the process of measuring the whole calibration data with one of the lamps running.
        /// </summary>
        /// <param name="IntegrationTime">the integration time in which the measurement will run</param>
        /// <param name="Smoothing">done in code and smooths it down. (A bit different than Avantes)</param>
        /// <param name="ScansToAverage">how many times it will run the measurement</param>
        /// <param name="Mode">The mode the measurement is going to fill on.</param>
        /// <returns>SpectrometerData with saved measurement data.</returns>
        public static async Task<SpectrometerData> LightMeasurement(double IntegrationTime, int Smoothing, int ScansToAverage, string Mode)
        {
            if (Reading)
            {
                try
                {
                    MeasuretokenSource.Cancel();
                }
                catch (Exception e)
                {

                }
                AbortReading = true;
                await Task.Delay(500);
            }
            SpectrometerData MeasurementResult = new SpectrometerData();
            MeasurementResult.Wavelengths = Spectrometer.m_waveLengths;
            MeasurementResult.AdjustedValues = new double[2048];

            m_Calibrating = true;
            // Reflectance and Transmittance select their lamp states; any other mode leaves the
            // lamps as they are but is still measured by the transmittance branch below.
            if (Mode == "Reflectance")
            {
                LightControl(PinState.HIGH, PinState.LOW);
            }
            else if (Mode == "Transmittance")
            {
                LightControl(PinState.LOW, PinState.HIGH);
            }
            await Task.Delay(App.AppData.ApplicationSettings.LampOnTime);
            if (Mode == "Reflectance")
            {
                // AutoIntegration's result is stored as the calibrated integration time before the
                // reference scan; ReflectanceMeasurement and TransmittanceMeasurement later divide
                // by these stored times, so the reference and later samples share one per-time
                // scale.
                MainPage.CalibratedIntegrationTimeR = MainPage.Avantes.AutoIntegration(0, 20);
                MeasurementResult.Values = MainPage.Avantes.CalibrationMeasurement(MainPage.CalibratedIntegrationTimeR, 0, 20);
            }
            else
            {
                MainPage.CalibratedIntegrationTimeT = MainPage.Avantes.AutoIntegration(0, 20);
                MeasurementResult.Values = MainPage.Avantes.CalibrationMeasurement(MainPage.CalibratedIntegrationTimeT, 0, 20);
            }
            m_Calibrating = false;
            LightControl(PinState.HIGH, PinState.HIGH);


            return MeasurementResult;
        }

        /// <summary>
        /// Every Measurement published by AutoSaveMeasurement, StartMeasurement and DeleteTrace
        /// goes through this event.
        /// </summary>
        public delegate void DataArrivedHandler(Measurement e);
        public static event DataArrivedHandler DataArrived;
    }
}
