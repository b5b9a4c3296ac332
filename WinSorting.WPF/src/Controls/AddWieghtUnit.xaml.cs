/*
 * Dialog for entering a new weight unit and its factor to kilograms. It binds a fresh
 * AddWeightUnitViewModel holding an empty WeightUnitKV; OK hands that entry to okAction, and the
 * dialog collapses only when okAction accepts it. Cancel only collapses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZensaLix.Models.LocalModels.BusinessFramework;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Controls
{
    public partial class AddWieghtUnit : UserControl
    {
        /// <summary>
        /// 确定时的校验与保存，返回 true 表示已接受并关闭
        /// </summary>
        public Func<WeightUnitKV, bool> okAction;

        AddWeightUnitViewModel vm;

        public AddWieghtUnit()
        {
            InitializeComponent();
            vm = new AddWeightUnitViewModel { WeightUnitKV = new WeightUnitKV() };
            this.DataContext = vm;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Without a handler there is nobody to take the entry, so the dialog simply closes.
            if (okAction == null || okAction(vm.WeightUnitKV))
            {
                Visibility = Visibility.Collapsed;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
