using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRex
{
	public static class ModelBinder
	{
		private static readonly Dictionary<string, List<Action<object>>> _bindings = new Dictionary<string, List<Action<object>>>();
		private static DelayRunner _runner;

		public static void BindProp(string key, Action<object> handler)
		{
			List<Action<object>> handlers;
			if (!_bindings.TryGetValue(key, out handlers))
			{
				handlers = new List<Action<object>>();
				_bindings.Add(key, handlers);
			}
			if (!handlers.Contains(handler))
			{
				handlers.Add(handler);
			}
		}

		public static void UnbindProp(string key, Action<object> handler)
		{
			List<Action<object>> handlers;
			if (_bindings.TryGetValue(key, out handlers))
			{
				handlers.Remove(handler);
			}
		}

		public static void OnPropChanged(string key, object changeValue = null, float delay = 0f)
		{
			if (delay > 0f)
			{
				if (_runner == null)
				{
					GameObject go = new GameObject("ModelBinder");
					UnityEngine.Object.DontDestroyOnLoad(go);
					_runner = go.AddComponent<DelayRunner>();
				}
				_runner.StartCoroutine(NotifyLater(key, changeValue, delay));
				return;
			}
			Notify(key, changeValue);
		}

		private static IEnumerator NotifyLater(string key, object changeValue, float delay)
		{
			yield return new WaitForSeconds(delay);
			Notify(key, changeValue);
		}

		private static void Notify(string key, object changeValue)
		{
			List<Action<object>> handlers;
			if (_bindings.TryGetValue(key, out handlers))
			{
				foreach (Action<object> handler in handlers.ToArray())
				{
					handler(changeValue);
				}
			}
		}

		private class DelayRunner : MonoBehaviour
		{
		}
	}
}
