/*
 * Identifies which sorting module is in use: product sorting or customer sorting.
 */
namespace WinSorting.WPF.Controls
{
    public enum ModuleNames
    {
        /// <summary>
        /// 商品分拣
        /// </summary>
        ProductSorting,
        /// <summary>
        /// 客户分拣
        /// </summary>
        CustomerSorting,
    }
}
