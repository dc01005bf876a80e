/*
 * Shows a yes/no popup whose three texts and two optional callbacks come from the Settings passed
 * to Popup, and scales it in and out through PopUpBase.
 */
using System;
using UnityEngine;

/// <summary>
/// This class is used to handle double-choice popups (menu says yes/no, ok/ cancel, etc) 
/// </summary>
public class OkCancelPopup: PopUpBase
{
	#region Member Fields

	public SpriteText okText;
	public SpriteText cancelText;

	public SpriteText messageText;

	public UIButton okButton;
	public UIButton cancelButton;

	private Settings curSettings;
	#endregion

	#region Classes

	/// <summary>
	/// This is a class, so the popup keeps a reference: callbacks changed after Popup apply to the
	/// next tap, but texts are copied only when Popup runs.
	/// </summary>
	public class Settings
	{
		public Action okCallback;
		public Action cancelCallback;
		
		public string mainMessage = "Confirm Purchase";
		public string okMessage = "Yes";
		public string cancelMessage = "No";
	}
	#endregion

	#region Methods

	public void Popup(Settings newSettings)
	{
		// The previous settings are dropped, so only the latest Popup call's callbacks can fire.
		curSettings = newSettings;

		okText.Text = curSettings.okMessage;
		cancelText.Text = curSettings.cancelMessage;
		messageText.Text = curSettings.mainMessage;

        BaseShow();
	}
	#endregion

	#region Unity Callbacks

	public override void Start ()
	{
		base.Start();


		okButton.SetInputDelegate(OnOkInput);
		cancelButton.SetInputDelegate(OnCancelInput);
	}
	#endregion



	#region Event Callbacks

	private void OnCancelInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Hiding starts before the callback runs; a callback that reopens this popup calls
			// BaseShow, which stops the hide.
			BaseHide();
			if(curSettings.cancelCallback != null)
			{
				curSettings.cancelCallback();
			}
		}
	}
	
	private void OnOkInput(ref POINTER_INFO ptr)
	{

		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			BaseHide();
            if (curSettings.okCallback != null)
            {
                curSettings.okCallback();
            }
		}
	}
	
	#endregion
}
