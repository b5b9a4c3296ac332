using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 删除用户框
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/deleteUserBasket", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class DeleteUserBasketReq : ReqBase
    {
        /// <summary>
        /// 用户框Id
        /// </summary>
        public string user_basket_id { get; set; }
    }
}
