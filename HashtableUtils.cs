using System.Collections;
using UnityEngine;

/// <summary>
/// Typed reads from the Hashtables the menus and the moderator keep. A missing key (or a null
/// value) does not throw: it reads as -1, white or an empty rect.
/// </summary>
public class HashtableUtils
{
	/// <summary>
	/// -1 for a missing key, so a colour index read from a saved name that is not in the table falls
	/// outside 0..3 and is reset by the menus.
	/// </summary>
	public static int GetInt(Hashtable table, object key)
	{
		object value = table[key];
		return (value == null) ? -1 : (int) value;
	}

	/// <summary>
	/// White for a missing key: a material tinted white keeps its texture's own colours.
	/// </summary>
	public static Color GetColor(Hashtable table, object key)
	{
		object value = table[key];
		return (value == null) ? Color.white : (Color) value;
	}

	public static Rect GetRect(Hashtable table, object key)
	{
		object value = table[key];
		return (value == null) ? new Rect() : (Rect) value;
	}
}
