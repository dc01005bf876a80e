using UnityEngine;

/// <summary>
/// This class runs the BuyBits button in the main menu and opens up the BuyBits panel when pressed
/// </summary>
public class BuyBitsButton : MonoBehaviour 
{
	#region UnityCallbacks

	void Start()
	{
		button.SetInputDelegate(OnBuyInput);
	}
	#endregion

	
	public UIButton button;
	
	/// <summary>
	/// Taps push the bits store on top of the current panel, so going back returns here.
	/// </summary>
	private void OnBuyInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.PURCHASE_BITS);
		}		
	}
}
