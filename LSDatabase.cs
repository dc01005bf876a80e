/// <summary>
/// Its bits getter returns 0 and ProcessDiff does nothing.
/// </summary>
public class LSDatabase
{
	public LSDatabase()
	{
	}

	public void ProcessDiff()
	{

	}

	public int bits
	{
		get
		{
			return 0;
		}
	}
}
