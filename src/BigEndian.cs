/*
 * Reverses the byte order of 16-, 32- and 64-bit integers and of float and double values, as
 * extension methods, so values can be moved between big-endian data and the platform's own order.
 * Signed types are cast to their unsigned form, swapped and cast back. Float and double go through
 * an explicit-layout struct whose integer and floating fields share offset 0, so the raw bits are
 * swapped, not the numeric value.
 */
using System;
using SpectraSnap;

namespace SpectraSnap {
  public static class BigEndian {
    public static ushort Swap(this ushort val) {
      return (ushort)(((val & 0xFF00) >> 8)|(val & 0xFF) << 8);
    }
    public static short Swap(this short val) => (short)Swap((ushort)val);
    public static uint Swap(this uint val)  {
      // Swaps the 16-bit halves first, then the bytes inside each half: 0x11223344 becomes
      // 0x33441122, then 0x44332211.
      val = (val >> 16) | (val << 16);
      val = ((val & 0xFF00FF00) >> 8) | ((val & 0x00FF00FF) << 8);
      return val;
    }
    public static int Swap(this int val) => (int)Swap((uint)val);
    public static ulong Swap(this ulong val) {
      // Same idea in three steps: the 32-bit halves, then the 16-bit pairs, then single bytes.
      val = (val >> 32) | (val << 32);
      val = ((val & 0xFFFF0000FFFF0000) >> 16) | ((val & 0x0000FFFF0000FFFF) << 16);
      val = ((val & 0xFF00FF00FF00FF00) >> 8) | ((val & 0x00FF00FF00FF00FF) << 8);
      return val;
    }
    public static long Swap(this long val) => (long)Swap((ulong)val);
    public static float Swap(this float val) {
      UInt32SingleMap tmp = new UInt32SingleMap { Single = val };
      tmp.UInt32 = Swap(tmp.UInt32);
      return tmp.Single;
    }
    public static double Swap(this double val)  {
      UInt64DoubleMap tmp = new UInt64DoubleMap { Double = val };
      tmp.UInt64 = tmp.UInt64.Swap();
      return tmp.Double;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct UInt32SingleMap {
      [System.Runtime.InteropServices.FieldOffset(0)] public UInt32 UInt32;
      [System.Runtime.InteropServices.FieldOffset(0)] public Single Single;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct UInt64DoubleMap {
      [System.Runtime.InteropServices.FieldOffset(0)] public UInt64 UInt64;
      [System.Runtime.InteropServices.FieldOffset(0)] public Double Double;
    }
  }
}
