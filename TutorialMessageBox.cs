using UnityEngine;

/// <summary>
/// The tutorial's message box over the game: shows one step's text, with an OK button when asked.
/// This object stays active so the tutorial can find it; only its box is shown and hidden.
/// </summary>
public class TutorialMessageBox : MonoBehaviour
{
	#region Member Fields

	public GameObject box;
	public SpriteText messageText;
	public UIButton okButton;

	#endregion

	#region Unity Callbacks

	void Start()
	{
		okButton.SetInputDelegate(OnOkInput);
		Deactivate();
	}
	#endregion

	#region Methods

	public void Activate(string message, bool showOkButton)
	{
		messageText.Text = message;
		okButton.gameObject.active = showOkButton;
		box.active = true;
	}

	public void Deactivate()
	{
		box.active = false;
	}
	#endregion

	#region Event Callbacks

	private void OnOkInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.OK_ON_MSG_BOX);
		}
	}
	#endregion
}
