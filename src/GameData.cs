// Game state as the rules engine reports it: the structs that TwilightLib's Get* functions write
// into pinned buffers (read back with Marshal.PtrToStructure) and the values they use. The array
// sizes are the slots the popups show; every struct fits the buffer its callers pass.
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

public class GameData
{
	public enum CardIds
	{
		CARD_ID__FIRST = 100,				// card instance id = CARD_ID__FIRST + card definition index
	}

	public enum EScenario
	{
		STANDARD_GAME = 0,
		EARLY_WAR_SHORT_GAME = 1,			// Chinese Civil War
		LATE_WAR_SHORT_GAME = 2,
		TURN_ZERO_SHORT_GAME = 3,
	}

	// A side's standing in a region, as the scoring displays show it.
	public enum EScoreState
	{
		ESCORESTATE__NO_PRESENCE = 0,
		ESCORESTATE__NOT_CONTROLED = 1,		// presence
		ESCORESTATE__DOMINATION = 2,
		ESCORESTATE__CONTROL = 3,
	}

	public enum ECardResolveState
	{
		NORMAL = 0,
		UNPLAYABLE = 1,						// the event can't be played now
	}

	// Hint of an animation entry queued by the front end itself (never sent by the engine); clear of
	// the EGameEventAnimationHint bits.
	public enum EGameEventAnimationEntryHint
	{
		VP_FOR_FRONT_END_SIMULATION = 0x10000,
	}

	// Hints of the options the UI handles by name; SelectionHint values where one exists.
	public enum EOptionSelectionHint : ushort
	{
		OPTION_HINT_NONE = SelectionHint.NONE,
		OPTION_HINT_CANCEL = SelectionHint.CANCEL,
		OPTION_HINT_PLAY_OR_DISCARD = SelectionHint.PLAY_EVENT_CARD,
		OPTION_HINT_SCORE_REGION = SelectionHint.PLAY_SCORING_CARD,
		OPTION_HINT_REALIGNMENT_CHOOSE_COUNTRY = SelectionHint.SELECT_REALIGNMENT_COUNTRY,
		OPTION_HINT_COUP_CHOOSE_COUNTRY = SelectionHint.SELECT_COUP_COUNTRY,
		OPTION_HINT_MILITARY_OPERATIONS_FOR_WAR = 0xA055,
		OPTION_HINT_SPACE_RACE = SelectionHint.SELECT_SPACE_RACE,
		OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD2 = 0xA061,
		OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD34 = 0xA062,
		OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD5 = 0xA063,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_3 = SelectionHint.SELECT_DEFCON_1,	// DEFCON popup button 0
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_4 = SelectionHint.SELECT_DEFCON_2,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_5 = SelectionHint.SELECT_DEFCON_3,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_6 = SelectionHint.SELECT_DEFCON_4,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_7 = SelectionHint.SELECT_DEFCON_5,	// button 4
		OPTION_HINT_ESPIONAGE = 0xA087,
		OPTION_HINT_KGB_HAND = SelectionHint.PUT_DISCARD_IN_HAND,
		OPTION_HINT_BERLIN_WALL = SelectionHint.PUT_DISCARD_IN_HAND,
		OPTION_HINT_DISCARD = SelectionHint.DISCARD_CARD_FROM_HAND,
		OPTION_HINT_TRAP_CHOOSE_CARD = SelectionHint.DISCARD_CARD_FOR_TRAP,
		OPTION_HINT_DISCARD_WITH_BONUS = 0xA095,
		OPTION_HINT_DISCARD_WITH_BONUS_OPTION = 0xA096,
		OPTION_HINT_DISCARD_FOR_ARMMARS = 0xA097,
		OPTION_HINT_SCORING_FOR_VP = SelectionHint.PLAY_SCORING_CARD_FOR_TRAP,
		OPTION_HINT_CASTRO = 0xA0A2,
		OPTION_HINT_SOLIDARNOSC_CHOOSE_BIDSIDE = SelectionHint.SELECT_BIDFORSIDES,
		OPTION_HINT_YES_NO_DECISION = SelectionHint.SPECIAL_CARD_INTERFACE,		// selectionID is the card
	}

	//========================================================================
	// TwilightLib.GetInstanceData

	[StructLayout(LayoutKind.Sequential)]
	public struct PlayerData
	{
		public int playerID;
		public int superpower;				// EPlayer index, EOnlineSuperpower.UNKNOWN before sides are set
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct WorldData
	{
		public int turnNumber;
		public int actionRound;				// 0 = headline phase
		public int endOfTurn;
		public int phasingPlayer;			// 1 = USSR, 2 = USA
		public int VPTrack;					// > 0 the US leads
		public int defconLevel;
		public int ussr_milops;
		public int us_milops;
		public int ussr_space;
		public int us_space;
		public int ussr_cardsspaced;
		public int us_cardsspaced;
		public int chinacard_ID;
		public int chinacard_player;		// 1 = USSR, 2 = USA
		public int chinacard_faceup;
		public int reveal_card_list_player;	// player who sees the revealed cards, 0 = everybody
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CountryData
	{
		public int index;					// country id
		public int is_battleground;
		public int stability_value;
		public int ussr_influence;
		public int us_influence;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CardInPlayData
	{
		public int ability_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] ability_instance_id_list;
	}

	// TwilightLib.GetCardEventResolveState reads and updates an array of these in place.
	[StructLayout(LayoutKind.Sequential)]
	public struct CardEventResolveState
	{
		public int card_instance_id;
		public int resolve_state;			// ECardResolveState
	}

	//========================================================================
	// TwilightLib.GetGamePlayer*State

	[StructLayout(LayoutKind.Sequential)]
	public struct PlayerCoupCountryState
	{
		public int coup_player_index;
		public int coup_phasing_player;
		public int coup_source_card_id;
		public int coup_operations_points;
		public int coup_operations_bonus;
		public int coup_die_roll_adjust;
		public int coup_operations_adjust_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] coup_operations_adjust_id;	// card instance id | player id << 16
		public int coup_country_stability;
		public int coup_country_before_influence_ussr;
		public int coup_country_before_influence_usa;
		public int coup_stability_target;
		public int coup_gain_military_ops;
		public int coup_die_result;			// 0 = not rolled yet
		public int coup_die_reroll;			// the first roll when it was rerolled
		public int coup_cuban_missile_crisis;
		public int coup_degrade_defcon;
		public int coup_current_defcon;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PlayerRealignmentCountryState
	{
		public int realign_player_index;
		public int realign_die_result_ussr;	// 0 = not rolled yet
		public int realign_die_result_usa;
		public int realign_country_before_influence_ussr;
		public int realign_country_before_influence_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] realign_adjacent_control_ussr;	// country ids, 0 = empty slot
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] realign_adjacent_control_usa;
		public int realign_die_roll_adjust_ussr;
		public int realign_die_roll_bonus_ussr;
		public int realign_die_roll_adjust_usa;
		public int realign_die_roll_bonus_usa;
		public int realign_die_roll_adjust_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] realign_die_roll_adjust_id;	// card instance id | player id << 16
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PlayerWarCountryState
	{
		public int war_player_index;
		public int war_source_card_id;
		public int war_country_id;
		public int war_die_result;			// 0 = not rolled yet
		public int war_country_before_influence_ussr;
		public int war_country_before_influence_usa;
		public int war_country_after_influence_ussr;
		public int war_country_after_influence_usa;
		public int war_die_adjust_opponent_control;
		public int war_die_adjust_chinese_civil_war;
		public int war_die_adjust_adjacent_control;
		public int war_adjacent_control_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] war_adjacent_control;	// country ids
		public int war_success_roll_target;
		public int war_military_ops_gain;
		public int war_victory_point_gain;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PlayerTrapState
	{
		public int trap_player_index;
		public int trap_escape_roll_target;
		public int trap_required_operations_points;
		public int trap_source_id;
		public int trap_discard_card_id;
	}

	//========================================================================
	// Scoring

	// TwilightLib.GetGameRegionScoreState. The lists hold country ids.
	[StructLayout(LayoutKind.Sequential)]
	public struct GameRegionScoreState
	{
		public int score_card_number;		// card definition index of the region's scoring card
		public int score_region_index;		// 1 Europe .. 7 Southeast Asia
		public int control_battleground_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public int[] control_battleground_list_usa;
		public int control_nonbattleground_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
		public int[] control_nonbattleground_list_usa;
		public int control_adjacent_to_enemy_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] control_adjacent_to_enemy_list_usa;
		public int player_score_state_usa;	// EScoreState
		public int player_state_victory_points_usa;
		public int region_victory_points_usa;
		public int control_battleground_count_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public int[] control_battleground_list_ussr;
		public int control_nonbattleground_count_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
		public int[] control_nonbattleground_list_ussr;
		public int control_adjacent_to_enemy_count_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] control_adjacent_to_enemy_list_ussr;
		public int player_score_state_ussr;
		public int player_state_victory_points_ussr;
		public int region_victory_points_ussr;
	}

	// One region of GameFinalScoreState; shorts so the seven regions fit the 256-byte buffers.
	[StructLayout(LayoutKind.Sequential)]
	public struct GameFinalRegionScoreState
	{
		public short player_score_state_usa;	// EScoreState
		public short player_score_state_ussr;
		public short region_victory_points_usa;
		public short region_victory_points_ussr;
		public short scoring_card_discarded;
		public short scoring_card_removed;
		public short defcon_restriction;
		public short formosan_resolution_in_play;
		public short shuttle_diplomacy_in_play;
		public short chernobyl_in_play;
		public short score_allied_berlin;
	}

	// TwilightLib.GetGameFinalScoreState.
	[StructLayout(LayoutKind.Sequential)]
	public struct GameFinalScoreState
	{
		public int china_card;				// 1 the US holds it, -1 the USSR
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public GameFinalRegionScoreState[] region;	// ERegion order, Southeast Asia last
	}

	//========================================================================
	// Other state

	// TwilightLib.GetCrisisCardResolutionState (Turn Zero).
	[StructLayout(LayoutKind.Sequential)]
	public struct CrisisCardResolutionState
	{
		public int crisis_card_instance_id;
		public int statecraft_card_ussr;
		public int statecraft_card_usa;
		public int statecraft_cards_revealed;
		public int resolved_crisis_card_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] resolved_crisis_card_instance_id;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] resolved_crisis_card_result;
	}

	// TwilightLib.GetGameDeckCounts.
	[StructLayout(LayoutKind.Sequential)]
	public struct GameDeckCounts
	{
		public int draw_pile_count;
		public int discard_pile_count;
		public int removed_pile_count;
	}

	// TwilightLib.GetGameTurnPlayedCards: index 0 the headline, then action rounds 1-8.
	[StructLayout(LayoutKind.Sequential)]
	public struct GameTurnPlayedCards
	{
		public int action_round_count_ussr;
		public int action_round_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
		public int[] played_cards_ussr;		// card instance ids, 0 = none
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
		public int[] played_cards_usa;
	}

	// TwilightLib.GetGameTurnLogBuffer: one log item; the call returns how many entries are used.
	[StructLayout(LayoutKind.Sequential)]
	public struct GameTurnLog
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct Entry
		{
			public int logType;				// GameEvent.EventType Log* value
			public int logSourceInstanceID;
			public int logTargetInstanceID;
			public int logData;
		}

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public Entry[] entries;				// 4096 bytes, GameLog's buffer
	}
}
