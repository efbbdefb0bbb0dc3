#pragma warning disable 1591

namespace SpectraSnap
{
    public sealed partial class CalculationsPage : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ColorPicker myColorPicker; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Primitives.Popup EditCalcPopup; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock EditCalculationHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox EditCalcTitle; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox EditCalcDescription; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox EditCalcNotes; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox EditCalcEquation; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button EditBarColorPickerButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button EditTitleColorPickerButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button EditCalcExitButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button EditCalcSaveButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock EditCalcIncorrect; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock CalculationsHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ListView CalculationsList; 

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

            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///CalculationsPage.xaml");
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
                case 1:
                    ((global::Windows.UI.Xaml.Controls.Page)target).Loaded += this.CalculationsPage_Loaded;
                    break;
                case 2:
                    this.myColorPicker = (global::Windows.UI.Xaml.Controls.ColorPicker)(target);
                    break;
                case 3:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Tapped += this.confirmColor_Click;
                    break;
                case 4:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Tapped += this.cancelColor_Click;
                    break;
                case 5:
                    this.EditCalcPopup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)(target);
                    ((global::Windows.UI.Xaml.Controls.Primitives.Popup)this.EditCalcPopup).Opened += this.EditCalcPopup_Opened;
                    break;
                case 6:
                    this.EditCalculationHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 7:
                    this.EditCalcTitle = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 8:
                    this.EditCalcDescription = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 9:
                    this.EditCalcNotes = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 10:
                    this.EditCalcEquation = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.EditCalcEquation).TextChanged += this.EditCalcEquation_TextChanged;
                    break;
                case 11:
                    this.EditBarColorPickerButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.EditBarColorPickerButton).Tapped += this.BarColorPickerButton_Tapped;
                    break;
                case 12:
                    this.EditTitleColorPickerButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.EditTitleColorPickerButton).Tapped += this.TitleColorPickerButton_Tapped;
                    break;
                case 13:
                    this.EditCalcExitButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.EditCalcExitButton).Tapped += this.EditCalcExit;
                    break;
                case 14:
                    this.EditCalcSaveButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.EditCalcSaveButton).Tapped += this.EditCalcSave;
                    break;
                case 15:
                    this.EditCalcIncorrect = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 16:
                    this.CalculationsHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 17:
                    this.CalculationsList = (global::Windows.UI.Xaml.Controls.ListView)(target);
                    ((global::Windows.UI.Xaml.Controls.ListView)this.CalculationsList).Loaded += this.CalculationsList_Loaded;
                    ((global::Windows.UI.Xaml.Controls.ListView)this.CalculationsList).ItemClick += this.CalculationsList_ItemClick;
                    break;
                case 18:
                    ((global::Windows.UI.Xaml.Controls.SwipeItem)target).Invoked += this.EditCalc_Swipe;
                    break;
                case 19:
                    ((global::Windows.UI.Xaml.Controls.SwipeItem)target).Invoked += this.DeleteCalc_Swipe;
                    break;
                case 20:
                    ((global::Windows.UI.Xaml.Controls.SwipeItem)target).Invoked += this.ShowHide_Swipe;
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
