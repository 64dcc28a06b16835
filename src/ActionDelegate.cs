using System;
using System.Collections.Generic;

/// <summary>
/// The game's event list. Handlers are added with += (or AddAction) and removed with -= (or
/// RemoveAction), and the list is raised through the Invoke extensions in ActionDelegateOverride,
/// which walk _actions in the order the handlers were added.
///
/// While the list is locked (an Invoke is walking it), _actions is never changed: adds, removes
/// and Clear are held back and applied in the order they were made once the last Unlock comes.
/// So a handler removed during a raise is still called in that raise, and a handler added during
/// a raise is first called in the next one. Locks nest: a handler that raises the same list again
/// locks it a second time, and the held-back changes wait for the outer Unlock.
///
/// Like a multicast delegate, the same handler can be added twice and is then called twice; each
/// remove takes away one copy. Null handlers are not added.
///
/// Not serializable: a class holding one in saved data marks the field [NonSerialized] and
/// rebuilds it after loading.
/// </summary>
public class ActionDelegate<T> where T : class
{
	public List<T> _actions = new List<T>();

	private int _lockCount;

	private List<PendingChange> _pendingChanges = new List<PendingChange>();

	private enum ChangeType
	{
		ADD,
		REMOVE,
		CLEAR
	}

	private struct PendingChange
	{
		public ChangeType type;
		public T action;
	}

	public void AddAction(T action)
	{
		if (action == null)
		{
			return;
		}
		if (_lockCount > 0)
		{
			_pendingChanges.Add(new PendingChange { type = ChangeType.ADD, action = action });
		}
		else
		{
			_actions.Add(action);
		}
	}

	/// <summary>
	/// Removes the first copy of the handler; a handler that is not in the list is ignored.
	/// </summary>
	public void RemoveAction(T action)
	{
		if (action == null)
		{
			return;
		}
		if (_lockCount > 0)
		{
			_pendingChanges.Add(new PendingChange { type = ChangeType.REMOVE, action = action });
		}
		else
		{
			_actions.Remove(action);
		}
	}

	public void Clear()
	{
		if (_lockCount > 0)
		{
			_pendingChanges.Add(new PendingChange { type = ChangeType.CLEAR });
		}
		else
		{
			_actions.Clear();
		}
	}

	public void Lock()
	{
		_lockCount++;
	}

	/// <summary>
	/// The last Unlock applies the held-back changes. An Unlock without a Lock does nothing.
	/// </summary>
	public void Unlock()
	{
		if (_lockCount == 0)
		{
			return;
		}
		_lockCount--;
		if (_lockCount > 0 || _pendingChanges.Count == 0)
		{
			return;
		}

		// Taken out first, so changes made while these are applied start a new list.
		List<PendingChange> changes = _pendingChanges;
		_pendingChanges = new List<PendingChange>();
		foreach (PendingChange change in changes)
		{
			switch (change.type)
			{
				case ChangeType.ADD:
					_actions.Add(change.action);
					break;
				case ChangeType.REMOVE:
					_actions.Remove(change.action);
					break;
				case ChangeType.CLEAR:
					_actions.Clear();
					break;
			}
		}
	}

	/// <summary>
	/// Adds to this same list and returns it, so every holder of the list sees the handler. A null
	/// list (for example a field left unset after loading) gets a new one.
	/// </summary>
	public static ActionDelegate<T> operator +(ActionDelegate<T> actionDelegate, T action)
	{
		if (actionDelegate == null)
		{
			actionDelegate = new ActionDelegate<T>();
		}
		actionDelegate.AddAction(action);
		return actionDelegate;
	}

	public static ActionDelegate<T> operator -(ActionDelegate<T> actionDelegate, T action)
	{
		if (actionDelegate != null)
		{
			actionDelegate.RemoveAction(action);
		}
		return actionDelegate;
	}
}
