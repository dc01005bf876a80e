using UnityEngine;

/// <summary>
/// Survival's lives during a game: the player's and the enemies'.
/// </summary>
public class SurvivalModeHUD : MonoBehaviour
{
	#region Member Fields

	public SpriteText playerLivesText;
	public SpriteText enemyLivesText;

	#endregion

	#region Methods

	public void ChangeScore(int playerLives, int enemyLives)
	{
		playerLivesText.Text = playerLives.ToString();
		enemyLivesText.Text = enemyLives.ToString();
	}
	#endregion
}
