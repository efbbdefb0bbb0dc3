// Stand-in for the avaspec structs of the spectrometer vendor's SDK: only the two config blocks that
// SpectrometerCommunication packs and unpacks itself, with the fields it touches.
//
// How the layout was derived (from SpectrometerCommunication.cs, nothing else):
// - GetConfig reads a 63490-byte reply and marshals all of it after the 6-byte header into
//   DeviceConfigType (fromBytes copies arr.Length - 6 bytes into a buffer of Marshal.SizeOf), so
//   the struct is exactly 63484 bytes. The callers name m_Len, m_Detector.m_NrPixels and
//   m_Detector.m_aFit[0..4] (read as floats, swapped with BigEndian.Swap); no caller reads a
//   fixed offset, so they come first: m_Len at 0, m_NrPixels at 2, m_aFit at 4..23, and the rest of
//   the block is kept as bytes.
// - Every command header's bytes 2-3 count the bytes after its first 4 ({32,0,2,0,1,0},
//   {32,0,4,0,6,0,0,1}); PrepMeasure's header says 43 = 2 + the packed MeasConfigType, so that
//   struct is 41 bytes. Fields the caller swaps keep the swapped type's width (ushort, uint, float);
//   fields it only zeroes are bytes, uints for the laser times, ushort for StoreToRam; the 3 bytes
//   it never sets are m_Reserved at the end.
//   (Marshal.SizeOf: DeviceConfigType 63484, MeasConfigType 41.)
using System.Runtime.InteropServices;

namespace avaspec
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DetectorType
    {
        public ushort m_NrPixels;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public float[] m_aFit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceConfigType
    {
        public ushort m_Len;
        public DetectorType m_Detector;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 63484 - 24)]
        public byte[] m_Rest;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TriggerType
    {
        public byte m_Mode;
        public byte m_Source;
        public byte m_SourceType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DarkCorrectionType
    {
        public byte m_Enable;
        public byte m_ForgetPercentage;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SmoothingType
    {
        public ushort m_SmoothPix;
        public byte m_SmoothModel;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ControlSettingsType
    {
        public ushort m_StrobeControl;
        public uint m_LaserDelay;
        public uint m_LaserWidth;
        public float m_LaserWaveLength;
        public ushort m_StoreToRam;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MeasConfigType
    {
        public ushort m_StartPixel;
        public ushort m_StopPixel;
        public float m_IntegrationTime;
        public ushort m_IntegrationDelay;
        public uint m_NrAverages;
        public DarkCorrectionType m_CorDynDark;
        public SmoothingType m_Smoothing;
        public TriggerType m_Trigger;
        public ControlSettingsType m_Control;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] m_Reserved;
    }
}
