/*
 * A side, as the index of the per-side arrays (player ids, military operations, space race). The
 * callers' other names for a side share its value. The engine's 1-based superpower codes
 * (1 = USSR, 2 = USA) are this value + 1.
 */
public enum EPlayer
{
	NONE			= -1,
	USSR			= 0,
	FIRST			= USSR,
	RUSSIA			= USSR,
	PLAYER_RUSSIA	= USSR,
	Soviets			= USSR,
	US				= 1,
	PLAYER_AMERICA	= US,
}
