/*
 * Shows five gray bars centered in one row; the code-behind only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinSorting.WPF.Controls
{
    /// <summary>
    /// LoadingWait.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWait : UserControl
    {
        public LoadingWait()
        {
            InitializeComponent();
        }
    }
}
