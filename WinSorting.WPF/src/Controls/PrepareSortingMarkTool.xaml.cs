/*
 * Numeric touch keypad for entering a package count: one value in single-package mode, or a count
 * plus a package number in multi-package mode, then confirming packing through the
 * PrepareSortingViewModel taken from DataContext on load. The digit, point and backspace buttons
 * don't edit text themselves. Send posts a key-down message to the window handle that has focus,
 * so the input lands in the focused text box. The radio buttons pick which text boxes the markup
 * shows, and their handlers clear and focus those boxes. vm must be set by Loaded before the
 * confirm button or the visibility handler can use it.
 */
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.UIResources.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSorting.WPF.Controls;
using WinSorting.WPF.Utils;
using WinSorting.WPF.ViewModels;


namespace WinSorting.WPF.Controls
{
    public partial class PrepareSortingMarkTool : UserControl
    {
        /// <summary>
        /// vm
        /// </summary>
        PrepareSortingViewModel vm;
        public PrepareSortingMarkTool()
        {
            InitializeComponent();
            this.Loaded += PrepareSortingMarkTool_Loaded;
            // Back and confirm only collapse the control, so Loaded does not run again; this
            // handler restores focus each time the control is shown.
            this.IsVisibleChanged += PrepareSortingMarkTool_IsVisibleChanged;
        }

        private void PrepareSortingMarkTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // vm stays null until Loaded has run, so on the first showing Loaded does the
            // focusing.
            if (this.IsVisible && vm != null)
            {
                tbSearch.Focus();
            }
        }

        private void PrepareSortingMarkTool_Loaded(object sender, RoutedEventArgs e)
        {
            vm = DataContext as PrepareSortingViewModel;
            // Clears any previous entry; setting IsMultiplePackage to false also unchecks the
            // multi radio button through its binding.
            vm.Package_num = null;
            vm.Num = null;
            vm.IsMultiplePackage = false;
            // If single mode was not already checked, this raises rdoSingleSort_Checked, which
            // clears and focuses tbSearch.
            rdoSingleSort.IsChecked = true;
            tbSearch.Focus();
        }

        private void btnKeyDown_Click(object sender, RoutedEventArgs e)
        {
            // Buttons are told apart only by their shown text, so renaming a label in the markup
            // changes which case runs.
            string content = (sender as AiButton).Text;
            switch (content)
            {
                case ".":
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    Send(content);
                    break;
                case "清空":
                    // Only a focused TextBox or PasswordBox is cleared; with focus on any other
                    // element, the button does nothing.
                    if (Keyboard.FocusedElement is Control textBox)
                    {
                        if (textBox is TextBox)
                            ((TextBox)textBox).Text = "";
                        else
                        {
                            if (textBox is PasswordBox)
                                ((PasswordBox)textBox).Password = "";
                        }
                    }
                    break;
                case "返回":
                    this.Visibility = Visibility.Collapsed;
                    break;
                case "确认":
                    // The callback hides the keypad; whether and when it runs is decided by
                    // PackageAsync.
                    vm.PackageAsync(() => 
                    {
                        this.Visibility = Visibility.Collapsed;
                    });
                    break;
                // The backspace button (btnBackspce) has empty text in the markup, so it lands
                // here.
                case "":
                    Send("Back");
                    break;
                default:
                    break;
            }
        }

        public static void Send(string inputText)
        {
            if (string.IsNullOrEmpty(inputText)) return;
            IntPtr fucused = Utils.Utils.GetFocus();//获取当前焦点所在句柄
            int WM_KEYDOWN = 0x100; //发送键盘消息代码 0x100
            Int32 keyChar;
            if (inputText == ".")         //数字键盘 . 对应的虚拟键码为 110
                keyChar = 110;
            else if (inputText == "Back") //退格键 BackSpace 对应的ascii码为 8
                keyChar = 8;
            else
                keyChar = inputText.ToCharArray()[0];
            Utils.Utils.PostMessage(fucused, WM_KEYDOWN, (int)keyChar, 0);
        }

        private void rdoMultiSort_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can be raised while InitializeComponent is still building the markup, before
            // these fields are assigned.
            if (tbSearch1 == null || tbSearch2 == null)
                return;
            // Clearing these boxes also clears Num and Package_num through their bindings.
            tbSearch1.Clear();
            tbSearch2.Clear();
            tbSearch1.Focus();
        }

        private void rdoSingleSort_Checked(object sender, RoutedEventArgs e)
        {
            if (tbSearch == null)
                return;
            tbSearch.Focus();
            tbSearch.Clear();
        }
    }
}
