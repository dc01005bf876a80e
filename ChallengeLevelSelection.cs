using UnityEngine;

/// <summary>
/// The challenge's level choice (the arena selection panel): one button per level of the circuit,
/// under the level's name and best score; a level up to the last one unlocked is played, a locked one is not.
/// </summary>
public class ChallengeLevelSelection : MonoBehaviour
{
	#region Member Fields

	public UIButton[] levelButtons;

	#endregion

	#region Unity Callbacks

	void Start()
	{
		for(int i = 0; i < levelButtons.Length; i++)
		{
			int index = i;
			levelButtons[i].GetComponentInChildren<SpriteText>().Text = Progression().GetLevel(index + 1).name + "\nbest " + AySingleton<ChHighscores>.instance.GetHighscoreForLevel(index);
			levelButtons[i].SetInputDelegate((ref POINTER_INFO ptr) =>
			{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && index <= Progression().GetLastUnlockedArenaIndex())
				{
					Progression().SetCurrentLevel(index + 1);
					AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.GAME);
				}
			});
		}
	}
	#endregion

	private ChallengeLevelProgression Progression()
	{
		return (AySingleton<GameMode>.instance as ChallengeGameMode).challengeProgression;
	}
}
