/*
 * Holds one calibration record: reflectance and transmittance integration times, fixed-size light
 * and dark reference arrays, a version string and a Guid.
 */
using System;

namespace SpectraSnap.Utils
{
    public sealed class Calibration
    {
        public string Version = "0";
        public double ReflectanceIntegrationTime;
        public double TransmittanceIntegrationTime;
        /// <summary>
        /// Each array starts as 2048 zeros until filled.
        /// </summary>
        public double[] ReflectanceDarknessCalibrationValues = new double[2048];
        public double[] ReflectanceLightCalibrationValues = new double[2048];
        public double[] TransmittanceDarknessCalibrationValues = new double[2048];
        public double[] TransmittanceLightCalibrationValues = new double[2048];
        public double[] ReflectanceDarknessLampOFFCalibrationValues = new double[2048];

        public Guid CalibrationID;
    }
}
