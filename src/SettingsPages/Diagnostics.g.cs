#pragma warning disable 1591

namespace SpectraSnap.SettingsPages
{
    public sealed partial class Diagnostics : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock DiagnosticsHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock Temperature; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ResetSettings; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ResetEverything; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock GPSHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock GPSFix; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock GPSSatellites; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock LongitudeLatitude; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock Altitude; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock LightHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch TopLampToggle; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch BottomLampToggle; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock AudioHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button AudioButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button StopAudioButton; 

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private bool _contentLoaded;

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

            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///SettingsPages/Diagnostics.xaml");
            global::Windows.UI.Xaml.Application.LoadComponent(this, resourceLocator, global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);
        }
        /// <summary>
        /// Connect()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void Connect(int connectionId, object target)
        {
            switch(connectionId)
            {
                case 2:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Tapped += this.ConfirmResetEverything_Tapped;
                    break;
                case 3:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Tapped += this.CloseResetEverything_Tapped;
                    break;
                case 4:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Tapped += this.ConfirmResetSettings_Tapped;
                    break;
                case 5:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Tapped += this.CloseResetSettings_Tapped;
                    break;
                case 6:
                    this.DiagnosticsHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 7:
                    this.Temperature = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 8:
                    this.ResetSettings = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ResetSettings).Tapped += this.ResetSettings_Tapped;
                    break;
                case 9:
                    this.ResetEverything = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ResetEverything).Tapped += this.ResetEverything_Tapped;
                    break;
                case 10:
                    this.GPSHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 11:
                    this.GPSFix = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 12:
                    this.GPSSatellites = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 13:
                    this.LongitudeLatitude = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 14:
                    this.Altitude = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 15:
                    this.LightHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 16:
                    this.TopLampToggle = (global::Windows.UI.Xaml.Controls.ToggleSwitch)(target);
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.TopLampToggle).Toggled += this.TopLampToggle_Toggled;
                    break;
                case 17:
                    this.BottomLampToggle = (global::Windows.UI.Xaml.Controls.ToggleSwitch)(target);
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.BottomLampToggle).Loaded += this.BottomLampToggle_Loaded;
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.BottomLampToggle).Toggled += this.BottomLampToggle_Toggled;
                    break;
                case 18:
                    this.AudioHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 19:
                    this.AudioButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.AudioButton).Tapped += this.AudioButton_Tapped;
                    ((global::Windows.UI.Xaml.Controls.Button)this.AudioButton).Loaded += this.AudioButton_Loaded;
                    break;
                case 20:
                    this.StopAudioButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.StopAudioButton).Tapped += this.StopAudioButton_Tapped;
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
            global::Windows.UI.Xaml.Markup.IComponentConnector returnValue = null;
            return returnValue;
        }
    }
}

#pragma warning restore 1591
