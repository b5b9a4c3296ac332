using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 根据关键字获取商品列表(支持模糊搜索，最大显示10数据)
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/ajaxGetCommodity", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetAutoCompleteCommodityReq : ReqBase
    {
        /// <summary>
        /// 查询编码
        /// </summary>
        public string query { get; set; }
    }

    /// <summary>
    /// 根据关键字获取商品列表(支持模糊搜索，最大显示10数据)响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/ajaxGetCommodity", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetAutoCompleteCommodityResp : RespBase
    {
        /// <summary>
        /// 数据data
        /// </summary>
        public AutoCompleteCommodityList data { get; set; }
    }
    /// <summary>
    /// 数据
    /// </summary>
    public class AutoCompleteCommodityList
    {
        /// <summary>
        /// 显示商品信息列表
        /// </summary>
        public ObservableCollection<AutoCompleteCommodity> commodities { get; set; }
    }
    /// <summary>
    /// 显示商品信息
    /// </summary>
    public class AutoCompleteCommodity : ModelBase
    {
        /// <summary>
        /// 商品id
        /// </summary>
        public string commodity_id { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string commodity_name { get; set; }
        /// <summary>
        /// 一级分类
        /// </summary>
        public string category_name { get; set; }

        /// <summary>
        /// 二级分类
        /// </summary>
        public string category2_name { get; set; }

        /// <summary>
        /// 一级分类/二级分类 全称
        /// </summary>
        public string CategoryFullName => category_name + "/" + category2_name;
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
    }

}
