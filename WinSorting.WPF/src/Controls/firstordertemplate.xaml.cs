/*
 * Holds an integer first-order flag as a bindable dependency property; the XAML layout is an empty
 * Grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinSorting.WPF.Controls
{
    /// <summary>
    /// FirstOrderTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class FirstOrderTemplate : UserControl
    {
        /// <summary>
        /// Registered as an int with a default of 0.
        /// </summary>
        public static readonly DependencyProperty Is_First_OrderProperty = DependencyProperty.Register(
            "Is_First_Order", typeof(int), typeof(FirstOrderTemplate), new PropertyMetadata(0));
        public int Is_First_Order
        {
            get { return (int)GetValue(Is_First_OrderProperty); }
            set { SetValue(Is_First_OrderProperty, value); }
        }
        public FirstOrderTemplate()
        { 
            InitializeComponent();
        }

        
    }
}
