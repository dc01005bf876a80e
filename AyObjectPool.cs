/// <summary>
/// Hands out reusable items. GetNewItem pops a recycled item or constructs a new one, then
/// activates it. RecycleItem deactivates an item and stores it for reuse.
/// </summary>
public class AyObjectPool <T> where T : class, Poolable, new()
{
	private AyStack<T> inactiveItems;

	public AyObjectPool()
	{
		inactiveItems = new AyStack<T>(4);
	}

	public T GetNewItem()
	{
		T item = null;
		if (inactiveItems.Count > 0)
		{
			item = inactiveItems.Pop();
		}
		else
		{
			item = new T();
		}
		item.Activate();
		return item;
	}

	public void RecycleItem(T item)
	{
		item.Deactivate();
		inactiveItems.Push(item);
	}
}
