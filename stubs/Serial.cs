// Stand-in for the Windows Remote Arduino serial layer (Microsoft.Maker.Serial): the USB serial link
// to the board's Arduino. The board is a device and is not reached here: begin() opens nothing and
// the connection never becomes ready, so neither ConnectionEstablished nor ConnectionFailed is raised.
namespace Microsoft.Maker.Serial
{
    public delegate void IStreamConnectionCallback();
    public delegate void IStreamConnectionCallbackWithMessage(string message);

    public enum SerialConfig
    {
        SERIAL_8N2,
    }

    public interface IStream
    {
        event IStreamConnectionCallback ConnectionEstablished;
        event IStreamConnectionCallbackWithMessage ConnectionFailed;
        void begin(uint baud, SerialConfig config);
        void end();
    }

    public sealed class UsbSerial : IStream
    {
        public UsbSerial(string vid, string pid)
        {
        }

#pragma warning disable CS0067 // never raised: no board answers here
        public event IStreamConnectionCallback ConnectionEstablished;
        public event IStreamConnectionCallbackWithMessage ConnectionFailed;
#pragma warning restore CS0067

        public void begin(uint baud, SerialConfig config)
        {
        }

        public void end()
        {
        }
    }
}
