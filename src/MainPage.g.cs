#pragma warning disable 1591

namespace SpectraSnap {
    partial class MainPage : 
        global::Windows.UI.Xaml.Controls.Page, 
        global::Windows.UI.Xaml.Markup.IComponentConnector,
        global::Windows.UI.Xaml.Markup.IComponentConnector2 {
        partial void Unload(global::Windows.UI.Xaml.UIElement owner);
        #pragma warning disable 0169
        #pragma warning restore 0169
    }
}

#pragma warning restore 1591
