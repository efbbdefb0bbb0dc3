/*
 * Holds one spectrometer measurement and the values a UI shows for it, plus a MainPage helper that
 * advances export progress on the UI thread. Measurement keeps reflectance, transmittance and
 * absorbance data side by side, and its Mode string picks which of them MaxValue and Saturated
 * read. Both of those getters compute lazily and cache the result in private fields. They read
 * static spectrometer wavelengths, the graph's visible-range settings and the device's maximum
 * count. Property change notifications are posted to the first application view's dispatcher
 * rather than raised inline. Members marked XmlIgnore, including paths, brushes and the Color
 * struct, are left out of XML serialization, so colour persists through four byte fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.Email;
using Windows.Data.Xml.Dom;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Networking.Connectivity;
using Windows.Networking.Proximity;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.ApplicationSettings;
using Windows.UI.Core;
using Windows.UI.Notifications;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;
using SpectraSnap;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using System.ComponentModel;
using Windows.UI.Popups;

namespace SpectraSnap
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// Shows the exporting header and moves the progress bar one step; the UI elements are
        /// touched only inside the dispatched callback because they belong to the UI thread.
        /// </summary>
        async Task ExportGraphAsImageUpdateProgress()
        {
            await (this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.High, () =>
            {
                this.ExportHeader.Text = "Exporting....";
                this.ExportProgressBar.Value += 1;
            }));
        }
    }


    [WinRT.GeneratedBindableCustomProperty]
    public sealed partial class Measurement : INotifyPropertyChanged
    {
        #region Measurement renderpath
        [XmlIgnore]
        public Windows.UI.Xaml.Shapes.Path ReflectancePath;
        [XmlIgnore]
        public Windows.UI.Xaml.Shapes.Path AbsorbancePath;
        [XmlIgnore]
        public Windows.UI.Xaml.Shapes.Path TransmittancePath;
        #endregion
        
        /// <summary>
        /// Each instance, including one made by the copy constructor, starts with a fresh random
        /// id; the public setter lets a saved id replace it.
        /// </summary>
        private Guid uniqueID = Guid.NewGuid();
 
        public Guid UniqueID
        {
            get
            {
                return uniqueID;                
            }
            set
            {
                uniqueID = value;
            }
        }

        private Visibility isSelectedVisiblity = Visibility.Collapsed;
        public Visibility IsSelectedVisiblity
        {
            set
            {
                // Stores and notifies even when the value is unchanged.
                isSelectedVisiblity = value;
                RaisePropertyChanged("IsSelectedVisiblity");
            }
            get
            {
                if (isSelectedVisiblity == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }


        private Visibility isTagVisible = Visibility.Collapsed;
        public Visibility IsTagVisible
        {
            set
            {
                isTagVisible = value;
                RaisePropertyChanged("IsTagVisible");
            }
            get
            {
                // The stored isTagVisible is not read here; visibility follows Tag, so an empty
                // Tag collapses and any other value, including null, shows.
                if (Tag != "")
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        [XmlIgnore]
        private double maxValue = 0;

        private string tag = "";
        public string Tag
        {
            get { return tag; }
            set
            {
                tag = value;
                RaisePropertyChanged("Tag");
                // Also raised because IsTagVisible is derived from Tag, and bindings would
                // otherwise keep the old visibility.
                RaisePropertyChanged("IsTagVisible");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string name)
        {
            // RunAsync is not awaited, so the caller continues before any listener runs; the
            // lambda reads the event again when it executes on the UI thread.
            if (PropertyChanged != null)
            {
                CoreApplication.Views[0].Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => PropertyChanged(this, new PropertyChangedEventArgs(name)));
            }
        }
        /// <summary>
        /// Copies only the colour, the three data series and Mode. Tag, Date, coordinates and
        /// calibration are not copied, the cached max and saturation state start fresh, and
        /// UniqueID gets a new Guid from its initializer.
        /// </summary>
        public Measurement(Measurement e)
        {
            Color = e.Color;
            ReflectanceData = e.ReflectanceData;
            TransmittanceData = e.TransmittanceData;
            AbsorbanceData = e.AbsorbanceData;
            Mode = e.Mode;
        }

        public Measurement()
        {

        }
        [XmlIgnore]
        public Dictionary<string, double> CalculationValues = new Dictionary<string, double>();

        public override string ToString()
        {
            // Display text is the Date string, which is null until Date is set.
            return Date; 
        }
        [XmlIgnore]
        public double MaxValue
        {
            get
            {
                // Without a Mode there is no series to scan, so 0 is returned and the cache is
                // left as it is.
                if (Mode == null)
                {
                    return 0;
                }
                // The cache is reused only while it lies in (0, 100]; 0 or anything above 100
                // causes a rescan on every call. For example, a peak of 250 is recomputed on each
                // read, while 42 is returned from the cache and does not follow later changes to
                // the visible range.
                if (maxValue == 0 || maxValue >100)
                {
                    maxValue = 0;
                    
                    var targetNumberMin = MainPage.LineGraphSettings.MinVisibleWavelength;
                    var targetNumberMax = MainPage.LineGraphSettings.MaxVisibleWavelength;

                    double MinWaveLengthIndex = 0;
                    double MaxWaveLengthIndex = 0;

                    if (MaxWaveLengthIndex == 0)
                    {
                        // Finds the sample nearest each visible-range edge. Each wavelength is
                        // truncated to long before the distance is taken, so for a target of 400
                        // the samples 399.6 and 400.3 give distances 1 and 0, and 400.3 is chosen;
                        // on a tie the earlier array entry wins.
                        var closestMinNumber = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMin)).First();
                        MinWaveLengthIndex = Array.IndexOf(Spectrometer.m_waveLengths, closestMinNumber);
                        var closestMaxNumber = Spectrometer.m_waveLengths.OrderBy(v => Math.Abs((long)v - targetNumberMax)).First();
                        MaxWaveLengthIndex = Array.IndexOf(Spectrometer.m_waveLengths, closestMaxNumber);
                    }
                  
                    if (Mode == "Reflectance")
                    {
                        // The upper index is exclusive, so the sample nearest the maximum
                        // wavelength is not scanned; because the scan starts from 0, all-negative
                        // data yields 0.
                        for (int i = (int)MinWaveLengthIndex; i < (int)MaxWaveLengthIndex; i++)
                        {
                            if (ReflectanceData.AdjustedValues[i] > maxValue)
                            {
                                maxValue = ReflectanceData.AdjustedValues[i];
                            }
                        }
                        return maxValue;
                    }
                    else if (Mode == "Transmittance")
                    {
                        for (int i = (int)MinWaveLengthIndex; i < (int)MaxWaveLengthIndex; i++)
                        {
                            if (TransmittanceData.AdjustedValues[i] > maxValue)
                            {
                                maxValue = TransmittanceData.AdjustedValues[i];
                            }
                        }
                        return maxValue;
                    }
                    else if (Mode == "Absorbance")
                    {
                        for (int i = (int)MinWaveLengthIndex; i < (int)MaxWaveLengthIndex; i++)
                        {
                            if (AbsorbanceData.AdjustedValues[i] > maxValue)
                            {
                                maxValue = AbsorbanceData.AdjustedValues[i];
                            }
                        }
                        return maxValue;
                    }
                    else if (Mode.Contains("Scope"))
                    {
                        // Scope modes skip the visible range and scan every chart point; this
                        // branch is reached only after the three exact mode names fail to match.
                        foreach (var item in SpectraData)
                        {
                            if (item.Value > maxValue)
                            {
                                maxValue = item.Value;
                            }
                        }
                        return maxValue;
                    }
                    
                    // Any other mode leaves the result at 0.
                    return maxValue;
                }
                else 
                {
                    return maxValue;
                }
            }
        }


        /// <summary>
        /// Comma-separated wavelengths, rounded to one decimal, whose raw counts came within 500 of
        /// the device maximum; it is filled by the Saturated getter.
        /// </summary>
        private string saturatedValues = "";
        public string SaturatedValues
        {
            set
            {
                saturatedValues = value;

            }
            get
            {
                return saturatedValues;
            }


        }
        /// <summary>
        /// Visible only when the Saturated check found at least one near-maximum count; reading it
        /// runs that check if it has not run yet.
        /// </summary>
        public Visibility IsOverSaturated
        {
            get
            {
                if (Saturated == 1)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Tri-state cache: 2 means not yet checked, 1 saturated, 0 not saturated.
        /// </summary>
        private int saturated = 2;
        public int Saturated
        {
            get
            {
                // A missing Mode resets the cache, so the check runs once Mode is set.
                if (Mode == null)
                {
                    saturated = 2;
                    return 2;
                }
                if (saturated == 2)
                {
                    bool isSaturated = false;
                    if (Mode == "Reflectance")
                    {
                        for (int i = 0; i < ReflectanceData.Values.Count(); i++)
                        {
                            // Compares raw counts, not adjusted values, against MaxCountValue -
                            // 500; for example, if MaxCountValue were 10000, any count of 9500 or
                            // more is flagged and its wavelength appended.
                            if (ReflectanceData.Values[i] >= SpectrometerCommunication.MaxCountValue - 500)
                            {
                                isSaturated = true;
                                SaturatedValues += Math.Round(ReflectanceData.Wavelengths[i], 1).ToString() + ", ";
                            }
                        }

                    }
                    else if (Mode == "Transmittance")
                    {
                        for (int i = 0; i < TransmittanceData.Values.Count(); i++)
                        {
                            if (TransmittanceData.Values[i] >= SpectrometerCommunication.MaxCountValue - 500)
                            {
                                isSaturated = true;
                                SaturatedValues += Math.Round(TransmittanceData.Wavelengths[i], 1).ToString() + ", ";

                            }
                        }
                    }
                    else if (Mode == "Absorbance")
                    {
                        // For absorbance on UV devices the reflectance counts are checked too, so
                        // one wavelength can appear twice when both series are near maximum.
                        if (App.DeviceType == DeviceTypes.UV)
                        {
                            for (int i = 0; i < ReflectanceData.Values.Count(); i++)
                            {
                                if (ReflectanceData.Values[i] >= SpectrometerCommunication.MaxCountValue - 500)
                                {
                                    isSaturated = true;
                                    SaturatedValues += Math.Round(ReflectanceData.Wavelengths[i], 1).ToString() + ", ";

                                }
                            }
                        }

                        for (int i = 0; i < TransmittanceData.Values.Count(); i++)
                        {
                            if (TransmittanceData.Values[i] >= SpectrometerCommunication.MaxCountValue - 500)
                            {
                                isSaturated = true;
                                SaturatedValues += Math.Round(TransmittanceData.Wavelengths[i], 1).ToString() + ", ";
                            }
                        }
                    }



                    if (isSaturated == true)
                    {
                        saturated = 1;

                        // Drops the trailing ", " left by the last append.
                        SaturatedValues = SaturatedValues.Substring(0, SaturatedValues.Length - 2);
                    }
                    else
                    {
                        saturated = 0;
                    }
                    return saturated;
                }
                else
                {
                    return saturated;
                }
            }
        }

        private string _Date;
        public string Date
        {
            set
            {
                _Date = value;

            }
            get
            {
                return _Date;
            }

        }
        String version = "0";
        public String Version
        {
            set
            {
                version = value;

            }
            get
            {
                return version;
            }


        }
        #region Coordinates
        public string Coordinates { get; set; }

        public Visibility IsCoordinatesVisible
        {
            get
            {
                // Visible only for a non-null, non-empty coordinate string.
                if (Coordinates == null)
                {
                    return Visibility.Collapsed;
                }
                if (Coordinates.Length > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        #endregion
        #region SpectraScope properties
        public string sDate { get; set; }
        public string Mode { get; set; }
        public string IntegrationTime { get; set; }
        public string Smoothing { get; set; }
        public string ScansToAverage { get; set; }
        /// <summary>
        /// Colour is kept in four public bytes so XML serialization stores it while the Color
        /// property is skipped.
        /// </summary>
        public byte IntColorA;
        public byte IntColorR;
        public byte IntColorG;
        public byte IntColorB;
        [XmlIgnore]
        public Color Color
        {
            get => Color.FromArgb(IntColorA, IntColorR, IntColorG, IntColorB);
            set
            {
                IntColorA = value.A;
                IntColorR = value.R;
                IntColorG = value.G;
                IntColorB = value.B;
                RaisePropertyChanged("Color");
            }
        }
        [XmlIgnore]
        public SolidColorBrush RecColor
        {
            // Builds a new brush from the current bytes on each read.
            get => new SolidColorBrush(Color);
        }

        /// <summary>
        /// In this class, only the Scope branch of MaxValue reads these chart points.
        /// </summary>
        [XmlIgnore]
        public List<MainChartData> SpectraData;
        #endregion

        /// <summary>
        /// Mode decides which of these series MaxValue and Saturated read; MaxValue uses
        /// AdjustedValues, while Saturated uses the raw Values and their Wavelengths.
        /// </summary>
        public SpectrometerData AbsorbanceData;
        public SpectrometerData TransmittanceData;
        public SpectrometerData ReflectanceData;
        public SpectraSnap.Utils.Calibration CalibrationData;

        public double Temperature
        {
            get;
            set;
        }
    }
}
