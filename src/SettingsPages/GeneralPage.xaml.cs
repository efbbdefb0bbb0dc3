/*
 * Runs a settings page for screen brightness, sound volume, language, time zone and automatic or
 * manual system time, plus a cooler switch and target temperature that are shown only when
 * App.DeviceType is DeviceTypes.Bloodanalyzer. The constructor loads the markup, which through
 * Connect fills the control fields and hooks the handlers. It then fills the shared static option
 * lists and selects the stored values. Loaded starts a once-a-second clock label that runs until
 * Unloaded clears the loaded flag. Handlers write each choice into App.AppData.ApplicationSettings
 * or MainPage and pass it on to the system, Utils.RTC or MainPage. Several of them also save the
 * settings to ApplicationSettings.xml in the local folder.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources.Core;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace SpectraSnap.SettingsPages
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
    public sealed partial class GeneralPage : global::Windows.UI.Xaml.Controls.Page, global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock TimeTextBlock;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ChangeTimeButton;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button CancelTimeButton;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.DatePicker DatePick;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TimePicker TimePick;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock GeneralHeader;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Slider VolumeControl;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch TemperatureSwitch;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox TemperatureSelector;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox TimeZoneBox;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox LanguageSelection;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Slider BrightnessSlider;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock TimeBlock;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch AutomaticTimeSwitch;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock ManualTimeTextBlock;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button OpenTimeChangeButton;
        /// <summary>
        /// Once true, InitializeComponent returns without loading the markup again; Connect sets it
        /// as well.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private bool _contentLoaded;
        
        /// <summary>
        /// Shared by every GeneralPage instance. Its temperature, time zone and language lists are
        /// filled only while empty, so later pages reuse the entries built by the first one.
        /// </summary>
        public static global::SpectraSnap.Utils.Lists GenLists = new global::SpectraSnap.Utils.Lists();
        public static global::System.Collections.Generic.List<System.TimeZoneInfo> tz = new global::System.Collections.Generic.List<System.TimeZoneInfo>();

        /// <summary>
        /// Stays false until the first LanguageSelection change arrives. That first change, raised
        /// when SetUpLanguages selects the stored language, is dropped and only flips this flag.
        /// </summary>
        public bool FirstLangPass;
        /// <summary>
        /// True between Loaded and Unloaded; updateTime keeps looping only while it holds.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Plays the same role for the volume slider: the first ValueChanged this instance sees
        /// changes no volume and plays no sound.
        /// </summary>
        private bool firstbeep;

        public delegate void LanguageChanged();
        /// <summary>
        /// Static, so a handler added elsewhere hears every instance; ResetUILanguage raises it
        /// before re-reading this page's own strings.
        /// </summary>
        public static event LanguageChanged LanguageChange;

        public GeneralPage()
        {
            // The markup must load first, because it sets the control fields the setup calls below
            // write to and attaches the handlers. The selections those calls make can therefore
            // already raise SelectionChanged.
            this.InitializeComponent();
            this.Loaded += GeneralPage_Loaded;
            this.Unloaded += GeneralPage_Unloaded;
            SetupTemperature();
            SetupTimeZone();
            SetUpLanguages();
        }

        private void GeneralPage_Unloaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Stops updateTime's loop, though only after its current one-second wait ends.
            loaded = false;
        }

        private void GeneralPage_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            loaded = true;
            // Writes the label at once so it is not blank for updateTime's first second. A
            // language other than the two tested leaves the text unchanged.
            if (App.AppData.ApplicationSettings.Language == "en-US")
            {
                TimeBlock.Text = "Time: " + DateTime.Now.ToLocalTime().ToString();
            }
            else if (App.AppData.ApplicationSettings.Language == "es-419")
            {
                TimeBlock.Text = "Tiempo: " + DateTime.Now.ToLocalTime().ToString();
            }
            
            // updateTime is async void and returns at its first await, so the lines below run
            // straight away while the clock keeps ticking on the UI thread.
            updateTime();
            Utils.RTC.ReadRTCTime();
            // Restores the headers in the stored language each time the page appears, and raises
            // LanguageChange for other listeners.
            ResetUILanguage(App.AppData.ApplicationSettings.Language);
        }

        private void SetupTemperature()
        {
            // Built once. Decimal steps keep exact tenths, so the list holds 401 strings: "10.0",
            // "10.1" and so on up to "50.0". The next value, 50.1, fails the test and ends the
            // loop.
            if (GenLists.TemperatureList.Count == 0)
            {
                for (decimal i = 10.0m; i < 50.1m; i += 0.1m)
                {
                    GenLists.TemperatureList.Add(i.ToString());
                }
            }

            TemperatureSelector.ItemsSource = GenLists.TemperatureList;
            
            // The change is posted to the page's dispatcher at high priority from a thread-pool
            // task rather than set directly, and nothing awaits that task.
            if (App.DeviceType == DeviceTypes.Bloodanalyzer)
            {
                var task = Task.Run(reveal);

                Windows.Foundation.IAsyncAction reveal()
                {
                    return Dispatcher.RunAsync
                            (Windows.UI.Core.CoreDispatcherPriority.High, new Windows.UI.Core.DispatchedHandler
                            (
                                () =>
                                {
                                    TemperatureSwitch.Visibility = Visibility.Visible;
                                    TemperatureSelector.Visibility = Visibility.Visible;
                                }
                            ));
                }
            }
        }
        
        private void SetupTimeZone()
        {
            // Copies the zone display names that Windows accepts for changing the zone, once per
            // process.
            if (GenLists.TimeZoneList.Count == 0)
            {
                List<string> displayNames = TimeZoneSettings.SupportedTimeZoneDisplayNames.ToList();

                foreach (string displayName in displayNames)
                {
                    GenLists.TimeZoneList.Add(displayName);
                }
            }
            
            TimeZoneBox.ItemsSource = GenLists.TimeZoneList;
            string localTimeZone = TimeZoneInfo.Local.DisplayName.ToString();
            // Matches on the exact display name and gives -1 when the supported list words it
            // differently.
            int localTimeZoneIndex = GenLists.TimeZoneList.IndexOf(localTimeZone);
            
            // When the index is -1 or above 200, every entry is checked for the first word of the
            // current daylight-saving name, and the last entry containing it wins. For example, a
            // daylight name starting with "Central" selects the last entry containing "Central".
            // With no match the index stays as it was.
            if(localTimeZoneIndex > 200 | localTimeZoneIndex < 0){
                string[] ts = TimeZone.CurrentTimeZone.DaylightName.ToString().Split(" ");
                foreach (string zone in GenLists.TimeZoneList){
                    if (zone.Contains(ts[0])){
                        localTimeZoneIndex = GenLists.TimeZoneList.IndexOf(zone);
                    }
                }
            }

            // With automatic time on, the detected zone is selected and stored; otherwise the
            // stored index is shown. A selection that differs from the current one raises
            // TimeZoneBox_SelectionChanged, which applies that zone to the system.
            if (App.AppData.ApplicationSettings.AutomaticTimeSet)
            {
                TimeZoneBox.SelectedIndex = localTimeZoneIndex;
                App.AppData.ApplicationSettings.TimeZone = localTimeZoneIndex;
            }
            else
            {
                TimeZoneBox.SelectedIndex = App.AppData.ApplicationSettings.TimeZone;
            }
            
            
        }
        
        private void SetUpLanguages()
        {
            if (GenLists.LanguageList.Count == 0)
            {
                // The list holds only the two tags that Loaded and updateTime also test for.
                GenLists.LanguageList.Add("en-US");
                GenLists.LanguageList.Add("es-419");
            }

            LanguageSelection.ItemsSource = GenLists.LanguageList;

            try
            {
                // IndexOf gives -1 for a stored tag that is not in the list, and SelectedIndex -1
                // leaves nothing selected.
                LanguageSelection.SelectedIndex = GenLists.LanguageList.IndexOf(App.AppData.ApplicationSettings.Language);
            }
            catch (Exception ex)
            {
                MainPage.ExceptionLogging(ex,"Language list index");
            }
        }

        async private void TimeZoneBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler waits half a second before reading the added item and changing the
            // system time zone. A cleared selection adds no item and changes nothing.
            await Task.Delay(500);

            string seltimezone = e.AddedItems.Count > 0 ? e.AddedItems[0].ToString() : null;
            if (seltimezone != null)
            {
                try
                {
                    // A failure of the system call is ignored, but the stored index below is still
                    // updated. Clearing the cache makes TimeZoneInfo.Local be read afresh after
                    // the change.
                    TimeZoneSettings.ChangeTimeZoneByDisplayName(seltimezone);
                    
                    TimeZoneInfo.ClearCachedData();
                }
                catch (Exception)
                {
                }
                // Uses the same fallback as SetupTimeZone: a missing index, or one above 200,
                // becomes the last entry containing the first word of the daylight name.
                int localTimeZoneIndex = GenLists.TimeZoneList.IndexOf(seltimezone);

                if(localTimeZoneIndex > 200 | localTimeZoneIndex < 0){
                    
                    string[] ts = TimeZone.CurrentTimeZone.DaylightName.ToString().Split(" ");
                    foreach (string zone in GenLists.TimeZoneList){
                        if (zone.Contains(ts[0])){
                            localTimeZoneIndex = GenLists.TimeZoneList.IndexOf(zone);
                        }
                    }
                }

                App.AppData.ApplicationSettings.TimeZone = localTimeZoneIndex;
                
            }
        }
        
        async private void LanguageSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!FirstLangPass)
            {
                FirstLangPass = true;
                return;
            }

            try
            {
                var comboBox = sender as ComboBox;
                // A cleared selection leaves the language and the settings unchanged.
                if (comboBox.SelectedItem == null)
                    return;

                var language = comboBox.SelectedItem as string;

                // Applies the choice to the app's resource lookup, then to the settings object,
                // then to the saved file, and only after that refreshes the page text.
                Windows.Globalization.ApplicationLanguages.PrimaryLanguageOverride = language;

                App.AppData.ApplicationSettings.Language = language;
                
                CoreDispatcher dispatcher = LanguageSelection.Dispatcher;
                StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings,"ApplicationSettings.xml",localFolder);

                // The direct call runs when this handler already has UI-thread access; otherwise
                // the refresh is marshalled through the combo box's dispatcher.
                if (dispatcher.HasThreadAccess)
                {
                    ResetUILanguage(language);
                }
                else
                {
                    await dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => ResetUILanguage(language));
                }
            }
            catch (Exception ex)
            {
                MainPage.ExceptionLogging(ex,"Language Changed");
            }
        }

        private void ResetUILanguage(string language)
        {
            try
            {
                // Other listeners are told first. A ResourceContext limited to the one language
                // then reads each string by key from the Resources subtree. An exception stops the
                // remaining assignments and is discarded.
                LanguageChanged d = LanguageChange;
                d.Invoke();
                ResourceContext context = new ResourceContext();
                context.Languages = new string[] { language };

                ResourceMap resources = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");

                LanguageSelection.Header = resources.GetValue("Language/Text", context).ValueAsString;
                TimeZoneBox.Header = resources.GetValue("TimeZoneHeader/Text", context).ValueAsString;
                BrightnessSlider.Header = resources.GetValue("Brightness/Text", context).ValueAsString;
                AutomaticTimeSwitch.Header = resources.GetValue("AutomaticTimeSwitch/Header", context).ValueAsString;
                ManualTimeTextBlock.Text = resources.GetValue("ManualTime/Text", context).ValueAsString;
                OpenTimeChangeButton.Content = resources.GetValue("OpenTimeChangeButton/Text", context).ValueAsString;
                GeneralHeader.Text = resources.GetValue("GeneralHeader/Text", context).ValueAsString;
                VolumeControl.Header = resources.GetValue("Volume/Text", context).ValueAsString;
                TemperatureSwitch.Header = resources.GetValue("Cooler/Text", context).ValueAsString;
                TemperatureSelector.Header = resources.GetValue("Temperature/Text", context).ValueAsString;
                
            }
            catch (Exception)
            {
            }
        }
        
        async private void Slider_ValueChanged(object sender, RangeBaseValueChangedEventArgs e)
        {
            
            // The slider value is divided by 100: 75 becomes 0.75 for SetBrightnessLevel, and 0.75
            // × 100 stores 75 again.
            double value = e.NewValue / 100;

            MainPage.brightness.SetBrightnessLevel(value, Windows.Graphics.Display.DisplayBrightnessOverrideOptions.None);
            App.AppData.ApplicationSettings.Brightness = value * 100;
        }

        private void Slider_Loading(FrameworkElement sender, object args)
        {
            // Sets the slider to the saved value before it shows. When that value differs from the
            // current one, Slider_ValueChanged runs and re-applies it to the display.
            BrightnessSlider.Value = App.AppData.ApplicationSettings.Brightness;
        }
        
        async private void AutomaticTimeSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            // Turning the switch on reads the RTC and requests network time. After 300 ms it
            // reruns SetupTimeZone, which now stores the detected zone's index because
            // AutomaticTimeSet is true. Turning it off only re-enables the manual time button.
            if (((ToggleSwitch)sender).IsOn)
            {
                OpenTimeChangeButton.IsEnabled = false;
                App.AppData.ApplicationSettings.AutomaticTimeSet = true;
                Utils.RTC.ReadRTCTime();
                Utils.RTC.SetNetworkTime();
                App.AppData.ApplicationSettings.AutomaticTimeSet = true;
                await Task.Delay(300);
                SetupTimeZone();
            }
            else
            {
                OpenTimeChangeButton.IsEnabled = true;
                App.AppData.ApplicationSettings.AutomaticTimeSet = false;
            }

            // In both cases the settings are saved to ApplicationSettings.xml. The save is queued
            // on the UI dispatcher at low priority from a thread-pool task, and nothing waits for
            // it.
            var task = Task.Run(setsave);

            Windows.Foundation.IAsyncAction setsave()
            {
                return Dispatcher.RunAsync
                    (Windows.UI.Core.CoreDispatcherPriority.Low, new Windows.UI.Core.DispatchedHandler
                    (
                        () =>
                        {
                            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                            XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings,"ApplicationSettings.xml",localFolder);
                        }
                    ));
            }
        }

        private void DatePicker_Loaded(object sender, RoutedEventArgs e)
        {
            var tempDatePicker = (DatePicker) sender;
            // Seeds the flyout's date picker with the current local date each time it loads.
            tempDatePicker.Date = DateTime.Now;
        }
        
        private void TimePicker_Loaded(object sender, RoutedEventArgs e)
        {
            var timePicker = (TimePicker) sender;

            DateTime now = DateTime.Now;
            
            // Carries the current seconds into Time, and ChangeTimeButton_Tapped reads them back
            // when it builds the new time.
            TimeSpan timeOfDay = new TimeSpan(now.Hour, now.Minute, now.Second);
            
            timePicker.Time = timeOfDay;
        }
      
        private void ChangeTimeButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Date parts come from DatePick and clock parts from TimePick. The resulting DateTime
            // has Kind Unspecified, so the offset below decides which instant it means.
            DateTime newDateTime = new DateTime(DatePick.Date.Year,DatePick.Date.Month,DatePick.Date.Day, 
                TimePick.Time.Hours,TimePick.Time.Minutes, TimePick.Time.Seconds);
            
            // The chosen wall time is tied to the zone's offset at that time, daylight saving
            // included. With an offset of -06:00, 14:00 local becomes 20:00 UTC.
            DateTimeOffset chosenTimeOffset = new DateTimeOffset(newDateTime, TimeZoneInfo.Local.GetUtcOffset(newDateTime));
            
            // The system clock is set first. The RTC then gets the same instant in UTC and is read
            // back; in the example above it receives 20:00.
            DateTimeSettings.SetSystemDateTime(chosenTimeOffset);

            Utils.RTC.SetRTCTime(chosenTimeOffset.ToUniversalTime().DateTime);
            Utils.RTC.ReadRTCTime();
            
            (Resources["DateTimeFlyout"] as Flyout).Hide();
        }

        private void CancelTimeButton_Tapped(object sender, TappedRoutedEventArgs e)
        {
            (Resources["DateTimeFlyout"] as Flyout).Hide();
        }

        private void AutomaticTimeSwitch_Loading(FrameworkElement sender, object args)
        {
            // Mirrors the stored flag onto the switch before it shows.
            if (App.AppData.ApplicationSettings.AutomaticTimeSet)
            {
                AutomaticTimeSwitch.IsOn= true;
            }
            else
            {
                AutomaticTimeSwitch.IsOn = false;
            }
        }
        
        async private void updateTime()
        {
            while (loaded)
            {
                // Updates once per second; a language other than the two tested leaves the label
                // unchanged.
                await Task.Delay(1000);
                if (App.AppData.ApplicationSettings.Language == "en-US")
                {
                    TimeBlock.Text = "Time: " + DateTime.Now.ToLocalTime().ToString();
                }
                else if (App.AppData.ApplicationSettings.Language == "es-419")
                {
                    TimeBlock.Text = "Tiempo: " + DateTime.Now.ToLocalTime().ToString();
                }
            }
        }

        async private void VolumeControl_ValueChanged(object sender, RangeBaseValueChangedEventArgs e)
        {
            if (!firstbeep)
            {
                firstbeep = true;
                return;
            }
            
            // The value seen by this event is compared with the slider after 300 ms, and only a
            // value that held still is applied. Dragging through 40, 45 and 50 within that time
            // applies 50 alone, once.
            var startVolume = e.NewValue;
            await Task.Delay(300);
            if (startVolume == VolumeControl.Value)
            {
                VolumeControl_ValueChangedEX(sender, e);
            }

        }

        private void VolumeControl_ValueChangedEX(object sender, RangeBaseValueChangedEventArgs e)
        {
            // The slider value is divided by 100, so 50 sets volume 0.5 and stores 0.5. The
            // settings file is not written here.
            MainPage.SoundPlayer.ChangeVolume((e.NewValue / 100));
            App.AppData.ApplicationSettings.Volume = e.NewValue / 100;
            
            // The confirmation sound is posted to the UI dispatcher from a thread-pool task that
            // nothing awaits.
            var task = Task.Run(dorun);

            Windows.Foundation.IAsyncAction dorun()
            {
                return Dispatcher.RunAsync
                    (Windows.UI.Core.CoreDispatcherPriority.Normal, new Windows.UI.Core.DispatchedHandler
                    (
                        () =>
                        {
                            MainPage.SoundPlayer.ButtonPush();
                        }
                    ));
            }
        }

        private void VolumeControl_Loading(FrameworkElement sender, object args)
        {
            // A NaN stored volume leaves the slider at its markup value; otherwise the fraction is
            // scaled back up, so 0.5 becomes 50.
            if (!Double.IsNaN(App.AppData.ApplicationSettings.Volume))
            {
                VolumeControl.Value = App.AppData.ApplicationSettings.Volume * 100;
            }
        }

        private void TemperatureSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared selection has no added item, so the indexing throws and the catch
                // leaves DesiredTemperature unchanged. A string such as "25.3" parses to 25.3m.
                string tempdes = e.AddedItems[0].ToString();
                decimal temp = decimal.Parse(tempdes);
                MainPage.DesiredTemperature = temp;
            }
            catch (Exception)
            {
            }

        }
        
        private void TemperatureSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            // Turning the switch on only sets the flag; turning it off also calls
            // CoolerControl(false) at once.
            if (((ToggleSwitch)sender).IsOn)
            {
                MainPage.CoolerOn = true;
            }
            else
            {
                MainPage.CoolerOn = false;
                MainPage.CoolerControl(false);
            }
        }
        
        private void TemperatureSwitch_Loaded(object sender, RoutedEventArgs e)
        {
            // Mirrors MainPage.CoolerOn onto the switch when it loads.
            if (MainPage.CoolerOn)
            {
                TemperatureSwitch.IsOn= true;
            }
            else
            {
                TemperatureSwitch.IsOn = false;
            }
        }

        private void TemperatureSelector_Loaded(object sender, RoutedEventArgs e)
        {
            // Matching is by string, so DesiredTemperature must format like a list entry. For
            // example, 25.0m gives "25.0" and is found, while 25m gives "25" and leaves the
            // selection as it is.
            int _index = -1;
            
            foreach (string s in GenLists.TemperatureList)
            {
                if (s.Equals(MainPage.DesiredTemperature.ToString()))
                {
                    _index = GenLists.TemperatureList.IndexOf(s);
                }
            }

            if (_index != -1)
            {
                TemperatureSelector.SelectedIndex = _index;
            }
        }
        
        
        /// <summary>
        /// InitializeComponent()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;
            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///SettingsPages/GeneralPage.xaml");
            global::Windows.UI.Xaml.Application.LoadComponent(this, resourceLocator, global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void Connect(int connectionId, object target)
        {
            // Each id is fixed by the page's markup. The matching case stores the element in its
            // field and, where shown, hooks the page's handlers. Ids not listed fall to the
            // default and are ignored.
            switch(connectionId)
            {
                case 2:
                this.TimeTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                break;
                case 3:
                this.ChangeTimeButton = (global::Windows.UI.Xaml.Controls.Button)target;
                ((global::Windows.UI.Xaml.Controls.Button)this.ChangeTimeButton).Tapped += this.ChangeTimeButton_Tapped;
                break;
                case 4:
                this.CancelTimeButton = (global::Windows.UI.Xaml.Controls.Button)target;
                ((global::Windows.UI.Xaml.Controls.Button)this.CancelTimeButton).Tapped += this.CancelTimeButton_Tapped;
                break;
                case 5:
                this.DatePick = (global::Windows.UI.Xaml.Controls.DatePicker)target;
                ((global::Windows.UI.Xaml.Controls.DatePicker)this.DatePick).Loaded += this.DatePicker_Loaded;
                break;
                case 6:
                this.TimePick = (global::Windows.UI.Xaml.Controls.TimePicker)target;
                ((global::Windows.UI.Xaml.Controls.TimePicker)this.TimePick).Loaded += this.TimePicker_Loaded;
                break;
                case 7:
                this.GeneralHeader = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                break;
                case 8:
                this.VolumeControl = (global::Windows.UI.Xaml.Controls.Slider)target;
                ((global::Windows.UI.Xaml.Controls.Primitives.RangeBase)this.VolumeControl).ValueChanged += this.VolumeControl_ValueChanged;
                ((global::Windows.UI.Xaml.FrameworkElement)this.VolumeControl).Loading += this.VolumeControl_Loading;
                break;
                case 9:
                this.TemperatureSwitch = (global::Windows.UI.Xaml.Controls.ToggleSwitch)target;
                ((global::Windows.UI.Xaml.FrameworkElement)this.TemperatureSwitch).Loaded += this.TemperatureSwitch_Loaded;
                ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.TemperatureSwitch).Toggled += this.TemperatureSwitch_Toggled;
                break;
                case 10:
                this.TemperatureSelector = (global::Windows.UI.Xaml.Controls.ComboBox)target;
                ((global::Windows.UI.Xaml.FrameworkElement)this.TemperatureSelector).Loaded += this.TemperatureSelector_Loaded;
                ((global::Windows.UI.Xaml.Controls.Primitives.Selector)this.TemperatureSelector).SelectionChanged += this.TemperatureSelector_SelectionChanged;
                break;
                case 11:
                this.TimeZoneBox = (global::Windows.UI.Xaml.Controls.ComboBox)target;
                ((global::Windows.UI.Xaml.Controls.Primitives.Selector)this.TimeZoneBox).SelectionChanged += this.TimeZoneBox_SelectionChanged;
                break;
                case 12:
                this.LanguageSelection = (global::Windows.UI.Xaml.Controls.ComboBox)target;
                ((global::Windows.UI.Xaml.Controls.Primitives.Selector)this.LanguageSelection).SelectionChanged += this.LanguageSelection_SelectionChanged;
                break;
                case 13:
                this.BrightnessSlider = (global::Windows.UI.Xaml.Controls.Slider)target;
                ((global::Windows.UI.Xaml.Controls.Primitives.RangeBase)this.BrightnessSlider).ValueChanged += this.Slider_ValueChanged;
                ((global::Windows.UI.Xaml.FrameworkElement)this.BrightnessSlider).Loading += this.Slider_Loading;
                break;
                case 14:
                this.TimeBlock = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                break;
                case 15:
                this.AutomaticTimeSwitch = (global::Windows.UI.Xaml.Controls.ToggleSwitch)target;
                ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.AutomaticTimeSwitch).Toggled += this.AutomaticTimeSwitch_Toggled;
                ((global::Windows.UI.Xaml.FrameworkElement)this.AutomaticTimeSwitch).Loading += this.AutomaticTimeSwitch_Loading;
                break;
                case 16:
                this.ManualTimeTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                break;
                case 17:
                this.OpenTimeChangeButton = (global::Windows.UI.Xaml.Controls.Button)target;
                break;
                default:
                break;
            }
            this._contentLoaded = true;
        }

        /// <summary>
        /// GetBindingConnector(int connectionId, object target)
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Windows.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target)
        {
            // Always returns null, so no element here gets a binding connector.
            global::Windows.UI.Xaml.Markup.IComponentConnector returnValue = null;
            return returnValue;
        }
    }
}
