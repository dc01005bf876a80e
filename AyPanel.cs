using UnityEngine;

/// <summary>
/// The script of a panel's object: its panel manager tells it when the panel is shown or hidden.
/// </summary>
public abstract class AyPanel : MonoBehaviour
{
	#region IPanel

	public virtual void OnPanelActivate()
	{
	}

	public virtual void OnPanelDeactivate()
	{
	}
	#endregion
}
