/*
 * Name/value pair for data binding that raises PropertyChanged whenever either property is set,
 * even to an unchanged value.
 */
using System.ComponentModel;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;

namespace SpectraSnap.SettingsPages
{
	[WinRT.GeneratedBindableCustomProperty]
	public sealed partial class SettingsOptions : INotifyPropertyChanged
	{
		private string name = "";

		private string val = "";

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
				RaisePropertyChanged("Name");
			}
		}

		public string Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
				RaisePropertyChanged("Value");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				// The event is queued on the first view's dispatcher without awaiting, so the
				// setter returns before handlers run.
				CoreDispatcher dispatcher = CoreApplication.Views[0].Dispatcher;
				dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate
				{
					// Checked again because handlers can be removed before the queued call runs.
					this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
				});
			}
		}
	}
}
