namespace SpectraSnap
{
    /// <summary>
    /// Values of App.DeviceType (read from C:\In\DeviceType.txt): 0 is the spectrometer with
    /// reflectance and GPS, 1 the transmittance analyser with cooler. The names are the spellings
    /// the code uses for them.
    /// </summary>
    public static class DeviceTypes
    {
        public const int Spectrometer = 0;
        public const int Sensor = 0;
        public const int SoCTron = 0;
        // UV devices measure reflectance as well as transmittance.
        public const int UV = 0;
        public const int Bloodanalyzer = 1;
    }
}
