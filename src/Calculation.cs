/*
 * Holds one calculation as a bindable object: its title, mask, equation and descriptive texts, its
 * colours, and its values and coordinates. Only Title and IsSelectedVisiblity raise
 * PropertyChanged, so a bound view updates when those two change; the other auto properties change
 * without notice. RecColor wraps Color in a new SolidColorBrush on each read and is left out of
 * XML serialization.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Windows.UI.Xaml;
using Windows.UI;
using Windows.UI.Xaml.Media;

namespace SpectraSnap
{
    [WinRT.GeneratedBindableCustomProperty]
    public sealed partial class Calculation : INotifyPropertyChanged
    {
        private Visibility isSelectedVisiblity = Visibility.Collapsed;
        /// <summary>
        /// The getter returns Visible only for Visible and Collapsed for anything else; the setter
        /// notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public Visibility IsSelectedVisiblity
        {
            get
            {
                if (isSelectedVisiblity == Visibility.Visible)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

            set
            {
                isSelectedVisiblity = value;
                RaisePropertyChanged("IsSelectedVisiblity");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private string title = "";
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }
        public string Mask { get; set; }

        public string Description { get; set; }

        public string Category { get; set; }

        public string Notes { get; set; }

        public string Equation { get; set; }

        public Color Color { get; set; }
        public Color TitleColor { get; set; }

        public double[] Values { get; set; }

        public string[] Coordinates { get; set; }
        
        [XmlIgnore]
        public SolidColorBrush RecColor
        {
            get
            {
                return new SolidColorBrush(Color);
            }
        }
        public string Type { get; set; }
    }
}
