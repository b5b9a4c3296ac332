/*
 * Lists the commodity categories of the global context; the code-behind only loads that layout.
 */
using System.Windows.Controls;

namespace WinSorting.WPF.Controls
{
    /// <summary>
    /// CategoryNavigation.xaml 的交互逻辑
    /// </summary>
    public partial class CategoryNavigation : UserControl
    {
        public CategoryNavigation()
        {
            InitializeComponent();
        }
    }
}
