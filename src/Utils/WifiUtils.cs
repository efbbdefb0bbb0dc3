/*
 * Scans for Wi-Fi networks and keeps a bindable list of them, with each entry's connection state,
 * for the UI. ScanWifi starts a two-second lockout through TempDisableScan, gets an adapter
 * through RequestAccess when none is held, scans, then rebuilds App.NetworkList with one
 * WiFiNetworkDisplay per reported network and runs UpdateAllConnectivities over it. Each
 * WiFiNetworkDisplay compares the adapter's connected SSID with its own to set its localized
 * connectivity text and, for the connected one, the shared MainPage.LineGraphSettings.IPAddress.
 * The static adapter, network list, lockout flag and IP address are shared state that these
 * methods read and overwrite in turn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources.Core;
using Windows.Devices.Enumeration;
using Windows.Devices.WiFi;
using Windows.Networking;
using Windows.Networking.Connectivity;
using Windows.UI.Xaml;

namespace SpectraSnap.Utils
{
    public sealed partial class WifiUtils
    {
        /// <summary>
        /// The "Connected" text in the app's language, as UpdateConnectivityLevel stores it for
        /// the connected network.
        /// </summary>
        public static string ConnectedText
        {
            get
            {
                // A new resource context is built on every read from the current language setting,
                // so a language change applies to the next read. UpdateConnectivityLevel does the
                // same lookup with the same key, which the comparison in UpdateAllConnectivities
                // depends on.
                var rcontext = new ResourceContext();
                rcontext.Languages = new string[] { App.AppData.ApplicationSettings.Language };
                return ResourceManager.Current.MainResourceMap.GetSubtree("Resources").GetValue("Connected/Text", rcontext).ValueAsString;
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it and its exceptions don't reach them; it
        /// returns at its first await and finishes the networks afterwards. Each entry's
        /// UpdateConnectivityLevel is awaited before its buttons are set, because the buttons
        /// follow the text that call writes.
        /// </summary>
        public static async void UpdateAllConnectivities()
        {
            // Cleared first so that, when no listed network is the connected one, no old address
            // remains; only UpdateConnectivityLevel for the matching network writes it again.
            MainPage.LineGraphSettings.IPAddress = "";
            for (int i = 0; i < App.NetworkList.Count; i++)
            {
                var network = App.NetworkList[i];
                await network.UpdateConnectivityLevel();
                // The text is compared with the localized "Connected" that UpdateConnectivityLevel
                // stores.
                if (network.ConnectivityLevel != ConnectedText)
                {
                    // Example: text of "LocalAccess" or the localized "Not connected" lands here
                    // and shows Connect; only text that came from InternetAccess matches
                    // ConnectedText.
                    network.ShowConnect = Visibility.Visible;
                    network.ShowDisconnect = Visibility.Collapsed;
                }
                else
                {
                    network.ShowConnect = Visibility.Collapsed;
                    network.ShowDisconnect = Visibility.Visible;
                }

                // The password box shows only for a network offering Connect whose authentication
                // is not Open80211; a network showing Disconnect has it collapsed.
                if (network.ShowConnect == Visibility.Visible)
                {
                    if (network.AvailableNetwork.SecuritySettings.NetworkAuthenticationType == NetworkAuthenticationType.Open80211)
                    {
                        network.IsPasswordNeeded = Visibility.Collapsed;
                    }
                    else
                    {
                        network.IsPasswordNeeded = Visibility.Visible;
                    }
                }
                else
                {
                    network.IsPasswordNeeded = Visibility.Collapsed;
                }
            }
        }

        [WinRT.GeneratedBindableCustomProperty]
        public sealed partial class WiFiNetworkDisplay : INotifyPropertyChanged
        {


            /// <summary>
            /// Bindable row model for one network. Each Visibility property raises PropertyChanged
            /// on set, and its getter turns any value other than Visible into Collapsed, so
            /// bindings see only those two; all start Collapsed.
            /// </summary>
            private Visibility isSelectedVisiblity = Visibility.Collapsed;
            public Visibility IsSelectedVisiblity
            {
                get
                {
                    if (isSelectedVisiblity == Visibility.Visible)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                set
                {
                    isSelectedVisiblity = value;
                    OnPropertyChanged("IsSelectedVisiblity");
                }
            }


            private Visibility wrongPassword = Visibility.Collapsed;
            public Visibility WrongPassword
            {
                get
                {
                    if (wrongPassword == Visibility.Visible)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                set
                {
                    wrongPassword = value;
                    OnPropertyChanged("WrongPassword");
                }
            }

            private Visibility attemptingConnection = Visibility.Collapsed;
            public Visibility AttemptingConnection
            {
                get
                {
                    if (attemptingConnection == Visibility.Visible)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                set
                {
                    attemptingConnection = value;
                    OnPropertyChanged("AttemptingConnection");
                }
            }

            private Visibility isPasswordNeeded = Visibility.Collapsed;
            public Visibility IsPasswordNeeded
            {
                get
                {
                    if (isPasswordNeeded == Visibility.Visible)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                set
                {
                    isPasswordNeeded = value;
                    OnPropertyChanged("IsPasswordNeeded");
                }
            }


            private Visibility showConnect = Visibility.Collapsed;
            public Visibility ShowConnect
            {
                get
                {
                    if (showConnect == Visibility.Visible)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                set
                {
                    showConnect = value;
                    OnPropertyChanged("ShowConnect");
                }
            }

            private Visibility showDisconnect = Visibility.Collapsed;
            public Visibility ShowDisconnect
            {
                get
                {
                    if (showDisconnect == Visibility.Visible)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                set
                {
                    showDisconnect = value;
                    OnPropertyChanged("ShowDisconnect");
                }
            }

            private bool isAutoChecked = true;
            public bool IsAutoChecked
            {
                get
                {
                    if (isAutoChecked)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                set
                {
                    isAutoChecked = value;
                    OnPropertyChanged("isAutoChecked");
                }
            }

            public string Password { get; set; }

            /// <summary>
            /// The adapter and network are set once by the constructor; the adapter is the one
            /// whose connected profile UpdateConnectivityLevel checks.
            /// </summary>
            private Windows.Devices.WiFi.WiFiAdapter adapter;
            private int wiFiImage;
            private int securityOption;
            private Windows.Devices.WiFi.WiFiAvailableNetwork availableNetwork;

            public Windows.Devices.WiFi.WiFiAvailableNetwork AvailableNetwork
            {
                get { return this.availableNetwork; }
                private set { this.availableNetwork = value; }
            }

            public WiFiNetworkDisplay(Windows.Devices.WiFi.WiFiAvailableNetwork availableNetwork, Windows.Devices.WiFi.WiFiAdapter adapter)
            {
                this.AvailableNetwork = availableNetwork;
                this.adapter = adapter;
                // The icon and lock values are computed once here; ConnectivityLevel stays null
                // until UpdateConnectivityLevel runs.
                UpdateWiFiImage();
            }

            private void UpdateWiFiImage()
            {
                // Example: 4 bars gives 3, 1 bar gives 0, and 0 bars gives -1.
                this.WiFiImage = this.AvailableNetwork.SignalBars - 1;
                // 1 means secured, so the list shows the lock; an open network, with no
                // authentication, gives 0.
                this.SecurityOption = 1;
                if (this.AvailableNetwork.SecuritySettings.NetworkAuthenticationType == Windows.Networking.Connectivity.NetworkAuthenticationType.Open80211)
                {
                    this.SecurityOption = 0;
                }
            }

            /// <summary>
            /// Sets ConnectivityLevel to the localized "Not connected" unless the adapter's current
            /// WLAN profile has this network's SSID; then it holds the NetworkConnectivityLevel
            /// name, with InternetAccess swapped for the localized "Connected". Any exception is
            /// logged and leaves the previous text and buttons unchanged.
            /// </summary>
            public async Task UpdateConnectivityLevel()
            {
                try
                {
                    var rcontext = new ResourceContext();
                    rcontext.Languages = new string[] { App.AppData.ApplicationSettings.Language };
                    var rmap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
                    var connectivityString = rmap.GetValue("NotConnected/Text", rcontext).ValueAsString;
                    string ssid = null;
                    // The profile is checked for null and for being WLAN before GetConnectedSsid,
                    // since a disconnected adapter or a non-WLAN profile gives no SSID.
                    var connectionProfile = await this.adapter.NetworkAdapter.GetConnectedProfileAsync();
                    if (connectionProfile != null && connectionProfile.IsWlanConnectionProfile && connectionProfile.WlanConnectionProfileDetails != null)
                    {
                        ssid = connectionProfile.WlanConnectionProfileDetails.GetConnectedSsid();
                    }
                    // string.Equals compares ordinally, so the SSID must match exactly, case
                    // included; a null or empty connected SSID counts as not connected.
                    if (!string.IsNullOrEmpty(ssid) && ssid.Equals(AvailableNetwork.Ssid))
                    {
                        var conlevel = connectionProfile.GetNetworkConnectivityLevel();
                        connectivityString = conlevel.ToString();

                        // The address is looked up only while the system reports an internet
                        // profile with an adapter; otherwise IPAddress keeps whatever it held.
                        if (NetworkInformation.GetInternetConnectionProfile()?.NetworkAdapter != null)
                        {
                            var hostnames = NetworkInformation.GetHostNames();
                            HostName ipAddress = null;
                            foreach (var hostname in hostnames)
                            {
                                if (countLetters(hostname.CanonicalName, '.') > 2)
                                {
                                    ipAddress = hostname;
                                }
                            }
                            MainPage.LineGraphSettings.IPAddress = ipAddress?.CanonicalName;
                        }
                    }

                    this.ConnectivityLevel = connectivityString;
                    // Only InternetAccess counts as connected here; LocalAccess or
                    // ConstrainedInternetAccess stay as their enum names and leave the buttons as
                    // they were.
                    if (this.ConnectivityLevel == NetworkConnectivityLevel.InternetAccess.ToString())
                    {
                        this.ConnectivityLevel = rmap.GetValue("Connected/Text", rcontext).ValueAsString;
                        this.ShowDisconnect = Visibility.Visible;
                        this.ShowConnect = Visibility.Collapsed;
                    }
                    // ConnectivityLevel is an auto-property without notification, so the change is
                    // announced here once, after the final text is set.
                    OnPropertyChanged("ConnectivityLevel");

                    rcontext = null;
                    rmap = null;
                    connectivityString = null;
                    ssid = null;
                }
                catch (Exception e) { MainPage.ExceptionLogging(e, "UpdateConnectivityLevel - WifiUtils"); }
            }

            public static int countLetters(string word, char countableLetter)
            {
                int result = 0;
                foreach (char i in word)
                {
                    if (countableLetter.Equals(i))
                    {
                        result++;
                    }
                }
                return result;
            }

            public string Ssid
            {
                get
                {
                    return this.availableNetwork.Ssid;
                }
            }

            public string SecuritySettings
            {
                get
                {
                    // Example output: "Authentication: RsnaPsk; Encryption: Ccmp", built from the
                    // two enum names.
                    return string.Format("Authentication: {0}; Encryption: {1}", this.availableNetwork.SecuritySettings.NetworkAuthenticationType, this.availableNetwork.SecuritySettings.NetworkEncryptionType);
                }
            }

            public string ConnectivityLevel { get; set; }



            public int WiFiImage
            {
                get { return wiFiImage; }
                set
                {
                    wiFiImage = value;
                    OnPropertyChanged("WiFiImage");
                }
            }
            public int SecurityOption
            {
                get { return securityOption; }
                set
                {
                    securityOption = value;
                    OnPropertyChanged("securityOption");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Does nothing when no handler is attached.
            /// </summary>
            protected void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// When access is granted, the first Wi-Fi adapter the device query returns is kept in
        /// App.wifiAdapter; on refusal or with no adapter found, App.wifiAdapter is left as it was.
        /// </summary>
        public async static Task RequestAccess()
        {
            if ((await WiFiAdapter.RequestAccessAsync()) == WiFiAccessStatus.Allowed)
            {
                var result = await DeviceInformation.FindAllAsync(WiFiAdapter.GetDeviceSelector());
                if (result.Count >= 1)
                    App.wifiAdapter = await WiFiAdapter.FromIdAsync(result[0].Id);
            }
        }

        /// <summary>
        /// Set by TempDisableScan for its two-second window; ScanWifi does nothing while it is
        /// true.
        /// </summary>
        public static bool isScanDisabled = false;

        /// <summary>
        /// Handlers get false when scanning becomes disabled and true when it is enabled again.
        /// </summary>
        public delegate void DisableScanningHandler(bool e);
        public static event DisableScanningHandler DisableScanning;

        ///<summary>Disables Scanning for 2 seconds</summary>
        public static async Task TempDisableScan()
        {
            // The flag is set before the handlers run and cleared only after the second call, so a
            // ScanWifi arriving anywhere in between is ignored.
            isScanDisabled = true;
            if (DisableScanning != null)
            {
                DisableScanning(false);
            }

            await Task.Delay(2000);

            if (DisableScanning != null)
            {
                DisableScanning(true);
            }
            isScanDisabled = false;
        }

        /// <summary>
        /// async void entry point that returns to its caller at the first await. The discarded
        /// TempDisableScan task runs alongside the scan, so the two-second lockout counts from the
        /// start of the scan, not its end.
        /// </summary>
        public async static void ScanWifi()
        {
            if (!isScanDisabled)
            {
                try
                {
                    _ = WifiUtils.TempDisableScan();

                    if (App.wifiAdapter == null)
                        await WifiUtils.RequestAccess();
                    // With no adapter this call throws and the catch swallows it, as it does any
                    // failure of ScanAsync; the code then goes on with NetworkReport as it stands.
                    await App.wifiAdapter.ScanAsync();
                }
                catch (Exception) { }

                // The list is replaced only after the scan's try block. If access was refused or
                // no adapter was found, wifiAdapter is still null and the old list stays.
                if (App.wifiAdapter == null)
                    return;
                // The new list is assigned before it is filled, and each entry's lookup is awaited
                // one at a time, so readers of App.NetworkList can see it partly built.
                App.NetworkList = new List<WiFiNetworkDisplay>();
                foreach (var network in App.wifiAdapter.NetworkReport.AvailableNetworks)
                {

                    var networkDisplay = new WiFiNetworkDisplay(network, App.wifiAdapter);
                    await networkDisplay.UpdateConnectivityLevel();

                    // Networks with an empty SSID are dropped, though their connectivity lookup
                    // has already run.
                    if (networkDisplay.Ssid != "")
                    {
                        App.NetworkList.Add(networkDisplay);
                    }
                }
                // Cleared again after the lookups above; UpdateAllConnectivities then repeats them
                // and sets every entry's Connect, Disconnect and password visibility, without
                // being awaited.
                MainPage.LineGraphSettings.IPAddress = "";
                UpdateAllConnectivities();
            }
        }
    }
}
