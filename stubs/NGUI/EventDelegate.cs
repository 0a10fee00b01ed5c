// Stands in for NGUI's EventDelegate: a list entry wrapping a void() callback. Set/Add fill a list,
// Execute runs a list's callbacks in order (one-shot entries are dropped after they run).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback _callback;
	internal bool oneShot;

	public EventDelegate(Callback call)
	{
		_callback = call;
	}

	internal bool Matches(Callback call)
	{
		return _callback != null && _callback.Equals(call);
	}

	internal void Invoke()
	{
		if (_callback != null) _callback();
	}

	/// <summary>Replaces whatever the list held with this callback (null leaves the list empty).</summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		if (callback != null) list.Add(new EventDelegate(callback));
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		Add(list, callback, false);
	}

	/// <summary>Appends the callback unless the same one is already in the list.</summary>
	public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Matches(callback))
			{
				del.oneShot = del.oneShot && oneShot;
				return;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		added.oneShot = oneShot;
		list.Add(added);
	}

	/// <summary>Runs every callback of the list in order. A callback may change the list while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Invoke();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}
}
