using UnityEngine;

/// <summary>
/// This class is used to move to a specific panel using the back button
/// </summary>
public class BackButton : MonoBehaviour 
{
	#region Unity Callbacks

	void Start() 
	{
		if (button == null)
		{
			button = GetComponent<UIButton>();
		}
		
		button.SetInputDelegate(OnBackInput);
	}
	#endregion


	public UIButton button;

	/// <summary>
	/// Taps return to the previous panel on the panel stack.
	/// </summary>
	private void OnBackInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}
}
