using System;
using Pridavex.GarneMex.API;

/// <summary>
/// Makes the IEventDispatcher behind ConfigurationBuilder.SetDispatcher and
/// PridavexClient.UpdateDispatcher: the default one, or one over the platform's UI dispatcher.
/// </summary>
internal static class DispatcherFactory
{
	/// <summary>
	/// The default dispatcher, which runs callbacks on the raising thread.
	/// </summary>
	internal static IEventDispatcher CreateInstance()
	{
		return new DefaultEventDispatcher();
	}

	/// <summary>
	/// A dispatcher that posts every callback to the dispatcher of the given UI object.
	/// </summary>
	internal static IEventDispatcher CreateInstance(System.Windows.DependencyObject dependencyObject)
	{
		if (dependencyObject == null)
		{
			throw new ArgumentNullException("dependencyObject");
		}
		return CreateInstance(dependencyObject.Dispatcher);
	}

	/// <summary>
	/// A dispatcher that posts every callback to the given platform dispatcher.
	/// </summary>
	internal static IEventDispatcher CreateInstance(System.Windows.Threading.Dispatcher dispatcher)
	{
		if (dispatcher == null)
		{
			throw new ArgumentNullException("dispatcher");
		}
		return new PlatformEventDispatcher(dispatcher);
	}

	/// <summary>
	/// Posts callbacks with Dispatcher.BeginInvoke, so they run later on the dispatcher's thread.
	/// An exception thrown there cannot reach the raising client any more; it is logged.
	/// </summary>
	private sealed class PlatformEventDispatcher : IEventDispatcher
	{
		private readonly System.Windows.Threading.Dispatcher dispatcher;

		internal PlatformEventDispatcher(System.Windows.Threading.Dispatcher dispatcher)
		{
			this.dispatcher = dispatcher;
		}

		public void Invoke(ActionCallback callback)
		{
			if (callback != null)
			{
				Post(delegate { callback(); });
			}
		}

		public void Invoke<T>(T callback, Action<T> action)
		{
			if (action != null)
			{
				Post(delegate { action(callback); });
			}
		}

		public void Invoke<T>(EventHandler<T> eventHandler, object sender, T eventArgs) where T : EventArgs
		{
			if (eventHandler != null)
			{
				Post(delegate { eventHandler(sender, eventArgs); });
			}
		}

		private void Post(Action action)
		{
			this.dispatcher.BeginInvoke(delegate
			{
				try
				{
					action();
				}
				catch (Exception exception)
				{
					Log.WriteInfo(exception);
				}
			});
		}
	}
}
