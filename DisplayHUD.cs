using UnityEngine;
using System;

/// <summary>
/// The first player's HUD during a game: the kill score and the time of the match, and the
/// indicator of a picked-up powerup.
/// </summary>
public class DisplayHUD : MonoBehaviour
{
	#region Classes

	[Serializable]
	public class HudItem
	{
		public SpriteText text;

		public bool visible
		{
			get { return text.gameObject.active; }
			set { text.gameObject.active = value; }
		}
	}
	#endregion

	#region Member Fields

	public HudItem killsHud = new HudItem();
	public HudItem timeHud = new HudItem();
	public PowerupIndicator powerupIndicator;

	#endregion

	#region Unity Callbacks

	/// <summary>
	/// Shows the same kill score and time that the round's score is built from.
	/// </summary>
	void Update()
	{
		GameModerator moderator = GameModerator.GetInstance();
		if(moderator == null || moderator.firstPlayerInfo == null)
		{
			return;
		}

		killsHud.text.Text = Mathf.RoundToInt(moderator.CalculateKillScoreForBike(AySingleton<GameMode>.instance.firstPlayer.color)).ToString();
		timeHud.text.Text = AyUtil.FormatString_SecondsToMinutes((int)moderator.timeOfMatch);
	}
	#endregion
}
