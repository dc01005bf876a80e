/*
 * Holds one current state. When SetState receives a different value, it stores it and then calls
 * the subclass hook, followed by mainObserver, each with the old and new state.
 */
using System;


public class AyStateMachine <T> where T : struct
{
	private T curState;

	public delegate void Observer(T oldState, T newState);
	public Observer mainObserver;

	public AyStateMachine(T firstState)
    {
		
		mainObserver = null;
        curState = firstState;
    }

	public T GetState()
	{
		return curState;
	}

	public void SetState(T newState)
	{
		if (newState.Equals(curState))
		{
			return;
		}

		var oldState = curState;
		// The new state is stored before either callback runs, so both see it from GetState.
		this.curState = newState;
		onStateChange(oldState, curState);//subclass
		if (mainObserver != null)
		{
			mainObserver(oldState, curState);
		}
	}

	protected virtual void onStateChange(T oldState, T newState)
	{
	}
}
