/*
 * The difference-list request posts a CommodityInfo-derived object that adds paging, the
 * difference type ("1" or "2" per its comment) and a weight-threshold flag. It also adds a
 * search_value that raises change notifications, so the request object can be bound directly to a
 * search box. The reply's data is deserialized as GetStockCommodityList. GetDiffCommodityList here
 * wraps a list of CommodityDetail under list.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取差异商品列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getDiffCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetDiffCommodityListReq : CommodityInfo
    {
        /// <summary>
        /// 分页显示数量
        /// </summary>
        public string pageSize { get; set; }

        /// <summary>
        /// 当前是第几页
        /// </summary>
        public string page { get; set; }
        /// <summary>
        /// 排单不足(拣货不足)标识
        /// 1-排单不足 2-拣货不足
        /// </summary>
        public string diff_type { get; set; }
        /// <summary>
        /// 分拣重量异常车间控制位
        /// </summary>
        public string sort_threshold_status { get; set; }
        /// <summary>
        /// Backing field for search_value. Write through the property so the bound search box sees
        /// the change.
        /// </summary>
        private string _search_value;
        /// <summary>
        /// 搜索输入框的值
        /// </summary>
        public string search_value
        {
            get
            {
                return _search_value;
            }
            set
            {
                _search_value = value;
                // RaisePropertyChanged comes from the base type. It fires on every assignment,
                // including when the value is unchanged or is set while the request is being
                // filled in.
                RaisePropertyChanged(nameof(search_value));
            }
        }
    }

    /// <summary>
    /// 获取差异商品列表响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getDiffCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetDiffCommodityListResp : RespBase
    {
        /// <summary>
        /// 数据data
        /// </summary>
        public GetStockCommodityList data { get; set; }
    }

    /// <summary>
    /// 差异商品列表数据
    /// </summary>
    public class GetDiffCommodityList
    {
        /// <summary>
       /// 订单列表
       /// </summary>
        public ObservableCollection<CommodityDetail> list { get; set; }
    }
}
