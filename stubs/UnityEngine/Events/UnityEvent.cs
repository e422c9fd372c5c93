// Stands in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction), listeners called on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> _calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { _calls.Add(call); }
		public void Invoke() { foreach (var c in _calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
		public void Invoke(T0 arg0) { foreach (var c in _calls.ToArray()) c(arg0); }
	}
}
