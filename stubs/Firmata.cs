// Stand-in for the Windows Remote Arduino Firmata layer (Microsoft.Maker.Firmata). The project only
// declares a property of this type (App.Firmata) and calls nothing on it.
namespace Microsoft.Maker.Firmata
{
    public sealed class UwpFirmata
    {
    }
}
