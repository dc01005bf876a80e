using UnityEngine;

/// <summary>
/// The screen shown when the player dies in the tutorial: a title and two buttons.
/// </summary>
public class TutorialLostScreen : MonoBehaviour
{
	#region Classes

	public class Settings
	{
		public LSButton.Settings leftButton;
		public LSButton.Settings rightButton;
		public string title;
	}
	#endregion

	#region Member Fields

	public UIButton leftButton;
	public UIButton rightButton;
	public SpriteText title;

	#endregion

	#region Methods

	public void SetSettings(Settings settings)
	{
		ChallengeWinScreen.ShowButton(leftButton, settings.leftButton);
		ChallengeWinScreen.ShowButton(rightButton, settings.rightButton);
		title.Text = settings.title;
	}
	#endregion
}
