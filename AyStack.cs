/*
 * Array-backed stack where curIndex is the top slot (-1 when empty) and maxIndex is the last
 * usable slot. Pop and Peek return default(T) when the stack is empty. The enumerator walks from
 * the bottom up, so items come out in push order, not pop order.
 */
using System.Collections;
using UnityEngine;

public class AyStack<T> : IEnumerable
{
	private int curIndex;
	private T[] storage;
	private int maxIndex;

	public AyStack(int defaultSize = 10)
	{
		storage = new T[defaultSize];
		maxIndex = defaultSize - 1;
		curIndex = -1;
	}

	public bool Contains(T item)
	{
		for(int index = 0; index <= curIndex; index++)
		{
			if(item.Equals(storage[index]))
			{
				return true;
			}
		}
		return false;
	}

	public int Count
	{
		get
		{
			return curIndex + 1;
		}
	}

	public void Push(T newItem)
	{
		if(curIndex == maxIndex)
		{//Resize the array
			// Doubles capacity when full: with the default 10 slots, the eleventh push grows
			// storage to 20 and copies the ten items across.
			int newSize = (maxIndex + 1) * 2;
			T[] bigger = new T[newSize];
			for(int i = 0; i <= maxIndex; i++)
			{
				bigger[i] = storage[i];
			}
			storage = bigger;
			maxIndex = newSize - 1;
		}
		else if(curIndex > maxIndex)
		{
			Debug.LogError("invalid stack");
			return;
		}

		curIndex += 1;
		storage[curIndex] = newItem;
	}

	public T Pop()
	{
		if (curIndex >= 0)
		{
			return storage[curIndex--];
		}
		return default(T);
	}

	public T Peek()
	{
		if (curIndex >= 0)
		{
			return storage[curIndex];
		}
		return default(T);
	}

	public IEnumerator GetEnumerator()
	{
		return new Enumerator(this);
	}

	class Enumerator : IEnumerator
	{
		private int enumIndex = -1;
		private AyStack<T> stack;

		public Enumerator(AyStack<T> stack_)
		{
			stack = stack_;
		}

		public object Current
		{
			get
			{
				// Reads the stack's live top index, so a slot popped during enumeration yields
				// default(T) instead of the stale item.
				if (enumIndex >= 0 && enumIndex <= stack.curIndex)
				{
					return stack.storage[enumIndex];
				}
				return default(T);
			}
		}

		public bool MoveNext()
		{
			if (enumIndex < stack.curIndex)
			{
				enumIndex += 1;
				return true;
			}
			return false;
		}

		public void Reset()
		{
			enumIndex = -1;
		}
	}
}
