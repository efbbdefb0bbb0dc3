#pragma warning disable 1591

namespace SpectraSnap {
    partial class MainPage : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2 {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ListView ModeListView; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock ExportToTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ExportUSBDrive; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button SelectAllButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button DeSelectAllButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock EditTagsFlyoutTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox EditTagsTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button EditTagsConfirm; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock DeleteOptionsTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button DeleteAllOptionButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button DeleteSelectedOptionButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock DeleteAllMeasurementsTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ForSureDeleteAll; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button CloseDeleteAllFlyout; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock DeleteCalcOptionsTextBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ColorPicker myColorPicker; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Data.CollectionViewSource GroupedSystemCalculations; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock BatteryIndicator; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.SymbolIcon GPSIndicator; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.SymbolIcon WifiIcon; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock CurrentTempIndicator; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button MeasurementButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.SymbolIcon MeasurementButtonSymbol; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button SaveButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ModeButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ResizeButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button ExportButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button FilterButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox FilterTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ProgressRing FilteringRing; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button TagButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button DeleteMeasurementButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button SelectButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button AddCalculationButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button DeleteCalculationButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button MeasurementPageButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button CalculationPageButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Frame ContentFrame; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Grid MeasurementsGrid; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock MeasurementsHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ListView Measurements; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Grid TagWindow; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox TagTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Grid LoadingWindow; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ProgressBar LoadingProgressBar; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock LoadingValue; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Grid ExportWindow; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock ExportHeader; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ProgressBar ExportProgressBar; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Primitives.Popup NewCalcPopup; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock AddCalculationTextbox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.ComboBox CalculationSelection; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox CalculationTitleTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox CalculationDescriptionTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox CalculationNotesTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox EquationTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBox MaskTextBox; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button BarColorPickerButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button TitleColorPickerButton; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.TextBlock CalcEquationIncorrectBlock; 
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private global::Windows.UI.Xaml.Controls.Button SaveCalculationButton; 

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
        private bool _contentLoaded;

        partial void Unload(global::Windows.UI.Xaml.UIElement owner);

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

            global::System.Uri resourceLocator = new global::System.Uri("ms-appx:///MainPage.xaml");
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
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element2 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element2).Opened += this.ModeFlyout_Opened;
                    }
                    break;
                case 3:
                    this.ModeListView = (global::Windows.UI.Xaml.Controls.ListView)(target);
                    ((global::Windows.UI.Xaml.Controls.ListView)this.ModeListView).Tapped += this.ChangeMode_Tapped;
                    break;
                case 4:
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element4 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element4).Opened += this.ExportFlyout_Opened;
                        ((global::Windows.UI.Xaml.Controls.Flyout)element4).Opening += this.ExportFlyout_Opening;
                    }
                    break;
                case 5:
                    this.ExportToTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 6:
                    this.ExportUSBDrive = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ExportUSBDrive).Tapped += this.ExportUSBDrive_Tapped;
                    break;
                case 7:
                    {
                        global::Windows.UI.Xaml.Controls.Button element7 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element7).Tapped += this.ExportNetworkDrive_Tapped;
                    }
                    break;
                case 8:
                    {
                        global::Windows.UI.Xaml.Controls.Button element8 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element8).Tapped += this.ExportTaldevio_Tapped;
                    }
                    break;
                case 9:
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element9 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element9).Opened += this.SelectFlyout_Opened;
                    }
                    break;
                case 10:
                    this.SelectAllButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.SelectAllButton).Tapped += this.SelectAllButton_Tapped;
                    break;
                case 11:
                    this.DeSelectAllButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.DeSelectAllButton).Tapped += this.DeselectAllButton_Tapped;
                    break;
                case 12:
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element12 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element12).Opened += this.EditTagsFlyout_Opened;
                        ((global::Windows.UI.Xaml.Controls.Flyout)element12).Closed += this.EditTagsFlyout_Closed;
                    }
                    break;
                case 13:
                    this.EditTagsFlyoutTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 14:
                    this.EditTagsTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.EditTagsTextBox).KeyDown += this.EditTagsTextBox_KeyDown;
                    break;
                case 15:
                    this.EditTagsConfirm = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.EditTagsConfirm).Tapped += this.EditTagsConfirm_Tapped;
                    break;
                case 16:
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element16 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element16).Opened += this.DeleteMeasurementOptions_Opened;
                    }
                    break;
                case 17:
                    this.DeleteOptionsTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 18:
                    this.DeleteAllOptionButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.DeleteAllOptionButton).Tapped += this.DeleteAllButton_Tapped;
                    break;
                case 19:
                    this.DeleteSelectedOptionButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.DeleteSelectedOptionButton).Tapped += this.DeleteAllSelectedMeasurementsButton_Tapped;
                    break;
                case 20:
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element20 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element20).Opened += this.DeleteAllFlyout_Opened;
                    }
                    break;
                case 21:
                    this.DeleteAllMeasurementsTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 22:
                    this.ForSureDeleteAll = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ForSureDeleteAll).Tapped += this.ForSureDeleteAll_Tapped;
                    break;
                case 23:
                    this.CloseDeleteAllFlyout = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.CloseDeleteAllFlyout).Tapped += this.CloseDeleteAllFlyout_Tapped;
                    break;
                case 24:
                    {
                        global::Windows.UI.Xaml.Controls.Flyout element24 = (global::Windows.UI.Xaml.Controls.Flyout)(target);
                        ((global::Windows.UI.Xaml.Controls.Flyout)element24).Opened += this.DeleteCalculationOptions_Opened;
                    }
                    break;
                case 25:
                    this.DeleteCalcOptionsTextBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 26:
                    {
                        global::Windows.UI.Xaml.Controls.Button element26 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element26).Tapped += this.DeleteAllCalculationsButton_Tapped;
                    }
                    break;
                case 27:
                    {
                        global::Windows.UI.Xaml.Controls.Button element27 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element27).Tapped += this.DeleteAllSelectedCalculationsButton_Tapped;
                    }
                    break;
                case 28:
                    this.myColorPicker = (global::Windows.UI.Xaml.Controls.ColorPicker)(target);
                    break;
                case 29:
                    {
                        global::Windows.UI.Xaml.Controls.Button element29 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element29).Tapped += this.confirmColor_Click;
                    }
                    break;
                case 30:
                    {
                        global::Windows.UI.Xaml.Controls.Button element30 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element30).Tapped += this.cancelColor_Click;
                    }
                    break;
                case 31:
                    this.GroupedSystemCalculations = (global::Windows.UI.Xaml.Data.CollectionViewSource)(target);
                    break;
                case 32:
                    this.BatteryIndicator = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 33:
                    this.GPSIndicator = (global::Windows.UI.Xaml.Controls.SymbolIcon)(target);
                    break;
                case 34:
                    this.WifiIcon = (global::Windows.UI.Xaml.Controls.SymbolIcon)(target);
                    break;
                case 35:
                    this.CurrentTempIndicator = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 36:
                    this.MeasurementButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.MeasurementButton).Tapped += this.MeasurementButton_Tapped;
                    break;
                case 37:
                    this.MeasurementButtonSymbol = (global::Windows.UI.Xaml.Controls.SymbolIcon)(target);
                    break;
                case 38:
                    this.SaveButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.SaveButton).Tapped += this.SaveButton_Tapped;
                    ((global::Windows.UI.Xaml.Controls.Button)this.SaveButton).Loaded += this.SaveButton_Loaded;
                    break;
                case 39:
                    this.ModeButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ModeButton).Tapped += this.ModeButton_Tapped;
                    ((global::Windows.UI.Xaml.Controls.Button)this.ModeButton).Loaded += this.ModeButton_Loaded;
                    break;
                case 40:
                    this.ResizeButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ResizeButton).Tapped += this.ResizeButton_Tapped;
                    break;
                case 41:
                    this.ExportButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.ExportButton).Tapped += this.ExportButton_Tapped;
                    break;
                case 42:
                    this.FilterButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    break;
                case 43:
                    this.FilterTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.FilterTextBox).TextChanged += this.FilterTextBox_TextChanged;
                    break;
                case 44:
                    this.FilteringRing = (global::Windows.UI.Xaml.Controls.ProgressRing)(target);
                    break;
                case 45:
                    this.TagButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.TagButton).Tapped += this.TagButton_Tapped;
                    break;
                case 46:
                    this.DeleteMeasurementButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.DeleteMeasurementButton).Tapped += this.DeleteMeasurementButton_Tapped;
                    break;
                case 47:
                    this.SelectButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.SelectButton).Tapped += this.SelectButton_Tapped;
                    break;
                case 48:
                    this.AddCalculationButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.AddCalculationButton).Tapped += this.AddCalculationButton_Tapped;
                    break;
                case 49:
                    this.DeleteCalculationButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.DeleteCalculationButton).Tapped += this.DeleteCalculationButton_Tapped;
                    break;
                case 50:
                    this.MeasurementPageButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.MeasurementPageButton).Tapped += this.MeasurementPage_Tapped;
                    break;
                case 51:
                    this.CalculationPageButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.CalculationPageButton).Tapped += this.CalculationPage_Tapped;
                    break;
                case 52:
                    {
                        global::Windows.UI.Xaml.Controls.Button element52 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element52).Tapped += this.SettingsPage_Tapped;
                    }
                    break;
                case 53:
                    this.ContentFrame = (global::Windows.UI.Xaml.Controls.Frame)(target);
                    break;
                case 54:
                    this.MeasurementsGrid = (global::Windows.UI.Xaml.Controls.Grid)(target);
                    break;
                case 55:
                    this.MeasurementsHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 56:
                    this.Measurements = (global::Windows.UI.Xaml.Controls.ListView)(target);
                    ((global::Windows.UI.Xaml.Controls.ListView)this.Measurements).Loaded += this.Measurements_Loaded;
                    ((global::Windows.UI.Xaml.Controls.ListView)this.Measurements).ItemClick += this.Measurements_ItemClick;
                    break;
                case 57:
                    {
                        global::Windows.UI.Xaml.Controls.SwipeItem element57 = (global::Windows.UI.Xaml.Controls.SwipeItem)(target);
                        ((global::Windows.UI.Xaml.Controls.SwipeItem)element57).Invoked += this.Show_Swipe;
                    }
                    break;
                case 58:
                    {
                        global::Windows.UI.Xaml.Controls.SwipeItem element58 = (global::Windows.UI.Xaml.Controls.SwipeItem)(target);
                        ((global::Windows.UI.Xaml.Controls.SwipeItem)element58).Invoked += this.DeleteMeas_Swipe;
                    }
                    break;
                case 59:
                    this.TagWindow = (global::Windows.UI.Xaml.Controls.Grid)(target);
                    break;
                case 60:
                    this.TagTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 61:
                    {
                        global::Windows.UI.Xaml.Controls.Button element61 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element61).Tapped += this.SetTagButton_Tapped;
                    }
                    break;
                case 62:
                    this.LoadingWindow = (global::Windows.UI.Xaml.Controls.Grid)(target);
                    break;
                case 63:
                    this.LoadingProgressBar = (global::Windows.UI.Xaml.Controls.ProgressBar)(target);
                    break;
                case 64:
                    this.LoadingValue = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 65:
                    this.ExportWindow = (global::Windows.UI.Xaml.Controls.Grid)(target);
                    break;
                case 66:
                    this.ExportHeader = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 67:
                    this.ExportProgressBar = (global::Windows.UI.Xaml.Controls.ProgressBar)(target);
                    break;
                case 68:
                    this.NewCalcPopup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)(target);
                    ((global::Windows.UI.Xaml.Controls.Primitives.Popup)this.NewCalcPopup).Opened += this.NewCalcPopup_Opened;
                    break;
                case 69:
                    this.AddCalculationTextbox = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 70:
                    this.CalculationSelection = (global::Windows.UI.Xaml.Controls.ComboBox)(target);
                    ((global::Windows.UI.Xaml.Controls.ComboBox)this.CalculationSelection).SelectionChanged += this.CalculationSelection_SelectionChanged;
                    break;
                case 71:
                    this.CalculationTitleTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 72:
                    this.CalculationDescriptionTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.CalculationDescriptionTextBox).Loaded += this.CalculationDescriptionTextBox_Loaded;
                    break;
                case 73:
                    this.CalculationNotesTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 74:
                    this.EquationTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.EquationTextBox).Loaded += this.EquationTextBox_Loaded;
                    ((global::Windows.UI.Xaml.Controls.TextBox)this.EquationTextBox).TextChanged += this.CalculationUpdated;
                    break;
                case 75:
                    this.MaskTextBox = (global::Windows.UI.Xaml.Controls.TextBox)(target);
                    break;
                case 76:
                    this.BarColorPickerButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.BarColorPickerButton).Tapped += this.BarColorPickerButton_Tapped;
                    break;
                case 77:
                    this.TitleColorPickerButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.TitleColorPickerButton).Tapped += this.TitleColorPickerButton_Tapped;
                    break;
                case 78:
                    this.CalcEquationIncorrectBlock = (global::Windows.UI.Xaml.Controls.TextBlock)(target);
                    break;
                case 79:
                    {
                        global::Windows.UI.Xaml.Controls.Button element79 = (global::Windows.UI.Xaml.Controls.Button)(target);
                        ((global::Windows.UI.Xaml.Controls.Button)element79).Tapped += this.ExitNewCalcPopup_Tapped;
                    }
                    break;
                case 80:
                    this.SaveCalculationButton = (global::Windows.UI.Xaml.Controls.Button)(target);
                    ((global::Windows.UI.Xaml.Controls.Button)this.SaveCalculationButton).Tapped += this.SaveCalculationButton_Tapped;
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
        #pragma warning disable 0169
        #pragma warning restore 0169
    }
}

#pragma warning restore 1591
