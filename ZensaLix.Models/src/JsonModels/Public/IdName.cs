/*
 * General id/name item used for option lists, and it can form a tree through children. Server
 * fields are plain strings, while IsSelected and IsChecked are [JsonIgnore] UI state. ToString
 * returns name, so a control that shows the object directly shows its name. The checkbox handler
 * forwards IsChecked to whatever callback is set in CheckedChanged.
 */
using ZensaLix.AiMVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace ZensaLix.Models.JsonModels.Public
{
    /// <summary>
    /// Id->Name 通用转换模型
    /// </summary>
    public class IdName : ModelBase
    {
        public string id { get; set; }

        public string parentId { get; set; }

        public string name { get; set; }

        private bool _open_commodity_multiple_sort_bool;
        /// <summary>
        /// 是否开启商品多个数量同时分拣
        /// </summary>
        public bool open_commodity_multiple_sort_bool
        {

            set
            {
                _open_commodity_multiple_sort_bool = value;
                RaisePropertyChanged();
            }
            get
            {
                return _open_commodity_multiple_sort_bool;
            }
        }

        public string value { get; set; }

        public string version { get; set; }

        /// <summary>
        /// 是否存在子类
        /// 0：没有子类
        /// 1：有子类
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Created empty on first read, so walking children never meets null.
        /// </summary>
        private ObservableCollection<IdName> _children;
        /// <summary>
        /// 子类
        /// </summary>
        public ObservableCollection<IdName> children { get => _children ?? (_children = new ObservableCollection<IdName>()); set { _children = value; RaisePropertyChanged(); } }


        private bool _isSelected;
        /// <summary>
        /// 是否选中(仅用于界面选中，不用传服务器)
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get => _isSelected; set { _isSelected = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Called with the current IsChecked by AiCheckBox_Checked. When nothing is attached, the
        /// handler does nothing.
        /// </summary>
        public Action<bool?> CheckedChanged;

        /// <summary>
        /// Nullable to match a WPF checkbox's IsChecked, which allows an indeterminate state;
        /// starts as false.
        /// </summary>
        private bool? isChecked = false;
        /// <summary>
        /// 是否选中(仅用于界面选中，不用传服务器)
        /// </summary>
        [JsonIgnore]
        public bool? IsChecked { get => isChecked; set { isChecked = value; RaisePropertyChanged(); } }

        public override string ToString()
        {
            return name?.ToString();
        }

        public void AiCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckedChanged?.Invoke(IsChecked);
        }
    }
}
