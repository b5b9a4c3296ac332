/*
 * Edits the tray counts held in the global basket list, or switches to custom trays. Loaded
 * restores the custom check box from config and binds the list to copies of the global baskets, so
 * typing changes only the copies until OK. With custom unchecked, OK copies each count back by id.
 * With it checked, or on Reset, every global count is set to zero. OK saves the custom flag either
 * way, raises SelectFinished and hides the panel, while Cancel just drops the copies.
 */
using ZensaLix.BusinessFramework;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WinSorting.WPF.Controls
{
    public partial class BasketChoose : UserControl
    {
        /// <summary>
        /// Working copies taken in basketChoose_Loaded. btnOK reads counts from here, not from
        /// whatever ItemsSource currently holds.
        /// </summary>
        List<Basket> baskets = new List<Basket>();
        public BasketChoose()
        {
            InitializeComponent();
            this.IsVisibleChanged += BasketChoose_IsVisibleChanged;
        }

        private void BasketChoose_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public delegate void SelectFinishedEvent();
        public event SelectFinishedEvent SelectFinished;

        public Basket SelectBasket { get; set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var isCustomBasket = false;
            
            if (chbCustom.IsChecked == true)
            {
                // ClearBaskets already raises SelectFinished and hides the panel, so on this path
                // handlers run twice: once there and once below.
                ClearBaskets();
                isCustomBasket = true;
            }
            
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    foreach (var item in ContextService.GlobalContext.BasketList)
                    {
                        // Finds each global basket's copy by id, so the copies must still hold
                        // every id present in BasketList.
                        item.Count = baskets.Where(p => p.id == item.id).FirstOrDefault().Count;
                    }
                });
            }

            // Stores "True" or "False", the form that bool.Parse in basketChoose_Loaded reads
            // back.
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("CustomBasket", isCustomBasket.ToString());
            SelectFinished?.Invoke();
            Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Binds the given collection directly, so edits go into it rather than into the copies
        /// that btnOK reads.
        /// </summary>
        public void SetBasketList(System.Collections.ObjectModel.ObservableCollection<Basket> basketList)
        {
            lbBasketList.ItemsSource = basketList;
            lbBasketList.UpdateLayout();
        }

        private void basketChoose_Loaded(object sender, RoutedEventArgs e)
        {
            var customBasketValue = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("CustomBasket", "False");
            chbCustom.IsChecked = bool.Parse(customBasketValue);

            baskets = new List<Basket>();
            foreach (var item in ContextService.GlobalContext.BasketList)
            {
                // Copies field by field so the text boxes edit only the copy and Cancel leaves the
                // global counts unchanged.
                var tmp = new Basket
                {
                    id = item.id,
                    name = item.name,
                    unit_desc = item.unit_desc,
                    weight = item.weight,
                    Count = item.Count
                };
                baskets.Add(tmp);
            }
            lbBasketList.ItemsSource = baskets;
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Sets the counts to zero and closes without saving the CustomBasket flag.
            ClearBaskets();
        }

        private void ClearBaskets()
        {
            foreach (var item in ContextService.GlobalContext.BasketList)
            {
                item.Count = 0;
            }
            SelectFinished?.Invoke();
            Visibility = System.Windows.Visibility.Collapsed;
        }

        private void AiCheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
