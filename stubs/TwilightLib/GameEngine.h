// GameEngine.h - the rules engine's own types (Game*.cpp only): the card and country tables read
// from StreamingAssets/Lua, the game state, and the engine calls between its files.
//
// The state is one plain struct (no pointers), so the undo buffer is a copy of it and a save is its
// bytes. The course of the game is a stack of tasks: the engine executes the top task; a decision
// task waits for a player's option (SelectGameOption, the AI, or an online move) and changes itself,
// pops, or pushes the tasks that follow. Card events are one entry point, ResolveCardEvent
// (GameCards.cpp), which holds the events of the cards the popups exist for (wars, traps, yes/no and
// effect choices, the DEFCON choice, cards in play), their decision tasks and the Turn Zero crises.
#pragma once

#include "TwilightTypes.h"

#include <initializer_list>
#include <string>
#include <vector>

namespace Engine
{

constexpr int kUSSR = 0, kUS = 1;			// side index (EPlayer as an array index)
constexpr int kMaxCountries = 96;
constexpr int kMaxCards = 160;

// C# enum values the engine sends (src/ECardLocation.cs, InstanceProperty.cs, EInPlayDuration.cs,
// GameOverType.cs, EChooseSidesMethod.cs).
enum CardLoc : int8_t { LOC_NONE = -1, LOC_DECK, LOC_DISCARDED, LOC_REMOVED, LOC_USSRHAND, LOC_USHAND, LOC_INPLAY, LOC_USSRHEADLINE, LOC_USAHEADLINE,
	LOC_RESOLVING = 20, LOC_ASIDE = 21,		// engine only (sent as NONE): being played / out of the game's decks
	LOC_STATECRAFT = 22, LOC_STATECRAFT_USED = 23, LOC_CRISIS = 24, LOC_CRISIS_DONE = 25 };	// Turn Zero: chosen / used statecraft card, crisis card
enum Instance { PLAYER_INSTANCE, WORLD_INSTANCE, COUNTRY_INSTANCE, CARDINPLAY_INSTANCE, USSRHEADLINE_INSTANCE, USAHEADLINE_INSTANCE,
	RESOLVING_INSTANCE, REVEALED_INSTANCE, CARD_LOCATION };
enum GameOver { END_VP = 1, END_EUROPE = 2, END_FINAL = 3, END_DEFCON = 4, END_HELD = 5, END_CMC = 6, END_WARGAMES = 7, END_FORFEIT = 8 };
enum InPlayDuration { INPLAY_THIS_ROUND = 1, INPLAY_THIS_TURN = 2, INPLAY_PERMANENT = 3 };
enum SidesMethod { SIDES_CREATOR_USSR, SIDES_CREATOR_US, SIDES_RANDOM, SIDES_BID };
enum AnimLoc { ANIM_DRAW = 1, ANIM_HAND, ANIM_DISCARD, ANIM_COMBAT, ANIM_REMOVED, ANIM_EVENTEFFECT, ANIM_REVEALED, ANIM_HEADLINE,
	ANIM_STATECRAFT = 13, ANIM_STATECRAFT_DISCARD, ANIM_CRISIS, ANIM_CRISIS_RESULT };	// Turn Zero locators (ActionPopup_Crisis, CrisisCardResultPanel)
enum PlayerType { PLAYER_LOCAL = 0, PLAYER_LOCAL2 = 1, PLAYER_AI = 2, PLAYER_REMOTE = 3 };

// The cards the engine knows by number (ECard values, the index column of cards.tsv).
enum CardNumber
{
	C_FIDEL = 8, C_KOREANWAR = 11, C_ROMANIANABDICATION = 12, C_ARABISRAELIWAR = 13, C_COMECON = 14, C_WARSAWPACT = 16,
	C_OLYMPICGAMES = 20, C_INDEPENDENTREDS = 22, C_MARSHALLPLAN = 23, C_INDOPAKISTANIWAR = 24, C_CONTAINMENT = 25,
	C_BRUSHWAR = 36, C_CUBANMISSILECRISIS = 40, C_QUAGMIRE = 42, C_BEARTRAP = 44, C_SUMMIT = 45, C_HOWILEARNED = 46,
	C_SOUTHAFRICANUNREST = 53, C_CHERNOBYL = 94, C_WARGAMES = 100, C_IRANIRAQWAR = 102,
	C_STATECRAFT_USSR = 129, C_STATECRAFT_US = 135, C_CRISIS_FIRST = 141, C_CHINESECIVILWAR = 145,
};

// Regions: ECountryRegion flags of countries.tsv, and the 1-based scoring region index.
enum RegionFlag : uint32_t { R_WEUROPE = 1, R_EEUROPE = 2, R_MIDEAST = 4, R_ASIA = 8, R_SEASIA = 16, R_AFRICA = 32, R_CAMERICA = 64, R_SAMERICA = 128 };
enum Region { REG_NONE, REG_EUROPE, REG_ASIA, REG_MIDEAST, REG_AFRICA, REG_CAMERICA, REG_SAMERICA, REG_SEASIA, REG_COUNT };
uint32_t RegionMask(int region);

struct CardDef
{
	std::string name;		// without the removal star
	int ops = 0, faction = 0, period = 0, type = 0, set = 0;	// cards.tsv columns
	bool starred = false;	// removed after its event
	int region = REG_NONE;	// scoring cards: the region they score
};

struct CountryDef
{
	std::string key, name;
	uint32_t regions = 0;	// RegionFlag bits
	int stability = 0;
	bool battleground = false;
	std::vector<int> adjacent;	// country ids; 1 = US, 2 = USSR
};

struct Data
{
	std::vector<CardDef> cards;			// by card definition index (ECard); name empty = no card
	std::vector<CountryDef> countries;	// by ECountry id
	int chinaCard = 0, chinaCountry = 0;
	int scoringCard[REG_COUNT] = {};	// the scoring card of each region
};
extern Data g_data;
bool LoadData();		// reads cards.tsv and countries.tsv once; false when they are missing

//------------------------------------------------------------------------
// Game state

enum TaskType : uint8_t
{
	T_START, T_SIDES, T_SETUP, T_PLACE, T_COMMIT, T_TURN, T_HEADLINE, T_HEADLINE_RESOLVE, T_HEADLINE_PLAY,
	T_AR, T_AR_END, T_CHOOSE_CARD, T_CHOOSE_USE, T_EVENT, T_CARD_DONE, T_INFLUENCE, T_REALIGN, T_REALIGN_RESOLVE,
	T_COUP, T_COUP_RESOLVE, T_SPACE_RESOLVE, T_TURN_END, T_FINAL_SCORING, T_BID, T_ANNOUNCE, T_SETTLE, T_CONFIRM,
	// card events and Turn Zero (GameCards.cpp)
	T_CARD_TASKS, T_EV_REMOVE = T_CARD_TASKS, T_EV_MATCH, T_CHOOSE_EFFECT, T_YESNO, T_REGION, T_DEFCON, T_WAR, T_WAR_RESOLVE, T_TRAP,
	T_CRISIS, T_STATECRAFT, T_CRISIS_ROLL, T_CRISIS_RESOLVE,
};

struct Task
{
	uint8_t type;
	int8_t side;			// the side acting (-1: none / both)
	uint8_t card;			// card definition index
	uint8_t flags;
	int16_t a, b;			// task parameters (see GameRules.cpp)
};

struct Player
{
	AppPlayerData app;
	int32_t id;				// player id (nonzero)
	int32_t side;			// kUSSR / kUS, -1 before the sides are set
	int32_t forfeit;
	int32_t bid;			// bid for sides: (influence + 1), > 0 for the US, < 0 for the USSR, 0 = none yet
};

struct Roll				// the die roll a popup shows until its result is applied
{
	int8_t kind;			// 0 none, 1 coup, 2 realignment, 3 space race, 4 war
	int8_t side;
	uint8_t card;
	uint8_t country;
	int8_t ops, bonus;
	int8_t die[2];			// [side] for realignments, die[0] otherwise
	int8_t before[2];		// influence before the roll
	int8_t level;			// space race: the level before the roll
};

struct LogItem { int16_t first, count; };

constexpr int kMaxTasks = 64, kMaxLog = 3000, kMaxLogItems = 256, kMaxInPlay = 16, kMaxScript = 128;

struct State
{
	uint32_t magic, version, size;
	GameParameters params;
	uint32_t seed, rng;
	uint32_t gameID;
	int32_t online, tutorial;
	Player players[2];
	int32_t turn, ar, phasing;	// phasing: side, -1 none
	int32_t vp, defcon, milops[2], space[2], spaced[2];
	int32_t extra;				// additional influence (handicap and bid): > 0 for the US, < 0 for the USSR
	int8_t inf[kMaxCountries][2];
	int8_t cardLoc[kMaxCards];
	uint8_t deck[kMaxCards];
	int32_t deckCount;
	int32_t chinaHolder, chinaFaceUp;	// side holding the China card, -1 set aside
	uint8_t headline[2], headlineRevealed[2];
	uint8_t resolving[8];
	int32_t resolvingCount;
	int32_t inPlayCount;
	GameEvent::CardInPlayStatus inPlay[kMaxInPlay];
	Task tasks[kMaxTasks];
	int32_t taskCount;
	Roll roll;
	uint8_t opsStart[kMaxCountries];	// influence action: countries where the side had influence at its start
	uint8_t placed[kMaxCountries];		// influence placed by the current event in each country
	int32_t chernobylRegion;			// region closed to USSR influence placement by Chernobyl, 0 none
	int32_t trapDiscard[2];				// the card a trapped side discarded last (its trap roll)
	int32_t crisis, crisisCount;		// Turn Zero: the crisis card being resolved, crises resolved
	uint8_t statecraft[2];				// the statecraft card each side chose for it
	int32_t statecraftRevealed;
	uint8_t crisisDone[6];				// the crisis cards resolved and their results
	int8_t crisisResult[6];
	TutorialAIStep script[2][kMaxScript];	// tutorial: the player's set-up steps [0] and the AI's steps [1]
	int32_t scriptCount[2], scriptNext[2];
	uint8_t dice[kMaxScript];			// tutorial: die results before those of the seed
	int32_t diceCount, diceNext;
	int32_t pause, waitCommit, over, winner, winType;	// winner: side, -1 none, 2 draw
	uint8_t played[11][2][9];			// cards played per turn: [turn][side][0 headline, 1.. action rounds]
	int32_t logCount, logItemCount, arLogEntry;	// arLogEntry: first entry of the action round's log item, -1 none yet
	LogItem logItems[kMaxLogItems];
	GameData::GameTurnLog::Entry log[kMaxLog];
};

constexpr uint32_t kStateMagic = 0x53475354;	// "TSGS"
constexpr uint32_t kStateVersion = 2;

extern State g;

struct Option { uint16_t hint, id; std::string text; };

// Engine (GameRules.cpp). Decisions are asked of player slots (players[0], players[1]).
void NewGame(const GameParameters& params, const AppPlayerData players[2], uint32_t seed);
// Makes the new game a tutorial: scripted set-up (the US placements), AI steps, top of the draw pile
// (card instance ids, top first) and die results.
void SetTutorial(const TutorialAIStep* setup, int setupCount, const TutorialAIStep* ai, int aiCount,
	const uint16_t* drawOrder, int drawCount, const uint8_t* dice, int diceCount);
bool TutorialSetupStep();						// applies the next scripted set-up or AI decision, false when none is due
void Advance();									// runs the tasks until a decision, a pause or the end
extern uint32_t g_advanceSteps;					// tasks Advance has run or ended (not saved)
bool DecisionPending(int slot);
void Options(int slot, std::vector<Option>& options, std::string& prompt);
bool Apply(int slot, int optionIndex, uint32_t data);	// false when the option does not exist
int AIChoose(int slot, uint32_t& data);			// the option index the AI takes
int Opp(int side);
int PlayerID(int side);							// 0 before the sides are set
bool InGame(int country);
bool CoupAllowed(int country);					// not closed by DEFCON
int RealignModifier(int side, int country, int32_t* adjacentList);
int CoupStabilityTarget(int country);
void SpaceBox(int level, int& ops, int& roll, int& vpFirst, int& vpSecond);	// the box after level
int SpaceAttemptsLeft(int side);
void ScoreRegion(int region, GameData::GameRegionScoreState& s);
void FinalScoreState(GameData::GameFinalScoreState& s);
bool EventPlayable(int side, int card);

// Shared by GameRules.cpp and GameCards.cpp
int Die();										// tutorial dice first, then the seed's
const CardDef& Card(int card);
const CountryDef& Country(int country);
std::string CountryName(int country);
int CountryByKey(const char* key);
bool Controls(int side, int country);
bool InRegion(int country, int region);
bool IsScoring(int card);
int HandLoc(int side);
int OpsValue(int side, int card);				// the card's operations for side, with Containment
Task& Top();
void Pop();
Task MakeTask(TaskType type, int side = -1, int card = 0, int a = 0, int b = 0, int flags = 0);
void PushSeq(std::initializer_list<Task> tasks);	// the first listed runs first
void AddInfluence(int side, int country, int amount, int card);
void RemoveInfluence(int side, int country, int amount, int card);
void SetWinner(int side, int type);
void SetVP(int vp, bool checkWin, int card = 0);
void AddVP(int side, int amount, int card);
void SetDefcon(int level, int actor);
void SetMilops(int side, int value);
void EmitChinaCard();
void MoveCard(int card, int loc, int animationHint = 0);
void BeginPlay(int side, int card);				// the card of an action round leaves the hand
void ScoreCard(int side, int card);
bool PreviewChoice(int slot, int side, const Option& o);	// a human's coup / realignment / war country: preview first
const Task* ChoiceTask(int type, int side);		// side's pending T_COUP / T_WAR (under its T_CONFIRM), null when none

// Card events (GameCards.cpp). Card tasks are the TaskType values from T_CARD_TASKS.
void ResolveCardEvent(int side, int card);		// side: the side whose event it is
bool IsCardDecision(int type);
void CardOptions(int slot, int side, const Task& t, std::vector<Option>& options, std::string& prompt);
bool ApplyCardOption(int slot, int side, const Option& o, int optionIndex, uint32_t data);
void ExecuteCardTask(const Task& t);
double AICardValue(int side, const Task& t, const Option& o);
void StartTurnZero();							// pushes the crises before turn 1
bool Trapped(int side);
const GameEvent::CardInPlayStatus* InPlay(int card);	// the card's in-play record, null when not in play
void EndTurnInPlay();							// takes the cards in play for this turn out of play
void AbilityOptions(int side, std::vector<Option>& options);	// in-play abilities usable at the start of an action round
void UseAbility(int side, int abilityID);
bool CubanMissileCrisis(int side);				// a coup by side loses the game
bool WarState(int side, int country, GameData::PlayerWarCountryState& s);
void RollWar(int side, int country);			// rolls the war of the top T_WAR
bool TrapState(int side, GameData::PlayerTrapState& s);
bool CrisisState(GameData::CrisisCardResolutionState& s);
void CardInPlayAbilities(int cardInPlayID, GameData::CardInPlayData& d);

// Events and log (GameExports.cpp)
constexpr int kMaxEventPayload = 40;
void EmitRaw(GameEvent::EventType type, const void* payload, int size);
template <typename T> inline void Emit(GameEvent::EventType type, const T& payload)
{
	static_assert(sizeof(T) <= kMaxEventPayload, "event payload");
	EmitRaw(type, &payload, sizeof(T));
}
void Log(GameEvent::EventType type, int source, int target, int data);
void LogItemBegin();
std::string CardName(int card);
int TempSlot();			// the slot whose undoable moves wait for CommitTemporaryMoveBuffer, -1 none
bool FastForward();		// replaying an online game: no pauses

}	// namespace Engine
