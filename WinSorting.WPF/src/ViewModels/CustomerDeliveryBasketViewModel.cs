/*
 * Data shapes for picking delivery baskets for a customer's orders. The view model exposes plain
 * lists of orders and basket options, and each order holds an observable basket collection. Each
 * basket raises change notifications for its name, count and virtual flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.UIResources.Enums;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Utils;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.BusinessFramework;
using System.Windows.Media.Animation;

namespace WinSorting.WPF.ViewModels
{
    public class CustomerDeliveryBasketViewModel : ViewModelBase
    {
        /// <summary>
        /// Plain auto properties without change notification, unlike the basket's fields.
        /// </summary>
        public List<CustomerOrderDeliveryBasket> OrderBasketList { get; set; }
        public List<CustomerDeliveryBasket> BasketOptions { get; set; }
       


        public CustomerDeliveryBasketViewModel()
        {
            
        }

      

       
        
    }

    public class CustomerOrderDeliveryBasket
    {
        public string OrderId { get; set; }
        public string OrderNo { get; set; }
        public string CreatedDate { get; set; }
        public int mode { get; set; }
        /// <summary>
        /// True for every mode except 300.
        /// </summary>
        public bool ShowMask => mode != 300;
        public ObservableCollection<CustomerDeliveryBasket> BasketList { get; set; }
    }

    public class CustomerDeliveryBasket :ModelBase
    {
        private int count;
        private bool virtualItem;
        private string name;

        /// <summary>
        /// Values go through the property setters, so Deletable already reflects virtualItem after
        /// construction.
        /// </summary>
        public CustomerDeliveryBasket(string id, string name, int count, bool virtualItem = false)
        {
            Id = id;
            Name = name;
            Count = count;
            VirtualItem = virtualItem;
        }
        /// <summary>
        /// Id has no change notification, unlike Name and Count.
        /// </summary>
        public string Id { get; set; }

        public string Name { get => name; set {
                name = value;
                RaisePropertyChanged("Name");
            } }
        public int Count {
            get => count; set
            {
                 count = value;
                RaisePropertyChanged("Count");
            } }

        public bool VirtualItem {
            get => virtualItem; set
            {
                virtualItem = value;
                RaisePropertyChanged("VirtualItem");
                // Deletable is computed from VirtualItem, so its change is raised here as well.
                RaisePropertyChanged("Deletable");

            }
        }

        public bool Deletable => !VirtualItem;
    }
}
