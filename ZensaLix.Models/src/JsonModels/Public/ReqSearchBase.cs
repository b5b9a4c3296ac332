/*
 * Holds search filter values for requests, both as plain string fields that Newtonsoft.Json
 * serializes and as [JsonIgnore] selection objects that raise change notifications for WPF
 * bindings. Setting a selection object (an IdName or StorageArea) copies its id into the matching
 * string field, so the string side is what goes into the request. Some request values are computed
 * on read rather than stored: line_id comes from the instance's Lines, store_id from the static
 * SelectedStoreageHouse and goods_tag_names from the static SelectedGoodsTags. Because those two
 * lists are static, every instance reads the same store and goods-tag selections.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZensaLix.Models.JsonModels.Public
{
    /// <summary>
    /// 基础请求报文
    /// </summary>
    public class ReqSearchBase : ModelBase, IReqBase
    {
        /// <summary>
        /// 企业编号
        /// </summary>
        public string sid { get; set; }

        /// <summary>
        /// 登录令牌
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string device_id { get; set; }

        private string _delivery_date;
        /// <summary>
        /// 投递日期（yyyy-MM-dd）
        /// </summary>
        public string delivery_date
        {
            get => _delivery_date;
            set
            {
                DateTime date = DateTime.Now;
                // Text that DateTime.TryParse rejects, including null or empty, falls back to
                // today. After any set, the field therefore holds a formatted date. A value with a
                // time part keeps only its date, and assigning null stores today's date rather
                // than null.
                if (!DateTime.TryParse(value, out date))
                {
                    date = DateTime.Now;
                }
                _delivery_date = date.ToString("yyyy-MM-dd");
                RaisePropertyChanged();
            }

        }

        /// <summary>
        /// 时间
        /// </summary>
        private string _date;
        public string date
        {
            get => _date;
            set { _date = value; }
        }

        private string _delivery_time;
        /// <summary>
        /// 投递时间
        /// </summary>
        public string delivery_time
        {
            get => _delivery_time;
            set { _delivery_time = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// [JsonIgnore] selection object whose id feeds delivery_time, the string that is actually
        /// serialized.
        /// </summary>
        private IdName _deliveryTime;
        /// <summary>
        /// 投递时间
        /// </summary>
        [JsonIgnore]
        public IdName DeliveryTime
        {
            get => _deliveryTime;
            set
            {
                _deliveryTime = value;
                // A null selection leaves delivery_time at its previous value rather than clearing
                // it. SortStatus, StandardStatus, ReceStyle, SelectedUsePurchaseStockType and
                // GroupList follow the same rule.
                if (value != null)
                {
                    // Assigns through the delivery_time property, so that property's change
                    // notification fires as well.
                    this.delivery_time = value.id;
                }
                RaisePropertyChanged();
            }
        }

        private string _sort_status;
        /// <summary>
        /// 分拣状态
        /// </summary>
        public string sort_status
        {
            get => _sort_status;
            set
            {
                _sort_status = value;
                RaisePropertyChanged();
                // Also raises a change for the name IsSorted, so any binding on that name re-reads
                // whenever sort_status changes.
                RaisePropertyChanged("IsSorted");
            }
        }

        private IdName _sortStatus;
        /// <summary>
        /// 分拣状态
        /// </summary>
        [JsonIgnore]
        public IdName SortStatus
        {
            get => _sortStatus;
            set
            {
                _sortStatus = value;
                if (value != null)
                {
                    this.sort_status = value.id;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 线路ID
        /// </summary>
        public string line_id
        {
            get
            {
                // Comma-joins the id of every entry in Lines in list order, so ids 3 and 7 give
                // "3,7". An empty list gives an empty string, and only a null Lines gives null.
                // There is no setter, but Newtonsoft.Json writes public getter-only properties, so
                // the chosen lines reach the request this way.
                if (Lines == null)
                {
                    return null;
                }
                return string.Join(",", Lines.Select(p => p.id));
            }
        }

        /// <summary>
        /// 路线名称
        /// </summary>
        public string line_name { get; set; }

        /// <summary>
        /// 集货状态
        /// </summary>
        public string standard_status { get; set; }

        /// <summary>
        /// 重点关注分拣
        /// </summary>
        public string focus_on_sorting { get; set; }

        /// <summary>
        /// 按生产日期查询类别
        /// </summary>
        public string query_mfg_date_type { get; set; }

        private IdName _standardStatus;

        /// <summary>
        /// 集货状态
        /// </summary>
        [JsonIgnore]
        public IdName StandardStatus
        {
            get => _standardStatus;
            set
            {
                _standardStatus = value;
                if (value != null)
                {
                    this.standard_status = value.id;
                }
                RaisePropertyChanged();
            }
        }

        private string _provider_id;
        /// <summary>
        /// 供应商ID
        /// </summary>
        public string provider_id
        {
            get => _provider_id;
            set { _provider_id = value; RaisePropertyChanged(); }
        }

        private IdName _provider;
        /// <summary>
        /// 供应商
        /// </summary>
        [JsonIgnore]
        public IdName Provider
        {
            get => _provider;
            set
            {
                // Writes the backing field directly instead of the provider_id property, so no
                // change notification is raised for provider_id. Unlike most companions here, a
                // null Provider also clears the id.
                _provider = value;
                if (value != null)
                {
                    _provider_id = value.id;
                }
                else
                {
                    _provider_id = null;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 供应商关键词
        /// </summary>
        public string SupplierKeyword { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string store_id
        {
            get
            {
                // Returns "0" when CollectionUtils.IsEmpty reports the shared list empty.
                // Otherwise it joins the ids of entries whose IsSelected is true, so ticking the
                // first and third of three stores gives their two ids separated by a comma. A
                // non-empty list with nothing ticked yields an empty string, not "0".
                if (CollectionUtils.IsEmpty(SelectedStoreageHouse))
                {
                    return "0";
                }
                return string.Join(",", SelectedStoreageHouse.Where(p => p.IsSelected).Select(p => p.id));
            }
        }

        /// <summary>
        /// Static, so one store selection is shared by every instance. It is [JsonIgnore] and
        /// reaches requests only through store_id.
        /// </summary>
        [JsonIgnore]
        public static List<IdName> SelectedStoreageHouse { get; set; }

        /// <summary>
        /// 分拣客户类型ID
        /// </summary>
        public string rece_style_id { get; set; }

        private IdName receStyle;
        /// <summary>
        /// 分拣客户
        /// </summary>
        [JsonIgnore]
        public IdName ReceStyle
        {
            get { return receStyle; }
            set
            {
                receStyle = value;
                if (value != null)
                {
                    this.rece_style_id = value.id;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 是否使用备货库备货
        /// </summary>
        public string is_use_purchase_stock { get; set; }

        private IdName selectedUsePurchaseStockType;
        /// <summary>
        /// 是否使用备货库备货
        /// </summary>
        [JsonIgnore]
        public IdName SelectedUsePurchaseStockType
        {
            get => selectedUsePurchaseStockType;
            set
            {
                selectedUsePurchaseStockType = value;
                if (value != null)
                {
                    this.is_use_purchase_stock = value.id;
                }
                RaisePropertyChanged();
            }
        }

        private IdName groupList;
        /// <summary>
        /// 客户分组id
        /// </summary>
        [JsonIgnore]
        public IdName GroupList
        {
            get { return groupList; }
            set
            {
                groupList = value;
                if (value != null)
                {
                    this.group_id = value.id;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 库区ID
        /// </summary>
        public string store_area_id { get; set; }

        private StorageArea _storageArea;

        /// <summary>
        /// 库区
        /// </summary>
        [JsonIgnore]
        public StorageArea StorageArea
        {
            get => _storageArea;
            set
            {
                _storageArea = value;
                // A null StorageArea sets store_area_id to null, unlike the IdName companions,
                // which keep the old id.
                if (value != null)
                {
                    store_area_id = value.id;
                }
                else
                {
                    store_area_id = null;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 排序类别
        /// </summary>
        public string sort_by { get; set; }

        /// <summary>
        /// 客户分组
        /// </summary>
        public string group_id { get; set; }


        /// <summary>
        /// 按商品标签
        /// </summary>
        public string order_commodity_tag { get; set; }

        /// <summary>
        /// 订单客户标签ids
        /// </summary>
        public string user_tag { get; set; }

        /// <summary>
        /// 商品标签
        /// </summary>
        public static global::System.Collections.ObjectModel.ObservableCollection<IdName> SelectedGoodsTags { get; set; }

        /// <summary>
        /// 商品标签名称
        /// </summary>
        public string goods_tag_names
        {
            // Returns null when the shared tag list is null, when nothing is ticked, or when the
            // tag named 全部 is ticked. Otherwise it joins the names (not ids) of the ticked tags,
            // so ticked tags A and B give "A,B". SelectedGoodsTags is static, so Newtonsoft.Json
            // does not serialize it; only this string is written.
            get
            {
                if (SelectedGoodsTags == null)
                {
                    return null;
                }
                if (!SelectedGoodsTags.Any(p => p.IsSelected))
                {
                    return null;
                }
                if (SelectedGoodsTags.Any(p => p.name == "全部" && p.IsSelected))
                {
                    return null;
                }
                return string.Join(",", SelectedGoodsTags.Where(p => p.IsSelected).Select(p => p.name));
            }
        }

        /// <summary>
        /// 是否允许编辑生产日期
        /// </summary>
        public string is_can_edit_mfg_date { get; set; }

        /// <summary>
        /// 线路
        /// </summary>
        [JsonIgnore]
        public List<IdName> Lines { get; set; } = new List<IdName>();
    }
}
