/*
 * Settings page for spectrometer options (integration time, smoothing, scans to average, lamp
 * on/off times, auto-save and tag prompting) that reads and writes
 * App.AppData.ApplicationSettings. On load it fills every control from the stored settings and
 * sets the labels from the resource map in the app's chosen language. Free-text boxes are
 * debounced: each TextChanged handler records the text length, waits, and calls its matching
 * worker method only if the length is unchanged. BeforeTextChanging handlers refuse non-digit
 * input before it reaches those workers. The integration time is held in two boxes, whole and
 * decimal, and is combined into one value that is copied to MainPage and the settings.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.Resources.Core;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SpectraSnap.SettingsPages {
    public sealed partial class SpectPage : Page {
        /// <summary>
        /// When false, the next scans selection change restores the saved value instead of storing
        /// a new one, then sets the flag.
        /// </summary>
        public bool ScansPass;
        /// <summary>
        /// Cleared to 0 when auto integration is switched on.
        /// </summary>
        public static double IntegrationTimeCheck;
        private Regex rgx;
        /// <summary>
        /// When true, the next smoothing selection change restores the saved value instead of
        /// storing it, then clears the flag.
        /// </summary>
        public bool FirstPass;

        public SpectPage() {
            this.InitializeComponent();
            this.Loaded += SpectPage_Loaded;
        }

        /// <summary>
        /// Copies the stored settings into the controls. Setting SelectedValue and Text here can
        /// itself raise the change handlers below.
        /// </summary>
        private void SpectPage_Loaded(object sender, RoutedEventArgs e) {
            IntegrationToggle.IsOn = App.AppData.ApplicationSettings.AutoIntegrationToggled;
            SmoothingComboBox.SelectedValue = App.AppData.ApplicationSettings.Smoothing;
            ScansComboBox.SelectedValue = App.AppData.ApplicationSettings.ScansToAverage;
            if (App.AppData.ApplicationSettings.IntegrationTime.ToString() != null) {
                // A stored time of 0 is shown as 0.03, the lowest time the combine step accepts.
                if (App.AppData.ApplicationSettings.IntegrationTime==0) {
                    IntegrationTimeComboBox.Text = "0";
                    IntegrationTimeComboBoxDecimal.Text = "03";
                }
                else {
                    // The cast truncates toward zero, giving the whole part for the first box.
                    var x = (int)App.AppData.ApplicationSettings.IntegrationTime;
                    IntegrationTimeComboBox.Text = x.ToString();
                    // Splits the time into the whole box and the decimal box. For 5.25: x = 5, y =
                    // 0.25, z = "0.25" → "25". Fifteen significant digits drop the floating-point
                    // error of the subtraction, so 2.3 gives "0.3", not "0.2999999999999998".
                    var y = App.AppData.ApplicationSettings.IntegrationTime - x;
                    var z = y.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
                    // For a whole time such as 5, y is 0 and z is "0", which has no "0." to strip,
                    // so the decimal box shows "0".
                    if (z.Contains("0."))
                        z = z.Replace("0.", "");

                    IntegrationTimeComboBoxDecimal.Text = z;
                }
                // The stored time is copied to MainPage so it matches what the boxes show.
                MainPage.SelectedIntegrationTime = App.AppData.ApplicationSettings.IntegrationTime;
            }
            else
                IntegrationTimeComboBox.Text = "5";

            LampOnTimeInputTextBlock.Text = App.AppData.ApplicationSettings.LampOnTime.ToString();
            LampOffTimeInputTextBlock.Text = App.AppData.ApplicationSettings.LampOffTime.ToString();
            AutoSaveModeSwitch.IsOn = App.AppData.ApplicationSettings.AutoSaveMode;
            HowManyInputTextBlock.Text = App.AppData.ApplicationSettings.AutoSaveHowMany.ToString();
            TimeBetweenInputTextBlock.Text = App.AppData.ApplicationSettings.AutoSaveTimeBetween.ToString();

            //Localization
            var context = new ResourceContext();
            context.Languages = new[] { App.AppData.ApplicationSettings.Language };

            var map = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");       
                 
            SpectrometerOptions.Text = map.GetValue($"SpectrometerOptions/Text", context).ValueAsString;
          
            IntegrationToggle.Header = map.GetValue($"AutoIntegrationHeader/Text", context).ValueAsString;
            IntegrationTimeText.Text = map.GetValue($"IntegrationTimeText/Text", context).ValueAsString;
            SmoothingTextBlock.Text = map.GetValue($"SmoothingText/Text", context).ValueAsString;
            ScansToAverageTextBlock.Text = map.GetValue($"ScansToAverageTextBlock/Text", context).ValueAsString;
            SpectrometerSpecHeader.Text = map.GetValue($"SpecificationsHeader/Text", context).ValueAsString;
            SpectrometerSpecifications.Text = map.GetValue($"Specifications/Text", context).ValueAsString;
            LampOnTimeTextBlock.Text = map.GetValue($"LampOnTime/Text", context).ValueAsString;
            LampOffTimeTextBlock.Text = map.GetValue($"LampOffTime/Text", context).ValueAsString;

            AutoSaveModeSwitch.Header = map.GetValue($"AutoSaveMeasurements/Text", context).ValueAsString;
            HowManyTextBlock.Text = map.GetValue($"HowMany/Text", context).ValueAsString;
            TimeBetweenTextBlock.Text = map.GetValue($"TimeBetween/Text", context).ValueAsString;
            PromptForTagSwitch.Header = map.GetValue($"PromptForTag/Text", context).ValueAsString;
        }

        /// <summary>
        /// For a later change, any running measurement is stopped before the new value is parsed
        /// and saved to ApplicationSettings.xml in the local folder.
        /// </summary>
        private void ScansComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!ScansPass) {
                ScansPass = true;
                ((ComboBox)sender).SelectedValue = App.AppData.ApplicationSettings.ScansToAverage;
                return;
            }

            if (MainPage.StartedReading) {
                Spectrometer.StopMeasurement();
                // Blocks the calling thread for one second after the stop, so the save happens
                // only after that pause.
                Task.Delay(1000).Wait();
            }

            try {
                App.AppData.ApplicationSettings.ScansToAverage = int.Parse(e.AddedItems[0].ToString());
                var LocalFolder = ApplicationData.Current.LocalFolder;
                XmlIO.SaveObjectToXml<AppSettings>(App.AppData.ApplicationSettings, "ApplicationSettings.xml", LocalFolder);
            }
            catch (Exception exc) {
                // If parsing or saving throws, the in-memory value falls back to 16.
                App.AppData.ApplicationSettings.ScansToAverage = 16;
            }
        }

        private async void ToggleSwitch_Toggled(object sender, RoutedEventArgs e)    {
            var toggle = sender as ToggleSwitch;
            if (toggle != null) {
                // Auto integration on: both boxes are locked and every copy of the integration
                // time is set to 0.
                if (toggle.IsOn) {
                    IntegrationTimeComboBox.IsEnabled = false;
                    IntegrationTimeComboBoxDecimal.IsEnabled = false;
                    MainPage.CurrentIntegrationTime = 0;
                    MainPage.SelectedIntegrationTime = 0;
                    App.AppData.ApplicationSettings.IntegrationTime = 0;
                    IntegrationTimeCheck = 0;
                }
                else {
                    IntegrationTimeComboBox.IsEnabled = true;
                    IntegrationTimeComboBoxDecimal.IsEnabled = true;
                    // Auto integration off: the typed values are applied again. The callee reads
                    // the two boxes directly, so the null arguments are not used.
                    IntegrationTimeComboBox_SelectionChangedOld(null, null);

                }
                // The flag is stored only when the sender is a ToggleSwitch.
                App.AppData.ApplicationSettings.AutoIntegrationToggled = toggle.IsOn;
            }
        }

        private void SmoothingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (FirstPass) {
                FirstPass = false;
                ((ComboBox)sender).SelectedValue = App.AppData.ApplicationSettings.Smoothing;
                return;
            }
            // Assumes the selected value is a boxed int. Any other type throws here.
            App.AppData.ApplicationSettings.Smoothing = (int)((ComboBox)sender).SelectedValue;
        }
        private async void IntegrationTimeComboBox_SelectionChanged(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            // The three-second wait lets typing settle. The combine step runs only if the length
            // did not change during the wait.
            await Task.Delay(3000);
            if (startLength == tb.Text.Length)
                IntegrationTimeComboBox_SelectionChangedOld(sender, e);
        }        
        /// <summary>
        /// Combines the whole box and the decimal box into one time and applies it to MainPage and
        /// the settings.
        /// </summary>
        private async void IntegrationTimeComboBox_SelectionChangedOld(object sender, TextChangedEventArgs e) {
            // An empty whole box is set to "0" and the method stops. Any other text that fails to
            // parse leaves number at 0 and carries on.
            if (!double.TryParse(IntegrationTimeComboBox.Text, out var number))
                if (IntegrationTimeComboBox.Text == "") {
                    IntegrationTimeComboBox.Text = "0";
                    return;
                }

            // The decimal text is read as a fraction by prefixing a point, so "25" becomes 0.25
            // and "03" becomes 0.03.
            if (!double.TryParse("." + IntegrationTimeComboBoxDecimal.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var decimalNum)) {
                if (IntegrationTimeComboBoxDecimal.Text == "") {

                    // An empty decimal box is set to "0" and the method stops without applying a
                    // time.
                    IntegrationTimeComboBoxDecimal.Text = "0";
                    return;
                }
            }

            var integrationTime = number + decimalNum;

            // Times below 0.03 are not applied. For 0 + 0.0 the decimal box is reset to "03" and
            // the method returns.
            if (integrationTime < 0.03) {
                IntegrationTimeComboBoxDecimal.Text = "03";
                return;
            }

            MainPage.CurrentIntegrationTime = integrationTime;
            MainPage.SelectedIntegrationTime = integrationTime;

            App.AppData.ApplicationSettings.IntegrationTime = MainPage.SelectedIntegrationTime;

        }

        /// <summary>
        /// Debounced by three seconds. The worker runs only if the length is unchanged after the
        /// wait.
        /// </summary>
        private async void LampOnTimeInputTextBlock_TextChanged(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(3000);
            if (startLength == tb.Text.Length)
                LampOnTimeInputTextBlock_TextChangedEx(sender, e);

        }
        /// <summary>
        /// Stores the lamp-on time only when the text parses as an int. Otherwise the previous
        /// value stays.
        /// </summary>
        private void LampOnTimeInputTextBlock_TextChangedEx(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            var lampOnTime = 0;
            if (int.TryParse(tb.Text, out lampOnTime)) {
                App.AppData.ApplicationSettings.LampOnTime = lampOnTime;
            }
        }
        private async void LampOnTimeInputTextBlock_BeforeTextChanging(TextBox sender, TextBoxBeforeTextChangingEventArgs args) {
            // Refuses any text containing a non-digit. Empty text passes, because Any is false on
            // an empty string.
            args.Cancel = args.NewText.Any(c => !Char.IsDigit(c));

            // After the box is emptied, waits one second. If it is still empty, it is filled with
            // "0".
            if (args.NewText == "") {
                var startLenght = args.NewText.Length;
                await Task.Delay(1000);
                if (startLenght == sender.Text.Length)
                    sender.Text = "0";
            }
        }
       
        private async void LampOffTimeInputTextBlock_TextChanged(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(3000);
            if (startLength == tb.Text.Length)
                LampOffTimeInputTextBlock_TextChangedEx(sender, e);

        }
        /// <summary>
        /// Parses and stores the lamp-off time. Empty text is also written back as "0" and stored
        /// as 0.
        /// </summary>
        private async void LampOffTimeInputTextBlock_TextChangedEx(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            var lampOffTime = 0;
            if (int.TryParse(tb.Text, out lampOffTime))
                App.AppData.ApplicationSettings.LampOffTime = lampOffTime;

            if (tb.Text == "") {
                tb.Text = "0";
                lampOffTime = 0;
                App.AppData.ApplicationSettings.LampOffTime = lampOffTime;
            }
        }
        private void AutoSaveModeSwitch_Toggled(object sender, RoutedEventArgs e) {
            var toggle = sender as ToggleSwitch;
            if (toggle != null) {
                App.AppData.ApplicationSettings.AutoSaveMode = toggle.IsOn;
            }
        }
        /// <summary>
        /// Debounced by two seconds, like the time-between box.
        /// </summary>
        private async void HowManyInputTextBlock_TextChanged(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(2000);
            if (startLength == tb.Text.Length)
                HowManyInputTextBlock_TextChangedEx(sender, e);

        }
        /// <summary>
        /// Stores the auto-save count only when the text parses as an int.
        /// </summary>
        private void HowManyInputTextBlock_TextChangedEx(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            var howMany = 0;
            if (int.TryParse(tb.Text, out howMany)) {
                App.AppData.ApplicationSettings.AutoSaveHowMany = howMany;
            }
        }
        private async void TimeBetweenInputTextBlock_TextChanged(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            int startLength = tb.Text.Length;
            await Task.Delay(2000);
            if (startLength == tb.Text.Length)
                TimeBetweenInputTextBlock_TextChangedEX(sender, e);

        }
        /// <summary>
        /// Stores the seconds between auto-saves only when the text parses as an int.
        /// </summary>
        private void TimeBetweenInputTextBlock_TextChangedEX(object sender, TextChangedEventArgs e) {           
            var tb = (TextBox)sender;
            var timeBetween = 0;
            if (int.TryParse(tb.Text, out timeBetween)) {
                App.AppData.ApplicationSettings.AutoSaveTimeBetween = timeBetween;
            }
        }
        private void PromptForTag_Toggled(object sender, RoutedEventArgs e) {
            var toggle = sender as ToggleSwitch;
            if (toggle != null) {
                App.AppData.ApplicationSettings.PromptForTag = toggle.IsOn;
            }
        }

        /// <summary>
        /// The prompt-for-tag switch is filled from its own Loaded event, separately from the page
        /// load.
        /// </summary>
        private void PromptForTagSwitch_Loaded(object sender, RoutedEventArgs e) {
            PromptForTagSwitch.IsOn = App.AppData.ApplicationSettings.PromptForTag;
        }

        private void IntegrationTimeComboBox_BeforeTextChanging(TextBox sender, TextBoxBeforeTextChangingEventArgs args) {
            // Refuses non-digit text, then separately refuses any whole number above 60000.
            args.Cancel = args.NewText.Any(c => !Char.IsDigit(c));
            if (int.TryParse(args.NewText, out var before)) {
                if (before > 60000) {
                    args.Cancel = true;
                }
            }

            // Clamps the current text, not the new one, to 60000 if it is already above that.
            if (int.TryParse(sender.Text, out var after) && after > 60000) {
                sender.Text = "60000";
            }
            
        }

        /// <summary>
        /// Allows digits only and at most four decimal places. A fifth character is refused, and
        /// the box is set to the first four characters of the new text.
        /// </summary>
        private void IntegrationTimeComboBoxDecimal_BeforeTextChanging(TextBox sender, TextBoxBeforeTextChangingEventArgs args) {
            args.Cancel = args.NewText.Any(c => !char.IsDigit(c));
            if (args.NewText.Length >= 5) {
                args.Cancel = true;
                // For example, typing a fifth digit into "1234" gives a five-character new text.
                // The edit is refused and the box is set to "1234".
                sender.Text = args.NewText.Substring(0, 4);
            }
        }
    }
}
