/*
 * Runs an action on the UI thread: at once when already there or when no application is running,
 * otherwise through the application's dispatcher.
 */
using System;
using System.Windows;

namespace ZensaLix.Utils
{
	public static class DispatcherUtils
	{
		public static void Invoke(Action action)
		{
			var dispatcher = Application.Current?.Dispatcher;
			if (dispatcher == null || dispatcher.CheckAccess())
				action();
			else
				dispatcher.Invoke(action);
		}

		public static void BeginInvoke(Action action)
		{
			var dispatcher = Application.Current?.Dispatcher;
			if (dispatcher == null)
				action();
			else
				dispatcher.BeginInvoke(action);
		}
	}
}
