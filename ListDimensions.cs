using UnityEngine;

/// <summary>
/// Layout of the lobby's player list, measured from one row: rows are centred across the screen
/// and share the height between top and bottom, one per player the game takes
/// (OnlineHelper.maxPlayers).
/// </summary>
public class ListDimensions
{
	public int startX;
	public int startY;
	public int intervalY;

	public ListDimensions(ListItem item, int top, int bottom)
	{
		startX = (Screen.width - item.script.GetWidth()) / 2;
		startY = top;
		intervalY = (bottom - top) / OnlineHelper.maxPlayers;
	}
}
