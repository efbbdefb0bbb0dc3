/*
 * Turns a selection of spectrometer measurements into comma-separated text files: calibration
 * tables, calculation results, raw spectra and adjusted spectra. Each public export method first
 * looks up the first removable-device folder. It then builds the whole file in a StringBuilder,
 * with a column layout chosen by App.DeviceType, and writes it either to the app's local
 * ExportedFiles folder or, when ToNetwork is false, to that removable folder. The ExportDate stamp
 * is set by whichever export runs first and is then reused, so every file one instance writes
 * shares the same name prefix and differs only in its suffix. When ToNetwork is false and no
 * removable folder exists, the text is built but no file is written.
 */
namespace SpectraSnap.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using Windows.Foundation;
    using Windows.Graphics.Imaging;
    using Windows.Storage;
    using Windows.Storage.Provider;
    using Windows.Storage.Streams;
    using Windows.System;
    using Windows.UI.ApplicationSettings;
    using Windows.UI.Popups;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using DeviceType = SpectraSnap.DeviceTypes;

    /// <summary>
    /// Instance state carried between export calls: the output folder, the shared file-name stamp,
    /// the calculation title/equation pairs and whether a removable folder was found on the latest
    /// call.
    /// </summary>
    internal sealed class ExportData
    {
        private int MeasurementNumber;
        private int CalculationNumber;
        /// <summary>
        /// Set at the start of every export from whether KnownFolders.RemovableDevices returned any
        /// folder; when false, the non-network branch of each export skips writing.
        /// </summary>
        private bool USBDetected;

        /// <summary>
        /// Resolved when the instance is constructed: the ExportedFiles subfolder of the app's
        /// local data folder is created, or opened if present, and construction blocks on Result
        /// until that finishes. Every ToNetwork export writes here.
        /// </summary>
        private StorageFolder storageFolder = ApplicationData.Current.LocalFolder.CreateFolderAsync("ExportedFiles", CreationCollisionOption.OpenIfExists).AsTask().Result;
        /// <summary>
        /// Empty until the first export call, which fills it with a 17-digit local-time stamp
        /// running from year to milliseconds; later calls keep it, so all files from this instance
        /// are named stamp plus a fixed suffix such as "Calculations.csv".
        /// </summary>
        private String ExportDate = "";
        /// <summary>
        /// Pairs of calculation title and equation, rebuilt on each calculations export from
        /// MainPage.SelectedCalculations; their order sets the order of the value groups in each
        /// measurement row.
        /// </summary>
        private List<KeyValuePair<String, String>> CalcEquations = new List<KeyValuePair<String, String>>();

        #region Calibration

        /// <summary>
        /// Writes one block per distinct calibration used by the selected measurements: an
        /// ID/version line, a wavelength row, one row per stored calibration array and the
        /// integration times. The file is written again after each calibration is appended, so the
        /// final file holds every block in order of first appearance in SelectedList.
        /// </summary>
        public async Task ExportCalibrationData(List<Measurement> SelectedList, bool ToNetwork)
        {
            // Only the first removable folder is used; with none, the removable branch below
            // writes nothing for any calibration.
            IReadOnlyList<StorageFolder> RemovableDevicesFolders = await KnownFolders.RemovableDevices.GetFoldersAsync();
            var RemovableDevice = RemovableDevicesFolders.FirstOrDefault();

            List<Calibration> SelectedCalibrations = new List<Calibration>();

            String name = "";
            if (RemovableDevice != null)
                USBDetected = true;
            else
                USBDetected = false;

            if (ExportDate == "")
                ExportDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            name = ExportDate + "CalibrationData";
            StringBuilder stringBuilder = new StringBuilder();

            // Deduplicates by CalibrationID, keeping the first Calibration object seen; three
            // measurements with ID 7 and one with ID 9 give two blocks, 7 then 9.
            foreach (var mesn in SelectedList)
                if (SelectedCalibrations.FirstOrDefault(x => x.CalibrationID == mesn.CalibrationData.CalibrationID) == null)
                    SelectedCalibrations.Add(mesn.CalibrationData);

            foreach (Calibration cal in SelectedCalibrations)
            {
                // Each row is a label cell followed by one cell per value and ends with a trailing
                // comma, e.g. values 0.5 and 0.7 give "Transmittance Dark Calibration Values
                // ,0.5,0.7,".
                stringBuilder.Append("CalibrationID," + cal.CalibrationID + ",Version," + cal.Version + Environment.NewLine);
                stringBuilder.Append("Wavelengths(nm) ,");

                int i;
                // The wavelength row takes as many entries from Spectrometer.m_waveLengths as
                // there are transmittance light values, so 3 light values list only the first 3
                // wavelengths.
                for (i = 0; i < cal.TransmittanceLightCalibrationValues.Count(); i++)
                    stringBuilder.Append(Spectrometer.m_waveLengths[i] + ",");
                stringBuilder.Append(Environment.NewLine);

                // Blood analyzer calibrations skip the three reflectance rows here and the
                // reflectance integration time below; every other device type writes them.
                if (App.DeviceType != DeviceType.Bloodanalyzer)
                {
                    stringBuilder.Append("Reflectance Light Calibration Values ,");
                    for (i = 0; i < cal.ReflectanceLightCalibrationValues.Count(); i++)
                        stringBuilder.Append(cal.ReflectanceLightCalibrationValues[i] + ",");
                    stringBuilder.Append(Environment.NewLine);

                    stringBuilder.Append("Reflectance Dark Lamp ON Calibration Values ,");
                    for (i = 0; i < cal.ReflectanceDarknessCalibrationValues.Count(); i++)
                        stringBuilder.Append(cal.ReflectanceDarknessCalibrationValues[i] + ",");
                    stringBuilder.Append(Environment.NewLine);

                    stringBuilder.Append("Reflectance Dark Lamp OFF Calibration Values ,");
                    for (i = 0; i < cal.ReflectanceDarknessLampOFFCalibrationValues.Count(); i++)
                        stringBuilder.Append(cal.ReflectanceDarknessLampOFFCalibrationValues[i] + ",");
                    stringBuilder.Append(Environment.NewLine);
                }

                stringBuilder.Append("Transmittance Light Calibration Values ,");
                for (i = 0; i < cal.TransmittanceLightCalibrationValues.Count(); i++)
                    stringBuilder.Append(cal.TransmittanceLightCalibrationValues[i] + ",");
                stringBuilder.Append(Environment.NewLine);

                stringBuilder.Append("Transmittance Dark Calibration Values ,");
                for (i = 0; i < cal.TransmittanceDarknessCalibrationValues.Count(); i++)
                    stringBuilder.Append(cal.TransmittanceDarknessCalibrationValues[i] + ",");
                stringBuilder.Append(Environment.NewLine);

                stringBuilder.Append("Transmittance Integration Time(mS) ," + cal.TransmittanceIntegrationTime + "," + Environment.NewLine);
                if (App.DeviceType != DeviceType.Bloodanalyzer)
                    stringBuilder.Append("Reflectance Integration Time(mS) ," + cal.ReflectanceIntegrationTime + "," + Environment.NewLine);

                // This sits inside the loop, so the file is created with ReplaceExisting and
                // written after each calibration; because stringBuilder keeps growing, each write
                // contains all blocks so far and the last write leaves the complete set.
                if (ToNetwork)
                {
                    StorageFile file = await storageFolder.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                    // DeferUpdates holds off updates on the file until CompleteUpdatesAsync below,
                    // so the write happens between the pair.
                    CachedFileManager.DeferUpdates(file);

                    // Appends to the freshly replaced, empty file; WriteLine adds one more line
                    // break after text that already ends in one.
                    using (StreamWriter sw = new StreamWriter(file.Path, true))
                    {
                        sw.WriteLine(stringBuilder.ToString());
                    }
                    await CachedFileManager.CompleteUpdatesAsync(file);
                }
                else
                {
                    if (USBDetected)
                    {
                        // Same replace-then-write pattern on the removable folder, through FileIO
                        // instead of a StreamWriter on the path.
                        StorageFile file = await RemovableDevice.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                        CachedFileManager.DeferUpdates(file);

                        await FileIO.AppendTextAsync(file, stringBuilder.ToString());

                        await CachedFileManager.CompleteUpdatesAsync(file);
                    }
                }
            }
        }

        #endregion Calibration

        #region Calculations

        /// <summary>
        /// Writes one row per measurement in MainPage.SelectedMeasurements, newest first: the
        /// measurement's metadata, then a Title,Equation,Value group for each selected calculation
        /// it holds a value for. The calculations come from MainPage.SelectedCalculations; when
        /// that is empty, the method returns before building or writing anything.
        /// </summary>
        public async Task ExportCalculationsData(List<Measurement> SelectedList, bool ToNetwork)
        {
            // Cleared first so that pairs from an earlier call add no extra groups to this file.
            CalcEquations.Clear();
            IReadOnlyList<StorageFolder> RemovableDevicesFolders = await KnownFolders.RemovableDevices.GetFoldersAsync();
            var RemovableDevice = RemovableDevicesFolders.FirstOrDefault();

            if (MainPage.SelectedCalculations.Count() == 0)
                return;

            String name = "";
            if (ExportDate == "")
                ExportDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            name = ExportDate + "Calculations";

            StorageFile file = null;
            StorageFile removableFile = null;

            if (RemovableDevice != null)
                USBDetected = true;
            else
                USBDetected = false;

            StringBuilder stringBuilder = new StringBuilder();

            // Only Spectrometer and Bloodanalyzer get a metadata header; for any other device
            // type, the header starts with the calculation columns, while the data rows still take
            // the layout with Temperature.
            if (App.DeviceType == DeviceType.Spectrometer)
                stringBuilder.Append("Date,Mode,Integration Time,Tag,Coordinates,Version,");
            else if (App.DeviceType == DeviceType.Bloodanalyzer)
                stringBuilder.Append("Date,Mode,Integration Time,Tag,Coordinates,Version,Temperature(C),");

            // One "Title,Equation,Value," group per selected calculation, so two calculations give
            // six header cells after the metadata; the same loop records each title/equation pair
            // in selection order.
            for (int i = 0; i < MainPage.SelectedCalculations.Count(); i++)
            {
                stringBuilder.Append("Title,Equation,Value,");
                var CalcEq = new KeyValuePair<String, String>(MainPage.SelectedCalculations[i].Title, MainPage.SelectedCalculations[i].Equation);
                CalcEquations.Add(CalcEq);
            }

            stringBuilder.Append(Environment.NewLine);
            double dVal = 0.0;
            // Sorts by the sDate stamp, yyyyMMddHHmmssfff, then reverses, giving newest first.
            // Unlike Date, the stamp reads the same whatever culture the measurement was saved in.
            var SortedData = MainPage.SelectedMeasurements.OrderBy(x => x.sDate).Reverse();

            for (int i = 0; i < SortedData.Count(); i++)
            {
                // " ms" is stripped together with its leading space, so an integration time of
                // "100 ms" is written as 100.
                if (App.DeviceType == DeviceType.Spectrometer)
                    stringBuilder.Append(SortedData.ElementAt(i).Date + "," +
                                          SortedData.ElementAt(i).Mode + "," +
                                          SortedData.ElementAt(i).IntegrationTime.Replace(" ms", "") + "," +
                                          SortedData.ElementAt(i).Tag + "," +
                                          SortedData.ElementAt(i).Coordinates + "," +
                                          SortedData.ElementAt(i).Version + ",");
                else
                    stringBuilder.Append(SortedData.ElementAt(i).Date + "," +
                                          SortedData.ElementAt(i).Mode + "," +
                                          SortedData.ElementAt(i).IntegrationTime.Replace(" ms", "") + "," +
                                          SortedData.ElementAt(i).Tag + "," +
                                          SortedData.ElementAt(i).Coordinates + "," +
                                          SortedData.ElementAt(i).Version + "," +
                                          SortedData.ElementAt(i).Temperature + ",");

                // Groups follow CalcEquations order and are written only where the measurement's
                // CalculationValues has the title as a key; a measurement lacking the first of two
                // calculations writes just the second group, in the first group's columns.
                foreach (var calcEq in CalcEquations)
                    if (SortedData.ElementAt(i).CalculationValues.ContainsKey(calcEq.Key))
                        if (SortedData.ElementAt(i).CalculationValues.TryGetValue(calcEq.Key, out dVal))
                            stringBuilder.Append(calcEq.Key + "," + calcEq.Value + "," + dVal + ",");

                stringBuilder.Append(Environment.NewLine);
            }

            // Replaced with a new empty list once the rows are built, so the pairs don't outlive
            // this call.
            CalcEquations = new List<KeyValuePair<String, String>>();

            // Files are created and deferred here and written in the second ToNetwork check below;
            // the same flag and USBDetected decide both steps, so file or removableFile is set
            // wherever it is used.
            if (ToNetwork)
            {
                file = await storageFolder.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                CachedFileManager.DeferUpdates(file);
            }
            else
            {
                if (USBDetected)
                {
                    removableFile = await RemovableDevice.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                    CachedFileManager.DeferUpdates(removableFile);
                }
            }

            // The local folder is written through a StreamWriter on the file's path, whose
            // WriteLine adds a trailing line break; the removable folder gets the text through
            // FileIO.AppendTextAsync.
            if (ToNetwork)
            {
                using (StreamWriter sw = new StreamWriter(file.Path, true))
                {
                    sw.WriteLine(stringBuilder.ToString());
                }
                await CachedFileManager.CompleteUpdatesAsync(file);
            }
            else
            {
                if (USBDetected)
                {
                    await FileIO.AppendTextAsync(removableFile, stringBuilder.ToString());
                    await CachedFileManager.CompleteUpdatesAsync(removableFile);
                }
            }

            file = null;
            removableFile = null;
            stringBuilder = null;
        }

        #endregion Calculations

        #region RawData

        /// <summary>
        /// Writes the unprocessed Values arrays of each measurement in SelectedList, newest first,
        /// under a header row listing every wavelength. An Absorbance measurement gives several
        /// rows: the absorbance itself, then the reflectance and/or transmittance data it was taken
        /// from. Other modes give one row each. An empty SelectedList still produces a file with
        /// just the header.
        /// </summary>
        public async Task ExportRawData(List<Measurement> SelectedList, bool ToNetwork)
        {
            IReadOnlyList<StorageFolder> RemovableDevicesFolders = await KnownFolders.RemovableDevices.GetFoldersAsync();
            var RemovableDevice = RemovableDevicesFolders.FirstOrDefault();

            String name = "";
            if (ExportDate == "")
                ExportDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            name = ExportDate + "RawMeasurementsData";

            StorageFile removableFile = null;

            if (RemovableDevice != null)
                USBDetected = true;
            else
                USBDetected = false;

            StringBuilder stringBuilder = new StringBuilder();

            // Blood analyzer and any other non-spectrometer type get the extra Temperature(C)
            // column before Wavelengths(nm).
            if (App.DeviceType == DeviceType.Spectrometer)
                stringBuilder.Append("Date,Mode,IntegrationTime(ms),Smoothing,ScansToAverage,Tag,Version,Coordinates,Wavelengths(nm),");
            else
                stringBuilder.Append("Date,Mode,IntegrationTime(ms),Smoothing,ScansToAverage,Tag,Version,Coordinates,Temperature(C),Wavelengths(nm),");

            // Lists every entry of m_waveLengths, whereas the calibration export takes only as
            // many as it has values.
            for (int i = 0; i < Spectrometer.m_waveLengths.Length; i++)
                stringBuilder.Append(Spectrometer.m_waveLengths[i] + ",");

            stringBuilder.Append(Environment.NewLine);

            // Same ordering as the calculations export: newest first by the sDate stamp.
            var SortedData = SelectedList.OrderBy(x => x.sDate).Reverse();
            Measurement mes = null;

            for (int i = 0; i < SortedData.Count(); i++)
            {
                mes = SortedData.ElementAt(i);

                // Mode is compared as an exact string; anything other than "Absorbance" goes to
                // the single-row branch below.
                if (mes.Mode == "Absorbance")
                {
                    if (App.DeviceType == DeviceType.Spectrometer)
                    {
                        // Here "ms" is stripped without the space, so "100 ms" becomes "100 " with
                        // a trailing space.
                        stringBuilder.Append(mes.Date + "," +
                                             mes.Mode + "," +
                                             mes.IntegrationTime.Replace("ms", "") + "," +
                                             mes.Smoothing + "," +
                                             mes.ScansToAverage + "," +
                                             mes.Tag + "," +
                                             mes.Version + "," +
                                             mes.Coordinates + ",");

                        // Leaves the cell under the "Wavelengths(nm)" header empty, so value j
                        // lands under wavelength j.
                        stringBuilder.Append(",");
                        for (int j = 0; j < mes.AbsorbanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.AbsorbanceData.Values[j] + ",");
                        stringBuilder.Append(Environment.NewLine);

                        // The source rows put a fixed label in the Mode column and write their own
                        // data set's IntegrationTime unchanged, without stripping units.
                        stringBuilder.Append(mes.Date + ",Abs Reflectance,");
                        stringBuilder.Append(mes.ReflectanceData.IntegrationTime + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(",");

                        for (int j = 0; j < mes.ReflectanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.ReflectanceData.Values[j] + ",");
                        stringBuilder.Append(Environment.NewLine);

                        stringBuilder.Append(mes.Date + ",Abs Transmittance,");
                        stringBuilder.Append(mes.TransmittanceData.IntegrationTime + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(",");

                        for (int j = 0; j < mes.TransmittanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.TransmittanceData.Values[j] + ",");
                        stringBuilder.Append(Environment.NewLine);
                    }
                    else if (App.DeviceType == DeviceType.Bloodanalyzer)
                    {
                        // Blood analyzer absorbance writes the absorbance row and a transmittance
                        // row only, with no reflectance row.
                        stringBuilder.Append(mes.Date + "," +
                                             mes.Mode + "," +
                                             mes.IntegrationTime.Replace("ms", "") + "," +
                                             mes.Smoothing + "," +
                                             mes.ScansToAverage + "," +
                                             mes.Tag + "," +
                                             mes.Version + "," +
                                             mes.Coordinates + "," +
                                             mes.Temperature.ToString() + ",");
                        stringBuilder.Append(",");
                        for (int j = 0; j < mes.AbsorbanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.AbsorbanceData.Values[j] + ",");
                        stringBuilder.Append(Environment.NewLine);

                        stringBuilder.Append(mes.Date + ",Abs Transmittance,");
                        stringBuilder.Append(mes.TransmittanceData.IntegrationTime + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(mes.Temperature.ToString() + ",");
                        stringBuilder.Append(",");
                        for (int j = 0; j < mes.TransmittanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.TransmittanceData.Values[j] + ",");
                        stringBuilder.Append(Environment.NewLine);
                    }
                }
                else
                {
                    if (App.DeviceType == DeviceType.Spectrometer)
                    {
                        stringBuilder.Append(mes.Date + ",");
                        stringBuilder.Append(mes.Mode + ",");
                        stringBuilder.Append(mes.IntegrationTime.Replace("ms", "") + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        // The doubled comma ends Coordinates and leaves the empty cell under
                        // Wavelengths(nm); the blood analyzer branch does the same after
                        // Temperature.
                        stringBuilder.Append(mes.Coordinates + ",,");
                    }
                    else
                    {
                        stringBuilder.Append(mes.Date + ",");
                        stringBuilder.Append(mes.Mode + ",");
                        stringBuilder.Append(mes.IntegrationTime.Replace("ms", "") + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(mes.Temperature.ToString() + ",,");
                    }

                    // Reflectance mode writes ReflectanceData; every other non-absorbance mode,
                    // including unrecognised strings, writes TransmittanceData.
                    if (mes.Mode == "Reflectance")
                        for (int j = 0; j < mes.ReflectanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.ReflectanceData.Values[j] + ",");
                    else
                        for (int j = 0; j < mes.TransmittanceData.Values.Count(); j++)
                            stringBuilder.Append(mes.TransmittanceData.Values[j] + ",");

                    stringBuilder.Append(Environment.NewLine);
                }
            }

            if (ToNetwork)
            {
                StorageFile file = await storageFolder.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                CachedFileManager.DeferUpdates(file);

                WaitForFile(file);

                using (StreamWriter sw = new StreamWriter(file.Path, true))
                {
                    // Write rather than WriteLine, so this file ends with the last row's line
                    // break and no extra blank line.
                    sw.Write(stringBuilder.ToString());
                }
                await CachedFileManager.CompleteUpdatesAsync(file);
            }
            else
            {
                // Without a removable folder, nothing is written and the built text is dropped.
                if (USBDetected)
                {
                    removableFile = await RemovableDevice.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                    CachedFileManager.DeferUpdates(removableFile);

                    await FileIO.AppendTextAsync(removableFile, stringBuilder.ToString());

                    await CachedFileManager.CompleteUpdatesAsync(removableFile);
                }
            }

            removableFile = null;
            stringBuilder = null;
        }

        /// <summary>
        /// Polls IsFileinUse every 100 ms and finishes on the first check that finds the file free.
        /// </summary>
        private async void WaitForFile(StorageFile file)
        {
            while (this.IsFileinUse(file))
            {
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Reports whether the file can be opened for appending. The probe appends an empty string,
        /// which leaves the content unchanged, and an IOException during that is read as the file
        /// being in use. Other exception types are not caught here and reach the caller.
        /// </summary>
        private bool IsFileinUse(StorageFile file)
        {
            FileStream stream = null;

            try
            {
                using (StreamWriter sw = new StreamWriter(file.Path, true))
                {
                    sw.Write("");
                }
            }
            catch (IOException)
            {
                return (true);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return (false);
        }

        #endregion RawData

        #region AdjustedData

        /// <summary>
        /// Writes the AdjustedValues arrays of each measurement, newest first, in the raw-data
        /// layout with a CalibrationID column added after Version. Absorbance values are rescaled
        /// before writing, while the reflectance and transmittance rows are written unchanged.
        /// Returns early, writing nothing, when SelectedList is empty.
        /// </summary>
        public async Task ExportAdjustedData(List<Measurement> SelectedList, bool ToNetwork)
        {
            IReadOnlyList<StorageFolder> RemovableDevicesFolders = await KnownFolders.RemovableDevices.GetFoldersAsync();
            var RemovableDevice = RemovableDevicesFolders.FirstOrDefault();

            String name = "";

            if (RemovableDevice != null)
                USBDetected = true;
            else
                USBDetected = false;

            // Checked after the removable-device lookup, so USBDetected is still refreshed on an
            // empty call.
            if (SelectedList.Count() == 0)
                return;

            if (ExportDate == "")
                ExportDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            name = ExportDate + "Measurements";

            StorageFile file = null;

            StringBuilder stringBuilder = new StringBuilder();

            // The header adds CalibrationID between Version and Coordinates, and every data row
            // reads mes.CalibrationData.CalibrationID for that cell, so each measurement needs its
            // CalibrationData set.
            if (App.DeviceType == DeviceType.Spectrometer)
                stringBuilder.Append("Date,Mode,IntegrationTime(ms),Smoothing,ScansToAverage,Tag,Version,CalibrationID,Coordinates,Wavelengths(nm),");
            else
                stringBuilder.Append("Date,Mode,IntegrationTime(ms),Smoothing,ScansToAverage,Tag,Version,CalibrationID,Coordinates,Temperature(C),Wavelengths(nm),");

            for (int i = 0; i < Spectrometer.m_waveLengths.Length; i++)
                stringBuilder.Append(Spectrometer.m_waveLengths[i] + ",");

            stringBuilder.Append(Environment.NewLine);

            // Same ordering as the other exports: newest first by the sDate stamp.
            var SortedData = SelectedList.OrderBy(x => x.sDate).Reverse();

            for (int i = 0; i < SortedData.Count(); i++)
            {
                var mes = SortedData.ElementAt(i);

                if (mes.Mode == "Absorbance")
                {
                    if (App.DeviceType == DeviceType.Spectrometer)
                    {
                        stringBuilder.Append(mes.Date + ",");
                        stringBuilder.Append(mes.Mode + ",");
                        stringBuilder.Append(mes.IntegrationTime.Replace("ms", "") + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",,");

                        // Each adjusted absorbance value is multiplied by 3 and divided by 100.0,
                        // so 50 becomes 1.5; the source reflectance and transmittance rows below
                        // are not scaled.
                        for (int j = 0; j < mes.AbsorbanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(((mes.AbsorbanceData.AdjustedValues[j] * 3) / 100.0) + ",");
                        stringBuilder.Append(Environment.NewLine);

                        stringBuilder.Append(mes.Date + ",Abs Reflectance,");
                        stringBuilder.Append(mes.ReflectanceData.IntegrationTime + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",,");

                        for (int j = 0; j < mes.ReflectanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(mes.ReflectanceData.AdjustedValues[j] + ",");
                        stringBuilder.Append(Environment.NewLine);

                        stringBuilder.Append(mes.Date + ",Abs Transmittance,");
                        stringBuilder.Append(mes.TransmittanceData.IntegrationTime + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",,");
                        for (int j = 0; j < mes.TransmittanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(mes.TransmittanceData.AdjustedValues[j] + ",");
                        stringBuilder.Append(Environment.NewLine);
                    }
                    else if (App.DeviceType == DeviceType.Bloodanalyzer)
                    {
                        stringBuilder.Append(mes.Date + ",");
                        stringBuilder.Append(mes.Mode + ",");
                        stringBuilder.Append(mes.IntegrationTime.Replace("ms", "") + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(mes.Temperature.ToString() + ",,");
                        for (int j = 0; j < mes.AbsorbanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(((mes.AbsorbanceData.AdjustedValues[j] * 3) / 100.0) + ",");
                        stringBuilder.Append(Environment.NewLine);

                        stringBuilder.Append(mes.Date + ",Abs Transmittance,");
                        stringBuilder.Append(mes.TransmittanceData.IntegrationTime + ",");
                        stringBuilder.Append(mes.Smoothing + ",");
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(mes.Temperature.ToString() + ",,");
                        for (int j = 0; j < mes.TransmittanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(mes.TransmittanceData.AdjustedValues[j] + ",");
                        stringBuilder.Append(Environment.NewLine);
                    }
                }
                else
                {
                    // Date, Mode, IntegrationTime and Smoothing are shared by both device layouts;
                    // only the tail differs, by the Temperature cell.
                    stringBuilder.Append(mes.Date + ",");
                    stringBuilder.Append(mes.Mode + ",");
                    stringBuilder.Append(mes.IntegrationTime.Replace("ms", "") + ",");
                    stringBuilder.Append(mes.Smoothing + ",");

                    if (App.DeviceType == DeviceType.Spectrometer)
                    {
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",,");
                    }
                    else
                    {
                        stringBuilder.Append(mes.ScansToAverage + ",");
                        stringBuilder.Append(mes.Tag + ",");
                        stringBuilder.Append(mes.Version + ",");
                        stringBuilder.Append(mes.CalibrationData.CalibrationID + ",");
                        stringBuilder.Append(mes.Coordinates + ",");
                        stringBuilder.Append(mes.Temperature.ToString() + ",,");
                    }

                    // Same mode choice as the raw export: Reflectance uses
                    // ReflectanceData.AdjustedValues, and any other mode uses
                    // TransmittanceData.AdjustedValues.
                    if (mes.Mode == "Reflectance")
                        for (int j = 0; j < mes.ReflectanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(mes.ReflectanceData.AdjustedValues[j] + ",");
                    else
                        for (int j = 0; j < mes.TransmittanceData.AdjustedValues.Count(); j++)
                            stringBuilder.Append(mes.TransmittanceData.AdjustedValues[j] + ",");

                    stringBuilder.Append(Environment.NewLine);
                }
            }

            // Same two-step create-then-write as the calculations export, decided by the same
            // ToNetwork and USBDetected checks.
            StorageFile removableFile = null;

            if (ToNetwork)
            {
                file = await storageFolder.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                CachedFileManager.DeferUpdates(file);
            }
            else
            {
                if (USBDetected)
                {
                    removableFile = await RemovableDevice.CreateFileAsync(name + ".csv", CreationCollisionOption.ReplaceExisting);
                    CachedFileManager.DeferUpdates(removableFile);
                }
            }
            // On the local path, WriteLine adds one line break after the text, which already ends
            // with the last row's line break.
            if (ToNetwork)
            {
                using (StreamWriter sw = new StreamWriter(file.Path, true))
                {
                    sw.WriteLine(stringBuilder.ToString());
                }
                await CachedFileManager.CompleteUpdatesAsync(file);
            }
            else
            {
                if (USBDetected)
                {
                    await FileIO.AppendTextAsync(removableFile, stringBuilder.ToString());
                    await CachedFileManager.CompleteUpdatesAsync(removableFile);
                }
            }

            file = null;
            removableFile = null;
            stringBuilder = null;
        }

        #endregion AdjustedData
    }
}
