using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取拣货分拣订单数据 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/ScanSortCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class ScanSortCommodityDetailReq : ReqBase
    {
        /// <summary>
        ///   父级Id
        /// </summary>
        public string parent_id { get; set; }

        /// <summary>
        ///   配送日期
        /// </summary>
        public string delivery_date { get; set; }

        /// <summary>
        ///   0 不限 1定量 2 不定量
        /// </summary>
        public string standard_status { get; set; }

        /// <summary>
        ///   商品编码
        /// </summary>
        public string commodity_code { get; set; }

        /// <summary>
        ///   商品名称
        /// </summary>
        public string commodity_name { get; set; }

        /// <summary>
        ///   客户名称
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        ///   配送线路
        /// </summary>
        public string line_id { get; set; }

        /// <summary>
        ///   商品分类1
        /// </summary>
        public string category_id { get; set; }

        /// <summary>
        ///   商品分类2
        /// </summary>
        public string category_id2 { get; set; }

        /// <summary>
        ///   分页显示数量
        /// </summary>
        public string pageSize { get; set; }

        /// <summary>
        ///   当前是第几页
        /// </summary>
        public string page { get; set; }

        /// <summary>
        ///   搜索框内容
        /// </summary>
        public string search_value { get; set; }
        /// <summary>
        ///   供应商ID
        /// </summary>
        public string provider_id { get; set; }

        /// <summary>
        ///   排序状态：0 全部，1 只看已排，2 只看未排，3只看不足
        /// </summary>
        public string sort_status { get; set; }
        /// <summary>
        /// 重点排序状态：0全部|全部(不传0值)，1锁定|重点关注，2非锁定|非重点关注 
        /// </summary>
        public string focus_on_sorting { get; set; }

        /// <summary>
        /// 配送时间  
        /// </summary>
        public string delivery_time { get; set; }
        /// <summary>
        /// 库房id
        /// </summary>
        public string store_id { get; set; }
        /// <summary>
        /// 	库区id，如果该参数有值的话，不带入store_id，传入此参数
        /// </summary>
        public string store_area_id { get; set; }
        /// <summary>
        /// 批量零散 分拣时，需要传此参数，如果不是批量分拣的话，为空即可
        /// 1.批量分拣：在进入采购单拣货界面时传入，
        /// 2.单品分拣：不必传入
        /// 3.零散打包：代表是否按单品分类归类传入 0为不含默认配置 1为含单品分拣  2 含多品分拣
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 批量分拣时，需要传此参数，如果不是批量分拣的话，为空即可
        /// 1.批量分拣：在进入采购单拣货界面时传入，
        /// 2.单品分拣：不必传入
        /// 3.零散打包：进入拣货页面时，传入加工单内的加工材料的id
        /// </summary>
        public string order_commodity_code { get; set; }

        /// <summary>
        /// 0 按商品名 1 按品类 2 按供应商 3 按配送员 优先级 ：1商品名称=》2品类=》3供应商=》4配送员
        /// </summary>
        public string sort_by { get; set; }

        /// <summary>
        /// 商品领取方式id
        /// </summary>
        public string rece_style_id { get; set; }

        /// <summary>
        /// 订单销售组id
        /// </summary>
        public string group_id { get; set; }
        /// <summary>
        /// 订单标记id
        /// </summary>
        public string user_tag { get; set; }
    }

    /// <summary>
    /// 获取拣货分拣订单数据 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/ScanSortCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class ScanSortCommodityDetailResp : RespBase
    {
        /// <summary>
        /// data
        /// </summary>
        public List<ScanSortCommodityDetail> data { get; set; }
    }
    /// <summary>
    /// 拣货分拣子项商品数据
    /// </summary>
    public class ScanSortCommodityDetail
    {
        /// <summary>
        /// 分类商品列表
        /// </summary>
        public ObservableCollection<CommodityDetail> data { get; set; }

        /// <summary>
        /// 商品明细列表
        /// </summary>
        public ObservableCollection<UnitInfo> unit_summary_list { get; set; }

        /// <summary>
        /// 商品统计
        /// </summary>
        public SumData sum_data { get; set; }
        /// <summary>
        /// 服务端暂时没用的字符串 ，暂时保留 1-12-20
        /// </summary>
        public string current_stock { get; set; }
        /// <summary>
        /// 固定unit 
        /// </summary>
        public string unit { get; set; }

    }
}
