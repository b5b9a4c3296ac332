/*
 * Replacement for the SmartThreadPool package, which is not served here; holds only the members
 * ThreadPoolService calls (the constructor, MaxThreads and QueueWorkItem), handing the work on to
 * System.Threading.ThreadPool. At most MaxThreads items run at once; the rest wait in one queue
 * per priority, and a finishing item's thread takes the next waiting item of the highest
 * priority, first in first out within a priority. Lowering MaxThreads takes effect as running
 * items finish. Nothing reads a callback's return value, and an exception it throws is
 * swallowed so that it cannot end the process from a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    public class SmartThreadPool
    {
        private const int DefaultMaxThreads = 25;

        private readonly object _lock = new object();
        private readonly Queue<(WorkItemCallback Callback, object State)>[] _queues;
        private int _maxThreads = DefaultMaxThreads;
        private int _running;

        public SmartThreadPool()
        {
            _queues = new Queue<(WorkItemCallback, object)>[(int)WorkItemPriority.Highest + 1];
            for (int i = 0; i < _queues.Length; i++)
            {
                _queues[i] = new Queue<(WorkItemCallback, object)>();
            }
        }

        /// <summary>The largest number of work items that run at the same time; at least 1.</summary>
        public int MaxThreads
        {
            get
            {
                lock (_lock)
                {
                    return _maxThreads;
                }
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "MaxThreads must be at least 1.");
                }
                lock (_lock)
                {
                    _maxThreads = value;
                    Dispatch();
                }
            }
        }

        public void QueueWorkItem(WorkItemCallback callback, object state, WorkItemPriority priority)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            if (priority < WorkItemPriority.Lowest || priority > WorkItemPriority.Highest)
            {
                throw new ArgumentOutOfRangeException(nameof(priority), priority, "Unknown work-item priority.");
            }
            lock (_lock)
            {
                _queues[(int)priority].Enqueue((callback, state));
                Dispatch();
            }
        }

        // Called under _lock: starts waiting items on the thread pool while there is room.
        private void Dispatch()
        {
            while (_running < _maxThreads && TryDequeue(out var item))
            {
                _running++;
                ThreadPool.QueueUserWorkItem(_ => Run(item));
            }
        }

        // Runs an item, then keeps taking waiting items on the same pool thread until the queue
        // is empty or the pool is over its (possibly lowered) limit.
        private void Run((WorkItemCallback Callback, object State) item)
        {
            while (true)
            {
                try
                {
                    item.Callback(item.State);
                }
                catch (Exception)
                {
                }
                lock (_lock)
                {
                    if (_running > _maxThreads || !TryDequeue(out item))
                    {
                        _running--;
                        return;
                    }
                }
            }
        }

        // Called under _lock.
        private bool TryDequeue(out (WorkItemCallback Callback, object State) item)
        {
            for (int i = _queues.Length - 1; i >= 0; i--)
            {
                if (_queues[i].Count > 0)
                {
                    item = _queues[i].Dequeue();
                    return true;
                }
            }
            item = default;
            return false;
        }
    }
}
