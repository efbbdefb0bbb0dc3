// Stand-in for the Windows Remote Arduino (Firmata) library, Microsoft.Maker.RemoteWiring: the board's
// Arduino is a device and is not simulated. This keeps the pin modes and pin states written and
// reads them back, and answers I2C reads from the registers last written; nothing else. No input
// changes here, so DigitalPinUpdated and AnalogPinUpdated are never raised.
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.Maker.Serial;
using Windows.Storage.Streams;

namespace Microsoft.Maker.RemoteWiring
{
    public enum PinMode
    {
        INPUT,
        OUTPUT,
        ANALOG,
        I2C,
        IGNORED,
    }

    public enum PinState
    {
        LOW,
        HIGH,
    }

    public delegate void DigitalPinUpdatedCallback(byte pin, PinState state);
    public delegate void AnalogPinUpdatedCallback(string pin, ushort value);
    public delegate void RemoteDeviceConnectionCallbackWithMessage(string message);
    public delegate void I2cReplyCallback(byte address_, byte reg_, DataReader response);

    /// <summary>The board's pin numbers: DigitalPins[i] is pin i (callers set the mode of
    /// DigitalPins[5] and then write pin 5); the analog pins A0-A7 are numbered after them.</summary>
    public sealed class HardwareProfile
    {
        public IList<byte> DigitalPins { get; } = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
        public IList<byte> AnalogPins { get; } = new byte[] { 20, 21, 22, 23, 24, 25, 26, 27 };
    }

    public sealed class RemoteDevice
    {
        private readonly Dictionary<byte, PinMode> modes = new Dictionary<byte, PinMode>();
        private readonly Dictionary<byte, PinState> states = new Dictionary<byte, PinState>();

        public RemoteDevice(IStream connection)
        {
        }

        public HardwareProfile DeviceHardwareProfile { get; } = new HardwareProfile();
        public I2c I2c { get; } = new I2c();

#pragma warning disable CS0067 // never raised: nothing changes the inputs or the link here
        public event DigitalPinUpdatedCallback DigitalPinUpdated;
        public event AnalogPinUpdatedCallback AnalogPinUpdated;
        public event RemoteDeviceConnectionCallbackWithMessage DeviceConnectionLost;
#pragma warning restore CS0067

        public void pinMode(byte pin, PinMode mode)
        {
            lock (modes) modes[pin] = mode;
        }

        public void digitalWrite(byte pin, PinState state)
        {
            lock (states) states[pin] = state;
        }

        /// <summary>The state last written to the pin, LOW if none was.</summary>
        public PinState digitalRead(byte pin)
        {
            lock (states) return states.TryGetValue(pin, out PinState s) ? s : PinState.LOW;
        }
    }

    /// <summary>The I2C bus, in the Arduino Wire style the callers use. Each device address has 256
    /// registers (0 until written). A transmission [R, b0, b1, ...] stores b0, b1, ... from register
    /// R on and leaves R as the current register; requestFrom(address, N) raises I2cReplyEvent with
    /// the N bytes from the current register on.</summary>
    public sealed class I2c
    {
        private readonly Dictionary<byte, byte[]> registers = new Dictionary<byte, byte[]>();
        private readonly Dictionary<byte, byte> current = new Dictionary<byte, byte>();
        private readonly List<byte> pending = new List<byte>();
        private byte target;

        public event I2cReplyCallback I2cReplyEvent;

        public void enable()
        {
        }

        public void beginTransmission(byte address)
        {
            lock (pending)
            {
                target = address;
                pending.Clear();
            }
        }

        public void write(byte data)
        {
            lock (pending) pending.Add(data);
        }

        public void endTransmission()
        {
            lock (pending)
            {
                if (pending.Count == 0)
                    return;
                byte[] regs = Registers(target);
                byte reg = pending[0];
                current[target] = reg;
                for (int i = 1; i < pending.Count; i++)
                    regs[(reg + i - 1) & 0xFF] = pending[i];
                pending.Clear();
            }
        }

        public void requestFrom(byte address, byte count)
        {
            byte reg;
            byte[] data = new byte[count];
            lock (pending)
            {
                byte[] regs = Registers(address);
                current.TryGetValue(address, out reg);
                for (int i = 0; i < count; i++)
                    data[i] = regs[(reg + i) & 0xFF];
            }
            I2cReplyCallback reply = I2cReplyEvent;
            if (reply != null)
                reply(address, reg, DataReader.FromBuffer(data.AsBuffer()));
        }

        private byte[] Registers(byte address)
        {
            if (!registers.TryGetValue(address, out byte[] regs))
                registers[address] = regs = new byte[256];
            return regs;
        }
    }
}
