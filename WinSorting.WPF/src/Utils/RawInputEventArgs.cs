/*
 * Carries one raw input record and exposes it as a WPF Key, mapping a keyboard record's virtual
 * key through KeyInterop; mouse and other devices give Key.None.
 */
using Linearstar.Windows.RawInput;
using System;
using System.Windows.Input;

namespace WinSorting.WPF.Utils
{
    public class RawInputEventArgs : EventArgs
    {
        public Key Key => Data is RawInputKeyboardData keyboardData ? KeyInterop.KeyFromVirtualKey(keyboardData.Keyboard.VirutalKey) : Key.None;

        public RawInputData Data { get; }

        public RawInputEventArgs(Linearstar.Windows.RawInput.RawInputData data)
        {
            this.Data = data;
        }
    }
}
