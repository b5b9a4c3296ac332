/*
 * Lists pre-packing goods for a delivery date and store, one page at a time. Each item carries the
 * planned amount (num), the packed amount (packaged_num), the number of portions packed and a
 * unit, all as strings, and derives display lines from them on every read without change
 * notifications. Line1 to Line4 join the raw strings without parsing: num "100" and unit "kg" give
 * Line1 "预打包数量：100kg" and Line4 "120/100" when packaged_num is "120". Line5 and OverTheAmount
 * parse both amounts through ToDecimal. With those numbers, Line5 shows -20kg unpacked and
 * OverTheAmount is true, which means more was packed than planned.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取商品列表
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/list", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPrepareSortingCommodityListReq : ReqBase
    {
        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }

        /// <summary>
        /// 库房id
        /// </summary>
        public string store_id { get; set; }

        /// <summary>
        /// 查询编码
        /// </summary>
        public string commodity_query { get; set; }

        /// <summary>
        /// 分页显示数量
        /// </summary>
        public string pageSize { get; set; }

        /// <summary>
        /// 当前是第几页
        /// </summary>
        public string page { get; set; }
    }

    /// <summary>
    /// 获取商品列表响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/list", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPrepareSortingCommodityListResp : RespBase
    {
        /// <summary>
        /// 数据data
        /// </summary>
        public PrepareSortingCommodityList data { get; set; }
    }
    /// <summary>
    /// 数据
    /// </summary>
    public class PrepareSortingCommodityList
    {
        /// <summary>
        /// 预打包商品信息列表
        /// </summary>
        public ObservableCollection<PrepareSortingCommodity> list { get; set; }
    }
    /// <summary>
    /// 预打包商品信息
    /// </summary>
    public class PrepareSortingCommodity : ModelBase
    {
        /// <summary>
        /// 打包记录主键Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 商品id
        /// </summary>
        public string commodity_id { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 打包数量
        /// </summary>
        public string num { get; set; }
        /// <summary>
        /// 已打包数量
        /// </summary>
        public string packaged_num { get; set; }
        /// <summary>
        /// 已包装份数
        /// </summary>
        public string package_amount { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 预打包状态
        /// 0未打包 1正常 2溢包 
        /// </summary>
        public string package_status { get; set; }

        /// <summary>
        /// 预打包数量：1份/100Kg
        /// </summary>
        public string Line1 => $"预打包数量：{num+unit}";

        /// <summary>
        /// 已打包数量：100Kg
        /// </summary>
        public string Line2 => $"已打包数量：{packaged_num + unit}";

        /// <summary>
        /// 已包装份数：1份
        /// </summary>
        public string Line3 => $"已包装份数：{package_amount}份";

        /// <summary>
        /// 显示字符串
        /// </summary>
        public string Line4=> $"{packaged_num}/{num}";

        #region 溢包与否
        /// <summary>
        /// 显示字符串
        /// </summary>
        public string Line5 => $"未打包数量：{ToDecimal(num) - ToDecimal(packaged_num)}{unit}";

        /// <summary>
        /// string转decimal
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static decimal ToDecimal(string input)
        {
            // A missing amount counts as 0. With num "100" and packaged_num null, Line5 shows 100
            // unpacked and OverTheAmount is false.
            if (string.IsNullOrEmpty(input))
                return 0;

            decimal output;
            // The success flag is discarded, so unparseable text counts as 0 and does not raise an
            // error. The text is read with the current culture's number format.
            decimal.TryParse(input, out output);
            // Returns 0 in every failure case. Callers therefore cannot tell a real zero from bad
            // input, and an unreadable packaged_num makes the item look entirely unpacked.
            return output;
        }

        /// <summary>
        /// 已经溢包
        /// </summary>
        public bool OverTheAmount => ToDecimal(num) - ToDecimal(packaged_num) < 0;
        #endregion

    }
}
