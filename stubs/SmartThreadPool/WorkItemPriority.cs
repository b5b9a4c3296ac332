/*
 * Replacement for the SmartThreadPool package, which is not served here; the priorities
 * HttpManager and ThreadPoolService pass to QueueWorkItem. They order the pool's queue only; the
 * .NET thread-pool threads that run the items keep their normal thread priority.
 */
namespace Amib.Threading
{
    public enum WorkItemPriority
    {
        Lowest,
        BelowNormal,
        Normal,
        AboveNormal,
        Highest
    }
}
