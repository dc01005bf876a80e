using UnityEngine;

/// <summary>
/// This class has methods for how the popup should show and hide 
/// </summary>
public class SimplePopup : PopUpBase
{
	public UIButton minimizeButton;

	#region Methods
	
	public void Show()
	{
		BaseShow();
	}
	
	public void Hide()
	{
		BaseHide();
	}
	#endregion
	
	#region Unity Callbacks

	public override void Start ()
	{
		base.Start();

		if(minimizeButton != null)
		   minimizeButton.SetInputDelegate(MinimizeInput);
	}
	#endregion
	
	private void MinimizeInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			BaseHide();
		}
	}
	
}
