using UnityEngine;

/// <summary>
/// The screen shown when a level ends: the HUD settings' items (bits earned, score, the third
/// info line, and the two buttons) under a title, with a caption over the third info line.
/// </summary>
public class LevelWinScreen : ChallengeWinScreen
{
	#region Classes

	/// <summary>
	/// The default texts are a choice: the title of a plain level win, and the lives that the third
	/// line shows unless the caller says otherwise.
	/// </summary>
	public class Settings
	{
		public string title = "level\ncomplete";
		public string info3Title = "LIVES LEFT";
	}
	#endregion

	#region Member Fields

	public SpriteText title;
	public SpriteText info3Title;

	#endregion

	#region Methods

	/// <summary>
	/// A null settings shows the default texts.
	/// </summary>
	public void ActivateScreen(HUDSettings hudSettings, Settings settings)
	{
		ActivateScreen(hudSettings);

		if(settings == null)
		{
			settings = new Settings();
		}
		title.Text = settings.title;
		info3Title.Text = settings.info3Title;
	}
	#endregion
}
