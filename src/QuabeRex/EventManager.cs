/*
 * Keeps a static registry of named events, each mapping to handlers of zero to three arguments.
 * Registering adds a handler once per name, and unregistering removes it and drops names left with
 * no handlers. Executing calls, in registration order, every handler whose delegate type matches
 * the arguments sent, and logs the others.
 */
using System;
using System.Collections.Generic;

namespace QuabeRex
{
	public static class EventManager
	{
		/// <summary>
		/// One list per name may mix delegate types, since all the register overloads store into it
		/// as Delegate.
		/// </summary>
		private static readonly Dictionary<string, List<Delegate>> _events = new Dictionary<string, List<Delegate>>();

		public static void RegisterEvent(string eventName, Action handler)
		{
			Register(eventName, handler);
		}

		public static void RegisterEvent<T>(string eventName, Action<T> handler)
		{
			Register(eventName, handler);
		}

		public static void RegisterEvent<T1, T2>(string eventName, Action<T1, T2> handler)
		{
			Register(eventName, handler);
		}

		public static void RegisterEvent<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler)
		{
			Register(eventName, handler);
		}

		public static void UnregisterEvent(string eventName, Action handler)
		{
			Unregister(eventName, handler);
		}

		public static void UnregisterEvent<T>(string eventName, Action<T> handler)
		{
			Unregister(eventName, handler);
		}

		public static void UnregisterEvent<T1, T2>(string eventName, Action<T1, T2> handler)
		{
			Unregister(eventName, handler);
		}

		public static void ExecuteEvent(string eventName)
		{
			foreach (Delegate handler in Handlers(eventName))
			{
				Action action = handler as Action;
				if (action != null)
				{
					action();
				}
				else
				{
					LogMismatch(eventName, handler);
				}
			}
		}

		public static void ExecuteEvent<T>(string eventName, T arg)
		{
			foreach (Delegate handler in Handlers(eventName))
			{
				// A handler registered under the same name with other argument types fails this
				// cast, for example an Action<int> fired with a string, and is logged instead of
				// called.
				Action<T> action = handler as Action<T>;
				if (action != null)
				{
					action(arg);
				}
				else
				{
					LogMismatch(eventName, handler);
				}
			}
		}

		public static void ExecuteEvent<T1, T2>(string eventName, T1 arg1, T2 arg2)
		{
			foreach (Delegate handler in Handlers(eventName))
			{
				Action<T1, T2> action = handler as Action<T1, T2>;
				if (action != null)
				{
					action(arg1, arg2);
				}
				else
				{
					LogMismatch(eventName, handler);
				}
			}
		}

		public static void ExecuteEvent<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (Delegate handler in Handlers(eventName))
			{
				Action<T1, T2, T3> action = handler as Action<T1, T2, T3>;
				if (action != null)
				{
					action(arg1, arg2, arg3);
				}
				else
				{
					LogMismatch(eventName, handler);
				}
			}
		}

		private static void Register(string eventName, Delegate handler)
		{
			if (handler == null)
			{
				return;
			}
			List<Delegate> handlers;
			if (!_events.TryGetValue(eventName, out handlers))
			{
				handlers = new List<Delegate>();
				_events.Add(eventName, handlers);
			}
			// The duplicate check uses delegate equality, so the same method on the same object
			// registered twice is called once.
			if (!handlers.Contains(handler))
			{
				handlers.Add(handler);
			}
		}

		private static void Unregister(string eventName, Delegate handler)
		{
			List<Delegate> handlers;
			if (handler != null && _events.TryGetValue(eventName, out handlers))
			{
				handlers.Remove(handler);
				if (handlers.Count == 0)
				{
					// Empty lists are removed, so the dictionary only holds names that still have
					// handlers.
					_events.Remove(eventName);
				}
			}
		}

		private static Delegate[] Handlers(string eventName)
		{
			List<Delegate> handlers;
			if (eventName != null && _events.TryGetValue(eventName, out handlers))
			{
				// A copy is returned, so a handler can register or unregister during execution
				// without breaking the loop; such changes take effect from the next execution.
				return handlers.ToArray();
			}
			return new Delegate[0];
		}

		private static void LogMismatch(string eventName, Delegate handler)
		{
			MTDebug.LogError("EventManager: handler " + handler.Method.Name + " of event " + eventName + " does not take the arguments sent");
		}
	}
}
