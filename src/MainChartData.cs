/*
 * Holds one point as two settable doubles, a wavelength and its value, both zero until set after
 * the parameterless constructor runs.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace SpectraSnap
{
    public sealed class MainChartData
    {
        public MainChartData() { }
        public double Wavelength { get; set; }
        public double Value { get; set; }
    }
}
