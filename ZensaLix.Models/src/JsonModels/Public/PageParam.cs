/*
 * Holds four integer paging values: page, total_page, page_size and count.
 */
namespace ZensaLix.Models.JsonModels.Public
{
    public class PageParam
    {
        public int page { get; set; }
        public int total_page { get; set; }
        public int page_size { get; set; }
        public int count { get; set; }
    }
}
