/// <summary>
/// The pictures of the arenas a level can show (Level.arenaImageType).
/// </summary>
public class ArenaThumbnail
{
	public enum ArenaName
	{
		LEVEL1,
		ICY_BEACH,
		STOMP,
		X,
		SPIKE_PIT,
		TOWER,
		GAUNTLET,
		TEMPLE
	}
}
