/*
 * A label and value pair that can nest through children, which is created empty on first read and
 * so is never null. It also has an IsSelected flag that is kept out of JSON for UI ticking.
 */
using ZensaLix.AiMVVM.Model;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Public
{
    public class LabelValue : ModelBase
    {
        public string label { get; set; }

        public string value { get; set; }

        private ObservableCollection<LabelValue> _children;
        /// <summary>
        /// 子类
        /// </summary>
        public ObservableCollection<LabelValue> children { get => _children ?? (_children = new ObservableCollection<LabelValue>()); set { _children = value; RaisePropertyChanged(); } }


        private bool _isSelected;
        /// <summary>
        /// 是否选中(仅用于界面选中，不用传服务器)
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get => _isSelected; set { _isSelected = value; RaisePropertyChanged(); } }

    }
}
