using UnityEngine;

/// <summary>
/// One row of the online lobby's player list: its script.
/// </summary>
public class ListItem
{
	public OnlineLobbyPlayerListItem script;

	public ListItem(GameObject item)
	{
		script = item.GetComponent(typeof(OnlineLobbyPlayerListItem)) as OnlineLobbyPlayerListItem;
	}
}
