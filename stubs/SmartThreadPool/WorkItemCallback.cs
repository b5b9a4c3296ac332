/*
 * Replacement for the SmartThreadPool package, which is not served here; the callback type
 * ThreadPoolService and HttpManager queue, run on a .NET thread-pool thread.
 */
namespace Amib.Threading
{
    /// <summary>A work item: receives the state object it was queued with.</summary>
    public delegate object WorkItemCallback(object state);
}
