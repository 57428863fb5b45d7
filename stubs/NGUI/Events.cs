// Stand-in for NGUI (events: EventDelegate and UIEventTrigger). A delegate list is run with
// EventDelegate.Execute; one-shot delegates leave the list once run.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	public bool oneShot = false;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool isValid { get { return mCallback != null; } }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	// Runs each delegate of the list in order.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del.oneShot) list.RemoveAt(i);
			else ++i;
			del.Execute();
		}
	}

	// Adds the callback unless the list already holds it; gives the list's delegate for it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate existing in list)
			if (existing.mCallback == callback) return existing;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	// Makes the callback the list's only delegate.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.mCallback == callback) > 0;
	}
}

// Runs its lists when the matching event reaches it; a click is the OnClick message.
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { EventDelegate.Execute(onClick); }
}
