/// <summary>
/// Powerup kinds. The values are cast to and from int: RPCs carry them, Powerup.data and
/// UsesPowerups.powerupData are indexed by them and the deathmatch inventory saves one digit per
/// held powerup. OneUp is the last real kind because Powerup.Start offers the last data entry only
/// in a deathmatch, the only mode with attempts to gain; NumOf counts the kinds, and the app also
/// uses it as the key of the fire ring.
/// </summary>
public enum PowerupType
{
	Acceleration,
	Jump,
	Juggernaut,
	Ghost,
	Brakes,
	BulletTime,
	OneUp,
	NumOf
}
