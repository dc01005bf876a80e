using UnityEngine;

/// <summary>
/// A button that opens its panel on top of the current one, as BuyBitsButton opens the bits store
/// (the main menu's play and credits buttons, the game's pause button).
/// </summary>
public class PanelButton : MonoBehaviour
{
	#region Member Fields

	public UIButton button;
	public MasterPanelManager.Panel panel;

	#endregion

	#region Unity Callbacks

	void Start()
	{
		button.SetInputDelegate(OnInput);
	}
	#endregion

	private void OnInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PushGUIPanel(panel);
		}
	}
}
