using ZensaLix.Models.JsonModels.Sort;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.LocalModels.Sorting
{
    /// <summary>
    /// 分拣单操作接口
    /// </summary>
    public interface ISorttingOperate
    {
        /// <summary>
        /// 分拣提交完成后回调
        /// </summary>
        void SortingSubmitCompleted(string commodityID);

        /// <summary>
        /// 商品清单
        /// </summary>
        ObservableCollection<CommodityDetail> CommodityList { get; set; }

        /// <summary>
        /// 统计数据
        /// </summary>
        void CalcSumData();
    }
}
