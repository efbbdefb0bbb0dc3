/*
 * Holds three observable string lists, for time zones, temperatures and languages, plus a nested
 * item type with one string option property.
 */
using System.Collections.ObjectModel;

namespace SpectraSnap.Utils
{
    public sealed class Lists
    {
        public sealed class ComboBoxItem
        {
            public string ComboBoxOption { get; set; }
        }
        public ObservableCollection<string> TimeZoneList = new ObservableCollection<string>();
        public ObservableCollection<string> TemperatureList = new ObservableCollection<string>();
        public ObservableCollection<string> LanguageList = new ObservableCollection<string>();
    }
}
