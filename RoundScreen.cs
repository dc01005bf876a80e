/// <summary>
/// The screen shown after a round that does not end the level: its title on the top graphic, one
/// button to go on, and the lives line.
/// </summary>
public class RoundScreen : ChallengeWinScreen
{
}
