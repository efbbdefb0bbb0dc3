using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.Web.Http;
using Windows.Web.Http.Headers;

namespace SpectraSnap.Utils
{
    /// <summary>
    /// Settings shown on the spectrum graph; every setter raises PropertyChanged with the
    /// property's own name so bound controls refresh.
    /// </summary>
    [WinRT.GeneratedBindableCustomProperty]
    public sealed partial class GraphSettings : INotifyPropertyChanged
    {
        private string iPAddress = "";
        private int minVisibleWavelength = 380;
        private int maxVisibleWavelength = 1100;
        private int minimumThreshold = 10;
        private int rangeofPeaks = 50;
        private int minPeakHeight = 50;
        private int minPeakWidth = 50;
        private bool displayCalculationBarsOnGraph;
        private bool displayPeaksOnGraph;

        public string IPAddress { get => iPAddress; set { iPAddress = value; RaisePropertyChanged("IPAddress"); } }
        /// <summary>
        /// The setter notifies the main page, when the frame holds one, before raising
        /// PropertyChanged, so the page sees the new value first.
        /// </summary>
        public int MinVisibleWavelength { get => minVisibleWavelength; set
            {
                minVisibleWavelength = value;

                // The result is null when the window content is not a Frame, or when the Frame
                // does not hold a MainPage; then there is no main page to notify.
                MainPage main = Window.Current.Content as Windows.UI.Xaml.Controls.Frame == null ? null : ((Window.Current.Content as Windows.UI.Xaml.Controls.Frame).Content as MainPage);

                main?.MinVisibleWavelength_ValueChanged();
                RaisePropertyChanged("MinVisibleWavelength");
            }
        }
        public int MaxVisibleWavelength { get => maxVisibleWavelength; set
            {
                maxVisibleWavelength = value;
                MainPage main = Window.Current.Content as Windows.UI.Xaml.Controls.Frame == null ? null : ((Window.Current.Content as Windows.UI.Xaml.Controls.Frame).Content as MainPage);
                main?.MaxVisibleWavelength_ValueChanged();
                RaisePropertyChanged("MaxVisibleWavelength");
            }
        }

        /// <summary>
        /// The setter stores the value twice. Both the field and the application setting end up
        /// equal to the value passed in: the double path gives x/100*100 back as x.
        /// </summary>
        public int MinimumThreshold { get => minimumThreshold; set
            {
                minimumThreshold = value;
                minimumThreshold = Convert.ToInt32(Convert.ToDouble(value) / 100 * 100);
                App.AppData.ApplicationSettings.MinimumThreshold = minimumThreshold;
                RaisePropertyChanged("MinimumThreshold");
            }
        }
        /// <summary>
        /// The peak settings are written through to the application settings as well as the field,
        /// so they persist; the display flags below are not.
        /// </summary>
        public int RangeofPeaks {
            get => rangeofPeaks;
            set
            {
                rangeofPeaks = value;
                App.AppData.ApplicationSettings.RangeofPeaks = value;
                RaisePropertyChanged("RangeofPeaks");
            }
        }
        public int MinPeakHeight { get => minPeakHeight; set
            {
                minPeakHeight = value;
                App.AppData.ApplicationSettings.MinPeakHeight = value;
                RaisePropertyChanged("MinPeakHeight");
            }
        }
        public int MinPeakWidth { get => minPeakWidth; set
            {
                minPeakWidth = value;
                App.AppData.ApplicationSettings.MinPeakWidth = value;
                RaisePropertyChanged("MinPeakWidth");
            }
        }
        public bool DisplayCalculationBarsOnGraph { get => displayCalculationBarsOnGraph; set
            {
                displayCalculationBarsOnGraph = value;
                RaisePropertyChanged("DisplayCalculationBarsOnGraph");
            }
        }
        public bool DisplayPeaksOnGraph { get => displayPeaksOnGraph; set
            {
                displayPeaksOnGraph = value;
                RaisePropertyChanged("DisplayPeaksOnGraph");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string name)
        {
            // The check avoids a null call when nothing has subscribed.
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
