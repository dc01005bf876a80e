using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one panel at a time. Each panel value but the "none" one is linked to a scene object by its
/// name; the objects are looked up when the scene wakes, so they must be active then, and are all
/// hidden until a panel is set.
/// </summary>
public class PanelStateManager<T> : MonoBehaviour
{
	#region Initialization

	public PanelStateManager(T noneValue)
	{
		none = noneValue;
		current = noneValue;
	}

	protected void AddPanel(T panel, string objectName)
	{
		panelNames[panel] = objectName;
	}

	void Awake()
	{
		foreach (KeyValuePair<T, string> kvp in panelNames)
		{
			panelObjects[kvp.Key] = GameObject.Find(kvp.Value);
			panelObjects[kvp.Key].active = false;
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Hides every panel object but the new panel's, which is shown; the old panel's scripts hear
	/// that they were hidden, then the new panel's that they are shown.
	/// </summary>
	public virtual void SetPanel(T panel)
	{
		T oldPanel = current;
		current = panel;

		if (!oldPanel.Equals(none))
		{
			foreach (AyPanel script in panelObjects[oldPanel].GetComponents<AyPanel>())
			{
				script.OnPanelDeactivate();
			}
		}

		foreach (KeyValuePair<T, GameObject> kvp in panelObjects)
		{
			kvp.Value.active = kvp.Key.Equals(panel);
		}

		if (!panel.Equals(none))
		{
			foreach (AyPanel script in panelObjects[panel].GetComponents<AyPanel>())
			{
				script.OnPanelActivate();
			}
		}
	}

	public T GetPanel()
	{
		return current;
	}

	/// <summary>
	/// Hides the current panel, leaving none shown.
	/// </summary>
	public void Dismiss()
	{
		SetPanel(none);
	}

	public GameObject FindPanelObject(T panel)
	{
		return panelObjects[panel];
	}

	public TComp GetPanelScript<TComp>(T panel) where TComp : Component
	{
		return panelObjects[panel].GetComponent<TComp>();
	}
	#endregion

	#region Member Fields

	private T none;
	private T current;
	private Dictionary<T, string> panelNames = new Dictionary<T, string>();
	private Dictionary<T, GameObject> panelObjects = new Dictionary<T, GameObject>();

	#endregion
}
