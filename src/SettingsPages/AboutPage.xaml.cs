/*
 * Fills the page's header, serial number and version text when it loads, reading all three from
 * the application settings. The header is looked up in the "Resources" map under the configured
 * app language, not the system default.
 */
using System.Collections.Generic;
using Windows.ApplicationModel.Resources.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SpectraSnap.SettingsPages
{
    /// <summary>
    /// Shows the serial number and the app version that MainPage stores in the application
    /// settings.
    /// </summary>
    public sealed partial class AboutPage : Page
    {
        public AboutPage()
        {
            this.InitializeComponent();
            // Text is set on Loaded, so each load shows the settings current at that moment.
            this.Loaded += AboutPage_Loaded;
        }

        private void AboutPage_Loaded(object sender, RoutedEventArgs e)
        {
            ResourceContext context = new ResourceContext();
            // Limits the lookup to the configured language alone.
            context.Languages = new List<string> { App.AppData.ApplicationSettings.Language };
            ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
            AboutHeader.Text = resourceMap.GetValue("About/Text", context).ValueAsString;
            SerialNumberTextBlock.Text = App.AppData.ApplicationSettings.SerialNumber;
            VersionTextBlock.Text = App.AppData.ApplicationSettings.Version;
        }
    }
}
