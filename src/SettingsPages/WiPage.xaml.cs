/*
 * Scans for Wi-Fi networks through the app's shared adapter, shows them in a list, and lets the
 * user connect to or disconnect from them. Navigating here requests access and starts a scan, and
 * loading sets the page-open flag and the localised labels. Scans are throttled by WifiUtils:
 * ScanWifi waits once if scanning is disabled and gives up if it still is, while the
 * DisableScanning event enables or disables the scan button. Selecting or clicking an item sets
 * its own visibility flags for connect, disconnect and password controls. Connecting picks the
 * open or the credential overload of ConnectAsync, then refreshes connectivity for every listed
 * item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources.Core;
using Windows.Devices.WiFi;
using Windows.Networking.Connectivity;
using Windows.Security.Credentials;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using SpectraSnap.Utils;

namespace SpectraSnap.SettingsPages
{
    /// <summary>
    ///     Page listing the available wifi networks.
    /// </summary>
    public sealed partial class WiPage : Page
    {

        /// <summary>
        ///     Contains the condition of the wifi menu (true if it is open, false if not).
        /// </summary>
        public static bool OnWifiPage = false;


        /// <summary>
        ///     retains the result selected before all the others.
        /// </summary>
        private WifiUtils.WiFiNetworkDisplay oldselectedresult;


        /// <summary>
        ///     if there has not been an atempt to connect to a wifi with no password yet
        /// </summary>
        private static bool NoPassAttempt = false;


        /// <summary>
        /// Hooks the load and unload handlers and subscribes to the static
        /// WifiUtils.DisableScanning event, so the scan button follows the scan throttle.
        /// </summary>
        public WiPage()
        {
            this.InitializeComponent();
            this.Loaded += WiPage_Loaded;
            this.Unloaded += WiPage_Unloaded;
            WifiUtils.DisableScanning += WifiUtils_DisableScanning;
        }


        /// <summary>
        ///     Used when the page is left.
        /// </summary>
        private void WiPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Paired with WiPage_Loaded, which sets the flag back to true, so OnWifiPage is true
            // only while the page is loaded.
            OnWifiPage = false;
        }


        /// <summary>
        /// The bool received becomes ScanButton.IsEnabled as it is, and it is set through the
        /// Dispatcher so the button is changed on the UI thread.
        /// </summary>
        private async void WifiUtils_DisableScanning(bool e)
        {
            await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => ScanButton.IsEnabled = e);
        }

        /// <summary>
        ///     Used when navigating to wifi page.
        /// </summary>
        /// <param name="e">Navigation information.</param>
        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            // RequestAccess is not awaited, so ScanWifi starts at once; if App.wifiAdapter is
            // still null, the scan error is swallowed and the null check leaves the list as it is.
            WifiUtils.RequestAccess();

            ScanWifi();
        }

        /// <summary>
        ///     Used when page loads to update all variables needed.
        /// </summary>
        private void WiPage_Loaded(object sender, RoutedEventArgs e)
        {
            OnWifiPage = true; //changed to open


            // The IP text takes its data from the shared settings object, which the disconnect and
            // scan code also write IPAddress to.
            IpAddressTextBlock.DataContext = MainPage.LineGraphSettings;

            //  Localisation
            ResourceContext context = new ResourceContext();
            // A fresh ResourceContext set to the language chosen in the app makes the lookups
            // follow that setting.
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };
            ResourceMap resources = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");


            // The strings are read on each load, so a changed language shows the next time the
            // page loads.
            WifiHeader.Text = resources.GetValue("WifiNetwork/Text", context).ValueAsString;
            IPAddressTextHeader.Text = resources.GetValue("IpAddress/Text", context).ValueAsString;
            ScanButton.Content = resources.GetValue("Scan/Text", context).ValueAsString;
        }


        /// <summary>
        ///     Detects when the list changed and makes the item selected show the extra details.
        /// </summary>
        /// <param name="sender">ResultsViewList.</param>
        /// <param name="e">Parameters fro the change.</param>
        private void ResultsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //hide the previously selected item
            if (oldselectedresult != null)
            {
                // Only one item shows its details at a time: the previous selection is collapsed
                // before the new one is shown.
                oldselectedresult.IsSelectedVisiblity = Visibility.Collapsed;
            }

            //retreives the currently selected item
            WifiUtils.WiFiNetworkDisplay selected = WiFiList.SelectedItem as WifiUtils.WiFiNetworkDisplay;
            // SelectedItem is null when the selection is cleared; the previous item then stays
            // collapsed and oldselectedresult still refers to it.
            if (selected == null)
                return;

            selected.IsSelectedVisiblity = Visibility.Visible;

            NoPassAttempt = false;

            //gives it the correct visibility properties
            if (selected.ConnectivityLevel == WifiUtils.ConnectedText)
            {
                selected.ShowConnect = Visibility.Collapsed;
                selected.ShowDisconnect = Visibility.Visible;
            }
            else
            {
                selected.ShowConnect = Visibility.Visible;
                selected.ShowDisconnect = Visibility.Collapsed;
            }

            oldselectedresult = selected;
        }

        /// <summary>
        ///     On button pressed to connect to the currently selected wifi.
        /// </summary>
        private async void ConnectButton_Click(object sender, TappedRoutedEventArgs e)
        {
            try
            {
                var selectedNetwork = WiFiList.SelectedItem as WifiUtils.WiFiNetworkDisplay;
                if (selectedNetwork == null) return;

                WiFiReconnectionKind reconnectionKind = WiFiReconnectionKind.Manual;
                // Comparing with true means an unchecked or unset box gives Manual reconnection.
                if (selectedNetwork.IsAutoChecked == true)
                {
                    reconnectionKind = WiFiReconnectionKind.Automatic;
                }
                else
                {
                    reconnectionKind = WiFiReconnectionKind.Manual;
                }

                // The flags are set before the connect call, so the old wrong-password text is
                // cleared and the progress indicator shows while ConnectAsync runs.
                await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                {
                    selectedNetwork.WrongPassword = Visibility.Collapsed;
                    selectedNetwork.AttemptingConnection = Visibility.Visible;
                });

                WiFiConnectionResult result;

                // Open networks connect without a credential; every other authentication type goes
                // through the credential overload.
                if (selectedNetwork.AvailableNetwork.SecuritySettings.NetworkAuthenticationType == NetworkAuthenticationType.Open80211)
                {
                    result = await App.wifiAdapter.ConnectAsync(selectedNetwork.AvailableNetwork, reconnectionKind);
                    // For open networks only the progress flag is cleared here; the item's status
                    // comes from the connectivity refresh below.
                    selectedNetwork.AttemptingConnection = Visibility.Collapsed;
                }
                else
                {
                    //Utilises Password Credential to store password
                    PasswordCredential credential = new PasswordCredential();
                    // An empty password leaves the credential without one, and the attempt still
                    // goes ahead, so a failure then shows the wrong-password text.
                    if (!String.IsNullOrEmpty(selectedNetwork.Password))
                        credential.Password = selectedNetwork.Password;

                    //Tries to connect via previously calculated parameters
                    result = await App.wifiAdapter.ConnectAsync(selectedNetwork.AvailableNetwork, reconnectionKind,
                        credential);

                    try
                    {
                        await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                        {
                            // Any status other than Success is shown as a wrong password, whatever
                            // the cause of the failure.
                            if (result.ConnectionStatus == WiFiConnectionStatus.Success)
                            {
                                selectedNetwork.ShowConnect = Visibility.Collapsed;
                                NoPassAttempt = false;
                                selectedNetwork.IsPasswordNeeded = Visibility.Collapsed;
                                selectedNetwork.ShowConnect = Visibility.Collapsed;
                                selectedNetwork.ShowDisconnect = Visibility.Visible;
                                selectedNetwork.WrongPassword = Visibility.Collapsed;
                            }
                            else
                            {
                                selectedNetwork.ShowConnect = Visibility.Visible;
                                selectedNetwork.IsPasswordNeeded = Visibility.Collapsed;
                                selectedNetwork.ShowConnect = Visibility.Visible;
                                selectedNetwork.ShowDisconnect = Visibility.Collapsed;
                                selectedNetwork.WrongPassword = Visibility.Visible;
                            }

                            selectedNetwork.AttemptingConnection = Visibility.Collapsed;
                        });
                    }
                    catch (Exception er)
                    {
                        selectedNetwork.AttemptingConnection = Visibility.Collapsed;
                        MainPage.ExceptionLogging(er, "ConnectButton - connectAsync");
                    }
                }

                // After either branch the selected item's connectivity is refreshed first, and
                // then WifiUtils refreshes all items.
                await selectedNetwork.UpdateConnectivityLevel();
                WifiUtils.UpdateAllConnectivities();

                // The raw level name InternetAccess is replaced with the localised Connected
                // string for display.
                if (selectedNetwork.ConnectivityLevel == "InternetAccess")
                {
                    ResourceContext context = new ResourceContext();
                    context.Languages = new[] { App.AppData.ApplicationSettings.Language };
                    ResourceMap resources = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
                    selectedNetwork.ConnectivityLevel = resources.GetValue("Connected/Text", context).ValueAsString;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the connect sequence is logged under this tag instead of leaving
                // the async void handler.
                MainPage.ExceptionLogging(ex, "ConnectWifiButtonIssue");
            }
        }

        private void DisconnectButton_Click(object sender, TappedRoutedEventArgs e)
        {
            try
            {
                // Disconnect acts on the adapter, not on the selected item; the shown IP is
                // cleared and every item's connectivity is refreshed.
                App.wifiAdapter.Disconnect();
                MainPage.LineGraphSettings.IPAddress = "";
                WifiUtils.UpdateAllConnectivities();
            }
            catch (Exception exception)
            {
                MainPage.ExceptionLogging(exception, "DisconnectButtonClick");
            }
        }

        /// <summary>
        /// Each wrong-password text block calls this when it loads, and the sender is cast to
        /// TextBlock, so it must only be attached to TextBlocks.
        /// </summary>
        private void WrongPassBlock_Loaded(object sender, RoutedEventArgs e)
        {
            //  Localisation
            ResourceContext context = new ResourceContext();
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };
            ResourceMap resources = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

            ((TextBlock)sender).Text = resources.GetValue("WrongPassword/Text", context).ValueAsString;
        }

        private async void ScanButton_Click(object sender, RoutedEventArgs e)
        {
            // The button only delegates; all throttling happens inside ScanWifi.
            ScanWifi();
        }

        public async void ScanWifi()
        {
            // If scanning is disabled, it waits two seconds once and checks again; if still
            // disabled, it returns without scanning or touching the list.
            if (WifiUtils.isScanDisabled == true)
            {
                await Task.Delay(2000);
            }

            if (WifiUtils.isScanDisabled == false)
            {
                try
                {
                    // Scanning is disabled through WifiUtils before ScanAsync so repeated clicks
                    // are held off; scan errors are swallowed, and the adapter's existing
                    // NetworkReport is then listed.
                    WifiUtils.TempDisableScan();
                    await App.wifiAdapter.ScanAsync();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                return;
            }


            // Without an adapter (access refused or none found) the list is left as it is.
            if (App.wifiAdapter == null)
                return;

            //Getting all the available networks from the adapter
            App.NetworkList = new List<WifiUtils.WiFiNetworkDisplay>();

            // Each scan builds a new App.NetworkList rather than clearing the old one; every
            // network is wrapped and its connectivity awaited one after another, and entries with
            // an empty SSID are dropped after that lookup.
            foreach (WiFiAvailableNetwork AvailableNetwork in App.wifiAdapter.NetworkReport.AvailableNetworks)
            {
                WifiUtils.WiFiNetworkDisplay newNetworkDisplay =
                    new WifiUtils.WiFiNetworkDisplay(AvailableNetwork, App.wifiAdapter);
                await newNetworkDisplay.UpdateConnectivityLevel();
                if (newNetworkDisplay.Ssid != "")
                {
                    App.NetworkList.Add(newNetworkDisplay);
                }
            }

            // The IP text is cleared on every scan, then the new list is bound and all
            // connectivities are refreshed.
            MainPage.LineGraphSettings.IPAddress = "";
            WiFiList.ItemsSource = App.NetworkList;
            WifiUtils.UpdateAllConnectivities();
        }


        /// <summary>
        ///     Click an item in the wifi list
        ///     detects auto connect / manual connect boxes
        /// </summary>
        private void WiFiList_ItemClick(object sender, ItemClickEventArgs e)
        {
            // ClickedItem is cast directly, so the list must only hold WiFiNetworkDisplay items.
            var item = (WifiUtils.WiFiNetworkDisplay)e.ClickedItem;

            // The loop keeps the last report entry whose SSID matches, so with duplicate SSIDs
            // App.availableNetwork ends on the last one; if none match, it keeps its previous
            // value.
            foreach (var AvailableNetwork in App.wifiAdapter.NetworkReport.AvailableNetworks)
            {
                if (AvailableNetwork.Ssid == item.Ssid)
                {
                    App.availableNetwork = AvailableNetwork;
                }
            }

            if (item.ConnectivityLevel == WifiUtils.ConnectedText)
            {
                item.ShowConnect = Visibility.Collapsed;
                item.ShowDisconnect = Visibility.Visible;
            }
            else
            {
                item.ShowConnect = Visibility.Visible;
                item.ShowDisconnect = Visibility.Collapsed;
            }

            // The password box shows only for a secured network that is not connected; for
            // example, an open network that is not connected has Connect visible but, being
            // Open80211, gets IsPasswordNeeded collapsed.
            if (item.ShowConnect == Visibility.Visible)
            {
                if (App.availableNetwork.SecuritySettings.NetworkAuthenticationType == NetworkAuthenticationType.Open80211)
                {
                    item.IsPasswordNeeded = Visibility.Collapsed;
                }
                else
                {
                    item.IsPasswordNeeded = Visibility.Visible;
                }
            }
            else
            {
                item.IsPasswordNeeded = Visibility.Collapsed;
            }
        }
    }
}
