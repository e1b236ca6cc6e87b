// The records of the rules engine's event stream. TwilightLib.UpdateGame fills a byte buffer with a
// packed run of records: an Int32 EventType, then the struct named for that type, read with
// Marshal.PtrToStructure and skipped with Marshal.SizeOf (TwilightStruggle.HandleEvent). Every
// struct is a multiple of 4 bytes so the records stay aligned. The Log* types only appear in the
// entries of GameData.GameTurnLog. Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

public class GameEvent
{
	public enum EventType
	{
		CountryDefinition = 1,
		CountryInfluence = 2,
		CardLocation = 3,
		CardInPlayStatus = 4,
		ChinaCard = 5,
		TurnNumber = 6,
		ActionRound = 7,
		PhasingPlayer = 8,
		VPTrack = 9,
		DefconLevel = 10,
		MilitaryOps = 11,
		SpaceRaceTrack = 12,
		CardsSpaced = 13,
		AssignSides = 14,
		PushResolveCard = 15,
		PopResolveCard = 16,
		PushRevealCard = 17,
		PopRevealCard = 18,
		SetRevealCardPlayer = 19,
		SetHeadlineCardRevealed = 20,
		HeadlineAnnounce = 21,
		EndTurn = 22,
		Reshuffle = 23,						// ShuffledDiscardIntoDeck
		ScoringCardPlayed = 24,
		FinalScoring = 25,
		GameOver = 26,
		BiddingResults = 27,				// BiddingResult
		CoupRoll = 28,
		Realignment = 29,
		SpaceRaceRoll = 30,
		WarRoll = 31,
		TrapRoll = 32,
		EffectRoll = 33,
		TurnZero = 34,
		TurnZeroCrisisCard = 35,
		CrisisCardRoll = 36,
		SetStatecraftCardRevealed = 37,
		LoadProgress = 38,
		CommitPlayerDecision = 39,
		PauseForRevealedCards = 40,
		LogUpdated = 41,
		Achievement = 42,					// AchievementData
		TutorialAISelectedOption = 43,
		OutputEventPause = 44,
		OutputEventAnimationCard = 45,
		OutputEventAnimationAddInfluence = 46,
		OutputEventAnimationRemoveInfluence = 47,
		OutputEventAnimationTargetCountry = 48,
		OutputEventAnimationVictoryPoints = 49,

		LogReportSides = 100,
		LogBiddingResult = 101,
		LogBeginTurn = 102,
		LogEndTurn = 103,
		LogBeginActionRound = 104,
		LogEndActionRound = 105,
		LogRevealHeadline = 106,
		LogBeginCardEvent = 107,
		LogEndCardEvent = 108,
		LogBeginOps = 109,
		LogEndOps = 110,
		LogCancelAction = 111,
		LogInfluenceChange = 112,
		LogCoupResult = 113,
		LogRealignmentResult = 114,
		LogWarResult = 115,
		LogMilitaryOps = 116,
		LogDefconLevel = 117,
		LogVPTrack = 118,
		LogSpaceRaceResult = 119,
		LogSpaceRaceAdvance = 120,
		LogDiscard = 121,
		LogRevealCard = 122,
		LogPlayAdditionalCard = 123,
		LogCardInPlayStatus = 124,
		LogTrapResult = 125,
		LogGrainSalesResult = 126,
		LogChernobyl = 127,
		LogOlympics = 128,
		LogReshuffle = 129,
	}

	public enum EOutputEventPauseType
	{
		kWaitForDestination = 1,			// hold the events until animations to locator kind animation_data end
	}

	//========================================================================
	// World state

	[StructLayout(LayoutKind.Sequential)]
	public struct CountryDefinition
	{
		public int id;
		public int battleground;
		public int stability;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CountryInfluence
	{
		public int id;
		public int ussr_influence;
		public int us_influence;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CardLocation
	{
		public int id;						// card instance id
		public int location;				// ECardLocation
	}

	// Also the records of TwilightLib.GetCardsInPlay.
	[StructLayout(LayoutKind.Sequential)]
	public struct CardInPlayStatus
	{
		public int cardinplay_instance_id;
		public int sourcecard_instance_id;
		public int owner_index;				// player id
		public int duration_type;			// EInPlayDuration
		public int inplay;					// 0 = taken out of play
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ChinaCard
	{
		public int instanceID;
		public int player;					// 1 = USSR, 2 = USA
		public int faceup;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TurnNumber
	{
		public int isSimulating;
		public int turn_number;
		public int ussr_hand;
		public int usa_hand;
		public int has_extra_round;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ActionRound
	{
		public int isSimulating;
		public int action_round;			// 0 = headline phase
		public int phasing_player_superpower;	// 1 = USSR, 2 = USA
		public int player_ID;
		public int affected_by_missile_envy;
		public int affected_by_kremlin_flu;
		public int scoring_card_count;
		public int end_of_turn;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PhasingPlayer
	{
		public int phasing_player;			// 1 = USSR, 2 = USA
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct VPTrack
	{
		public int vp_track;				// > 0 the US leads
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DefconLevel
	{
		public int isSimulating;
		public int defcon_level;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MilitaryOps
	{
		public int ussr_milops;
		public int us_milops;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SpaceRaceTrack
	{
		public int ussr_space;
		public int us_space;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CardsSpaced
	{
		public int ussr_cards_spaced;
		public int us_cards_spaced;
	}

	// No payload; 4 bytes keep the records aligned.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct AssignSides
	{
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PushResolveCard
	{
		public int card;					// card instance id
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PopResolveCard
	{
		public int card;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PushRevealCard
	{
		public int card;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PopRevealCard
	{
		public int card;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SetRevealCardPlayer
	{
		public int player_index;			// player who sees the revealed cards, 0 = everybody
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SetHeadlineCardRevealed
	{
		public int player_index;
		public int revealed;
	}

	//========================================================================
	// Announcements and results

	[StructLayout(LayoutKind.Sequential)]
	public struct HeadlineAnnounce
	{
		public int space_race;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct EndTurn
	{
		public int defcon;
		public int ussr_ops;
		public int usa_ops;
		public int space_race;
	}

	// No payload; 4 bytes keep the records aligned.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct ShuffledDiscardIntoDeck
	{
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ScoringCardPlayed
	{
		public int card_id;					// card instance id
		public int player_id;
	}

	// No payload; 4 bytes keep the records aligned.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct FinalScoring
	{
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct GameOver
	{
		public int winner;					// player id
		public int win_type;				// Tutorial.TUTORIAL_GAME_END_TYPE
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BiddingResult
	{
		public int player1_id;
		public int player2_id;
		public int player1_bid;
		public int player2_bid;
		public int player1_bidSide;			// ETwilightEnums.ESuperpower
		public int player2_bidSide;
		public int tie_breaker;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CoupRoll
	{
		public int coup_player_index;
		public int country_id;
		public int roll;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Realignment
	{
		public int realign_player_index;
		public int country;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SpaceRaceRoll
	{
		public int space_race_player_index;
		public int isSimulating;
		public int card;					// card instance id
		public int roll;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct WarRoll
	{
		public int player_index;
		public int country_id;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TrapRoll
	{
		public int player_id;
		public int trap_escape_roll_target;
		public int trap_required_operations_points;
		public int trap_source_card_id;
		public int trap_discard_card_id;
		public int roll;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct EffectRoll
	{
		public int card_id;					// card instance id
		public int ussr_roll;
		public int ussr_modify;
		public int usa_roll;
		public int usa_modify;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TurnZero
	{
		public int begin;					// 1 opens the Turn Zero popup, 0 closes it
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TurnZeroCrisisCard
	{
		public int crisis_card_instance_id;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CrisisCardRoll
	{
		public int crisis_card_instance_id;
		public int crisis_result_index;		// 1-based slot of the crisis results panel
		public int modifier_ussr;
		public int modifier_usa;
		public int die_roll;
		public int final_result;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SetStatecraftCardRevealed
	{
		public int player_index;
		public int revealed;
	}

	//========================================================================
	// Flow

	[StructLayout(LayoutKind.Sequential)]
	public struct LoadProgress
	{
		public float progress;				// 0..1 while a resumed game replays, 2.0 when finished
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CommitPlayerDecision
	{
		public int winnerPlayerIndex;		// player the move makes win, 0 = none
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PauseForRevealedCards
	{
		public int player_index;
	}

	// No payload; 4 bytes keep the records aligned.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct LogUpdated
	{
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct AchievementData
	{
		public int achievementID;			// EAchievements
		public int data;					// increment
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TutorialAISelectedOption
	{
		public ushort selection_hint;
		public ushort selection_id;
	}

	//========================================================================
	// Animations (locations are EAnimationLocator values)

	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventPause
	{
		public int exclude_player_index;	// player who does not wait
		public int pause_type;				// EOutputEventPauseType
		public int animation_data;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationCard
	{
		public int card_instance_id;
		public int animation_source_location;
		public int animation_source_instance_id;
		public int animation_destination_location;
		public int animation_destination_instance_id;
		public int animation_event_hint;	// EGameEventAnimationHint flags
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationAddInfluence
	{
		public int source_player_index;
		public int source_card_instance_id;
		public int country_instance_id;
		public int influence_count;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationRemoveInfluence
	{
		public int source_player_index;
		public int source_card_instance_id;
		public int country_instance_id;
		public int influence_count;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationTargetCountry
	{
		public int source_player_index;
		public int source_card_instance_id;
		public int country_instance_id;
		public int target_type;				// 1-based target icon, 0 = none
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct OutputEventAnimationVictoryPoints
	{
		public int victory_point_count;		// > 0 for the US, < 0 for the USSR
		public int source_card_instance_id;
	}
}
