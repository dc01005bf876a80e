using UnityEngine;

/// <summary>
/// A results screen: a top graphic, a middle button, left and right buttons and a lives line, each
/// shown or hidden, worded and given its tap callback by the screen's HUD settings.
/// </summary>
public class ChallengeWinScreen : MonoBehaviour
{
	#region Classes

	/// <summary>
	/// Every item starts hidden, so a screen shows only the items its caller turns on.
	/// </summary>
	public class HUDSettings
	{
		public LSButton.Settings topGraphicButton;
		public LSButton.Settings middleButton;
		public LSButton.Settings leftButton;
		public LSButton.Settings rightButton;
		public LSButton.Settings livesText;
	}
	#endregion

	#region Member Fields

	public UIButton topGraphicButton;
	public UIButton middleButton;
	public UIButton leftButton;
	public UIButton rightButton;
	public SpriteText livesText;

	#endregion

	#region Methods

	/// <summary>
	/// Called while the screen is still hidden, before its panel is set.
	/// </summary>
	public void ActivateScreen(HUDSettings settings)
	{
		ShowButton(topGraphicButton, settings.topGraphicButton);
		ShowButton(middleButton, settings.middleButton);
		ShowButton(leftButton, settings.leftButton);
		ShowButton(rightButton, settings.rightButton);

		livesText.gameObject.active = settings.livesText.active;
		livesText.Text = settings.livesText.message;
	}

	/// <summary>
	/// A shown button gets its message on the SpriteText beneath it (an empty message is shown as a
	/// single space, as LSButton does) and its callback on a tap.
	/// </summary>
	public static void ShowButton(UIButton button, LSButton.Settings settings)
	{
		button.gameObject.active = settings.active;

		if(settings.active)
		{
			button.GetComponentInChildren<SpriteText>().Text = string.IsNullOrEmpty(settings.message)? " " : settings.message;
			button.SetInputDelegate(delegate(ref POINTER_INFO ptr)
			{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && settings.callback != null)
				{
					settings.callback();
				}
			});
		}
	}
	#endregion
}
