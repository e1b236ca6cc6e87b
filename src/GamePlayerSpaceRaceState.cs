// A player's space race standing (TwilightLib.GetGamePlayerSpaceRaceState).
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerSpaceRaceState
{
	public int space_race_player_index;
	public int space_race_current_level;
	public int space_race_opponent_level;
	public int space_race_next_level;
	public int space_race_required_roll;		// succeeds on this or less
	public int space_race_advance_victory_points;
	public int space_race_remaining_attempts;	// attempts left this turn
	public int player_used_coup_reroll;
	public int opponent_used_coup_reroll;
}
