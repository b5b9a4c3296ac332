/*
 * Tells a barcode scanner's keystrokes from typing. A scanner types a whole code quickly and ends
 * it with Enter; keys that follow each other within ScanKeyInterval collect into one code, and an
 * Enter that ends such a code raises BarCodeInput. A slower key starts the collection again.
 */
using System;
using System.Text;

namespace WinSorting.WPF
{
    public class BarCodeEventArgs : EventArgs
    {
        public string BarCode { get; set; }
    }

    public class BarCodeScanner
    {
        public static BarCodeScanner globalCodeScanner = new BarCodeScanner();

        /// <summary>
        /// 扫码枪两次按键的最长间隔
        /// </summary>
        public static TimeSpan ScanKeyInterval = TimeSpan.FromMilliseconds(50);

        public event EventHandler<BarCodeEventArgs> BarCodeInput;

        private readonly StringBuilder _code = new StringBuilder();
        private DateTime _lastKeyTime = DateTime.MinValue;

        /// <summary>
        /// 输入一个按键（"Enter"为回车）；回车结束一个扫码时返回true
        /// </summary>
        public bool KeyInput(string key)
        {
            var now = DateTime.Now;
            bool inTime = now - _lastKeyTime <= ScanKeyInterval;
            _lastKeyTime = now;
            if (key == "Enter")
            {
                string code = _code.ToString();
                _code.Clear();
                if (!inTime || code.Length == 0)
                    return false;
                BarCodeInput?.Invoke(this, new BarCodeEventArgs { BarCode = code });
                return true;
            }
            if (!inTime)
                _code.Clear();
            _code.Append(key);
            return false;
        }
    }
}
