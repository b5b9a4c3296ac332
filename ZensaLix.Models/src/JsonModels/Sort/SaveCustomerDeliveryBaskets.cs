/*
 * The save request sends basket counts as a single string in content. SaveCustomerDeliveryBasket
 * describes one order, basket and count entry. The request type never references those entries, so
 * turning them into the content text happens outside these types.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 保存客户配送筐数量
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/updateBasketAmount", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SaveCustomerDeliveryBasketsReq : ReqBase
    {
        /// <summary>
        /// 提交内容
        /// </summary>
        public string content { get; set; }
    }

    /// <summary>
    /// 客户配送筐数量
    /// </summary>
    public class SaveCustomerDeliveryBasket
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="order_id"></param>
        /// <param name="basket_id"></param>
        /// <param name="amount"></param>
        public SaveCustomerDeliveryBasket(string order_id, string basket_id, int amount)
        {
            // This is the only constructor, so Newtonsoft.Json, when it reads one of these, calls
            // it and matches parameter names to JSON keys. Because amount is an int, a fractional
            // count in JSON fails to convert.
            this.order_id = order_id;
            this.basket_id = basket_id;
            this.amount = amount;
        }
        /// <summary>
        /// 订单ID
        /// </summary>
        public string order_id { get; set; }
        /// <summary>
        /// 篮子Id
        /// </summary>
        public string basket_id { get; set; }
        /// <summary>
        /// 实际数量
        /// </summary>
        public int amount { get; set; }
    }


}
