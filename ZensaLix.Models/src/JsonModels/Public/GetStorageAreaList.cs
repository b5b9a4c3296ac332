/*
 * Holds the request and reply for the storage area list, plus StorageArea, a row model with a
 * selection flag for the screen. The request filters by storage_id and area_name and asks for 999
 * rows per page unless page_size is changed. The reply's data holds the list and an untyped
 * pageParams value.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ListPageParams = System.Collections.Generic.IDictionary<string, object>;
using Newtonsoft.Json;

namespace ZensaLix.Models.JsonModels.Public
{
    /// <summary>
    /// 分拣-库区列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getStorageAreaList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetStorageAreaListReq: ReqBase
    {
        public string storage_id { get; set; }
        public string area_name { get; set; }
        public int page_size { get; set; } = 999;
    }
    /// <summary>
    /// 分拣-库区列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getStorageAreaList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetStorageAreaListResp: RespBase
    {
        public GetStorageAreaList data { get; set; }
    }


    public class GetStorageAreaList
    {
        public ObservableCollection<StorageArea> list { get; set; }
        /// <summary>
        /// pageParams is typed object, so the reply may give it any JSON shape, and it must be
        /// inspected before use.
        /// </summary>
        public object pageParams { get; set; }
    }

    public class StorageArea: ModelBase
    {
        public string id { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public string storage_id { get; set; }
        public string description { get; set; }
        public string create_time { get; set; }
        public string status { get; set; }
        public string storage_id_name { get; set; }

        private bool _isSelected;

        /// <summary>
        /// JsonIgnore keeps the selection flag out of JSON, so it is neither sent nor read from
        /// replies. It raises change notification for bound controls.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged();
            }
        }

    }
}
