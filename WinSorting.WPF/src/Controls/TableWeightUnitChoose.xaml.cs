/*
 * Dialog that lists the weight-unit entries from the weight-mode settings. Each Loaded reads a
 * settings object from the config service and binds its WeightUnitKVs collection to the list. OK
 * saves that same object, so whatever state its unit entries hold at that point is written back.
 * Cancel only hides the dialog.
 */
using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.LocalModels.BusinessFramework;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace WinSorting.WPF.Controls
{
    public partial class TableWeightUnitChoose
    {

        ObservableCollection<WeightUnitKV> items = new ObservableCollection<WeightUnitKV>();
        public TableWeightUnitChoose()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Null until the first Loaded; btnOK_Click saves whatever this holds.
        /// </summary>
        public WeightModeSettingInfo settingInfo;
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            BusinessFactory.GetInstance().GetAppConfigService().SaveWeightModeSettingInfo(settingInfo);
            Visibility = Visibility.Collapsed;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        private void basketChoose_Loaded(object sender, RoutedEventArgs e)
        {
            settingInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            items = settingInfo.WeightUnitKVs;
            lbBasketList.ItemsSource = items;
        }
    }
}
