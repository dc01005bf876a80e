/// <summary>
/// The screen shown when the game is lost: laid out as the level win screen, with its own title and
/// caption given by the caller.
/// </summary>
public class GameOverScreen : LevelWinScreen
{
}
