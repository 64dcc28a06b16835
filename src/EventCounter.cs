/*
 * Counts increments and decrements from outside callers, and raises an event the moment the count
 * lands on a target value.
 */
using UnityEngine;
using UnityEngine.Events;


public class EventCounter : MonoBehaviour {

	public UnityEvent _eventWhenCounterReached;
	public int _targetCount = 5;
	public int _initialCount = 0;
	public bool _resetCounterOnDisable = false;

	int _counter;

	void OnDisable()
	{
		if (_resetCounterOnDisable)
		{
			_counter = _initialCount;
		}
	}

	void Awake()
	{
		_counter = _initialCount;
	}

	public void IncrementCounter()
	{
		counter++;
	}

	public void DecrementCounter()
	{
		counter--;
	}

	public int counter
	{
		get { return _counter; }
		set
		{
			// Once the target is hit the count freezes, until OnDisable resets it if that option
			// is set. With target 5 and count 4, one increment fires the event and later calls do
			// nothing. A count that starts at the target never fires.
			if (_counter != _targetCount)
			{
				_counter = value;
				if (_counter == _targetCount)
				{
					_eventWhenCounterReached.Invoke();
				}
			}
		}
	}


}
