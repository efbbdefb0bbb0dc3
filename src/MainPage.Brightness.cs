/*
 * Applies the stored brightness setting as a display brightness override, started and then saved
 * for the system.
 */
using System;
using Windows.Graphics.Display;

namespace SpectraSnap
{
    public partial class MainPage
    {
        public async void ApplyBrightness()
        {
            InitializeBrightness();

            // A setting of 75 becomes level 0.75.
            var b = App.AppData.ApplicationSettings.Brightness / 100.0;
            brightness.SetBrightnessLevel(b, DisplayBrightnessOverrideOptions.None);
            brightness.StartOverride();

            // Write to system profile
            await BrightnessOverride.SaveForSystemAsync(brightness);
        }


    }
}
