#pragma warning disable 1591

namespace SpectraSnap.SettingsPages
{
    public sealed partial class GraphPage : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock MinHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock MaxHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock GraphOptionsHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.CheckBox DisplayCalcCheckBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock HighlightDescriptionTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.CheckBox DisplayPeaksCheckBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock PeakDescriptionTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.CheckBox LiveMeasurement; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock LiveMeasurementDescriptionTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock ThresholdHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox MinPeakHeightTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox MinPeakWidthTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox CalculationBarSizeCombo; 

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

            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///SettingsPages/GraphPage.xaml");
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
                    this.MinHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 3:
                    this.MaxHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 4:
                    this.GraphOptionsHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 5:
                    this.DisplayCalcCheckBox = (global::Windows.UI.Xaml.Controls.CheckBox)(target);
                    ((global::Windows.UI.Xaml.Controls.CheckBox)this.DisplayCalcCheckBox).Checked += this.DisplayCalcCheckBox_Checked;
                    ((global::Windows.UI.Xaml.Controls.CheckBox)this.DisplayCalcCheckBox).Unchecked += this.DisplayCalcCheckBox_Unchecked;
                    break;
                case 6:
                    this.HighlightDescriptionTextBox = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 7:
                    this.DisplayPeaksCheckBox = (global::Windows.UI.Xaml.Controls.CheckBox)(target);
                    ((global::Windows.UI.Xaml.Controls.CheckBox)this.DisplayPeaksCheckBox).Checked += this.DisplayPeaksCheckBox_Checked;
                    ((global::Windows.UI.Xaml.Controls.CheckBox)this.DisplayPeaksCheckBox).Unchecked += this.DisplayPeaksCheckBox_Unchecked;
                    break;
                case 8:
                    this.PeakDescriptionTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 9:
                    this.LiveMeasurement = (global::Windows.UI.Xaml.Controls.CheckBox)(target);
                    ((global::Windows.UI.Xaml.Controls.CheckBox)this.LiveMeasurement).Checked += this.LiveMeasurement_Checked;
                    ((global::Windows.UI.Xaml.Controls.CheckBox)this.LiveMeasurement).Unchecked += this.LiveMeasurement_Unchecked;
                    break;
                case 10:
                    this.LiveMeasurementDescriptionTextBox = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 11:
                    this.ThresholdHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 12:
                    this.MinPeakHeightTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 13:
                    this.MinPeakWidthTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 14:
                    this.CalculationBarSizeCombo = (global::Windows.UI.Xaml.Controls.ComboBox)(target);
                    ((global::Windows.UI.Xaml.Controls.ComboBox)this.CalculationBarSizeCombo).SelectionChanged += this.BarSize_SelectionChanged;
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
