// TwilightTypes.h - the game protocol between the C# scripts and the native rules engine.
// Mirrors, field for field, the marshaled C# types in src/ (GameEvent.cs, GameData.cs, GameOption.cs,
// GameParameters.cs, AppPlayerData.cs, TutorialAIStep.cs, ShortSaveStruct.cs, GamePlayer*.cs,
// EGameEventAnimationHint.cs) and the hint values of src/SelectionHint.cs. The C# side is the source
// of truth: change both together. Layouts are plain (int32/uint32/int16/uint16/uint8/float/char[N]),
// natural alignment, no bool, so x86-64 and arm64 agree; every fixed size is checked below.
//
// CALLING PROTOCOL (as the C# callers use it)
//
// General
//  - Strings from C# (DllImport string params) arrive as NUL-terminated UTF-8 char*. Strings inside
//    structs are char[N], NUL-terminated, UTF-8, at most N-1 bytes.
//  - C# `bool` returns and params are marshaled as 4-byte ints: export them as int32_t (0/1), never
//    C++ bool (GetHeadlineInstance, GetCardEventResolveState, HasTemporaryMoveBuffer, GetIs*Game,
//    GetGameFinalScoreState's bFinalScoring, ...).
//  - Player ids are nonzero (0 = nobody / everybody). "Superpower code": 1 = USSR, 2 = USA, 0 = none
//    (ActionRound.phasing_player_superpower, WorldData.phasingPlayer/chinacard_player, ChinaCard.player:
//    GameWorld puts the China card in ECardLocation.USSRHAND + code - 1). "Side index": 0 = USSR,
//    1 = USA (EPlayer as an array index; GameData.PlayerData.superpower, some log fields).
//  - Card instance id = 100 + card definition index (GameData::CardIds::CARD_ID__FIRST, the same as
//    GameOptions.k_gameObjectInstanceIDOffset); 0 = no card. Country ids are ECountry values (0..2 are
//    sentinels, real countries from 3; China = 87 per ActionPopup_War). Region index for score states
//    is 1-based: 1 Europe, 2 Asia, 3 Middle East, 4 Africa, 5 Central America, 6 South America,
//    7 Southeast Asia (ScorePanel.m_index = panel + 1); arrays of regions are 0-based in that order.
//  - Get*State(..., pData, maxDataSize): write one struct into pData (never more than maxDataSize bytes)
//    and return nonzero on success, 0 when there is nothing to show (callers then skip the read).
//    Callers pass 256 bytes (GameRegionScoreState: 512, GameTurnLog: 4096), so every struct read that
//    way is asserted to fit.
//
// UpdateGame(pGameEvents, maxEvents) -> number of records written
//  - maxEvents is the BYTE capacity of pGameEvents (TwilightStruggle passes its 16384-byte buffer).
//  - The buffer is a packed run of records, each = int32 EventType, then the payload struct named for
//    it below (GameEvent::*, see EventType), no padding between records; GameEvent::WriteRecord
//    appends one. The reader takes the type with (Int32)Marshal.ReadIntPtr: 8 bytes, the type plus
//    the first 4 payload bytes, truncated to the low (little-endian) half by Mono - so every payload
//    is >= 4 bytes. It then reads the payload at +4 and advances 4 + Marshal.SizeOf(payload).
//    Every payload is a multiple of 4 bytes, so records stay 4-byte aligned (the payload-less
//    records are 4 bytes: C# declares them empty with StructLayout Size = 4).
//  - Write whole records only; ones that do not fit stay queued for the next call. Only write
//    EventType values listed in the event range: an unknown type would be skipped as 4 bytes and
//    desynchronize the stream. The Log* values never appear in the stream.
//  - C# calls UpdateGame again only after it has handled every record of the previous call (possibly
//    over several frames), so the buffer content must stay as written until then (it is C#'s memory).
//  - ForceUpdateStateMachineInput(NULL, 0): apply the selection just made now (C# then reads the new
//    options with GameOptions.Update()); events it produces wait for the next UpdateGame.
//  - A LoadProgress record with progress == 2.0f tells C# the (re)simulation finished and the game
//    screen may rebuild; progress in [0,1] while replaying a resumed game. isSimulating = 1 on
//    ActionRound/TurnNumber/DefconLevel/SpaceRaceRoll records produced while replaying (no popups).
//
// Options listener (SetGameOptionsListener): fn(playerID, pOptionPrompt, numOptions, pOptions)
//  - Called synchronously, on the caller's thread, with the local player's current choices: from
//    UpdateGame and ForceUpdateStateMachineInput when they change (C# reads them right after the
//    latter), from ResendGameOptionsList always, and from RevertTemporaryMoveBuffer (C# resets its
//    list just before). NOT from inside SelectGameOption / SelectGameOptionWithData: C# zeroes its
//    option count right after those return.
//    pOptionPrompt = NUL-terminated prompt for the prompt bar; pOptions = numOptions contiguous
//    GameOption records (stride sizeof(GameOption)); numOptions <= 140 (the C# array). A list with
//    numOptions == 0 empties C#'s list and takes the prompt, but GameOptions.Update() does not
//    report it. The pointers need only live during the call.
//  - GameOption.selectionHint: SelectionHint / GameData::EOptionSelectionHint values; selectionID: the
//    card instance id, country id or other id the option acts on; isHidden: 0 (C# hides some itself).
//  - SelectGameOption(index) / SelectGameOptionWithData(index, data) pick by index in the last list.
//
// Instances (instanceType is an InstanceProperty value, CARD_LOCATION + n, or
// GameOptions.InstanceType.CardInPlay; those C# enums give the numbers)
//  - GetInstanceList(playerID, PLAYER_INSTANCE, int32 ids[2], 2) -> count; ids = the player ids.
//  - GetInstanceList(playerID, CARD_LOCATION + n, int32 ids[], max) -> count, n = 0..4: instance ids
//    of the cards whose location is the ECardLocation value n (as playerID may see them).
//  - GetInstanceList(playerID, RESOLVING_INSTANCE / REVEALED_INSTANCE, ids, max) -> count: the cards
//    on the resolving stack / in the revealed-cards tray, oldest first.
//  - GetInstanceData(PLAYER_INSTANCE, playerID, p, max) -> GameData::PlayerData.
//  - GetInstanceData(WORLD_INSTANCE, 0, p, max) -> GameData::WorldData.
//  - GetInstanceData(COUNTRY_INSTANCE, countryID, p, max) -> GameData::CountryData (index = countryID).
//  - GetInstanceData(GameOptions.InstanceType.CardInPlay, cardInPlayInstanceID, p, max)
//    -> GameData::CardInPlayData.
//  - GetHeadlineInstance(USSRHEADLINE_INSTANCE / USAHEADLINE_INSTANCE, int32* pID): writes the
//    headline card's instance id (leave untouched when none) and returns 1 if it is revealed.
//  - GetCardEventResolveState(count, GameData::CardEventResolveState[count]): C# fills
//    card_instance_id (resolve_state = NORMAL); set resolve_state for each, return 1.
//
// Other buffers
//  - GetCardsInPlay(p, maxDataSize) -> number of GameEvent::CardInPlayStatus records written back to
//    back (whole records only, never past maxDataSize; AnnouncePopup_Round passes 1024 bytes).
//  - GetGameTurnLogCount() -> number of log items (a setup item, then one per headline phase and
//    action round). GetGameTurnLogBuffer(logIndex, p, 4096) writes GameData::GameTurnLog (its first
//    N entries used) and returns N. Entry fields per logType: see GameData::GameTurnLog below.
//  - GetGameTurnPlayedCards(turn, p, max) -> GameData::GameTurnPlayedCards of that turn.
//  - GetGameDeckCounts, GetCrisisCardResolutionState, GetGameFinalScoreState(bFinalScoring, ...),
//    GetGameRegionScoreState(regionIndex, scoreCardNumber, ...), GetGamePlayer*State(playerID, ...):
//    the struct of the same name. GetGameRegionScoreState: regionIndex 1..7, or 0 to take the region
//    of the scoring card scoreCardNumber (a card definition index; TwilightStruggle passes an instance
//    id with regionIndex 7).
//  - GetGameParameters() -> pointer to the current game's GameParameters (kept alive by the library).
//  - StartGame(pGameParameters, numPlayers, AppPlayerData[numPlayers], seed); StartTutorial adds the
//    scripted TutorialAIStep lists, the draw order (card instance ids) and die results.
//  - Save callback (SetSaveDataFunc): fn(pSaveData, size, pShortSave): pShortSave = one ShortSaveStruct
//    describing the save (C# copies names, sides, states, gameID, flags, scenario, sides method,
//    influence, roundNumber, decisionPlayerFlags, currentTurnPlayerIndex, worldDataVersion).

#pragma once

#include <cstddef>
#include <cstdint>
#include <cstring>

//========================================================================
// Option hint values shared by the UI and the rules engine (src/SelectionHint.cs, given).
namespace SelectionHint
{
	constexpr uint16_t NONE								= 0xA000;
	constexpr uint16_t CANCEL							= 0xA001;
	constexpr uint16_t END_TURN							= 0xA002;

	constexpr uint16_t PLAY_EVENT_CARD					= 0xA010;
	constexpr uint16_t PLAY_SCORING_CARD				= 0xA011;
	constexpr uint16_t PLAY_EVENT_CARD_OPPONENT			= 0xA012;
	constexpr uint16_t PLAY_EVENT_CARD_REVEALED			= 0xA013;
	constexpr uint16_t PLAY_EVENT_CARD_INTERVENTION		= 0xA014;

	constexpr uint16_t SELECT_HEADLINE_EVENT			= 0xA020;
	constexpr uint16_t SELECT_PLAY_EVENT				= 0xA021;
	constexpr uint16_t SELECT_RESOLVE_OPPONENT_EVENT	= 0xA022;
	constexpr uint16_t SELECT_CARD_TO_GIVE				= 0xA023;
	constexpr uint16_t ADD_CARD_TO_HAND					= 0xA024;

	constexpr uint16_t SELECT_OPERATIONS_INFLUENCE		= 0xA030;
	constexpr uint16_t OPERATIONS_INFLUENCE_COUNTRY		= 0xA031;
	constexpr uint16_t PLACE_INFLUENCE_COUNTRY			= 0xA032;
	constexpr uint16_t REMOVE_OPPONENT_INFLUENCE_COUNTRY	= 0xA033;
	constexpr uint16_t RELOCATE_INFLUENCE_FROM_COUNTRY	= 0xA034;
	constexpr uint16_t RELOCATE_INFLUENCE_TO_COUNTRY	= 0xA035;
	constexpr uint16_t MATCH_INFLUENCE_COUNTRY			= 0xA036;
	constexpr uint16_t DOUBLE_INFLUENCE_COUNTRY			= 0xA037;
	constexpr uint16_t REMOVE_OWN_INFLUENCE_COUNTRY		= 0xA038;

	constexpr uint16_t SELECT_OPERATIONS_REALIGNMENT	= 0xA040;
	constexpr uint16_t SELECT_REALIGNMENT_COUNTRY		= 0xA041;

	constexpr uint16_t SELECT_OPERATIONS_COUP			= 0xA050;
	constexpr uint16_t SELECT_COUP_COUNTRY				= 0xA051;
	constexpr uint16_t SELECT_WAR_COUNTRY				= 0xA052;
	constexpr uint16_t SELECT_COUP_ACCEPT				= 0xA053;
	constexpr uint16_t SELECT_COUP_REROLL				= 0xA054;

	constexpr uint16_t SELECT_SPACE_RACE				= 0xA060;

	constexpr uint16_t SELECT_DEFCON_1					= 0xA071;
	constexpr uint16_t SELECT_DEFCON_2					= 0xA072;
	constexpr uint16_t SELECT_DEFCON_3					= 0xA073;
	constexpr uint16_t SELECT_DEFCON_4					= 0xA074;
	constexpr uint16_t SELECT_DEFCON_5					= 0xA075;

	constexpr uint16_t SELECT_REGION					= 0xA080;
	constexpr uint16_t SELECT_REGION_EUROPE				= 0xA081;
	constexpr uint16_t SELECT_REGION_ASIA				= 0xA082;
	constexpr uint16_t SELECT_REGION_MIDDLE_EAST		= 0xA083;
	constexpr uint16_t SELECT_REGION_AFRICA				= 0xA084;
	constexpr uint16_t SELECT_REGION_CENTRAL_AMERICA	= 0xA085;
	constexpr uint16_t SELECT_REGION_SOUTH_AMERICA		= 0xA086;

	constexpr uint16_t PUT_DISCARD_IN_HAND				= 0xA090;
	constexpr uint16_t DISCARD_CARD_FROM_HAND			= 0xA091;
	constexpr uint16_t DISCARD_CARD_FROM_OPP_HAND		= 0xA092;
	constexpr uint16_t DISCARD_CARD_FROM_DRAW_PILE		= 0xA093;
	constexpr uint16_t DISCARD_CARD_FOR_TRAP			= 0xA094;
	constexpr uint16_t DISCARD_CARD_FOR_TRAP_NEW		= 0xA09A;
	constexpr uint16_t PLAY_SCORING_CARD_FOR_TRAP		= 0xA09B;
	constexpr uint16_t SKIP_ACTION_ROUND_FOR_TRAP		= 0xA09C;

	constexpr uint16_t TRAP_INTERFACE					= 0xA09F;

	constexpr uint16_t CHOOSE_EFFECT					= 0xA0A0;
	constexpr uint16_t COPY_EFFECT						= 0xA0A1;
	constexpr uint16_t USE_ABILITY						= 0xA0AA;

	constexpr uint16_t SELECT_BIDFORSIDES				= 0xA0B0;
	constexpr uint16_t SELECT_STATECRAFT_CARD			= 0xA0B2;

	constexpr uint16_t YES								= 0xA0F0;
	constexpr uint16_t NO								= 0xA0F1;

	constexpr uint16_t SPECIAL_CARD_INTERFACE			= 0xA0FF;
}

//========================================================================
// Bit flags of GameEvent::OutputEventAnimationCard::animation_event_hint (EGameEventAnimationHint.cs).
enum EGameEventAnimationHint : int32_t
{
	COMBAT_OR_EVENT_CARD						= 0x0001,	// animate the card-in-play's source card with it
	ANNOUNCE_CARD								= 0x0002,	// show the card on the announcement spot first
	ANNOUNCE_OPPONENT_CARD						= 0x0004,	// same, only for the opponent's cards
	ANNOUNCE_OPPONENT_CARD__SHOW_STATUS			= 0x0008,	// show the card-state banner of the byte below
	ANNOUNCE_OPPONENT_CARD__BYTE_SHIFT			= 8,
	ANNOUNCE_OPPONENT_CARD__BYTE_MASK			= 0xFF00,	// card-state byte: use of the card + 1
	ANNOUNCE_OPPONENT_CARD__SHOW_COUP_STATUS	= 2,		// card-state value (not a flag): played for a coup
};

//========================================================================
// The option records passed to the options listener (GameOption.cs). 128 bytes.
struct GameOption
{
	uint16_t selectionHint;		// SelectionHint / GameData::EOptionSelectionHint value
	uint16_t selectionID;		// card instance id, country id, ... the option acts on
	uint8_t isHidden;			// 0 = visible
	char optionText[123];		// button / menu text
};

// Game set-up, passed pinned to StartGame and returned by GetGameParameters (GameParameters.cs).
struct GameParameters
{
	int32_t scenario;				// GameData::EScenario
	int32_t chooseSidesMethod;		// EChooseSidesMethod value (offline: 1 + choice; 3 = bid)
	int32_t additionalInfluence;	// handicap influence: > 0 for the US, < 0 for the USSR
	uint32_t additionalCardFlags;	// 1 optional cards, 2 promo pack 1, 4 promo pack 2, 8 alternate space race
};

// One player of StartGame / StartTutorial (AppPlayerData.cs).
struct AppPlayerData
{
	uint16_t userAvatars[2];		// [0] avatar as USSR, [1] avatar as USA
	uint16_t userRatings[2];
	char name[64];
	int32_t id;
	int32_t playerType;				// 0 local, 1 local (second hot-seat player), 2 AI
	int32_t aiDifficultyLevel;		// 0 easy, 2 hard
	int32_t networkPlayerState;
	int32_t networkPlayerTimer;
};

// One scripted choice of the tutorial (TutorialAIStep.cs): the option the AI (or the set-up) takes.
struct TutorialAIStep
{
	uint16_t selection_hint;
	uint16_t selection_id;
	uint32_t selection_data;
};

// Save summary: given to the save callback, also the element of the online game lists
// (ShortSaveStruct.cs; C# stores it with BinaryFormatter).
struct ShortSaveStruct
{
	char bellevoHeader[8];
	int32_t saveFileVersionNumber;
	char player1Name[64];
	char player2Name[64];
	int32_t player1Side;				// 0 unknown, 1 USSR, 2 US
	int32_t player2Side;
	int32_t player1State;				// offline: 0 none, 1 human, 2 AI; online: user state
	int32_t player2State;
	int32_t gameID;
	uint32_t useOptionalCards;			// GameParameters::additionalCardFlags
	int32_t scenario;
	int32_t chooseSidesMethod;
	int32_t additionalInfluence;
	int32_t roundNumber;				// offline: turn; online playing: turn << 4 | round
	int32_t decisionPlayerFlags;		// bit 0: player 1 to decide, bit 1: player 2
	int32_t currentTurnPlayerIndex;
	int32_t worldDataVersion;
	int32_t savedDataSize;
	int32_t player1ID;
	int32_t player2ID;
	int32_t player1Rating;
	int32_t player2Rating;
	uint32_t player1Timer;
	int32_t updateTime;					// seconds
	int32_t gameState;
	uint32_t packedPlayerCount;			// joined players | required players << 16
	uint16_t player1Avatar0;
	uint16_t player1Avatar1;
	uint16_t player2Avatar0;
	uint16_t player2Avatar1;
	char bellevoFooter[8];
};

// GetGamePlayerInfo (GamePlayerInfo.cs).
struct GamePlayerInfo
{
	char displayName[64];
	int32_t avatarIndex0;	// avatar as USSR
	int32_t avatarIndex1;	// avatar as USA
	int32_t forfeit;		// nonzero once the player forfeited
};

// GetGamePlayerTimer, and the elements of NetworkGetGamePlayerTimers (GamePlayerTimer.cs).
struct GamePlayerTimer
{
	uint32_t userID;
	int32_t timerHours;
	int32_t timerMinutes;
	int32_t timerSeconds;
};

// GetGamePlayerHandState (GamePlayerHandState.cs).
struct GamePlayerHandState
{
	int32_t handCardCount;
	int32_t chinaCardFaceUp;	// 1 when the player holds the China card face up
	int32_t chinaCardFaceDown;	// 1 when the player holds it face down
};

// GetGamePlayerSpaceRaceState (GamePlayerSpaceRaceState.cs).
struct GamePlayerSpaceRaceState
{
	int32_t space_race_player_index;			// player id
	int32_t space_race_current_level;
	int32_t space_race_opponent_level;
	int32_t space_race_next_level;
	int32_t space_race_required_roll;			// succeed on this or less
	int32_t space_race_advance_victory_points;	// VP for reaching the next level
	int32_t space_race_remaining_attempts;		// attempts left this turn
	int32_t player_used_coup_reroll;
	int32_t opponent_used_coup_reroll;
};

// GetGamePlayerAIState (GamePlayerAIState.cs).
struct GamePlayerAIState
{
	int32_t isAIThinking;			// 1 while the AI decides
	float aiThinkingPercentage;		// 0..100
};

//========================================================================
// The event stream of UpdateGame (GameEvent.cs).
namespace GameEvent
{
	// Record type. Values below 100 appear in the UpdateGame stream, each followed by the payload named
	// in its comment; the Log* values are GameData::GameTurnLog::Entry::logType only. (Scoped, as the
	// payload structs share the names.)
	enum class EventType : int32_t
	{
		CountryDefinition					= 1,	// CountryDefinition
		CountryInfluence					= 2,	// CountryInfluence
		CardLocation						= 3,	// CardLocation
		CardInPlayStatus					= 4,	// CardInPlayStatus
		ChinaCard							= 5,	// ChinaCard
		TurnNumber							= 6,	// TurnNumber
		ActionRound							= 7,	// ActionRound
		PhasingPlayer						= 8,	// PhasingPlayer
		VPTrack								= 9,	// VPTrack
		DefconLevel							= 10,	// DefconLevel
		MilitaryOps							= 11,	// MilitaryOps
		SpaceRaceTrack						= 12,	// SpaceRaceTrack
		CardsSpaced							= 13,	// CardsSpaced
		AssignSides							= 14,	// AssignSides
		PushResolveCard						= 15,	// PushResolveCard
		PopResolveCard						= 16,	// PopResolveCard
		PushRevealCard						= 17,	// PushRevealCard
		PopRevealCard						= 18,	// PopRevealCard
		SetRevealCardPlayer					= 19,	// SetRevealCardPlayer
		SetHeadlineCardRevealed				= 20,	// SetHeadlineCardRevealed
		HeadlineAnnounce					= 21,	// HeadlineAnnounce
		EndTurn								= 22,	// EndTurn
		Reshuffle							= 23,	// ShuffledDiscardIntoDeck
		ScoringCardPlayed					= 24,	// ScoringCardPlayed
		FinalScoring						= 25,	// FinalScoring
		GameOver							= 26,	// GameOver
		BiddingResults						= 27,	// BiddingResult
		CoupRoll							= 28,	// CoupRoll
		Realignment							= 29,	// Realignment
		SpaceRaceRoll						= 30,	// SpaceRaceRoll
		WarRoll								= 31,	// WarRoll
		TrapRoll							= 32,	// TrapRoll
		EffectRoll							= 33,	// EffectRoll
		TurnZero							= 34,	// TurnZero
		TurnZeroCrisisCard					= 35,	// TurnZeroCrisisCard
		CrisisCardRoll						= 36,	// CrisisCardRoll
		SetStatecraftCardRevealed			= 37,	// SetStatecraftCardRevealed
		LoadProgress						= 38,	// LoadProgress
		CommitPlayerDecision				= 39,	// CommitPlayerDecision
		PauseForRevealedCards				= 40,	// PauseForRevealedCards
		LogUpdated							= 41,	// LogUpdated
		Achievement							= 42,	// AchievementData
		TutorialAISelectedOption			= 43,	// TutorialAISelectedOption
		OutputEventPause					= 44,	// OutputEventPause
		OutputEventAnimationCard			= 45,	// OutputEventAnimationCard
		OutputEventAnimationAddInfluence	= 46,	// OutputEventAnimationAddInfluence
		OutputEventAnimationRemoveInfluence	= 47,	// OutputEventAnimationRemoveInfluence
		OutputEventAnimationTargetCountry	= 48,	// OutputEventAnimationTargetCountry
		OutputEventAnimationVictoryPoints	= 49,	// OutputEventAnimationVictoryPoints

		LogReportSides						= 100,
		LogBiddingResult					= 101,
		LogBeginTurn						= 102,
		LogEndTurn							= 103,
		LogBeginActionRound					= 104,
		LogEndActionRound					= 105,
		LogRevealHeadline					= 106,
		LogBeginCardEvent					= 107,
		LogEndCardEvent						= 108,
		LogBeginOps							= 109,
		LogEndOps							= 110,
		LogCancelAction						= 111,
		LogInfluenceChange					= 112,
		LogCoupResult						= 113,
		LogRealignmentResult				= 114,
		LogWarResult						= 115,
		LogMilitaryOps						= 116,
		LogDefconLevel						= 117,
		LogVPTrack							= 118,
		LogSpaceRaceResult					= 119,
		LogSpaceRaceAdvance					= 120,
		LogDiscard							= 121,
		LogRevealCard						= 122,
		LogPlayAdditionalCard				= 123,
		LogCardInPlayStatus					= 124,
		LogTrapResult						= 125,
		LogGrainSalesResult					= 126,
		LogChernobyl						= 127,
		LogOlympics							= 128,
		LogReshuffle						= 129,
	};

	// OutputEventPause::pause_type.
	enum EOutputEventPauseType : int32_t
	{
		kWaitForDestination = 1,	// hold the stream until animations to locator kind animation_data end
	};

	// --- world state (C# applies them to its copy of the board) ---
	struct CountryDefinition	{ int32_t id; int32_t battleground; int32_t stability; };
	struct CountryInfluence		{ int32_t id; int32_t ussr_influence; int32_t us_influence; };
	struct CardLocation			{ int32_t id; int32_t location; };	// card instance id, ECardLocation
	struct CardInPlayStatus
	{
		int32_t cardinplay_instance_id;		// id of the in-play marker (GetInstanceData CardInPlay)
		int32_t sourcecard_instance_id;		// the card that put it in play
		int32_t owner_index;				// player id
		int32_t duration_type;				// EInPlayDuration
		int32_t inplay;						// 0 = taken out of play
	};
	struct ChinaCard			{ int32_t instanceID; int32_t player; int32_t faceup; };	// player: superpower code
	struct TurnNumber
	{
		int32_t isSimulating;
		int32_t turn_number;
		int32_t ussr_hand;					// hand sizes for the announcement
		int32_t usa_hand;
		int32_t has_extra_round;
	};
	struct ActionRound
	{
		int32_t isSimulating;
		int32_t action_round;				// 0 = headline phase
		int32_t phasing_player_superpower;	// superpower code
		int32_t player_ID;
		int32_t affected_by_missile_envy;
		int32_t affected_by_kremlin_flu;
		int32_t scoring_card_count;			// scoring cards left in the phasing player's hand
		int32_t end_of_turn;				// last action round of the turn
	};
	struct PhasingPlayer		{ int32_t phasing_player; };		// superpower code
	struct VPTrack				{ int32_t vp_track; };				// > 0 US ahead, < 0 USSR ahead
	struct DefconLevel			{ int32_t isSimulating; int32_t defcon_level; };
	struct MilitaryOps			{ int32_t ussr_milops; int32_t us_milops; };
	struct SpaceRaceTrack		{ int32_t ussr_space; int32_t us_space; };
	struct CardsSpaced			{ int32_t ussr_cards_spaced; int32_t us_cards_spaced; };
	struct AssignSides			{ int32_t unused; };				// no payload: C# rebuilds from instances
	struct PushResolveCard		{ int32_t card; };					// card instance id
	struct PopResolveCard		{ int32_t card; };
	struct PushRevealCard		{ int32_t card; };
	struct PopRevealCard		{ int32_t card; };
	struct SetRevealCardPlayer	{ int32_t player_index; };			// player id who sees the tray, 0 = all
	struct SetHeadlineCardRevealed	{ int32_t player_index; int32_t revealed; };

	// --- announcements and results (C# opens the matching popup) ---
	struct HeadlineAnnounce		{ int32_t space_race; };			// nonzero: headline order by space race
	struct EndTurn				{ int32_t defcon; int32_t ussr_ops; int32_t usa_ops; int32_t space_race; };
	struct ShuffledDiscardIntoDeck	{ int32_t unused; };			// no payload
	struct ScoringCardPlayed	{ int32_t card_id; int32_t player_id; };	// card instance id, player id
	struct FinalScoring			{ int32_t unused; };				// no payload: C# reads GetGameFinalScoreState
	struct GameOver				{ int32_t winner; int32_t win_type; };		// player id, TUTORIAL_GAME_END_TYPE
	struct BiddingResult
	{
		int32_t player1_id;
		int32_t player2_id;
		int32_t player1_bid;
		int32_t player2_bid;
		int32_t player1_bidSide;			// ETwilightEnums.ESuperpower
		int32_t player2_bidSide;
		int32_t tie_breaker;
	};
	struct CoupRoll				{ int32_t coup_player_index; int32_t country_id; int32_t roll; };	// roll 0 = preview
	struct Realignment			{ int32_t realign_player_index; int32_t country; };
	struct SpaceRaceRoll
	{
		int32_t space_race_player_index;
		int32_t isSimulating;
		int32_t card;						// card instance id
		int32_t roll;
	};
	struct WarRoll				{ int32_t player_index; int32_t country_id; };
	struct TrapRoll
	{
		int32_t player_id;
		int32_t trap_escape_roll_target;
		int32_t trap_required_operations_points;
		int32_t trap_source_card_id;
		int32_t trap_discard_card_id;
		int32_t roll;
	};
	struct EffectRoll
	{
		int32_t card_id;					// card instance id
		int32_t ussr_roll;
		int32_t ussr_modify;
		int32_t usa_roll;
		int32_t usa_modify;
	};
	struct TurnZero				{ int32_t begin; };					// 1 opens the Turn Zero popup, 0 closes it
	struct TurnZeroCrisisCard	{ int32_t crisis_card_instance_id; };
	struct CrisisCardRoll
	{
		int32_t crisis_card_instance_id;
		int32_t crisis_result_index;		// 1-based slot of the crisis results panel
		int32_t modifier_ussr;
		int32_t modifier_usa;
		int32_t die_roll;
		int32_t final_result;
	};
	struct SetStatecraftCardRevealed	{ int32_t player_index; int32_t revealed; };

	// --- flow ---
	struct LoadProgress			{ float progress; };				// 0..1 while replaying, 2.0 = finished
	struct CommitPlayerDecision	{ int32_t winnerPlayerIndex; };		// player id if the move wins, else 0
	struct PauseForRevealedCards	{ int32_t player_index; };		// player id who must confirm
	struct LogUpdated			{ int32_t unused; };				// no payload: C# rereads the log
	struct AchievementData		{ int32_t achievementID; int32_t data; };	// EAchievements, increment
	struct TutorialAISelectedOption	{ uint16_t selection_hint; uint16_t selection_id; };

	// --- animations (source/destination locations are EAnimationLocator values) ---
	struct OutputEventPause
	{
		int32_t exclude_player_index;		// player id that does not wait (usually the mover)
		int32_t pause_type;					// EOutputEventPauseType
		int32_t animation_data;
	};
	struct OutputEventAnimationCard
	{
		int32_t card_instance_id;
		int32_t animation_source_location;
		int32_t animation_source_instance_id;
		int32_t animation_destination_location;
		int32_t animation_destination_instance_id;
		int32_t animation_event_hint;		// EGameEventAnimationHint flags
	};
	struct OutputEventAnimationAddInfluence
	{
		int32_t source_player_index;
		int32_t source_card_instance_id;	// card or card-in-play it flies from, 0 = the player's side
		int32_t country_instance_id;
		int32_t influence_count;
	};
	struct OutputEventAnimationRemoveInfluence
	{
		int32_t source_player_index;
		int32_t source_card_instance_id;
		int32_t country_instance_id;
		int32_t influence_count;
	};
	struct OutputEventAnimationTargetCountry
	{
		int32_t source_player_index;
		int32_t source_card_instance_id;
		int32_t country_instance_id;
		int32_t target_type;				// 1-based target icon, 0 = none
	};
	struct OutputEventAnimationVictoryPoints
	{
		int32_t victory_point_count;		// > 0 for the US, < 0 for the USSR
		int32_t source_card_instance_id;
	};

	// Appends one record (type, then payload) at buffer + used if it fits in bufferSize bytes.
	template <typename T>
	inline bool WriteRecord(uint8_t* buffer, int bufferSize, int& used, EventType type, const T& payload)
	{
		const int size = (int)(sizeof(int32_t) + sizeof(T));
		if (used + size > bufferSize)
		{
			return false;
		}
		const int32_t type32 = (int32_t)type;
		std::memcpy(buffer + used, &type32, sizeof(type32));
		std::memcpy(buffer + used + sizeof(type32), &payload, sizeof(T));
		used += size;
		return true;
	}
}

//========================================================================
// State read with the Get* functions (GameData.cs).
namespace GameData
{
	enum CardIds : int32_t
	{
		CARD_ID__FIRST = 100,	// card instance id = CARD_ID__FIRST + card definition index
	};

	enum EScenario : int32_t
	{
		STANDARD_GAME			= 0,
		EARLY_WAR_SHORT_GAME	= 1,	// Chinese Civil War
		LATE_WAR_SHORT_GAME		= 2,
		TURN_ZERO_SHORT_GAME	= 3,
	};

	// Region score state of a side (GameRegionScoreState / GameFinalRegionScoreState).
	enum EScoreState : int32_t
	{
		ESCORESTATE__NO_PRESENCE	= 0,
		ESCORESTATE__NOT_CONTROLED	= 1,	// presence
		ESCORESTATE__DOMINATION		= 2,
		ESCORESTATE__CONTROL		= 3,
	};

	// CardEventResolveState::resolve_state.
	enum ECardResolveState : int32_t
	{
		NORMAL		= 0,
		UNPLAYABLE	= 1,	// the event cannot be played now: the hand card shows the unplayable icon
	};

	// (GameData.EGameEventAnimationEntryHint is front-end only and not mirrored.)

	// Hint values of the options the UI handles by name (SelectionHint values where one exists).
	enum EOptionSelectionHint : uint16_t
	{
		OPTION_HINT_NONE								= SelectionHint::NONE,
		OPTION_HINT_CANCEL								= SelectionHint::CANCEL,
		OPTION_HINT_PLAY_OR_DISCARD						= SelectionHint::PLAY_EVENT_CARD,
		OPTION_HINT_SCORE_REGION						= SelectionHint::PLAY_SCORING_CARD,
		OPTION_HINT_REALIGNMENT_CHOOSE_COUNTRY			= SelectionHint::SELECT_REALIGNMENT_COUNTRY,
		OPTION_HINT_COUP_CHOOSE_COUNTRY					= SelectionHint::SELECT_COUP_COUNTRY,
		OPTION_HINT_MILITARY_OPERATIONS_FOR_WAR			= 0xA055,
		OPTION_HINT_SPACE_RACE							= SelectionHint::SELECT_SPACE_RACE,
		OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD2	= 0xA061,
		OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD34	= 0xA062,
		OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD5	= 0xA063,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_3		= SelectionHint::SELECT_DEFCON_1,	// DEFCON popup button 0
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_4		= SelectionHint::SELECT_DEFCON_2,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_5		= SelectionHint::SELECT_DEFCON_3,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_6		= SelectionHint::SELECT_DEFCON_4,
		OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_7		= SelectionHint::SELECT_DEFCON_5,	// button 4
		OPTION_HINT_ESPIONAGE							= 0xA087,
		OPTION_HINT_KGB_HAND							= SelectionHint::PUT_DISCARD_IN_HAND,
		OPTION_HINT_BERLIN_WALL							= SelectionHint::PUT_DISCARD_IN_HAND,
		OPTION_HINT_DISCARD								= SelectionHint::DISCARD_CARD_FROM_HAND,
		OPTION_HINT_TRAP_CHOOSE_CARD					= SelectionHint::DISCARD_CARD_FOR_TRAP,
		OPTION_HINT_DISCARD_WITH_BONUS					= 0xA095,
		OPTION_HINT_DISCARD_WITH_BONUS_OPTION			= 0xA096,
		OPTION_HINT_DISCARD_FOR_ARMMARS					= 0xA097,
		OPTION_HINT_SCORING_FOR_VP						= SelectionHint::PLAY_SCORING_CARD_FOR_TRAP,
		OPTION_HINT_CASTRO								= 0xA0A2,
		OPTION_HINT_SOLIDARNOSC_CHOOSE_BIDSIDE			= SelectionHint::SELECT_BIDFORSIDES,
		OPTION_HINT_YES_NO_DECISION						= SelectionHint::SPECIAL_CARD_INTERFACE,	// selectionID = the card
	};

	// GetInstanceData(PLAYER_INSTANCE, playerID).
	struct PlayerData
	{
		int32_t playerID;
		int32_t superpower;		// side index (0 USSR, 1 USA), EOnlineSuperpower.UNKNOWN before sides are set
	};

	// GetInstanceData(WORLD_INSTANCE, 0).
	struct WorldData
	{
		int32_t turnNumber;
		int32_t actionRound;			// 0 = headline phase
		int32_t endOfTurn;
		int32_t phasingPlayer;			// superpower code
		int32_t VPTrack;				// > 0 US ahead
		int32_t defconLevel;
		int32_t ussr_milops;
		int32_t us_milops;
		int32_t ussr_space;
		int32_t us_space;
		int32_t ussr_cardsspaced;
		int32_t us_cardsspaced;
		int32_t chinacard_ID;			// instance id of the China card
		int32_t chinacard_player;		// superpower code of its holder
		int32_t chinacard_faceup;
		int32_t reveal_card_list_player;	// player id who sees the revealed tray, 0 = all
	};

	// GetInstanceData(COUNTRY_INSTANCE, countryID).
	struct CountryData
	{
		int32_t index;					// the country id (< 3: not a country)
		int32_t is_battleground;
		int32_t stability_value;
		int32_t ussr_influence;
		int32_t us_influence;
	};

	// GetInstanceData(CardInPlay, cardInPlayInstanceID).
	struct CardInPlayData
	{
		int32_t ability_count;
		int32_t ability_instance_id_list[8];	// selectionIDs of its USE_ABILITY options
	};

	// GetCardEventResolveState element (array of C#'s, read and written in place).
	struct CardEventResolveState
	{
		int32_t card_instance_id;
		int32_t resolve_state;			// ECardResolveState
	};

	// GetGamePlayerCoupCountryState(playerID, countryID). Success when
	// points + bonus + die_roll_adjust + die_result - stability_target > 0.
	struct PlayerCoupCountryState
	{
		int32_t coup_player_index;
		int32_t coup_phasing_player;		// player id
		int32_t coup_source_card_id;		// card instance id
		int32_t coup_operations_points;
		int32_t coup_operations_bonus;
		int32_t coup_die_roll_adjust;
		int32_t coup_operations_adjust_count;
		int32_t coup_operations_adjust_id[8];	// card instance id | player id << 16 of each modifier
		int32_t coup_country_stability;
		int32_t coup_country_before_influence_ussr;
		int32_t coup_country_before_influence_usa;
		int32_t coup_stability_target;		// 2 x stability
		int32_t coup_gain_military_ops;
		int32_t coup_die_result;			// 0 = not rolled yet
		int32_t coup_die_reroll;			// the first roll when it was rerolled, else 0
		int32_t coup_cuban_missile_crisis;	// nonzero: the coup loses the game
		int32_t coup_degrade_defcon;		// DEFCON drop it causes
		int32_t coup_current_defcon;
	};

	// GetGamePlayerRealignmentCountryState(playerID, countryID).
	struct PlayerRealignmentCountryState
	{
		int32_t realign_player_index;
		int32_t realign_die_result_ussr;	// 0 = not rolled yet
		int32_t realign_die_result_usa;
		int32_t realign_country_before_influence_ussr;
		int32_t realign_country_before_influence_usa;
		int32_t realign_adjacent_control_ussr[6];	// controlled neighbours (country ids), 0-terminated
		int32_t realign_adjacent_control_usa[6];
		int32_t realign_die_roll_adjust_ussr;
		int32_t realign_die_roll_bonus_ussr;
		int32_t realign_die_roll_adjust_usa;
		int32_t realign_die_roll_bonus_usa;
		int32_t realign_die_roll_adjust_count;
		int32_t realign_die_roll_adjust_id[8];		// card instance id | player id << 16
	};

	// GetGamePlayerWarCountryState(playerID, countryID). Success when
	// die + opponent_control + adjacent_control + chinese_civil_war adjusts >= success_roll_target.
	struct PlayerWarCountryState
	{
		int32_t war_player_index;
		int32_t war_source_card_id;
		int32_t war_country_id;
		int32_t war_die_result;				// 0 = not rolled yet
		int32_t war_country_before_influence_ussr;
		int32_t war_country_before_influence_usa;
		int32_t war_country_after_influence_ussr;
		int32_t war_country_after_influence_usa;
		int32_t war_die_adjust_opponent_control;
		int32_t war_die_adjust_chinese_civil_war;
		int32_t war_die_adjust_adjacent_control;
		int32_t war_adjacent_control_count;
		int32_t war_adjacent_control[6];	// enemy-controlled neighbours (country ids)
		int32_t war_success_roll_target;
		int32_t war_military_ops_gain;
		int32_t war_victory_point_gain;
	};

	// GetGamePlayerTrapState(playerID).
	struct PlayerTrapState
	{
		int32_t trap_player_index;
		int32_t trap_escape_roll_target;
		int32_t trap_required_operations_points;
		int32_t trap_source_id;				// instance id of the trap card
		int32_t trap_discard_card_id;
	};

	// GetGameRegionScoreState(regionIndex, scoreCardNumber). List sizes are the popup's flag slots.
	struct GameRegionScoreState
	{
		int32_t score_card_number;			// card definition index of the region's scoring card
		int32_t score_region_index;			// 1..7
		int32_t control_battleground_count_usa;
		int32_t control_battleground_list_usa[7];
		int32_t control_nonbattleground_count_usa;
		int32_t control_nonbattleground_list_usa[18];
		int32_t control_adjacent_to_enemy_count_usa;
		int32_t control_adjacent_to_enemy_list_usa[6];
		int32_t player_score_state_usa;		// EScoreState
		int32_t player_state_victory_points_usa;	// VP of that state (>= 100: Europe control wins)
		int32_t region_victory_points_usa;	// total VP of the region
		int32_t control_battleground_count_ussr;
		int32_t control_battleground_list_ussr[7];
		int32_t control_nonbattleground_count_ussr;
		int32_t control_nonbattleground_list_ussr[18];
		int32_t control_adjacent_to_enemy_count_ussr;
		int32_t control_adjacent_to_enemy_list_ussr[6];
		int32_t player_score_state_ussr;
		int32_t player_state_victory_points_ussr;
		int32_t region_victory_points_ussr;
	};

	// One region of GameFinalScoreState. int16 so that seven fit the 256-byte buffers.
	struct GameFinalRegionScoreState
	{
		int16_t player_score_state_usa;		// EScoreState
		int16_t player_score_state_ussr;
		int16_t region_victory_points_usa;
		int16_t region_victory_points_ussr;
		int16_t scoring_card_discarded;
		int16_t scoring_card_removed;
		int16_t defcon_restriction;
		int16_t formosan_resolution_in_play;
		int16_t shuttle_diplomacy_in_play;
		int16_t chernobyl_in_play;
		int16_t score_allied_berlin;
	};

	// GetGameFinalScoreState(bFinalScoring): the score each region would give now.
	struct GameFinalScoreState
	{
		int32_t china_card;					// 1 US holds it, -1 USSR (final scoring VP)
		GameFinalRegionScoreState region[7];	// 0 Europe .. 6 Southeast Asia (ERegion.NUM_REGIONS)
	};

	// GetCrisisCardResolutionState (Turn Zero).
	struct CrisisCardResolutionState
	{
		int32_t crisis_card_instance_id;	// crisis card being resolved, 0 = none
		int32_t statecraft_card_ussr;		// instance ids of the chosen statecraft cards
		int32_t statecraft_card_usa;
		int32_t statecraft_cards_revealed;
		int32_t resolved_crisis_card_count;
		int32_t resolved_crisis_card_instance_id[6];
		int32_t resolved_crisis_card_result[6];
	};

	// GetGameDeckCounts.
	struct GameDeckCounts
	{
		int32_t draw_pile_count;
		int32_t discard_pile_count;
		int32_t removed_pile_count;
	};

	// GetGameTurnPlayedCards(turn): index 0 the headline, then action rounds 1..8 (0 = none).
	struct GameTurnPlayedCards
	{
		int32_t action_round_count_ussr;
		int32_t action_round_count_usa;
		int32_t played_cards_ussr[9];		// card instance ids
		int32_t played_cards_usa[9];
	};

	// GetGameTurnLogBuffer(logIndex): the entries of one log item. Per logType (source/target/data):
	//  LogReportSides        - / - / extra influence incl. the handicap, > 0 US (item "SETUP")
	//  LogBiddingResult      bid of the USSR player / of the US player / bit0, bit1: that one bid for the US
	//  LogBeginTurn, LogEndTurn, LogEndActionRound, LogEndCardEvent, LogEndOps, LogCancelAction,
	//  LogReshuffle          no fields
	//  LogBeginActionRound   player id / card instance id / turn << 8 | round (round 0 = headline)
	//  LogRevealHeadline     player id / card instance id / -
	//  LogBeginCardEvent     - / card instance id / -
	//  LogBeginOps           - / ops points / ops type (0 influence, 1 coup, 2 realignment, 3 space race)
	//  LogInfluenceChange    country id / side index / amount (7 bits) | removed << 7 | round << 8 | turn << 16
	//  LogCoupResult         - / country id / reroll << 31 | roll << 24 | ops << 16 | negative << 15 |
	//                        modifier << 8 | stability (victoryMargin)
	//  LogRealignmentResult  country id / - / ussr roll << 24 | ussr negative << 23 | ussr modifier << 16 |
	//                        us roll << 8 | us negative << 7 | us modifier
	//  LogWarResult          - / country id / roll << 16 | negative << 15 | modifier << 8 | target
	//  LogMilitaryOps        side index / new value / -
	//  LogDefconLevel        old level / new level / -
	//  LogVPTrack            old track / new track / -
	//  LogSpaceRaceResult    - / roll / needed roll
	//  LogSpaceRaceAdvance   player id / new level / -
	//  LogDiscard, LogRevealCard, LogPlayAdditionalCard   player id / card instance id (0 = none) / -
	//  LogCardInPlayStatus   card instance id / - / in play
	//  LogTrapResult         player id / discarded card instance id / roll
	//  LogGrainSalesResult   player id / card instance id / played
	//  LogChernobyl          player id / region flags (3 Europe, 12 Asia, 16, 32, 64, 128) / -
	//  LogOlympics           player id / 1 participate, else boycott / -
	struct GameTurnLog
	{
		struct Entry
		{
			int32_t logType;				// GameEvent::EventType Log* value
			int32_t logSourceInstanceID;
			int32_t logTargetInstanceID;
			int32_t logData;
		};

		Entry entries[256];					// fills GameLog's 4096-byte buffer
	};
}

//========================================================================
// Sizes the C# side computes with Marshal.SizeOf (and the buffers its callers pass).
static_assert(sizeof(GameOption) == 128, "GameOption");
static_assert(sizeof(GameParameters) == 16, "GameParameters");
static_assert(sizeof(AppPlayerData) == 92, "AppPlayerData");
static_assert(sizeof(TutorialAIStep) == 8, "TutorialAIStep");
static_assert(sizeof(ShortSaveStruct) == 244, "ShortSaveStruct");
static_assert(sizeof(GamePlayerInfo) == 76, "GamePlayerInfo");
static_assert(sizeof(GamePlayerTimer) == 16, "GamePlayerTimer");
static_assert(sizeof(GamePlayerHandState) == 12, "GamePlayerHandState");
static_assert(sizeof(GamePlayerSpaceRaceState) == 36, "GamePlayerSpaceRaceState");
static_assert(sizeof(GamePlayerAIState) == 8, "GamePlayerAIState");

static_assert(sizeof(GameEvent::CountryDefinition) == 12, "CountryDefinition");
static_assert(sizeof(GameEvent::CountryInfluence) == 12, "CountryInfluence");
static_assert(sizeof(GameEvent::CardLocation) == 8, "CardLocation");
static_assert(sizeof(GameEvent::CardInPlayStatus) == 20, "CardInPlayStatus");
static_assert(sizeof(GameEvent::ChinaCard) == 12, "ChinaCard");
static_assert(sizeof(GameEvent::TurnNumber) == 20, "TurnNumber");
static_assert(sizeof(GameEvent::ActionRound) == 32, "ActionRound");
static_assert(sizeof(GameEvent::PhasingPlayer) == 4, "PhasingPlayer");
static_assert(sizeof(GameEvent::VPTrack) == 4, "VPTrack");
static_assert(sizeof(GameEvent::DefconLevel) == 8, "DefconLevel");
static_assert(sizeof(GameEvent::MilitaryOps) == 8, "MilitaryOps");
static_assert(sizeof(GameEvent::SpaceRaceTrack) == 8, "SpaceRaceTrack");
static_assert(sizeof(GameEvent::CardsSpaced) == 8, "CardsSpaced");
static_assert(sizeof(GameEvent::AssignSides) == 4, "AssignSides");
static_assert(sizeof(GameEvent::PushResolveCard) == 4, "PushResolveCard");
static_assert(sizeof(GameEvent::PopResolveCard) == 4, "PopResolveCard");
static_assert(sizeof(GameEvent::PushRevealCard) == 4, "PushRevealCard");
static_assert(sizeof(GameEvent::PopRevealCard) == 4, "PopRevealCard");
static_assert(sizeof(GameEvent::SetRevealCardPlayer) == 4, "SetRevealCardPlayer");
static_assert(sizeof(GameEvent::SetHeadlineCardRevealed) == 8, "SetHeadlineCardRevealed");
static_assert(sizeof(GameEvent::HeadlineAnnounce) == 4, "HeadlineAnnounce");
static_assert(sizeof(GameEvent::EndTurn) == 16, "EndTurn");
static_assert(sizeof(GameEvent::ShuffledDiscardIntoDeck) == 4, "ShuffledDiscardIntoDeck");
static_assert(sizeof(GameEvent::ScoringCardPlayed) == 8, "ScoringCardPlayed");
static_assert(sizeof(GameEvent::FinalScoring) == 4, "FinalScoring");
static_assert(sizeof(GameEvent::GameOver) == 8, "GameOver");
static_assert(sizeof(GameEvent::BiddingResult) == 28, "BiddingResult");
static_assert(sizeof(GameEvent::CoupRoll) == 12, "CoupRoll");
static_assert(sizeof(GameEvent::Realignment) == 8, "Realignment");
static_assert(sizeof(GameEvent::SpaceRaceRoll) == 16, "SpaceRaceRoll");
static_assert(sizeof(GameEvent::WarRoll) == 8, "WarRoll");
static_assert(sizeof(GameEvent::TrapRoll) == 24, "TrapRoll");
static_assert(sizeof(GameEvent::EffectRoll) == 20, "EffectRoll");
static_assert(sizeof(GameEvent::TurnZero) == 4, "TurnZero");
static_assert(sizeof(GameEvent::TurnZeroCrisisCard) == 4, "TurnZeroCrisisCard");
static_assert(sizeof(GameEvent::CrisisCardRoll) == 24, "CrisisCardRoll");
static_assert(sizeof(GameEvent::SetStatecraftCardRevealed) == 8, "SetStatecraftCardRevealed");
static_assert(sizeof(GameEvent::LoadProgress) == 4, "LoadProgress");
static_assert(sizeof(GameEvent::CommitPlayerDecision) == 4, "CommitPlayerDecision");
static_assert(sizeof(GameEvent::PauseForRevealedCards) == 4, "PauseForRevealedCards");
static_assert(sizeof(GameEvent::LogUpdated) == 4, "LogUpdated");
static_assert(sizeof(GameEvent::AchievementData) == 8, "AchievementData");
static_assert(sizeof(GameEvent::TutorialAISelectedOption) == 4, "TutorialAISelectedOption");
static_assert(sizeof(GameEvent::OutputEventPause) == 12, "OutputEventPause");
static_assert(sizeof(GameEvent::OutputEventAnimationCard) == 24, "OutputEventAnimationCard");
static_assert(sizeof(GameEvent::OutputEventAnimationAddInfluence) == 16, "OutputEventAnimationAddInfluence");
static_assert(sizeof(GameEvent::OutputEventAnimationRemoveInfluence) == 16, "OutputEventAnimationRemoveInfluence");
static_assert(sizeof(GameEvent::OutputEventAnimationTargetCountry) == 16, "OutputEventAnimationTargetCountry");
static_assert(sizeof(GameEvent::OutputEventAnimationVictoryPoints) == 8, "OutputEventAnimationVictoryPoints");

static_assert(sizeof(GameData::PlayerData) == 8, "PlayerData");
static_assert(sizeof(GameData::WorldData) == 64, "WorldData");
static_assert(sizeof(GameData::CountryData) == 20, "CountryData");
static_assert(sizeof(GameData::CardInPlayData) == 36, "CardInPlayData");
static_assert(sizeof(GameData::CardEventResolveState) == 8, "CardEventResolveState");
static_assert(sizeof(GameData::PlayerCoupCountryState) == 100, "PlayerCoupCountryState");
static_assert(sizeof(GameData::PlayerRealignmentCountryState) == 120, "PlayerRealignmentCountryState");
static_assert(sizeof(GameData::PlayerWarCountryState) == 84, "PlayerWarCountryState");
static_assert(sizeof(GameData::PlayerTrapState) == 20, "PlayerTrapState");
static_assert(sizeof(GameData::GameRegionScoreState) == 304, "GameRegionScoreState");
static_assert(sizeof(GameData::GameFinalRegionScoreState) == 22, "GameFinalRegionScoreState");
static_assert(sizeof(GameData::GameFinalScoreState) == 160, "GameFinalScoreState");
static_assert(sizeof(GameData::CrisisCardResolutionState) == 68, "CrisisCardResolutionState");
static_assert(sizeof(GameData::GameDeckCounts) == 12, "GameDeckCounts");
static_assert(sizeof(GameData::GameTurnPlayedCards) == 80, "GameTurnPlayedCards");
static_assert(sizeof(GameData::GameTurnLog) == 4096, "GameTurnLog");
