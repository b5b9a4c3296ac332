/*
 * Shows five gray bars centered in one row. IsLoading shows or hides the control, and while it is
 * shown the AiContainer element, when set, is disabled.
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

        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(LoadingWait),
            new PropertyMetadata(false, (d, e) => ((LoadingWait)d).UpdateLoading()));

        /// <summary>
        /// 是否正在加载
        /// </summary>
        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        public static readonly DependencyProperty AiContainerProperty = DependencyProperty.Register("AiContainer", typeof(UIElement), typeof(LoadingWait),
            new PropertyMetadata(null, (d, e) => ((LoadingWait)d).UpdateLoading()));

        /// <summary>
        /// 加载时禁用的区域
        /// </summary>
        public UIElement AiContainer
        {
            get { return (UIElement)GetValue(AiContainerProperty); }
            set { SetValue(AiContainerProperty, value); }
        }

        private void UpdateLoading()
        {
            Visibility = IsLoading ? Visibility.Visible : Visibility.Collapsed;
            if (AiContainer != null)
                AiContainer.IsEnabled = !IsLoading;
        }
    }
}
