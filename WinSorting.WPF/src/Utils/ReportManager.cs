/*
 * Hands messages between parts of the program that do not know each other: a sender posts an
 * object of some type, and every listener added for that type is called with it on the sender's
 * thread, in the order the listeners were added.
 */
using System;
using System.Collections.Generic;

namespace WinSorting.WPF.Utils
{
    public class ReportManager
    {
        public static ReportManager Instance { get; } = new ReportManager();

        private readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

        public void AddListener<T>(Action<T> listener)
        {
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(typeof(T), out var list))
                    _listeners[typeof(T)] = list = new List<Delegate>();
                list.Add(listener);
            }
        }

        public void Send<T>(T message)
        {
            Delegate[] listeners;
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(typeof(T), out var list))
                    return;
                listeners = list.ToArray();
            }
            foreach (Action<T> listener in listeners)
                listener(message);
        }
    }
}
