/*
 * The side a player has (GameData.PlayerData.superpower, an EPlayer index), UNKNOWN before the
 * sides of the game are set.
 */
public enum EOnlineSuperpower
{
	USSR = 0,
	US = 1,
	UNKNOWN = -1,
}
