/*
 * Shows a settings page made of a list of seven sections and a frame that displays the chosen
 * section's page. Each list entry carries a fixed Value code from "1" to "7". Selection maps that
 * code to a page type and ResetUILanguage maps it to a resource key, so the codes must agree
 * across the constructor and both methods. On load the General page is shown and the labels are
 * localized, and GeneralPage's static LanguageChange event localizes them again. On unload the
 * handler is detached and the application and calibration settings are written as XML into the
 * app's local folder.
 */
using Windows.ApplicationModel.Resources.Core;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SpectraSnap.SettingsPages;

namespace SpectraSnap
{
    public sealed partial class SettingsPage : Page
    {
        public SettingsPage()
        {
            InitializeComponent();
            // These names are replaced by ResetUILanguage when the page loads, while the Value
            // strings stay fixed and serve as keys.
            SettingsView.Items.Add(new SettingsOptions() { Name = "General", Value = "1" });
            SettingsView.Items.Add(new SettingsOptions() { Name = "Spectrometer", Value = "2" });
            SettingsView.Items.Add(new SettingsOptions() { Name = "Graph", Value = "3" });
            SettingsView.Items.Add(new SettingsOptions() { Name = "Calibration", Value = "4" });
            SettingsView.Items.Add(new SettingsOptions() { Name = "Wifi", Value = "5" });
            SettingsView.Items.Add(new SettingsOptions() { Name = "Diagnostics", Value = "6" });
            SettingsView.Items.Add(new SettingsOptions() { Name = "About", Value = "7" });
            // The handler on the static event is removed in Grid_Unloaded, so a closed page is not
            // kept reachable by the event.
            GeneralPage.LanguageChange += GeneralPage_LanguageChange;
        }

        private void GeneralPage_LanguageChange()
        {
            // Rereads the language from the shared settings instead of taking it as an argument
            // from the event.
            ResetUILanguage(App.AppData.ApplicationSettings.Language);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            SettingsFrame.Navigate(typeof(GeneralPage));
            SettingsView.SelectedIndex = 0;
            // Labels are localized on every load using the saved language.
            ResetUILanguage(App.AppData.ApplicationSettings.Language);
        }
        private void ResetUILanguage(string language)
        {
            try
            {
                // A separate context limited to the chosen language, so lookups use it without
                // changing the app's current resource context.
                ResourceContext context = new ResourceContext();
                context.Languages = new string[] { language };
                ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
        
                for (int n = 0; n < SettingsView.Items.Count; n++)
                {
                    // The item's Value code picks its resource key, and an unmatched code keeps
                    // its current Name.
                    string val = ((SettingsOptions)SettingsView.Items[n]).Value;
                    if (val == "1")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("GeneralHeader/Text", context).ValueAsString;
                    else if (val == "2")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("Spectrometer/Text", context).ValueAsString;
                    else if (val == "3")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("GraphOptions/Text", context).ValueAsString;
                    else if (val == "4")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("Calibration/Text", context).ValueAsString;
                    else if (val == "5")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("Wifi/Text", context).ValueAsString;
                    else if (val == "6")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("Diagnostics/Text", context).ValueAsString;
                    else if (val == "7")
                        ((SettingsOptions)SettingsView.Items[n]).Name = resourceMap.GetValue("About/Text", context).ValueAsString;
                }
            }
            catch (System.Exception ex)
            {
              // Any exception during the lookups is only written to debug output; items already
              // renamed keep their new names and the rest keep the old ones.
              System.Diagnostics.Debug.WriteLine("Exception : " + ex.Message + "Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A cleared selection, or a Value with no matching branch, leaves the frame unchanged.
        /// </summary>
        private void SettingsView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is the ListView, and SelectedItem is null when the selection is cleared.
            var selectedItem = (SettingsOptions)((ListView)sender).SelectedItem;
            if (selectedItem == null)
                return;

            // The codes are distinct, so the order of these checks does not change which page
            // opens.
            if (selectedItem.Value == "5")
            {
                SettingsFrame.Navigate(typeof(WiPage));
                return;
            }

            if (selectedItem.Value == "3")
            {
                SettingsFrame.Navigate(typeof(GraphPage));
                return;
            }

            if (selectedItem.Value == "4")
            {
                 SettingsFrame.Navigate(typeof(CalPage));
                return;
            }

            if (selectedItem.Value == "2")
            {
                SettingsFrame.Navigate(typeof(SpectPage));
                return;
            }

            if (selectedItem.Value == "6")
            {
                SettingsFrame.Navigate(typeof(Diagnostics));
                return;
            }

            if (selectedItem.Value == "7")
            {
                SettingsFrame.Navigate(typeof(AboutPage));
                return;
            }

            if (selectedItem.Value == "1")
            {
                SettingsFrame.Navigate(typeof(GeneralPage));
                return;
            }
          }

        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            GeneralPage.LanguageChange -= GeneralPage_LanguageChange;
            StorageFolder folder = Windows.Storage.ApplicationData.Current.LocalFolder;

            // Both settings objects are saved each time the page unloads, so changes made in any
            // section are stored when the user leaves settings.
            XmlIO.SaveObjectToXml<AppSettings>(App.AppData.ApplicationSettings, "ApplicationSettings.xml", folder);
            XmlIO.SaveObjectToXml<Utils.Calibration>(App.AppData.CalibrationSettings, "CalibrationSettings.xml", folder);
        }
    }
}
