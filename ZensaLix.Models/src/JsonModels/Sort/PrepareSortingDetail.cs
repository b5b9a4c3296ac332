/*
 * Fetches the packing log for one id by GET, and the reply wraps the entries under logs. Each
 * entry's detail derives a per-portion size by dividing package_num by num. For example,
 * package_num "10" and num "4" read as "2.5/份X4份". If num is zero, missing or unparseable, the
 * divisor becomes 0 and detail shows 0 as the per-portion size.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取打包记录
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/detail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPrepareSortingDetailReq : ReqBase
    {
        /// <summary>
        /// 查询编码
        /// </summary>
        public string id { get; set; }
    }

    /// <summary>
    /// 获取打包记录响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/detail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetPrepareSortingDetailResp : RespBase
    {
        /// <summary>
        /// 数据data
        /// </summary>
        public PrepareSortingDetailList data { get; set; }
    }
    /// <summary>
    /// 数据
    /// </summary>
    public class PrepareSortingDetailList
    {
        /// <summary>
        /// 打包记录
        /// </summary>
        public ObservableCollection<PrepareSortingDetailModel> logs { get; set; }
    }

    /// <summary>
    /// 打包记录
    /// </summary>
    public class PrepareSortingDetailModel : ModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// 打包数量
        /// </summary>
        public string num { get; set; }
        /// <summary>
        /// 商品Id
        /// </summary>
        public string commodity_id { get; set; }
        /// <summary>
        /// 打包记录主键Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 打包数量
        /// </summary>
        public string package_num { get; set; }

        /// <summary>
        /// 份数
        /// </summary>
        public string detail => $"{(ToDecimal(num) == 0 ? 0 : ToDecimal(package_num)/ ToDecimal(num))}/份X{num}份";

        /// <summary>
        /// string转decimal
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static decimal ToDecimal(string input)
        {
            // Null or empty input returns 0 without parsing.
            if (string.IsNullOrEmpty(input))
                return 0;

            decimal output;
            // The bool result is ignored. On failure TryParse sets output to 0, so text such as
            // "abc" or "3kg" also becomes 0 instead of throwing. Parsing uses the current
            // culture's number format.
            decimal.TryParse(input, out output);
            return output;
        }
    }
}
