/*
 * Settings page for the graph. On load it copies the stored graph and application settings into
 * its check boxes and bar-size combo box, then relabels its controls in the saved UI language. The
 * check-box handlers write straight back to MainPage.LineGraphSettings. The live-measurement and
 * bar-size handlers change App.AppData.ApplicationSettings and save that whole object to
 * ApplicationSettings.xml in the local folder.
 */
using System;
using Windows.ApplicationModel.Resources.Core;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SpectraSnap.SettingsPages
{
	public sealed partial class GraphPage : Page
	{
		/// <summary>
		/// Starts false; BarSize_SelectionChanged ignores the first selection change it receives
		/// and then sets this to true.
		/// </summary>
		public bool firstBarPass;

		public GraphPage()
		{
			this.InitializeComponent();
			this.Loaded += GraphPage_Loaded;
		}

		private void GraphPage_Loaded(object sender, RoutedEventArgs e)
		{
			// The range selector and the range and peak text boxes are bound to these settings.
			DataContext = MainPage.LineGraphSettings;
			if (App.AppData.ApplicationSettings.LivePreview)
			{
				LiveMeasurement.IsChecked = true;
			}
			else
			{
				LiveMeasurement.IsChecked = false;
			}
			if (MainPage.LineGraphSettings.DisplayCalculationBarsOnGraph)
			{
				DisplayCalcCheckBox.IsChecked = true;
			}
			else
			{
				DisplayCalcCheckBox.IsChecked = false;
			}
			if (MainPage.LineGraphSettings.DisplayPeaksOnGraph)
			{
				DisplayPeaksCheckBox.IsChecked = true;
			}
			else
			{
				DisplayPeaksCheckBox.IsChecked = false;
			}
			// Sizes below 20 are replaced before selecting, e.g. a stored 0 or 12 becomes 30,
			// while 20 and above are kept; this change is only in memory.
			if (App.AppData.ApplicationSettings.BarSize < 20)
			{
				App.AppData.ApplicationSettings.BarSize = 30;
			}
            // Setting the selection here can raise BarSize_SelectionChanged; see firstBarPass.
            CalculationBarSizeCombo.SelectedValue = App.AppData.ApplicationSettings.BarSize;
			ResetUILanguage(App.AppData.ApplicationSettings.Language);
		}

		private void DisplayCalcCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			MainPage.LineGraphSettings.DisplayCalculationBarsOnGraph = true;
		}

		private void DisplayCalcCheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			MainPage.LineGraphSettings.DisplayCalculationBarsOnGraph = false;
		}

		private void DisplayPeaksCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			MainPage.LineGraphSettings.DisplayPeaksOnGraph = true;
		}

		private void DisplayPeaksCheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			MainPage.LineGraphSettings.DisplayPeaksOnGraph = false;
		}

		private void LiveMeasurement_Checked(object sender, RoutedEventArgs e)
		{
			App.AppData.ApplicationSettings.LivePreview = true;
			StorageFolder localFolder = ApplicationData.Current.LocalFolder;
			// Saves every application setting, not just LivePreview, to ApplicationSettings.xml.
			XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", localFolder);
		}

		private void LiveMeasurement_Unchecked(object sender, RoutedEventArgs e)
		{
			App.AppData.ApplicationSettings.LivePreview = false;
			StorageFolder localFolder = ApplicationData.Current.LocalFolder;
			XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", localFolder);
		}

		private void ResetUILanguage(string language)
		{
			// If any lookup throws, the catch stops the rest: controls set before the failure show
			// the new text and later ones keep what they had.
			try
			{
				ResourceContext context = new ResourceContext();
				// Restricts lookup to the single saved language instead of the system's language
				// list.
				context.Languages = new string[1] { language };
				ResourceMap resourceMap = ResourceManager.Current.MainResourceMap.GetSubtree("Resources");
				CalculationBarSizeCombo.Header = resourceMap.GetValue("BarSize/Text", context).ValueAsString;
				GraphOptionsHeader.Text = resourceMap.GetValue("GraphOptionsHeader/Text", context).ValueAsString;
				DisplayCalcCheckBox.Content = resourceMap.GetValue("HighlightTitle/Text", context).ValueAsString;
				HighlightDescriptionTextBox.Text = resourceMap.GetValue("HighlightDescription/Text", context).ValueAsString;
				DisplayPeaksCheckBox.Content = resourceMap.GetValue("PeaksTitle/Text", context).ValueAsString;
				PeakDescriptionTextBlock.Text = resourceMap.GetValue("PeaksDescription/Text", context).ValueAsString;
				LiveMeasurement.Content = resourceMap.GetValue("LiveMeasurementTitle/Text", context).ValueAsString;
				LiveMeasurementDescriptionTextBox.Text = resourceMap.GetValue("LiveMeasurementDescription/Text", context).ValueAsString;
				ThresholdHeader.Text = resourceMap.GetValue("ThresholdHeader/Text", context).ValueAsString;
				ThresholdHeader.Text = resourceMap.GetValue("ThresholdHeader/Text", context).ValueAsString;
				MinPeakHeightTextBox.Header = resourceMap.GetValue("MinPeakHeightHeader/Text", context).ValueAsString;
				MinPeakWidthTextBox.Header = resourceMap.GetValue("MinPeakWidthHeader/Text", context).ValueAsString;
				MinHeader.Text = resourceMap.GetValue("FirstWavelength/Text", context).ValueAsString;
				MaxHeader.Text = resourceMap.GetValue("LastWavelength/Text", context).ValueAsString;
			}
			catch (Exception)
			{
			}
		}

		private void BarSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The first call only sets the flag and returns, so the first selection, such as one
			// made while the page loads, is neither applied nor saved.
			if (!firstBarPass)
			{
				firstBarPass = true;
				return;
			}
			ComboBox comboBox = (ComboBox)sender;
			try
			{
				// A cleared selection leaves the graph and the settings unchanged.
				if (comboBox.SelectedValue == null)
				{
					return;
				}
                // SelectedValue must box an int; any other type throws and goes to the catch.
                MyBarGraph.BarSize = (int)comboBox.SelectedValue;
				App.AppData.ApplicationSettings.BarSize = (int)comboBox.SelectedValue;
				StorageFolder localFolder = ApplicationData.Current.LocalFolder;
				XmlIO.SaveObjectToXml(App.AppData.ApplicationSettings, "ApplicationSettings.xml", localFolder);
			}
			catch (Exception)
			{
                // On failure the first item is selected and its value is given to the graph.
                comboBox.SelectedIndex = 0;
                MyBarGraph.BarSize = (int)comboBox.SelectedValue;
            }
		}

		private async void PeakThresholdTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
		}

		private async void TextBox_TextChangedOld(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			int result = 0;
			// Non-numeric text, e.g. "12a" or an empty box, sets the threshold to 0; this handler
			// does not write the XML file.
			if (int.TryParse(textBox.Text, out result))
			{
				App.AppData.ApplicationSettings.MinimumThreshold = result;
			}
			else
			{
				App.AppData.ApplicationSettings.MinimumThreshold = 0;
			}
		}
	}
}
