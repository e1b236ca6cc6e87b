// GameExports.cpp - the game functions TwilightLib exports (see TwilightTypes.h for the protocol):
// starting, resuming and leaving a game, the event stream of UpdateGame, the option list sent to
// the options listener and the selections, the temporary move buffer (undo / commit), the saves,
// the Get* state queries, and the engine side of OnlineBridge.h.
//
// Temporary move buffer: the first selection a local human makes after a commit copies the state;
// that player's selections are undoable until CommitTemporaryMoveBuffer. The engine stops for a
// commit (GameEvent::CommitPlayerDecision) when the player's part is done (the end of an action
// round, a headline, a set-up placement) or when the next decision is someone else's.
// RevertTemporaryMoveBuffer puts the copy back and applies again the AI's or the online opponent's
// moves that came in meanwhile. A commit saves the game (save callback) and, online, hands the
// player's moves to the server; the AI's moves save it at once.
//
// Event stream: a card's move to a place other than a hand is followed by an OutputEventPause
// (kWaitForDestination): UpdateGame ends its batch there, so the game shows the move before it
// takes the next events, and the player's next options are sent once the queue is empty.
//
// Tutorial (StartTutorial): the scripted set-up and the deal of turn 1 are done before the game
// loads; the AI takes its scripted steps and each of its moves is preceded by a
// TutorialAISelectedOption record in the same batch.
//
// Save data: the engine's State struct as it is (GameEngine.h; magic, version kStateVersion =
// ShortSaveStruct.worldDataVersion, size), with a ShortSaveStruct describing it.
#include "GameEngine.h"
#include "Game.h"
#include "OnlineBridge.h"

#include <algorithm>
#include <cstring>
#include <deque>
#include <memory>

#define EXPORT extern "C" __attribute__((visibility("default")))

using namespace Engine;
using EV = GameEvent::EventType;

namespace
{

struct Record { int32_t type, size; uint8_t payload[kMaxEventPayload]; };
struct Move { int32_t slot, option; uint32_t data; int32_t withData, undoable; };
enum MoveKind { MOVE_LOCAL, MOVE_AI, MOVE_REMOTE };

bool g_active = false;				// a game is current
bool g_loadPending = false;			// LoadProgress 2.0 still to send
bool g_fastForward = false;			// replaying an online game
std::deque<Record> g_queue;			// events not yet handed to UpdateGame
std::unique_ptr<State> g_snapshot;	// the state before the undoable moves
int g_tempSlot = -1;
std::vector<Move> g_tempMoves;
std::deque<Move> g_remoteMoves;		// the online opponent's moves waiting for their decision
int g_localSlot = 0;
uint32_t g_changes = 1, g_sentChanges = 0;	// options are looked at again after any change
static std::string g_heldOptions;	// the list C# holds: an unchanged list is not sent again
int g_loggedCount = 0;				// log entries announced with LogUpdated
OnlineGameStatus g_reported = {};
const GameParameters k_noParameters = {};

bool IsHuman(int slot)
{
	int type = g.players[slot].app.playerType;
	return type == PLAYER_LOCAL || type == PLAYER_LOCAL2;
}

int SlotOfID(int playerID)
{
	for (int i = 0; i < 2 && g_active; ++i)
	{
		if (g.players[i].id == playerID)
		{
			return i;
		}
	}
	return -1;
}

int SideOfID(int playerID)
{
	int slot = SlotOfID(playerID);
	return slot >= 0 ? g.players[slot].side : -1;
}

// The local player: the online player of this client, the one human, or in a hot-seat game the
// human whose decision is pending (the one with undoable moves first).
int LocalSlot()
{
	if (!g_active)
	{
		return 0;
	}
	if (!IsHuman(0) || !IsHuman(1) || g.online)
	{
		g_localSlot = IsHuman(1) && (!IsHuman(0) || g.players[0].app.playerType == PLAYER_REMOTE) ? 1 : 0;
		return g_localSlot;
	}
	if (g_tempSlot >= 0)
	{
		g_localSlot = g_tempSlot;
	}
	else if (!g.waitCommit && !DecisionPending(g_localSlot) && DecisionPending(1 - g_localSlot))
	{
		g_localSlot = 1 - g_localSlot;
	}
	return g_localSlot;
}

void SendOptions()
{
	g_sentChanges = g_changes;
	if (g_optionsListener == nullptr || !g_active)
	{
		return;
	}
	int slot = LocalSlot();
	std::vector<Option> options;
	std::string prompt = g.over ? "Game Over" : "Waiting for Opponent to decide...";
	if (IsHuman(slot) && !g.waitCommit && DecisionPending(slot))
	{
		Options(slot, options, prompt);
	}
	std::vector<GameOption> records(std::min<size_t>(options.size(), 140));
	for (size_t i = 0; i < records.size(); ++i)
	{
		records[i] = GameOption{};
		records[i].selectionHint = options[i].hint;
		records[i].selectionID = options[i].id;
		std::strncpy(records[i].optionText, options[i].text.c_str(), sizeof(records[i].optionText) - 1);
	}
	std::string held = std::to_string(g.players[slot].id) + prompt + std::string((const char*)records.data(), records.size() * sizeof(GameOption));
	if (held == g_heldOptions)
	{
		return;
	}
	g_heldOptions = held;
	g_optionsListener(g.players[slot].id, prompt.c_str(), (int)records.size(), records.data());
}

void ReportOnline()
{
	if (!g_active || !g.online)
	{
		return;
	}
	OnlineGameStatus s = {};
	s.turnNumber = g.turn;
	s.actionRound = g.ar;
	s.phasingSuperpower = g.phasing + 1;
	s.decisionPlayerFlags = (DecisionPending(0) ? 1u : 0u) | (DecisionPending(1) ? 2u : 0u);
	s.ussrPlayerID = (uint32_t)PlayerID(kUSSR);
	s.gameOver = g.over;
	s.winnerPlayerID = (g.over && g.winner <= kUS) ? (uint32_t)PlayerID(g.winner) : 0u;
	if (std::memcmp(&s, &g_reported, sizeof(s)) != 0)
	{
		g_reported = s;
		OnlineServer_ReportStatus(s);
	}
}

void Save()
{
	if (!g_active || g.online || g.tutorial || g_saveDataFunc == nullptr)
	{
		return;
	}
	const State& s = g;		// saves come after commits and the AI's moves: no undoable moves
	ShortSaveStruct ss = {};
	std::memcpy(ss.bellevoHeader, "BELLEVO", 7);
	std::memcpy(ss.bellevoFooter, "BELLEVO", 7);
	ss.saveFileVersionNumber = 1;
	char* names[2] = { ss.player1Name, ss.player2Name };
	int32_t* sides[2] = { &ss.player1Side, &ss.player2Side };
	int32_t* states[2] = { &ss.player1State, &ss.player2State };
	int32_t* ids[2] = { &ss.player1ID, &ss.player2ID };
	uint16_t* avatars[2][2] = { { &ss.player1Avatar0, &ss.player1Avatar1 }, { &ss.player2Avatar0, &ss.player2Avatar1 } };
	for (int i = 0; i < 2; ++i)
	{
		const Player& p = s.players[i];
		std::strncpy(names[i], p.app.name, 63);
		*sides[i] = p.side + 1;
		*states[i] = p.app.playerType == PLAYER_AI ? 2 : 1;
		*ids[i] = p.id;
		*avatars[i][0] = p.app.userAvatars[0];
		*avatars[i][1] = p.app.userAvatars[1];
		ss.decisionPlayerFlags |= DecisionPending(i) ? (1 << i) : 0;
	}
	ss.gameID = (int32_t)s.gameID;
	ss.useOptionalCards = s.params.additionalCardFlags;
	ss.scenario = s.params.scenario;
	ss.chooseSidesMethod = s.params.chooseSidesMethod;
	ss.additionalInfluence = s.params.additionalInfluence;
	ss.roundNumber = s.turn;
	ss.currentTurnPlayerIndex = s.phasing + 1;
	ss.worldDataVersion = (int32_t)kStateVersion;
	ss.savedDataSize = (int32_t)sizeof(State);
	ss.packedPlayerCount = 2 | (2 << 16);
	g_saveDataFunc(&s, (int)sizeof(State), &ss);
}

void ClearTemp()
{
	g_snapshot.reset();
	g_tempSlot = -1;
	g_tempMoves.clear();
}

// One decision of a player: the local human's (undoable), the AI's or the online opponent's.
bool ApplyMove(int slot, int option, uint32_t data, int withData, MoveKind kind)
{
	if (!g_active || g.over || (g.waitCommit && kind != MOVE_REMOTE))
	{
		return false;
	}
	std::unique_ptr<State> before = (kind == MOVE_LOCAL && !g_snapshot) ? std::make_unique<State>(g) : nullptr;
	if (!Apply(slot, option, data))
	{
		return false;
	}
	if (before)
	{
		g_snapshot = std::move(before);
		g_tempSlot = slot;
	}
	if (g_snapshot)
	{
		g_tempMoves.push_back(Move{ slot, option, data, withData, kind == MOVE_LOCAL });
	}
	g_changes++;
	Advance();
	if (!g_snapshot && kind == MOVE_AI && !DecisionPending(slot))
	{
		Save();		// the AI's part is done
	}
	ReportOnline();
	return true;
}

// Applies the online opponent's moves that have reached their decision (a roll, for one, waits
// until its result has been shown).
void ApplyRemoteMoves()
{
	while (!g_remoteMoves.empty() && DecisionPending(g_remoteMoves.front().slot))
	{
		Move m = g_remoteMoves.front();
		g_remoteMoves.pop_front();
		ApplyMove(m.slot, m.option, m.data, m.withData, MOVE_REMOTE);
	}
}

// One move of the AI; a tutorial tells the game which option it took first, in the same batch.
void AIStep()
{
	for (int slot = 0; slot < 2; ++slot)
	{
		if (g.players[slot].app.playerType == PLAYER_AI && DecisionPending(slot) && !g.waitCommit)
		{
			uint32_t data;
			int option = AIChoose(slot, data);
			if (g.tutorial)
			{
				std::vector<Option> options;
				std::string prompt;
				Options(slot, options, prompt);
				Emit(EV::TutorialAISelectedOption, GameEvent::TutorialAISelectedOption{ options[option].hint, options[option].id });
			}
			ApplyMove(slot, option, data, 1, MOVE_AI);
			return;
		}
	}
}

int WriteEvents(uint8_t* buffer, int size)
{
	int used = 0, count = 0;
	bool pause = false;
	while (!pause && !g_queue.empty() && buffer != nullptr && used + 4 + g_queue.front().size <= size)
	{
		const Record& r = g_queue.front();
		std::memcpy(buffer + used, &r.type, 4);
		std::memcpy(buffer + used + 4, r.payload, r.size);
		used += 4 + r.size;
		++count;
		pause = r.type == (int32_t)EV::OutputEventPause;	// the rest after the wait is over
		g_queue.pop_front();
	}
	return count;
}

// Makes the game current and runs it to its first decision (a tutorial: through its scripted set-up
// and the deal of turn 1) before the game screen loads.
void Begin(bool online)
{
	g.online = online ? 1 : 0;
	g_active = true;
	g_heldOptions.clear();
	ClearTemp();
	g_queue.clear();
	g_remoteMoves.clear();
	g_localSlot = 0;
	g_reported = {};
	g_fastForward = !g.tutorial;
	Advance();
	while (g.tutorial && !g.pause && TutorialSetupStep())
	{
		Advance();
	}
	g_fastForward = false;
	g_queue.clear();
	g_loggedCount = g.logCount;
	g_loadPending = true;
	g_changes++;
}

}	// namespace

//------------------------------------------------------------------------
// Engine services (GameEngine.h)

namespace Engine
{

void EmitRaw(GameEvent::EventType type, const void* payload, int size)
{
	Record r = {};
	r.type = (int32_t)type;
	r.size = size;
	std::memcpy(r.payload, payload, (size_t)size);
	g_queue.push_back(r);
	g_changes++;
}

void LogItemBegin()
{
	if (g.logItemCount < kMaxLogItems)
	{
		g.logItems[g.logItemCount++] = LogItem{ (int16_t)g.logCount, 0 };
	}
}

void Log(GameEvent::EventType type, int source, int target, int data)
{
	if (g.logCount >= kMaxLog || g.logItemCount == 0)
	{
		return;
	}
	LogItem& item = g.logItems[g.logItemCount - 1];
	if (item.first + item.count != g.logCount)
	{
		return;		// the list of items is full: the last item takes no more
	}
	g.log[g.logCount++] = GameData::GameTurnLog::Entry{ (int32_t)type, source, target, data };
	item.count++;
}

std::string CardName(int card)
{
	return (card > 0 && card < (int)g_data.cards.size()) ? g_data.cards[card].name : std::string();
}

int TempSlot()
{
	return g_snapshot ? g_tempSlot : -1;
}

bool FastForward()
{
	return g_fastForward;
}

}	// namespace Engine

//------------------------------------------------------------------------
// Starting and leaving

EXPORT void StartGame(const GameParameters* pGameParameters, int32_t numPlayers, const AppPlayerData* pAppPlayerData, uint32_t randomSeed)
{
	if (pGameParameters == nullptr || pAppPlayerData == nullptr || numPlayers < 2 || !LoadData())
	{
		return;
	}
	NewGame(*pGameParameters, pAppPlayerData, randomSeed);
	g.gameID = randomSeed;
	Begin(false);
	Save();
}

EXPORT void StartTutorial(const GameParameters* pGameParameters, int32_t numPlayers, const AppPlayerData* pAppPlayerData, uint32_t randomSeed,
	int32_t tutorialSetupStepCount, const TutorialAIStep* pTutorialSetupSteps, int32_t tutorialAIStepCount, const TutorialAIStep* pTutorialAISteps,
	int32_t drawDeckOrderCount, const uint16_t* pDrawDeckOrder, int32_t randomDieResultCount, const uint8_t* pRandomDieResults)
{
	if (pGameParameters == nullptr || pAppPlayerData == nullptr || numPlayers < 2 || !LoadData())
	{
		return;
	}
	NewGame(*pGameParameters, pAppPlayerData, randomSeed);
	SetTutorial(pTutorialSetupSteps, pTutorialSetupSteps ? tutorialSetupStepCount : 0, pTutorialAISteps, pTutorialAISteps ? tutorialAIStepCount : 0,
		pDrawDeckOrder, pDrawDeckOrder ? drawDeckOrderCount : 0, pRandomDieResults, pRandomDieResults ? randomDieResultCount : 0);
	g.gameID = randomSeed;
	Begin(false);
}

EXPORT void ResumeGame(const void* pGameWorldData, int32_t size, int32_t worldDataVersion)
{
	const State* s = (const State*)pGameWorldData;
	if (s == nullptr || size != (int32_t)sizeof(State) || worldDataVersion != (int32_t)kStateVersion || !LoadData() ||
		s->magic != kStateMagic || s->version != kStateVersion || s->size != sizeof(State))
	{
		return;
	}
	std::memcpy(&g, s, sizeof(State));
	g.waitCommit = 0;
	Begin(false);
}

EXPORT void ExitCurrentGame()
{
	g_active = false;
	ClearTemp();
	g_queue.clear();
	g_remoteMoves.clear();
}

void GameShutdown()
{
	ExitCurrentGame();
	g_data = Data();
}

EXPORT int32_t UpdateGame(uint8_t* pGameEvents, int32_t maxEvents)
{
	if (!g_active)
	{
		return 0;
	}
	if (g_loadPending)
	{
		// The (re)loaded game: C# rebuilds the board from the instances, then takes the countries.
		g_loadPending = false;
		std::deque<Record> queued;
		queued.swap(g_queue);
		Emit(EV::LoadProgress, GameEvent::LoadProgress{ 2.0f });
		for (int c = 3; c < (int)g_data.countries.size(); ++c)
		{
			if (InGame(c))
			{
				Emit(EV::CountryDefinition, GameEvent::CountryDefinition{ c, g_data.countries[c].battleground ? 1 : 0, g_data.countries[c].stability });
			}
		}
		g_queue.insert(g_queue.end(), queued.begin(), queued.end());
	}
	else if (g_queue.empty())
	{
		const uint32_t steps = g_advanceSteps;
		g.pause = 0;
		Advance();
		g_changes += g_advanceSteps - steps;
		ApplyRemoteMoves();
		if (g_queue.empty())
		{
			AIStep();
		}
		ReportOnline();
	}
	if (g.logCount != g_loggedCount)
	{
		g_loggedCount = g.logCount;
		Emit(EV::LogUpdated, GameEvent::LogUpdated{ 0 });
	}
	int count = WriteEvents(pGameEvents, maxEvents);
	if (g_changes != g_sentChanges && g_queue.empty())	// the choices come after the events that lead to them
	{
		SendOptions();
	}
	return count;
}

EXPORT int32_t ForceUpdateStateMachineInput(uint8_t* pGameEvents, int32_t maxEvents)
{
	if (!g_active)
	{
		return 0;
	}
	int count = WriteEvents(pGameEvents, maxEvents);
	if (g_changes != g_sentChanges)
	{
		SendOptions();
	}
	return count;
}

//------------------------------------------------------------------------
// Options and the move buffer

// A selection that is not (or no longer) an option sends the list again: C# has cleared its copy.
EXPORT void SelectGameOptionWithData(int32_t optionIndex, uint32_t selectionData)
{
	g_heldOptions.clear();
	g_changes += ApplyMove(LocalSlot(), optionIndex, selectionData, 1, MOVE_LOCAL) ? 0 : 1;
}

EXPORT void SelectGameOption(int32_t optionIndex)
{
	g_heldOptions.clear();
	g_changes += ApplyMove(LocalSlot(), optionIndex, 0, 0, MOVE_LOCAL) ? 0 : 1;
}

EXPORT void ResendGameOptionsList()
{
	g_heldOptions.clear();
	SendOptions();
}

EXPORT int32_t HasTemporaryMoveBuffer()
{
	return (g_active && g_snapshot) ? 1 : 0;
}

EXPORT void CommitTemporaryMoveBuffer()
{
	if (!g_active || !g_snapshot)
	{
		return;
	}
	if (g.online)
	{
		for (const Move& m : g_tempMoves)
		{
			if (m.undoable)
			{
				OnlineServer_SubmitMove((uint32_t)g.players[m.slot].id, m.option, m.data, m.withData);
			}
		}
	}
	ClearTemp();
	g.waitCommit = 0;
	for (auto it = g_queue.begin(); it != g_queue.end();)
	{
		it = (it->type == (int32_t)EV::CommitPlayerDecision) ? g_queue.erase(it) : it + 1;
	}
	g_changes++;
	Save();
	ApplyRemoteMoves();
	ReportOnline();
}

EXPORT void RevertTemporaryMoveBuffer()
{
	if (!g_active || !g_snapshot)
	{
		return;
	}
	g = *g_snapshot;
	std::vector<Move> moves = g_tempMoves;
	ClearTemp();
	for (const Move& m : moves)
	{
		if (!m.undoable && Apply(m.slot, m.option, m.data))
		{
			Advance();
		}
	}
	g_queue.clear();
	g_loggedCount = g.logCount;
	g_changes++;
	g_heldOptions.clear();
	SendOptions();
	ReportOnline();
}

//------------------------------------------------------------------------
// Players

EXPORT uint32_t GetCurrentGameID()
{
	return g_active ? g.gameID : 0;
}

EXPORT int32_t GetLocalPlayerIndex()
{
	return g_active ? g.players[LocalSlot()].id : 0;
}

EXPORT int32_t GetNewLocalPlayerID()
{
	return GetLocalPlayerIndex();
}

EXPORT int32_t GetLocalPlayerInstanceID()
{
	return GetLocalPlayerIndex();
}

EXPORT int32_t GetLocalOpponentPlayerIndex(int32_t opponent_index)
{
	return (g_active && opponent_index == 1) ? g.players[1 - LocalSlot()].id : 0;
}

EXPORT int32_t GetLocalOpponentInstanceID(int32_t opponent_index)
{
	return GetLocalOpponentPlayerIndex(opponent_index);
}

EXPORT int32_t GetIsOnlineGame()
{
	return (g_active && g.online) ? 1 : 0;
}

EXPORT int32_t GetIsTutorialGame()
{
	return (g_active && g.tutorial) ? 1 : 0;
}

EXPORT int32_t GetIsHotseatGame()
{
	return (g_active && !g.online && IsHuman(0) && IsHuman(1)) ? 1 : 0;
}

EXPORT const GameParameters* GetGameParameters()
{
	return g_active ? &g.params : &k_noParameters;
}

template <typename T>
static int32_t WriteState(const T& value, void* pData, int32_t maxDataSize)
{
	if (pData == nullptr || maxDataSize < (int32_t)sizeof(T))
	{
		return 0;
	}
	std::memcpy(pData, &value, sizeof(T));
	return 1;
}

EXPORT int32_t GetGamePlayerInfo(int32_t playerID, void* pData, int32_t maxDataSize)
{
	int slot = SlotOfID(playerID);
	if (slot < 0)
	{
		return 0;
	}
	const Player& p = g.players[slot];
	GamePlayerInfo info = {};
	std::strncpy(info.displayName, p.app.name, sizeof(info.displayName) - 1);
	info.avatarIndex0 = p.app.userAvatars[0];
	info.avatarIndex1 = p.app.userAvatars[1];
	info.forfeit = p.forfeit;
	return WriteState(info, pData, maxDataSize);
}

EXPORT int32_t GetGamePlayerTimer(int32_t playerID, void* pData, int32_t maxDataSize)
{
	int slot = SlotOfID(playerID);
	if (slot < 0)
	{
		return 0;
	}
	GamePlayerTimer timer = {};
	if (!g.online || !OnlineServer_GetPlayerTimer((uint32_t)playerID, &timer))
	{
		int seconds = std::max(0, g.players[slot].app.networkPlayerTimer);
		timer = GamePlayerTimer{ (uint32_t)playerID, seconds / 3600, seconds / 60 % 60, seconds % 60 };
	}
	return WriteState(timer, pData, maxDataSize);
}

EXPORT int32_t GetGamePlayerHandState(int32_t playerID, void* pData, int32_t maxDataSize)
{
	int side = SideOfID(playerID);
	if (side < 0)
	{
		return 0;
	}
	GamePlayerHandState hand = {};
	for (int card = 1; card < (int)g_data.cards.size(); ++card)
	{
		hand.handCardCount += (g.cardLoc[card] == (side == kUS ? LOC_USHAND : LOC_USSRHAND) && card != g_data.chinaCard) ? 1 : 0;
	}
	hand.chinaCardFaceUp = (g.chinaHolder == side && g.chinaFaceUp) ? 1 : 0;
	hand.chinaCardFaceDown = (g.chinaHolder == side && !g.chinaFaceUp) ? 1 : 0;
	return WriteState(hand, pData, maxDataSize);
}

EXPORT int32_t GetGamePlayerSpaceRaceState(int32_t playerID, void* pData, int32_t maxDataSize)
{
	int side = SideOfID(playerID);
	if (side < 0)
	{
		return 0;
	}
	// While a roll waits for its result, the level before the roll (the popup shows the outcome).
	int level = (g.roll.kind == 3 && g.roll.side == side) ? g.roll.level : g.space[side];
	int ops, need, vp1, vp2;
	SpaceBox(level, ops, need, vp1, vp2);
	GamePlayerSpaceRaceState s = {};
	s.space_race_player_index = playerID;
	s.space_race_current_level = level;
	s.space_race_opponent_level = g.space[Opp(side)];
	s.space_race_next_level = std::min(level + 1, 8);
	s.space_race_required_roll = level < 8 ? need : 0;
	s.space_race_advance_victory_points = level >= 8 ? 0 : g.space[Opp(side)] > level ? vp2 : vp1;
	s.space_race_remaining_attempts = SpaceAttemptsLeft(side);
	return WriteState(s, pData, maxDataSize);
}

EXPORT int32_t GetGamePlayerAIState(int32_t playerID, void* pData, int32_t maxDataSize)
{
	int slot = SlotOfID(playerID);
	if (slot < 0)
	{
		return 0;
	}
	GamePlayerAIState ai = {};
	ai.isAIThinking = (g.players[slot].app.playerType == PLAYER_AI && DecisionPending(slot)) ? 1 : 0;
	ai.aiThinkingPercentage = ai.isAIThinking ? 50.0f : 0.0f;
	return WriteState(ai, pData, maxDataSize);
}

//------------------------------------------------------------------------
// Coup, realignment and the other popups

static bool ValidCountry(int country)
{
	return country >= 3 && country < (int)g_data.countries.size() && !g_data.countries[country].name.empty();
}

EXPORT int32_t GetGamePlayerCoupCountryState(int32_t playerID, int32_t countryID, void* pData, int32_t maxDataSize)
{
	int side = SideOfID(playerID);
	if (side < 0 || !ValidCountry(countryID))
	{
		return 0;
	}
	const CountryDef& c = g_data.countries[countryID];
	GameData::PlayerCoupCountryState s = {};
	s.coup_player_index = playerID;
	s.coup_phasing_player = g.phasing >= 0 ? PlayerID(g.phasing) : playerID;
	s.coup_country_stability = c.stability;
	s.coup_stability_target = CoupStabilityTarget(countryID);
	s.coup_country_before_influence_ussr = g.inf[countryID][kUSSR];
	s.coup_country_before_influence_usa = g.inf[countryID][kUS];
	int card = 0;
	if (g.roll.kind == 1 && g.roll.side == side && g.roll.country == countryID)
	{
		card = g.roll.card;
		s.coup_operations_points = g.roll.ops;
		s.coup_operations_bonus = g.roll.bonus;
		s.coup_die_result = g.roll.die[0];
		s.coup_country_before_influence_ussr = g.roll.before[kUSSR];
		s.coup_country_before_influence_usa = g.roll.before[kUS];
	}
	else if (const Task* coup = ChoiceTask(T_COUP, side))
	{
		const Task& t = *coup;
		card = t.card;
		s.coup_operations_points = t.a;
		s.coup_operations_bonus = (card == g_data.chinaCard && (c.regions & R_ASIA)) ? 1 : 0;
	}
	s.coup_source_card_id = card ? 100 + card : 0;
	s.coup_gain_military_ops = s.coup_operations_points + s.coup_operations_bonus;
	s.coup_degrade_defcon = c.battleground ? 1 : 0;
	s.coup_cuban_missile_crisis = CubanMissileCrisis(side) ? 1 : 0;
	s.coup_current_defcon = g.defcon;
	return WriteState(s, pData, maxDataSize);
}

EXPORT int32_t GetGamePlayerRealignmentCountryState(int32_t playerID, int32_t countryID, void* pData, int32_t maxDataSize)
{
	if (SideOfID(playerID) < 0 || !ValidCountry(countryID))
	{
		return 0;
	}
	GameData::PlayerRealignmentCountryState s = {};
	s.realign_player_index = playerID;
	s.realign_country_before_influence_ussr = g.inf[countryID][kUSSR];
	s.realign_country_before_influence_usa = g.inf[countryID][kUS];
	if (g.roll.kind == 2 && g.roll.country == countryID)
	{
		s.realign_die_result_ussr = g.roll.die[kUSSR];
		s.realign_die_result_usa = g.roll.die[kUS];
		s.realign_country_before_influence_ussr = g.roll.before[kUSSR];
		s.realign_country_before_influence_usa = g.roll.before[kUS];
	}
	s.realign_die_roll_adjust_ussr = RealignModifier(kUSSR, countryID, s.realign_adjacent_control_ussr);
	s.realign_die_roll_adjust_usa = RealignModifier(kUS, countryID, s.realign_adjacent_control_usa);
	return WriteState(s, pData, maxDataSize);
}

// The war the player is choosing (preview) or has rolled in that country, 0 when none.
EXPORT int32_t GetGamePlayerWarCountryState(int32_t playerID, int32_t countryID, void* pData, int32_t maxDataSize)
{
	GameData::PlayerWarCountryState s;
	int side = SideOfID(playerID);
	return (side >= 0 && ValidCountry(countryID) && WarState(side, countryID, s)) ? WriteState(s, pData, maxDataSize) : 0;
}

// The trap (Bear Trap, Quagmire) the player is in, else the one the other side is in (the record
// names the trapped player), 0 when none.
EXPORT int32_t GetGamePlayerTrapState(int32_t playerID, void* pData, int32_t maxDataSize)
{
	GameData::PlayerTrapState s;
	int side = SideOfID(playerID);
	return (side >= 0 && (TrapState(side, s) || TrapState(1 - side, s))) ? WriteState(s, pData, maxDataSize) : 0;
}

// The Turn Zero crises of a Turn Zero game, 0 in other games.
EXPORT int32_t GetCrisisCardResolutionState(void* pData, int32_t maxDataSize)
{
	GameData::CrisisCardResolutionState s;
	return (g_active && CrisisState(s)) ? WriteState(s, pData, maxDataSize) : 0;
}

EXPORT int32_t GetPendingDefconLevel(int32_t)
{
	return g_active ? g.defcon : 5;
}

//------------------------------------------------------------------------
// Scores, log, played cards, decks

EXPORT int32_t GetGameCurrentScore()
{
	return g_active ? g.vp : 0;
}

EXPORT int32_t GetGameRegionScoreState(int32_t regionIndex, int32_t scoreCardNumber, void* pData, int32_t maxDataSize)
{
	int card = scoreCardNumber >= 100 ? scoreCardNumber - 100 : scoreCardNumber;
	int region = (regionIndex >= REG_EUROPE && regionIndex < REG_COUNT) ? regionIndex :
		(card > 0 && card < (int)g_data.cards.size()) ? g_data.cards[card].region : REG_NONE;
	if (!g_active || region == REG_NONE)
	{
		return 0;
	}
	GameData::GameRegionScoreState s;
	ScoreRegion(region, s);
	return WriteState(s, pData, maxDataSize);
}

EXPORT int32_t GetGameFinalScoreState(int32_t, void* pData, int32_t maxDataSize)
{
	if (!g_active || g_data.countries.empty())
	{
		return 0;
	}
	GameData::GameFinalScoreState s;
	FinalScoreState(s);
	return WriteState(s, pData, maxDataSize);
}

EXPORT int32_t GetGameTurnLogCount()
{
	return g_active ? g.logItemCount : 0;
}

EXPORT int32_t GetGameTurnLogBuffer(int32_t logIndex, void* pData, int32_t maxDataSize)
{
	if (!g_active || logIndex < 0 || logIndex >= g.logItemCount || pData == nullptr)
	{
		return 0;
	}
	const LogItem& item = g.logItems[logIndex];
	int count = std::min<int>({ item.count, 256, maxDataSize / (int)sizeof(GameData::GameTurnLog::Entry) });
	std::memcpy(pData, g.log + item.first, (size_t)count * sizeof(GameData::GameTurnLog::Entry));
	return count;
}

EXPORT int32_t GetGameTurnPlayedCards(int32_t turnNumber, void* pData, int32_t maxDataSize)
{
	if (!g_active || turnNumber < 1 || turnNumber > 10)
	{
		return 0;
	}
	GameData::GameTurnPlayedCards s = {};
	s.action_round_count_ussr = s.action_round_count_usa = turnNumber <= 3 ? 6 : 7;
	for (int i = 0; i < 9; ++i)
	{
		s.played_cards_ussr[i] = g.played[turnNumber][kUSSR][i] ? 100 + g.played[turnNumber][kUSSR][i] : 0;
		s.played_cards_usa[i] = g.played[turnNumber][kUS][i] ? 100 + g.played[turnNumber][kUS][i] : 0;
	}
	return WriteState(s, pData, maxDataSize);
}

EXPORT int32_t GetGameDeckCounts(void* pData, int32_t maxDataSize)
{
	if (!g_active)
	{
		return 0;
	}
	GameData::GameDeckCounts s = {};
	for (int card = 1; card < (int)g_data.cards.size(); ++card)
	{
		s.draw_pile_count += g.cardLoc[card] == LOC_DECK ? 1 : 0;
		s.discard_pile_count += g.cardLoc[card] == LOC_DISCARDED ? 1 : 0;
		s.removed_pile_count += g.cardLoc[card] == LOC_REMOVED ? 1 : 0;
	}
	return WriteState(s, pData, maxDataSize);
}

//------------------------------------------------------------------------
// Cards and instances

EXPORT int32_t GetCardsInPlay(void* pData, int32_t maxDataSize)
{
	int count = 0;
	for (int i = 0; g_active && pData != nullptr && i < g.inPlayCount && (count + 1) * (int)sizeof(GameEvent::CardInPlayStatus) <= maxDataSize; ++i)
	{
		std::memcpy((uint8_t*)pData + count * sizeof(GameEvent::CardInPlayStatus), &g.inPlay[i], sizeof(GameEvent::CardInPlayStatus));
		++count;
	}
	return count;
}

EXPORT int32_t GetHeadlineInstance(int32_t instanceType, int32_t* pInstanceID)
{
	int side = instanceType == USSRHEADLINE_INSTANCE ? kUSSR : instanceType == USAHEADLINE_INSTANCE ? kUS : -1;
	if (!g_active || side < 0 || pInstanceID == nullptr)
	{
		return 0;
	}
	int card = g.headline[side];
	if (card == 0 || g.cardLoc[card] != (side == kUS ? LOC_USAHEADLINE : LOC_USSRHEADLINE))
	{
		return 0;
	}
	*pInstanceID = 100 + card;
	return g.headlineRevealed[side];
}

EXPORT int32_t GetCardEventResolveState(int32_t cardCount, GameData::CardEventResolveState* pCardData)
{
	if (!g_active || pCardData == nullptr)
	{
		return 0;
	}
	int side = g.players[LocalSlot()].side;
	for (int i = 0; i < cardCount; ++i)
	{
		int card = pCardData[i].card_instance_id - 100;
		bool known = card > 0 && card < (int)g_data.cards.size();
		pCardData[i].resolve_state = (known && !EventPlayable(side, card)) ? GameData::UNPLAYABLE : GameData::NORMAL;
	}
	return 1;
}

EXPORT int32_t GetInstanceList(int32_t, int32_t instanceType, int32_t* pInstanceIDs, int32_t maxEvents)
{
	int count = 0;
	if (!g_active || pInstanceIDs == nullptr)
	{
		return 0;
	}
	if (instanceType == PLAYER_INSTANCE)
	{
		for (int i = 0; i < 2 && count < maxEvents; ++i)
		{
			pInstanceIDs[count++] = g.players[i].id;
		}
	}
	else if (instanceType >= CARD_LOCATION && instanceType <= CARD_LOCATION + LOC_USHAND)
	{
		for (int card = 1; card < (int)g_data.cards.size() && count < maxEvents; ++card)
		{
			if (g.cardLoc[card] == instanceType - CARD_LOCATION)
			{
				pInstanceIDs[count++] = 100 + card;
			}
		}
	}
	else if (instanceType == RESOLVING_INSTANCE)
	{
		for (int i = 0; i < g.resolvingCount && count < maxEvents; ++i)
		{
			pInstanceIDs[count++] = 100 + g.resolving[i];
		}
	}
	return count;
}

EXPORT int32_t GetInstanceData(int32_t instanceType, int32_t instanceID, void* pData, int32_t maxDataSize)
{
	if (!g_active)
	{
		return 0;
	}
	switch (instanceType)
	{
		case PLAYER_INSTANCE:
		{
			int slot = SlotOfID(instanceID);
			return slot < 0 ? 0 : WriteState(GameData::PlayerData{ instanceID, g.players[slot].side }, pData, maxDataSize);
		}
		case WORLD_INSTANCE:
		{
			GameData::WorldData w = {};
			w.turnNumber = g.turn;
			w.actionRound = g.ar;
			w.endOfTurn = (g.ar == (g.turn <= 3 ? 6 : 7) && g.phasing == kUS) ? 1 : 0;
			w.phasingPlayer = g.phasing + 1;
			w.VPTrack = g.vp;
			w.defconLevel = g.defcon;
			w.ussr_milops = g.milops[kUSSR];
			w.us_milops = g.milops[kUS];
			w.ussr_space = g.space[kUSSR];
			w.us_space = g.space[kUS];
			w.ussr_cardsspaced = g.spaced[kUSSR];
			w.us_cardsspaced = g.spaced[kUS];
			w.chinacard_ID = g_data.chinaCard ? 100 + g_data.chinaCard : 0;
			w.chinacard_player = g.chinaHolder + 1;
			w.chinacard_faceup = g.chinaFaceUp;
			return WriteState(w, pData, maxDataSize);
		}
		case COUNTRY_INSTANCE:
		{
			if (!ValidCountry(instanceID))
			{
				return 0;
			}
			const CountryDef& c = g_data.countries[instanceID];
			return WriteState(GameData::CountryData{ instanceID, c.battleground ? 1 : 0, c.stability, g.inf[instanceID][kUSSR], g.inf[instanceID][kUS] }, pData, maxDataSize);
		}
		case CARDINPLAY_INSTANCE:
		{
			for (int i = 0; i < g.inPlayCount; ++i)
			{
				if (g.inPlay[i].cardinplay_instance_id == instanceID)
				{
					GameData::CardInPlayData d;
					CardInPlayAbilities(instanceID, d);
					return WriteState(d, pData, maxDataSize);
				}
			}
			return 0;
		}
	}
	return 0;
}

//------------------------------------------------------------------------
// OnlineBridge.h: the engine side

void OnlineEngine_StartGame(uint32_t gameID, const GameParameters& params, const AppPlayerData players[2], uint32_t seed)
{
	if (!LoadData())
	{
		return;
	}
	NewGame(params, players, seed);
	g.gameID = gameID;
	Begin(true);
	ReportOnline();
}

void OnlineEngine_ApplyMove(uint32_t playerID, int32_t optionIndex, uint32_t data, int32_t bWithData, int32_t bReplay)
{
	int slot = SlotOfID((int)playerID);
	if (slot < 0 || !g.online || g.over)
	{
		return;
	}
	if (!bReplay)
	{
		g_remoteMoves.push_back(Move{ slot, optionIndex, data, bWithData, 0 });
		ApplyRemoteMoves();
		return;
	}
	g_fastForward = true;
	if (Apply(slot, optionIndex, data))
	{
		Advance();
	}
	g_fastForward = false;
	g_queue.clear();
	g_loggedCount = g.logCount;
	g_loadPending = true;
	g_changes++;
	ReportOnline();
}

void OnlineEngine_PlayerForfeited(uint32_t playerID)
{
	int slot = SlotOfID((int)playerID);
	if (slot < 0 || g.over)
	{
		return;
	}
	ClearTemp();
	g.waitCommit = 0;
	g.players[slot].forfeit = 1;
	g.winner = g.players[slot].side >= 0 ? Opp(g.players[slot].side) : g.players[1 - slot].side;
	g.winType = END_FORFEIT;
	Advance();
	g_changes++;
	ReportOnline();
}
