/// <summary>
/// The challenge circuit. Its first level is the tutorial (arena 5, no AI, one round), played by the
/// tutorial's rules.
/// </summary>
public class ChallengeGameMode : TelvetroGameMode
{
	#region Properties

	public ChallengeLevelProgression challengeProgression
	{
		get { return progression as ChallengeLevelProgression; }
	}
	#endregion

	#region Protected

	protected override GameRules BuildRules()
	{
		if(progression.CurrentLevelNumber() == 1)
		{
			return AySingleton<TutorialGameRules>.instance;
		}
		return base.BuildRules();
	}
	#endregion
}
