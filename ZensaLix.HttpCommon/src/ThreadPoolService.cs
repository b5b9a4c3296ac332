/*
 * Queues callbacks on one static SmartThreadPool shared by the whole process; the two shorter
 * overloads forward with Normal priority.
 */
using Amib.Threading;

namespace ZensaLix.HttpCommon
{
    public class ThreadPoolService
    {
        /// <summary>
        /// An instance property over the static pool, so every instance reads and changes the same
        /// thread limit.
        /// </summary>
        public int MaxThread
        {
            get
            {
                return _smartThreadPool.MaxThreads;
            }
            set
            {
                if (value != _smartThreadPool.MaxThreads)
                    _smartThreadPool.MaxThreads = value;
            }
        }

        private static SmartThreadPool _smartThreadPool = new SmartThreadPool();

        public static void QueueWorkItem(WorkItemCallback workItem)
        {
            QueueWorkItem(workItem, null, WorkItemPriority.Normal);
        }

        public static void QueueWorkItem(WorkItemCallback workItem, object obj)
        {
            QueueWorkItem(workItem, obj, WorkItemPriority.Normal);
        }

        public static void QueueWorkItem(WorkItemCallback workItem, object obj, WorkItemPriority priority)
        {
            // Recreates the pool if the static field has been cleared.
            if (_smartThreadPool == null)
                _smartThreadPool = new SmartThreadPool();
            _smartThreadPool.QueueWorkItem(workItem, obj, priority);
        }
    }
}
