/*
 * Search source contract: free-text search or lookup by key, both returning SearchResult.
 */
using ZensaLix.UIResources.Models;
namespace ZensaLix.UIResources.Interfaces
{
    public interface ISearchDataProvider
    {
        SearchResult DoSearch(string searchTerm);
        SearchResult SearchByKey(object Key);
    }
}
