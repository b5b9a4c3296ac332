/*
 * What an ISearchDataProvider hands back from a search.
 */
namespace ZensaLix.UIResources.Models
{
    public class SearchResult
    {
    }
}
