/*
 * Serial baud rates; each member's integer value is the rate itself.
 */
namespace WinSorting.WPF.Utils
{
    public enum SerialPortBaudRates
    {
        BaudRate_9600 = 9600
    }
}
