using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the popups one at a time: when none is on screen, the waiting popup with the highest
/// priority goes next, the earliest arrival among equal priorities. Popups below the minimum
/// priority wait until SetMinPriority lowers it. A loading popup on screen only says the game waits: a popup with
/// something to say ends it, as a failed call may never dismiss it.
/// </summary>
public class TRN2PopUpManager : MonoBehaviour
{
	static TRN2PopUpManager instance;

	List<TRN2PopUp> queue = new List<TRN2PopUp>();
	TRN2PopUp current;
	int minPriority = 0;

	public static TRN2PopUpManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("TRN2PopUpManager").AddComponent<TRN2PopUpManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The popup on screen, or null.
	/// </summary>
	public TRN2PopUp Current
	{
		get { return current; }
	}

	public void Show(TRN2PopUp _popUp)
	{
		queue.Add(_popUp);
		ShowNext();
	}

	public void SetMinPriority(int _minPriority)
	{
		minPriority = _minPriority;
		ShowNext();
	}

	public void Remove(TRN2PopUp _popUp)
	{
		queue.Remove(_popUp);
	}

	public void OnPopUpGone(TRN2PopUp _popUp)
	{
		if(current == _popUp)
		{
			current = null;
		}
		ShowNext();
	}

	void ShowNext()
	{
		if(current is LoadingPopUp && queue.Exists(p => !(p is LoadingPopUp) && p.priority >= minPriority))
		{
			current.Dismiss(null);
		}
		if(current != null)
		{
			return;
		}
		TRN2PopUp next = null;
		foreach(TRN2PopUp p in queue)
		{
			if(p.priority >= minPriority && (next == null || p.priority > next.priority))
			{
				next = p;
			}
		}
		if(next != null)
		{
			queue.Remove(next);
			current = next;
			next.Open();
		}
	}
}
