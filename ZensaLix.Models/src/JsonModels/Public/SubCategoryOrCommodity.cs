/*
 * Pairs a parent_id with a category_id2 value, both kept as plain strings.
 */
namespace ZensaLix.Models.JsonModels.Public
{
    public class SubCategoryOrCommodity
    {
        /// <summary>
        /// 父类
        /// </summary>
        public string parent_id { get; set; }
        /// <summary>
        /// 子类
        /// </summary>
        public string category_id2 { get; set; }
    }
}
