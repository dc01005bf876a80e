/// <summary>
/// An item that AyObjectPool hands out and takes back: activated when handed out, deactivated when
/// recycled.
/// </summary>
public interface Poolable
{
	void Activate();
	void Deactivate();
}
