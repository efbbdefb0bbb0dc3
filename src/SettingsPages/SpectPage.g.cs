#pragma warning disable 1591

namespace SpectraSnap.SettingsPages
{
    public sealed partial class SpectPage : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock SpectrometerOptions; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch IntegrationToggle; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock IntegrationTimeText; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox IntegrationTimeComboBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox IntegrationTimeComboBoxDecimal; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock SmoothingTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox SmoothingComboBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock ScansToAverageTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox ScansComboBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock LampOnTimeTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox LampOnTimeInputTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock LampOffTimeTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox LampOffTimeInputTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch AutoSaveModeSwitch; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock HowManyTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox HowManyInputTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock TimeBetweenTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox TimeBetweenInputTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ToggleSwitch PromptForTagSwitch; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock SpectrometerSpecHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock SpectrometerSpecifications; 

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

            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///SettingsPages/SpectPage.xaml");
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
                    this.SpectrometerOptions = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 3:
                    this.IntegrationToggle = (global::Windows.UI.Xaml.Controls.ToggleSwitch)(target);
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.IntegrationToggle).Toggled += this.ToggleSwitch_Toggled;
                    break;
                case 4:
                    this.IntegrationTimeText = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 5:
                    this.IntegrationTimeComboBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.IntegrationTimeComboBox).BeforeTextChanging += this.IntegrationTimeComboBox_BeforeTextChanging;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.IntegrationTimeComboBox).TextChanged += this.IntegrationTimeComboBox_SelectionChanged;
                    break;
                case 6:
                    this.IntegrationTimeComboBoxDecimal = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.IntegrationTimeComboBoxDecimal).BeforeTextChanging += this.IntegrationTimeComboBoxDecimal_BeforeTextChanging;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.IntegrationTimeComboBoxDecimal).TextChanged += this.IntegrationTimeComboBox_SelectionChanged;
                    break;
                case 7:
                    this.SmoothingTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 8:
                    this.SmoothingComboBox = (global::Windows.UI.Xaml.Controls.ComboBox)(target);
                    ((global::Windows.UI.Xaml.Controls.ComboBox)this.SmoothingComboBox).SelectionChanged += this.SmoothingComboBox_SelectionChanged;
                    break;
                case 9:
                    this.ScansToAverageTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 10:
                    this.ScansComboBox = (global::Windows.UI.Xaml.Controls.ComboBox)(target);
                    ((global::Windows.UI.Xaml.Controls.ComboBox)this.ScansComboBox).SelectionChanged += this.ScansComboBox_SelectionChanged;
                    break;
                case 11:
                    this.LampOnTimeTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 12:
                    this.LampOnTimeInputTextBlock = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.LampOnTimeInputTextBlock).BeforeTextChanging += this.LampOnTimeInputTextBlock_BeforeTextChanging;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.LampOnTimeInputTextBlock).TextChanged += this.LampOnTimeInputTextBlock_TextChanged;
                    break;
                case 13:
                    this.LampOffTimeTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 14:
                    this.LampOffTimeInputTextBlock = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.LampOffTimeInputTextBlock).BeforeTextChanging += this.LampOnTimeInputTextBlock_BeforeTextChanging;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.LampOffTimeInputTextBlock).TextChanged += this.LampOffTimeInputTextBlock_TextChanged;
                    break;
                case 15:
                    this.AutoSaveModeSwitch = (global::Windows.UI.Xaml.Controls.ToggleSwitch)(target);
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.AutoSaveModeSwitch).Toggled += this.AutoSaveModeSwitch_Toggled;
                    break;
                case 16:
                    this.HowManyTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 17:
                    this.HowManyInputTextBlock = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.HowManyInputTextBlock).BeforeTextChanging += this.LampOnTimeInputTextBlock_BeforeTextChanging;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.HowManyInputTextBlock).TextChanged += this.HowManyInputTextBlock_TextChanged;
                    break;
                case 18:
                    this.TimeBetweenTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 19:
                    this.TimeBetweenInputTextBlock = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.TimeBetweenInputTextBlock).BeforeTextChanging += this.LampOnTimeInputTextBlock_BeforeTextChanging;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.TimeBetweenInputTextBlock).TextChanged += this.TimeBetweenInputTextBlock_TextChanged;
                    break;
                case 20:
                    this.PromptForTagSwitch = (global::Windows.UI.Xaml.Controls.ToggleSwitch)(target);
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.PromptForTagSwitch).Toggled += this.PromptForTag_Toggled;
                    ((global::Windows.UI.Xaml.Controls.ToggleSwitch)this.PromptForTagSwitch).Loaded += this.PromptForTagSwitch_Loaded;
                    break;
                case 21:
                    this.SpectrometerSpecHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 22:
                    this.SpectrometerSpecifications = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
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
