/*
 * Reads a USB scale that types its weight as keystrokes: digits and the decimal point collect into
 * one reading, and Enter posts it through ReportManager as a BalanceInputArgs of the given type,
 * with the weight shown in the configured unit. Any other key drops what was collected.
 */
using System.Text;
using System.Windows.Input;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models.LocalModels.Transfer;

namespace WinSorting.WPF.Utils
{
    public class UsbBalanceHelper
    {
        private readonly StringBuilder _weight = new StringBuilder();

        public void Input(Key key, BalanceInputArgs.BalanceInputType type)
        {
            if (key >= Key.D0 && key <= Key.D9)
                _weight.Append((char)('0' + (key - Key.D0)));
            else if (key >= Key.NumPad0 && key <= Key.NumPad9)
                _weight.Append((char)('0' + (key - Key.NumPad0)));
            else if (key == Key.Decimal || key == Key.OemPeriod)
                _weight.Append('.');
            else if (key == Key.Return)
            {
                string weight = _weight.ToString();
                _weight.Clear();
                if (!decimal.TryParse(weight, out _))
                    return;
                var shown = AppConfigService.GetShowConvertedWeightAndUnit(weight);
                ReportManager.Instance.Send(new BalanceInputArgs { Type = type, Weight = shown.Item1, OriginalWeight = weight, ShowUnit = shown.Item2 });
            }
            else
                _weight.Clear();
        }
    }
}
