using UnityEngine;

/// <summary>
/// This class places its object at the left or right screen edge
/// </summary>
public class AyEdgeItem : MonoBehaviour
{
	public AyEZGUI.Side side;
	public float offset;

	#region Unity Callbacks

	/// <summary>
	/// Positions once at start, so a later screen change does not move the item.
	/// </summary>
	void Start()
	{
		AySingleton<AyEZGUI>.instance.PositionEdgeItem(transform, side, offset);
	}
	#endregion
}
