/*
 * Holds a value and calls every registered observer with the new value whenever the setter changes
 * it. Assigning an equal value notifies nobody.
 */
using System;
using System.Collections.Generic;

public class AyObservable<T> where T : struct
{
	private T _val;

    private List<Action<T>> observers;

    public AyObservable(T initialValue)
    {
		_val = initialValue;
        observers = new List<Action<T>>();
    }

	public T val
	{
		get
		{
			return _val;
		}

		set
		{
			if (!_val.Equals(value))
			{
				_val = value;

				//Notify
				foreach (Action<T> obs in observers)
				{
					obs(_val);
				}
			}
		}
	}

    /// <summary>
    /// The new observer is called at once with the current value, so it starts in step with it.
    /// </summary>
    public void AddObserverAndInit(Action<T> observer)
    {
        observers.Add(observer);
        observer(_val);
    }

    public void RemoveObserver(Action<T> observer)
    {
        observers.Remove(observer);
    }
}
