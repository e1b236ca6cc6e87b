// GameRules.cpp - the course of the game: set-up, turns, headline, action rounds, the uses of a card
// (event, influence, realignment, coup, space race), scoring, end of turn, final scoring and the
// ends of the game, as a stack of tasks (see GameEngine.h), the plain AI and the tutorial's script.
//
// Decisions and their options (selectionHint / selectionID / what the option does):
//  T_BID          SELECT_BIDFORSIDES / 0 / data = (influence + 1) * (+1 for the US, -1 for the USSR)
//  T_PLACE        PLACE_INFLUENCE_COUNTRY / country: one set-up, additional or event influence there
//  T_HEADLINE     SELECT_HEADLINE_EVENT / card: the side's headline card
//  T_CHOOSE_CARD  PLAY_EVENT_CARD / card: the card to play next (its uses follow), PLAY_SCORING_CARD /
//                 card: plays a scoring card at once, NONE: pass (only the China card is left),
//                 USE_ABILITY / ability id: an ability of a card in play (GameCards.cpp)
//  T_CHOOSE_USE   SELECT_PLAY_EVENT, SELECT_RESOLVE_OPPONENT_EVENT (the opponent's event, then
//                 PLAY_EVENT_CARD_REVEALED / card picks the card again for its operations),
//                 SELECT_OPERATIONS_INFLUENCE / _REALIGNMENT / _COUP, SELECT_SPACE_RACE (rolls at
//                 once) / card; CANCEL / 0: back to the choice of a card
//  T_INFLUENCE    OPERATIONS_INFLUENCE_COUNTRY / country: one influence (1 or 2 operations points)
//  T_REALIGN      SELECT_REALIGNMENT_COUNTRY / country: rolls one realignment there
//  T_COUP         SELECT_COUP_COUNTRY / country: rolls the coup there
//  T_CONFIRM      a human's choice of T_REALIGN, T_COUP or T_WAR opens its popup's preview (CoupRoll
//                 roll 0, Realignment, WarRoll before the roll) and waits here: the same hint / country
//                 rolls (the popup's Roll button), CANCEL / 0 goes back to the choice
// The card events' decisions: GameCards.cpp.
// Task parameters: T_PLACE a = influence left, b = region flags (0: countries with own influence,
// < 0: countries adjacent to country -b), flags 1 = not where the opponent has control, 2 = one per
// country, 4 = two per country (counted in State::placed); T_TURN / T_ANNOUNCE a = turn; T_AR /
// T_AR_END a = action round; T_CHOOSE_USE flags 1 = card in play, 2 = its opponent event done, 4 =
// picked again after it, 8 = extra operations of its event (a = their points, no discard);
// T_INFLUENCE / T_REALIGN / T_COUP a = operations left (b = bonus while all are spent in Asia);
// T_CARD_DONE flags 1 = its event took place, 2 = it has settled (T_SETTLE) already; T_REALIGN_RESOLVE /
// T_COUP_RESOLVE a = country; T_CONFIRM a = country, b = hint of the choice.
#include "GameEngine.h"

#include <algorithm>
#include <cstdlib>

namespace Engine
{

State g;
uint32_t g_advanceSteps = 0;

using EV = GameEvent::EventType;

//------------------------------------------------------------------------
// Small helpers

static uint32_t Random()
{
	g.rng ^= g.rng << 13;
	g.rng ^= g.rng >> 17;
	g.rng ^= g.rng << 5;
	return g.rng;
}

int Die()
{
	return g.diceNext < g.diceCount ? g.dice[g.diceNext++] : 1 + (int)(Random() % 6);
}

int Opp(int side)
{
	return 1 - side;
}

static int SlotOfSide(int side)
{
	for (int i = 0; i < 2; ++i)
	{
		if (g.players[i].side == side)
		{
			return i;
		}
	}
	return -1;
}

int PlayerID(int side)
{
	int slot = SlotOfSide(side);
	return slot >= 0 ? g.players[slot].id : 0;
}

const CardDef& Card(int card)
{
	return g_data.cards[card];
}

const CountryDef& Country(int country)
{
	return g_data.countries[country];
}

static int SuperpowerCountry(int side)
{
	return side == kUS ? 1 : 2;		// ECountry.US, ECountry.USSR
}

bool InGame(int country)
{
	return country >= 3 && country < (int)g_data.countries.size() && !Country(country).name.empty() &&
		(country != g_data.chinaCountry || g.params.scenario == GameData::EARLY_WAR_SHORT_GAME);
}

bool Controls(int side, int country)
{
	return g.inf[country][side] - g.inf[country][Opp(side)] >= Country(country).stability && g.inf[country][side] > 0;
}

bool InRegion(int country, int region)
{
	return (Country(country).regions & RegionMask(region)) != 0;
}

bool IsScoring(int card)
{
	return Card(card).type == 1;
}

int HandLoc(int side)
{
	return side == kUS ? LOC_USHAND : LOC_USSRHAND;
}

static int ActionRounds()
{
	return g.turn <= 3 ? 6 : 7;
}

static bool CardInGame(int card)
{
	const CardDef& c = Card(card);
	static const uint32_t setFlags[4] = { 0, 1, 2, 4 };	// base, optional, promo pack 1, promo pack 2
	return !c.name.empty() && c.period >= 1 && c.period <= 3 && c.type <= 1 && c.set <= 3 &&
		(c.set == 0 || (g.params.additionalCardFlags & setFlags[c.set]) != 0);
}

std::string CountryName(int country)
{
	return Country(country).name;
}

//------------------------------------------------------------------------
// Tasks

Task& Top()
{
	return g.tasks[g.taskCount - 1];
}

void Pop()
{
	g.taskCount--;
}

Task MakeTask(TaskType type, int side, int card, int a, int b, int flags)
{
	return Task{ (uint8_t)type, (int8_t)side, (uint8_t)card, (uint8_t)flags, (int16_t)a, (int16_t)b };
}

// Pushes the tasks so that the first one listed runs first.
void PushSeq(std::initializer_list<Task> tasks)
{
	for (auto it = tasks.end(); it != tasks.begin();)
	{
		--it;
		if (g.taskCount < kMaxTasks)
		{
			g.tasks[g.taskCount++] = *it;
		}
	}
}

static bool IsDecision(int type)
{
	switch (type)
	{
		case T_BID: case T_PLACE: case T_HEADLINE: case T_CHOOSE_CARD: case T_CHOOSE_USE: case T_INFLUENCE: case T_REALIGN: case T_COUP: case T_CONFIRM:
			return true;
	}
	return IsCardDecision(type);
}

//------------------------------------------------------------------------
// Changes of the board, each with its events and log entries

static void InfluenceLog(int country, int side, int amount, bool removed)
{
	Log(EV::LogInfluenceChange, country, side, (amount & 0x7F) | (removed ? 0x80 : 0) | ((g.ar & 0xFF) << 8) | ((g.turn & 0xFF) << 16));
}

static void CheckChinaCountry();

void AddInfluence(int side, int country, int amount, int card)
{
	if (amount <= 0)
	{
		return;
	}
	g.inf[country][side] = (int8_t)std::min(99, g.inf[country][side] + amount);
	Emit(EV::OutputEventAnimationAddInfluence, GameEvent::OutputEventAnimationAddInfluence{ PlayerID(side), card ? 100 + card : 0, country, amount });
	Emit(EV::CountryInfluence, GameEvent::CountryInfluence{ country, g.inf[country][kUSSR], g.inf[country][kUS] });
	InfluenceLog(country, side, amount, false);
	CheckChinaCountry();
}

void RemoveInfluence(int side, int country, int amount, int card)
{
	amount = std::min(amount, (int)g.inf[country][side]);
	if (amount <= 0)
	{
		return;
	}
	g.inf[country][side] = (int8_t)(g.inf[country][side] - amount);
	Emit(EV::OutputEventAnimationRemoveInfluence, GameEvent::OutputEventAnimationRemoveInfluence{ PlayerID(side), card ? 100 + card : 0, country, amount });
	Emit(EV::CountryInfluence, GameEvent::CountryInfluence{ country, g.inf[country][kUSSR], g.inf[country][kUS] });
	InfluenceLog(country, side, amount, true);
}

void SetWinner(int side, int type)
{
	if (g.winner < 0)
	{
		g.winner = side;
		g.winType = type;
	}
}

void SetVP(int vp, bool checkWin, int card)
{
	if (vp == g.vp)
	{
		return;
	}
	Log(EV::LogVPTrack, g.vp, vp, 0);
	Emit(EV::OutputEventAnimationVictoryPoints, GameEvent::OutputEventAnimationVictoryPoints{ vp - g.vp, card ? 100 + card : 0 });
	g.vp = vp;
	Emit(EV::VPTrack, GameEvent::VPTrack{ vp });
	if (checkWin && (vp >= 20 || vp <= -20))
	{
		SetWinner(vp > 0 ? kUS : kUSSR, END_VP);
	}
}

void AddVP(int side, int amount, int card)
{
	SetVP(g.vp + (side == kUS ? amount : -amount), true, card);
}

// DEFCON 1 ends the game: the side whose action caused it loses.
void SetDefcon(int level, int actor)
{
	level = std::max(1, std::min(5, level));
	if (level == g.defcon)
	{
		return;
	}
	Log(EV::LogDefconLevel, g.defcon, level, 0);
	g.defcon = level;
	Emit(EV::DefconLevel, GameEvent::DefconLevel{ 0, level });
	if (level == 1 && actor >= 0)
	{
		SetWinner(Opp(actor), END_DEFCON);
	}
}

void SetMilops(int side, int value)
{
	g.milops[side] = std::min(value, 5);
	Log(EV::LogMilitaryOps, side, g.milops[side], 0);
	Emit(EV::MilitaryOps, GameEvent::MilitaryOps{ g.milops[kUSSR], g.milops[kUS] });
}

void EmitChinaCard()
{
	if (g.chinaHolder >= 0)
	{
		Emit(EV::ChinaCard, GameEvent::ChinaCard{ 100 + g_data.chinaCard, g.chinaHolder + 1, g.chinaFaceUp });
	}
}

// Where a card's location is on the screen (EAnimationLocator and its instance), 0 when nowhere.
static int AnimLocation(int card, int loc, int& instance)
{
	instance = 0;
	switch (loc)
	{
		case LOC_STATECRAFT: instance = PlayerID(Card(card).faction - 1); return ANIM_STATECRAFT;
		case LOC_STATECRAFT_USED: instance = PlayerID(Card(card).faction - 1); return ANIM_STATECRAFT_DISCARD;
		case LOC_CRISIS: return ANIM_CRISIS;
		case LOC_CRISIS_DONE: instance = (int)(std::find(g.crisisDone, g.crisisDone + 6, card) - g.crisisDone) + 1; return ANIM_CRISIS_RESULT;
		case LOC_DECK: return ANIM_DRAW;
		case LOC_DISCARDED: return ANIM_DISCARD;
		case LOC_REMOVED: return ANIM_REMOVED;
		case LOC_RESOLVING: return ANIM_EVENTEFFECT;
		case LOC_USSRHAND: instance = PlayerID(kUSSR); return ANIM_HAND;
		case LOC_USHAND: instance = PlayerID(kUS); return ANIM_HAND;
		case LOC_USSRHEADLINE: instance = PlayerID(kUSSR); return ANIM_HEADLINE;
		case LOC_USAHEADLINE: instance = PlayerID(kUS); return ANIM_HEADLINE;
	}
	return 0;
}

void MoveCard(int card, int loc, int animationHint)
{
	int from = g.cardLoc[card];
	if (from == loc)
	{
		return;
	}
	g.cardLoc[card] = (int8_t)loc;
	if (from == LOC_RESOLVING)
	{
		for (int i = 0; i < g.resolvingCount; ++i)
		{
			if (g.resolving[i] == card)
			{
				std::copy(g.resolving + i + 1, g.resolving + g.resolvingCount, g.resolving + i);
				g.resolvingCount--;
				break;
			}
		}
		Emit(EV::PopResolveCard, GameEvent::PopResolveCard{ 100 + card });
	}
	Emit(EV::CardLocation, GameEvent::CardLocation{ 100 + card, loc < LOC_RESOLVING ? loc : LOC_NONE });
	if (loc == LOC_RESOLVING && g.resolvingCount < 8)
	{
		g.resolving[g.resolvingCount++] = (uint8_t)card;
		Emit(EV::PushResolveCard, GameEvent::PushResolveCard{ 100 + card });
	}
	int fromInstance, toInstance;
	int fromAnim = AnimLocation(card, from, fromInstance);
	int toAnim = AnimLocation(card, loc, toInstance);
	if (fromAnim != 0 && toAnim != 0)
	{
		Emit(EV::OutputEventAnimationCard, GameEvent::OutputEventAnimationCard{ 100 + card, fromAnim, fromInstance, toAnim, toInstance, animationHint });
		if (toAnim != ANIM_HAND)
		{
			// the game shows the move before it takes the next events (cards dealt go on at once)
			Emit(EV::OutputEventPause, GameEvent::OutputEventPause{ 0, GameEvent::kWaitForDestination, toAnim });
		}
	}
}

static void Shuffle()
{
	for (int i = g.deckCount - 1; i > 0; --i)
	{
		std::swap(g.deck[i], g.deck[Random() % (i + 1)]);
	}
}

static void AddToDeck(int card)
{
	g.deck[g.deckCount++] = (uint8_t)card;
	MoveCard(card, LOC_DECK);
}

// Puts the discard pile back into the draw pile.
static void Reshuffle()
{
	for (int card = 1; card < (int)g_data.cards.size(); ++card)
	{
		if (g.cardLoc[card] == LOC_DISCARDED)
		{
			AddToDeck(card);
		}
	}
	Shuffle();
	Emit(EV::Reshuffle, GameEvent::ShuffledDiscardIntoDeck{ 0 });
	Log(EV::LogReshuffle, 0, 0, 0);
}

static int HandCount(int side, bool countChina = false)
{
	int count = 0;
	for (int card = 1; card < (int)g_data.cards.size(); ++card)
	{
		count += (g.cardLoc[card] == HandLoc(side) && (countChina || card != g_data.chinaCard)) ? 1 : 0;
	}
	return count;
}

static bool Draw(int side)
{
	if (g.deckCount == 0)
	{
		Reshuffle();
	}
	if (g.deckCount == 0)
	{
		return false;
	}
	MoveCard(g.deck[--g.deckCount], HandLoc(side));
	return true;
}

static void Deal()
{
	int handSize = g.turn <= 3 ? 8 : 9;
	bool drew = true;
	while (drew)
	{
		drew = false;
		for (int side = kUSSR; side <= kUS; ++side)
		{
			if (HandCount(side) < handSize && Draw(side))
			{
				drew = true;
			}
		}
	}
}

// The USSR takes the China card when it controls China (Chinese Civil War).
static void CheckChinaCountry()
{
	int china = g_data.chinaCountry;
	if (g.chinaHolder < 0 && china > 0 && InGame(china) && Controls(kUSSR, china) && g_data.chinaCard > 0)
	{
		g.chinaHolder = kUSSR;
		g.chinaFaceUp = 1;
		MoveCard(g_data.chinaCard, LOC_USSRHAND);
		EmitChinaCard();
	}
}

//------------------------------------------------------------------------
// Rules queries

bool CoupAllowed(int country)
{
	const uint32_t r = Country(country).regions;
	if ((r & (R_WEUROPE | R_EEUROPE)) && g.defcon < 5) return false;
	if ((r & R_ASIA) && g.defcon < 4) return false;
	if ((r & R_MIDEAST) && g.defcon < 3) return false;
	return true;
}

int CoupStabilityTarget(int country)
{
	return 2 * Country(country).stability;
}

static bool Adjacent(int country, int other)
{
	const auto& adj = Country(country).adjacent;
	return std::find(adj.begin(), adj.end(), other) != adj.end();
}

// Realignment die modifier of side in country: +1 per adjacent controlled country (and for the
// own superpower next to it), +1 for more influence there. Fills the controlled neighbours.
int RealignModifier(int side, int country, int32_t* adjacentList)
{
	int count = 0;
	for (int other : Country(country).adjacent)
	{
		bool counts = (other == SuperpowerCountry(side)) || (other >= 3 && InGame(other) && Controls(side, other));
		if (counts && count < 6)
		{
			if (adjacentList != nullptr)
			{
				adjacentList[count] = other;
			}
			++count;
		}
	}
	return count + (g.inf[country][side] > g.inf[country][Opp(side)] ? 1 : 0);
}

void SpaceBox(int level, int& ops, int& roll, int& vpFirst, int& vpSecond)
{
	static const int boxOps[8] = { 2, 2, 2, 2, 3, 3, 3, 4 };
	static const int boxRoll[8] = { 3, 4, 3, 4, 3, 4, 3, 2 };
	static const int boxVP[8][2] = { { 2, 1 }, { 0, 0 }, { 2, 0 }, { 0, 0 }, { 3, 1 }, { 0, 0 }, { 4, 2 }, { 2, 0 } };
	int box = std::max(0, std::min(level, 7));
	ops = boxOps[box];
	roll = boxRoll[box];
	vpFirst = boxVP[box][0];
	vpSecond = boxVP[box][1];
}

// Attempts left this turn: one, two for the side that reached box 2 first.
int SpaceAttemptsLeft(int side)
{
	int limit = (g.space[side] >= 2 && g.space[Opp(side)] < 2) ? 2 : 1;
	return std::max(0, limit - g.spaced[side]);
}

static bool SpaceAllowed(int side, int card)
{
	int ops, roll, vp1, vp2;
	SpaceBox(g.space[side], ops, roll, vp1, vp2);
	return g.space[side] < 8 && SpaceAttemptsLeft(side) > 0 && OpsValue(side, card) >= ops && !IsScoring(card);
}

// Wargames may only be played at DEFCON 2.
bool EventPlayable(int side, int card)
{
	(void)side;
	return card != g_data.chinaCard && (card != C_WARGAMES || g.defcon == 2);
}

// Containment: the US's cards get +1 operations this turn, up to 4.
int OpsValue(int side, int card)
{
	int ops = Card(card).ops;
	return (side == kUS && ops > 0 && InPlay(C_CONTAINMENT) != nullptr) ? std::min(4, ops + 1) : ops;
}

static bool HasTarget(int side)
{
	for (int c = 3; c < (int)g_data.countries.size(); ++c)
	{
		if (InGame(c) && g.inf[c][Opp(side)] > 0 && CoupAllowed(c))
		{
			return true;
		}
	}
	return false;
}

//------------------------------------------------------------------------
// Scoring

void ScoreRegion(int region, GameData::GameRegionScoreState& s)
{
	static const int stateVP[REG_COUNT][4] = { {}, { 0, 3, 7, 120 }, { 0, 3, 7, 9 }, { 0, 3, 5, 7 }, { 0, 1, 4, 6 }, { 0, 1, 3, 5 }, { 0, 2, 5, 6 }, {} };
	s = {};
	s.score_card_number = g_data.scoringCard[region];
	s.score_region_index = region;
	int battlegrounds = 0, countries[2] = {}, bgs[2] = {}, thailand[2] = {};
	int32_t* bgList[2] = { s.control_battleground_list_ussr, s.control_battleground_list_usa };
	int32_t* otherList[2] = { s.control_nonbattleground_list_ussr, s.control_nonbattleground_list_usa };
	int32_t* adjList[2] = { s.control_adjacent_to_enemy_list_ussr, s.control_adjacent_to_enemy_list_usa };
	int adjCount[2] = {};
	for (int c = 3; c < (int)g_data.countries.size(); ++c)
	{
		if (!InGame(c) || !InRegion(c, region))
		{
			continue;
		}
		const bool bg = Country(c).battleground;
		battlegrounds += bg ? 1 : 0;
		for (int side = kUSSR; side <= kUS; ++side)
		{
			if (!Controls(side, c))
			{
				continue;
			}
			countries[side]++;
			if (bg)
			{
				if (bgs[side] < 7) bgList[side][bgs[side]] = c;
				bgs[side]++;
				thailand[side] += (region == REG_SEASIA) ? 1 : 0;
			}
			else
			{
				int n = countries[side] - bgs[side] - 1;
				if (n < 18) otherList[side][n] = c;
			}
			if (Adjacent(c, SuperpowerCountry(Opp(side))))
			{
				if (adjCount[side] < 6) adjList[side][adjCount[side]] = c;
				adjCount[side]++;
			}
		}
	}
	int state[2], stateVPs[2], total[2];
	for (int side = kUSSR; side <= kUS; ++side)
	{
		int opp = Opp(side);
		bool presence = countries[side] > 0;
		bool domination = countries[side] > countries[opp] && bgs[side] > bgs[opp] && countries[side] > bgs[side];
		bool control = countries[side] > countries[opp] && bgs[side] == battlegrounds && battlegrounds > 0;
		state[side] = control ? GameData::ESCORESTATE__CONTROL : domination ? GameData::ESCORESTATE__DOMINATION :
			presence ? GameData::ESCORESTATE__NOT_CONTROLED : GameData::ESCORESTATE__NO_PRESENCE;
		if (region == REG_SEASIA)
		{
			stateVPs[side] = 0;
			total[side] = countries[side] + thailand[side];		// 1 a country, 2 for the battleground
		}
		else
		{
			stateVPs[side] = stateVP[region][state[side]];
			total[side] = stateVPs[side] + bgs[side] + adjCount[side];
		}
	}
	s.control_battleground_count_usa = bgs[kUS];
	s.control_nonbattleground_count_usa = countries[kUS] - bgs[kUS];
	s.control_adjacent_to_enemy_count_usa = adjCount[kUS];
	s.player_score_state_usa = state[kUS];
	s.player_state_victory_points_usa = stateVPs[kUS];
	s.region_victory_points_usa = total[kUS];
	s.control_battleground_count_ussr = bgs[kUSSR];
	s.control_nonbattleground_count_ussr = countries[kUSSR] - bgs[kUSSR];
	s.control_adjacent_to_enemy_count_ussr = adjCount[kUSSR];
	s.player_score_state_ussr = state[kUSSR];
	s.player_state_victory_points_ussr = stateVPs[kUSSR];
	s.region_victory_points_ussr = total[kUSSR];
}

void FinalScoreState(GameData::GameFinalScoreState& s)
{
	s = {};
	s.china_card = g.chinaHolder == kUS ? 1 : g.chinaHolder == kUSSR ? -1 : 0;
	for (int region = REG_EUROPE; region < REG_COUNT; ++region)
	{
		GameData::GameRegionScoreState r;
		ScoreRegion(region, r);
		GameData::GameFinalRegionScoreState& f = s.region[region - 1];
		f.player_score_state_usa = (int16_t)r.player_score_state_usa;
		f.player_score_state_ussr = (int16_t)r.player_score_state_ussr;
		f.region_victory_points_usa = (int16_t)r.region_victory_points_usa;
		f.region_victory_points_ussr = (int16_t)r.region_victory_points_ussr;
		int card = g_data.scoringCard[region];
		f.scoring_card_discarded = (int16_t)(card > 0 && g.cardLoc[card] == LOC_DISCARDED);
		f.scoring_card_removed = (int16_t)(card > 0 && g.cardLoc[card] == LOC_REMOVED);
		bool closed = false;
		for (int c = 3; c < (int)g_data.countries.size(); ++c)
		{
			closed = closed || (InGame(c) && InRegion(c, region) && !CoupAllowed(c));
		}
		f.defcon_restriction = (int16_t)closed;
		f.chernobyl_in_play = (int16_t)(g.chernobylRegion == region);
	}
}

// Scores the region of a scoring card played by side.
void ScoreCard(int side, int card)
{
	int region = Card(card).region;
	GameData::GameRegionScoreState s;
	ScoreRegion(region, s);
	Emit(EV::ScoringCardPlayed, GameEvent::ScoringCardPlayed{ 100 + card, PlayerID(side) });
	if (region == REG_EUROPE && (s.player_score_state_usa == GameData::ESCORESTATE__CONTROL || s.player_score_state_ussr == GameData::ESCORESTATE__CONTROL))
	{
		SetWinner(s.player_score_state_usa == GameData::ESCORESTATE__CONTROL ? kUS : kUSSR, END_EUROPE);
		return;
	}
	AddVP(kUS, s.region_victory_points_usa - s.region_victory_points_ussr, card);
}

//------------------------------------------------------------------------
// Set-up

int CountryByKey(const char* key)
{
	for (int c = 1; c < (int)g_data.countries.size(); ++c)
	{
		if (g_data.countries[c].key == key)
		{
			return c;
		}
	}
	return 0;
}

// The influence both sides start with.
static void StartingInfluence()
{
	struct Start { const char* key; int8_t ussr, us; };
	static const Start start[] = {
		{ "SYRIA", 1, 0 }, { "IRAQ", 1, 0 }, { "NORTHKOREA", 3, 0 }, { "EASTGERMANY", 3, 0 }, { "FINLAND", 1, 0 },
		{ "CANADA", 0, 2 }, { "IRAN", 0, 1 }, { "ISRAEL", 0, 1 }, { "JAPAN", 0, 1 }, { "AUSTRALIA", 0, 4 }, { "PHILIPPINES", 0, 1 },
		{ "SOUTHKOREA", 0, 1 }, { "PANAMA", 0, 1 }, { "SOUTHAFRICA", 0, 1 }, { "UK", 0, 5 },
	};
	for (const Start& s : start)
	{
		int c = CountryByKey(s.key);
		if (c > 0)
		{
			g.inf[c][kUSSR] = s.ussr;
			g.inf[c][kUS] = s.us;
		}
	}
}

void NewGame(const GameParameters& params, const AppPlayerData players[2], uint32_t seed)
{
	g = State{};
	g.magic = kStateMagic;
	g.version = kStateVersion;
	g.size = sizeof(State);
	g.params = params;
	g.seed = seed;
	g.rng = seed != 0 ? seed : 0x9E3779B9u;
	const bool ownIDs = players[0].id > 0 && players[1].id > 0 && players[0].id != players[1].id;	// else 1 and 2
	for (int i = 0; i < 2; ++i)
	{
		g.players[i].app = players[i];
		g.players[i].app.name[sizeof(players[i].name) - 1] = 0;
		g.players[i].id = ownIDs ? players[i].id : i + 1;
		g.players[i].side = -1;
	}
	g.phasing = -1;
	g.defcon = 5;
	g.chinaHolder = -1;
	g.winner = -1;
	g.arLogEntry = -1;
	std::fill(g.cardLoc, g.cardLoc + kMaxCards, (int8_t)LOC_NONE);
	const bool lateWar = params.scenario == GameData::LATE_WAR_SHORT_GAME;
	for (int card = 1; card < (int)g_data.cards.size(); ++card)
	{
		if (!CardInGame(card))
		{
			continue;
		}
		g.cardLoc[card] = LOC_ASIDE;
		if (card == g_data.chinaCard)
		{
			continue;
		}
		if (Card(card).period == 1 || lateWar)
		{
			g.deck[g.deckCount++] = (uint8_t)card;
			g.cardLoc[card] = LOC_DECK;
		}
	}
	Shuffle();
	if (params.scenario != GameData::EARLY_WAR_SHORT_GAME && g_data.chinaCard > 0)
	{
		g.chinaHolder = kUSSR;
		g.chinaFaceUp = 1;
		g.cardLoc[g_data.chinaCard] = LOC_USSRHAND;
	}
	StartingInfluence();
	if (lateWar)
	{
		g.space[kUSSR] = 4;
		g.space[kUS] = 6;
	}
	g.extra = params.additionalInfluence;
	PushSeq({ MakeTask(T_START) });
}

void SetTutorial(const TutorialAIStep* setup, int setupCount, const TutorialAIStep* ai, int aiCount,
	const uint16_t* drawOrder, int drawCount, const uint8_t* dice, int diceCount)
{
	g.tutorial = 1;
	g.scriptCount[0] = std::max(0, std::min(setupCount, kMaxScript));
	g.scriptCount[1] = std::max(0, std::min(aiCount, kMaxScript));
	std::copy(setup, setup + g.scriptCount[0], g.script[0]);
	std::copy(ai, ai + g.scriptCount[1], g.script[1]);
	g.diceCount = std::max(0, std::min(diceCount, kMaxScript));
	std::copy(dice, dice + g.diceCount, g.dice);
	// the named cards go on top of the draw pile (its end), the first named on top
	for (int i = drawCount - 1; i >= 0; --i)
	{
		uint8_t* card = std::find(g.deck, g.deck + g.deckCount, (uint8_t)(drawOrder[i] - 100));
		if (drawOrder[i] > 100 && card != g.deck + g.deckCount)
		{
			std::rotate(card, card + 1, g.deck + g.deckCount);
		}
	}
}

static void ResolveBids()
{
	Player* p = g.players;
	int side[2], bid[2];
	for (int i = 0; i < 2; ++i)
	{
		side[i] = p[i].bid > 0 ? kUS : kUSSR;
		bid[i] = std::abs(p[i].bid) - 1;
	}
	int tieBreaker = 0;
	if (side[0] != side[1])
	{
		p[0].side = side[0];
		p[1].side = side[1];
	}
	else
	{
		int winner = bid[0] > bid[1] ? 0 : bid[1] > bid[0] ? 1 : -1;
		if (winner < 0)
		{
			tieBreaker = (int)(Random() & 1);
			winner = tieBreaker;
		}
		p[winner].side = side[0];
		p[1 - winner].side = Opp(side[0]);
		g.extra += (Opp(side[0]) == kUS ? 1 : -1) * bid[winner];
	}
	Emit(EV::AssignSides, GameEvent::AssignSides{ 0 });
	Emit(EV::BiddingResults, GameEvent::BiddingResult{ p[0].id, p[1].id, bid[0], bid[1], side[0] + 1, side[1] + 1, tieBreaker });
}

//------------------------------------------------------------------------
// Playing a card

// The card of an action round leaves the hand: the round's log item begins with it.
void BeginPlay(int side, int card)
{
	MoveCard(card, LOC_RESOLVING, ANNOUNCE_OPPONENT_CARD);
	LogItemBegin();
	g.arLogEntry = g.logCount;
	Log(EV::LogBeginActionRound, PlayerID(side), 100 + card, ((g.turn & 0xFF) << 8) | (g.ar & 0xFF));
	if (g.turn >= 1 && g.turn <= 10 && g.ar >= 1 && g.ar <= 8)
	{
		g.played[g.turn][side][g.ar] = (uint8_t)card;
	}
}

static void OpsTask(TaskType type, int side, int card, int ops)
{
	static const int logType[] = { 0, 2, 1 };	// influence, realignment, coup
	int bonus = (card == g_data.chinaCard && type == T_INFLUENCE) ? 1 : 0;	// the China card: +1 in Asia
	Log(EV::LogBeginOps, 0, ops, logType[type == T_INFLUENCE ? 0 : type == T_REALIGN ? 1 : 2]);
	if (type == T_INFLUENCE)
	{
		for (int c = 0; c < kMaxCountries; ++c)
		{
			g.opsStart[c] = (c < (int)g_data.countries.size() && c >= 3 && g.inf[c][side] > 0) ? 1 : 0;
		}
	}
	PushSeq({ MakeTask(type, side, card, ops, bonus) });
}

static void EndOps()
{
	Pop();
	Log(EV::LogEndOps, 0, 0, 0);
}

//------------------------------------------------------------------------
// Options of the decision tasks

static bool InfluenceCost(int side, const Task& t, int country, int& cost)
{
	if (!InGame(country) || (side == kUSSR && g.chernobylRegion != REG_NONE && InRegion(country, g.chernobylRegion)))
	{
		return false;
	}
	bool reachable = g.opsStart[country] != 0;
	for (int other : Country(country).adjacent)
	{
		reachable = reachable || other == SuperpowerCountry(side) || (other >= 3 && g.opsStart[other] != 0);
	}
	cost = Controls(Opp(side), country) ? 2 : 1;
	int available = t.a + (InRegion(country, REG_ASIA) ? t.b : 0);
	return reachable && cost <= available;
}

static std::string OpsText(const char* what, int ops)
{
	return std::string(what) + " (" + std::to_string(ops) + " Ops)";
}

// T_PLACE: the countries of its area, limited by its flags.
static bool PlaceAllowed(int side, const Task& t, int c)
{
	bool area = t.b > 0 ? (Country(c).regions & (uint32_t)t.b) != 0 : t.b < 0 ? Adjacent(-t.b, c) : g.inf[c][side] > 0;
	return InGame(c) && area && !((t.flags & 1) && Controls(Opp(side), c)) && !((t.flags & 2) && g.placed[c] >= 1) && !((t.flags & 4) && g.placed[c] >= 2);
}

static int TaskSide(int slot)
{
	return g.players[slot].side;
}

static bool HeadlineCandidate(int side, int card)
{
	return g.cardLoc[card] == HandLoc(side) && card != g_data.chinaCard;
}

void Options(int slot, std::vector<Option>& options, std::string& prompt)
{
	options.clear();
	prompt.clear();
	if (g.taskCount == 0 || g.over || slot < 0 || slot > 1)
	{
		return;
	}
	const Task t = Top();
	const int side = TaskSide(slot);
	const int nCards = (int)g_data.cards.size();
	const int nCountries = (int)g_data.countries.size();
	switch (t.type)
	{
		case T_BID:
			if (g.players[slot].bid == 0)
			{
				prompt = "Bid additional influence for your side";
				options.push_back({ SelectionHint::SELECT_BIDFORSIDES, 0, "Bid for Sides" });
			}
			return;

		case T_HEADLINE:
			if (side < 0 || (t.flags & (1 << side)))
			{
				return;
			}
			prompt = "Choose your Headline card";
			for (int card = 1; card < nCards; ++card)
			{
				if (HeadlineCandidate(side, card))
				{
					options.push_back({ SelectionHint::SELECT_HEADLINE_EVENT, (uint16_t)(100 + card), "Headline " + CardName(card) });
				}
			}
			return;

		case T_STATECRAFT:
			CardOptions(slot, side, t, options, prompt);
			return;
	}
	if (t.side != side || side < 0)
	{
		return;
	}
	switch (t.type)
	{
		case T_PLACE:
		{
			prompt = "Place " + std::to_string(t.a) + " Influence" + (t.b > 0 ? (t.b == R_EEUROPE ? " in Eastern Europe" : " in Western Europe") :
				t.b < 0 ? " next to " + CountryName(-t.b) : " where you have Influence");
			for (int c = 3; c < nCountries; ++c)
			{
				if (PlaceAllowed(side, t, c))
				{
					options.push_back({ SelectionHint::PLACE_INFLUENCE_COUNTRY, (uint16_t)c, "Place Influence in " + CountryName(c) });
				}
			}
			return;
		}

		case T_CHOOSE_CARD:
		{
			prompt = "Action Round " + std::to_string(g.ar) + ": play a card";
			bool other = false;
			for (int card = 1; card < nCards; ++card)
			{
				if (g.cardLoc[card] != HandLoc(side) || (card == g_data.chinaCard && !g.chinaFaceUp))
				{
					continue;
				}
				other = other || card != g_data.chinaCard;
				options.push_back({ IsScoring(card) ? SelectionHint::PLAY_SCORING_CARD : SelectionHint::PLAY_EVENT_CARD, (uint16_t)(100 + card), "Play " + CardName(card) });
			}
			if (!options.empty() && !other)
			{
				options.push_back({ SelectionHint::NONE, 0, "Pass" });
			}
			AbilityOptions(side, options);
			return;
		}

		case T_CHOOSE_USE:
		{
			const int card = t.card;
			const uint16_t id = (uint16_t)(100 + card);
			const int faction = Card(card).faction;
			const bool ownEvent = faction == 0 || faction == side + 1;
			const int ops = (t.flags & 8) ? t.a : OpsValue(side, card);
			prompt = "Play " + CardName(card);
			if ((t.flags & 6) == 2)
			{
				options.push_back({ SelectionHint::PLAY_EVENT_CARD_REVEALED, id, "Play " + CardName(card) + " for Operations" });
				return;
			}
			if (!(t.flags & 1))
			{
				if (EventPlayable(side, card))
				{
					options.push_back(ownEvent ? Option{ SelectionHint::SELECT_PLAY_EVENT, id, "Play Event" } :
						Option{ SelectionHint::SELECT_RESOLVE_OPPONENT_EVENT, id, "Opponent Event, then Operations" });
				}
				if (SpaceAllowed(side, card))
				{
					options.push_back({ SelectionHint::SELECT_SPACE_RACE, id, "Space Race" });
				}
			}
			options.push_back({ SelectionHint::SELECT_OPERATIONS_INFLUENCE, id, OpsText("Place Influence", ops) });
			if (HasTarget(side))
			{
				options.push_back({ SelectionHint::SELECT_OPERATIONS_REALIGNMENT, id, OpsText("Realignment", ops) });
				options.push_back({ SelectionHint::SELECT_OPERATIONS_COUP, id, OpsText("Coup", ops) });
			}
			if (!(t.flags & 1))
			{
				options.push_back({ SelectionHint::CANCEL, 0, "Cancel" });
			}
			return;
		}

		case T_INFLUENCE:
		{
			prompt = "Place Influence: " + std::to_string(t.a + t.b) + " Ops left";
			for (int c = 3; c < nCountries; ++c)
			{
				int cost;
				if (InfluenceCost(side, t, c, cost))
				{
					options.push_back({ SelectionHint::OPERATIONS_INFLUENCE_COUNTRY, (uint16_t)c, CountryName(c) + " (" + std::to_string(cost) + " Ops)" });
				}
			}
			return;
		}

		case T_REALIGN:
		case T_COUP:
			if (t.a <= 0)
			{
				return;
			}
			prompt = t.type == T_COUP ? "Choose the country of the Coup" : "Realignment: " + std::to_string(t.a) + " attempts left";
			for (int c = 3; c < nCountries; ++c)
			{
				if (InGame(c) && g.inf[c][Opp(side)] > 0 && CoupAllowed(c))
				{
					options.push_back({ t.type == T_COUP ? SelectionHint::SELECT_COUP_COUNTRY : SelectionHint::SELECT_REALIGNMENT_COUNTRY, (uint16_t)c,
						(t.type == T_COUP ? "Coup in " : "Realign ") + CountryName(c) });
				}
			}
			return;

		case T_CONFIRM:
			prompt = "Roll the die";
			options.push_back({ (uint16_t)t.b, (uint16_t)t.a, "Roll in " + CountryName(t.a) });
			options.push_back({ SelectionHint::CANCEL, 0, "Cancel" });
			return;

		default:
			CardOptions(slot, side, t, options, prompt);
			return;
	}
}

bool DecisionPending(int slot)
{
	if (g.taskCount == 0 || g.over || g.winner >= 0 || !IsDecision(Top().type))
	{
		return false;
	}
	std::vector<Option> options;
	std::string prompt;
	Options(slot, options, prompt);
	return !options.empty();
}

//------------------------------------------------------------------------
// Applying a decision

// A human's choice of the country of a coup, realignment or war shows the popup's preview first
// (T_CONFIRM: the same option rolls, CANCEL goes back); the AI rolls at once.
bool PreviewChoice(int slot, int side, const Option& o)
{
	const int type = g.players[slot].app.playerType;
	if (type == PLAYER_AI)
	{
		return false;
	}
	PushSeq({ MakeTask(T_CONFIRM, side, Top().card, o.id, o.hint) });
	if (type != PLAYER_REMOTE)
	{
		const int32_t player = PlayerID(side);
		switch (o.hint)
		{
			case SelectionHint::SELECT_COUP_COUNTRY: Emit(EV::CoupRoll, GameEvent::CoupRoll{ player, o.id, 0 }); break;
			case SelectionHint::SELECT_REALIGNMENT_COUNTRY: Emit(EV::Realignment, GameEvent::Realignment{ player, o.id }); break;
			case SelectionHint::SELECT_WAR_COUNTRY: Emit(EV::WarRoll, GameEvent::WarRoll{ player, o.id }); break;
		}
	}
	return true;
}

// Rolls the coup, realignment or war the top task chose in country o.id.
static void RollChoice(int side, const Option& o)
{
	Task& top = Top();
	const Task t = top;
	const int c = o.id;
	if (t.type == T_REALIGN)
	{
		top.a--;
		Emit(EV::OutputEventAnimationTargetCountry, GameEvent::OutputEventAnimationTargetCountry{ PlayerID(side), 100 + t.card, c, 2 });
		g.roll = Roll{ 2, (int8_t)side, (uint8_t)t.card, (uint8_t)c, 0, 0, { (int8_t)Die(), (int8_t)Die() }, { g.inf[c][kUSSR], g.inf[c][kUS] }, 0 };
		Emit(EV::Realignment, GameEvent::Realignment{ PlayerID(side), c });
		PushSeq({ MakeTask(T_REALIGN_RESOLVE, side, t.card, c) });
	}
	else if (t.type == T_COUP)
	{
		int bonus = (t.card == g_data.chinaCard && InRegion(c, REG_ASIA)) ? 1 : 0;
		Emit(EV::OutputEventAnimationTargetCountry, GameEvent::OutputEventAnimationTargetCountry{ PlayerID(side), 100 + t.card, c, 1 });
		g.roll = Roll{ 1, (int8_t)side, (uint8_t)t.card, (uint8_t)c, (int8_t)t.a, (int8_t)bonus, { (int8_t)Die(), 0 }, { g.inf[c][kUSSR], g.inf[c][kUS] }, 0 };
		Emit(EV::CoupRoll, GameEvent::CoupRoll{ PlayerID(side), c, g.roll.die[0] });
		Pop();
		PushSeq({ MakeTask(T_COUP_RESOLVE, side, t.card, c) });
	}
	else
	{
		RollWar(side, c);
	}
	g.pause = 1;
}

const Task* ChoiceTask(int type, int side)
{
	const int n = g.taskCount - ((g.taskCount > 0 && Top().type == T_CONFIRM) ? 2 : 1);
	return (n >= 0 && g.tasks[n].type == type && g.tasks[n].side == side) ? &g.tasks[n] : nullptr;
}

bool Apply(int slot, int optionIndex, uint32_t data)
{
	std::vector<Option> options;
	std::string prompt;
	Options(slot, options, prompt);
	if (optionIndex < 0 || optionIndex >= (int)options.size())
	{
		return false;
	}
	const Option o = options[optionIndex];
	const int side = TaskSide(slot);
	Task& top = Top();
	const Task t = top;
	switch (t.type)
	{
		case T_BID:
		{
			int32_t bid = (int32_t)data;
			g.players[slot].bid = bid == 0 ? 1 : std::max(-51, std::min(51, bid));	// the popup bids 0..50
			if (g.players[1 - slot].bid != 0)
			{
				Pop();
				ResolveBids();
			}
			break;
		}

		case T_HEADLINE:
		{
			int card = o.id - 100;
			g.headline[side] = (uint8_t)card;
			top.flags |= (uint8_t)(1 << side);
			MoveCard(card, side == kUS ? LOC_USAHEADLINE : LOC_USSRHEADLINE);
			Emit(EV::SetHeadlineCardRevealed, GameEvent::SetHeadlineCardRevealed{ PlayerID(side), 0 });
			bool other = false;
			for (int c = 1; c < (int)g_data.cards.size(); ++c)
			{
				other = other || HeadlineCandidate(Opp(side), c);
			}
			if ((top.flags & (1 << Opp(side))) || !other)
			{
				Pop();
			}
			break;
		}

		case T_PLACE:
			g.placed[o.id]++;
			AddInfluence(side, o.id, 1, t.card);
			if (--top.a <= 0)
			{
				Pop();
			}
			break;

		case T_CHOOSE_CARD:
		{
			int card = o.id - 100;
			if (o.hint == SelectionHint::USE_ABILITY)
			{
				UseAbility(side, o.id);
				break;
			}
			Pop();
			if (o.hint == SelectionHint::NONE)
			{
				break;
			}
			if (o.hint == SelectionHint::PLAY_SCORING_CARD)
			{
				BeginPlay(side, card);
				PushSeq({ MakeTask(T_EVENT, side, card), MakeTask(T_CARD_DONE, side, card, 0, 0, 1) });
			}
			else
			{
				PushSeq({ MakeTask(T_CHOOSE_USE, side, card) });
			}
			break;
		}

		case T_CHOOSE_USE:
		{
			const int card = t.card;
			const int faction = Card(card).faction;
			const bool opponentCard = faction != 0 && faction != side + 1 && card != g_data.chinaCard;
			if (o.hint == SelectionHint::CANCEL)
			{
				Pop();
				PushSeq({ MakeTask(T_CHOOSE_CARD, side) });
				break;
			}
			if (o.hint == SelectionHint::PLAY_EVENT_CARD_REVEALED)
			{
				top.flags |= 4;
				break;
			}
			if (t.flags & 8)
			{
				Pop();
				OpsTask(o.hint == SelectionHint::SELECT_OPERATIONS_INFLUENCE ? T_INFLUENCE : o.hint == SelectionHint::SELECT_OPERATIONS_REALIGNMENT ? T_REALIGN : T_COUP, side, card, t.a);
				break;
			}
			if (!(t.flags & 1))
			{
				BeginPlay(side, card);
			}
			if (o.hint == SelectionHint::SELECT_PLAY_EVENT)
			{
				Pop();
				PushSeq({ MakeTask(T_EVENT, side, card), MakeTask(T_CARD_DONE, side, card, 0, 0, 1) });
			}
			else if (o.hint == SelectionHint::SELECT_RESOLVE_OPPONENT_EVENT)
			{
				top.flags |= 3;
				PushSeq({ MakeTask(T_EVENT, Opp(side), card) });
			}
			else if (o.hint == SelectionHint::SELECT_SPACE_RACE)
			{
				Pop();
				int ops, roll, vp1, vp2;
				SpaceBox(g.space[side], ops, roll, vp1, vp2);
				Log(EV::LogBeginOps, 0, OpsValue(side, card), 3);
				g.roll = Roll{ 3, (int8_t)side, (uint8_t)card, 0, (int8_t)OpsValue(side, card), 0, { (int8_t)Die(), 0 }, {}, (int8_t)g.space[side] };
				g.spaced[side]++;
				Emit(EV::CardsSpaced, GameEvent::CardsSpaced{ g.spaced[kUSSR], g.spaced[kUS] });
				Emit(EV::SpaceRaceRoll, GameEvent::SpaceRaceRoll{ PlayerID(side), 0, 100 + card, g.roll.die[0] });
				PushSeq({ MakeTask(T_SPACE_RESOLVE, side, card), MakeTask(T_CARD_DONE, side, card, 0, 0, 0) });
				g.pause = 1;
			}
			else
			{
				Pop();
				bool eventToCome = opponentCard && !(t.flags & 2);
				PushSeq({ MakeTask(T_CARD_DONE, side, card, 0, 0, opponentCard ? 1 : 0) });
				if (eventToCome)
				{
					PushSeq({ MakeTask(T_EVENT, Opp(side), card) });
				}
				OpsTask(o.hint == SelectionHint::SELECT_OPERATIONS_INFLUENCE ? T_INFLUENCE : o.hint == SelectionHint::SELECT_OPERATIONS_REALIGNMENT ? T_REALIGN : T_COUP, side, card, OpsValue(side, card));
			}
			break;
		}

		case T_INFLUENCE:
		{
			int cost;
			InfluenceCost(side, t, o.id, cost);
			top.b = InRegion(o.id, REG_ASIA) ? top.b : 0;		// the China card's bonus needs all of them in Asia
			if (top.b > 0)
			{
				int fromBonus = std::min<int>(cost, top.b);
				top.b -= fromBonus;
				cost -= fromBonus;
			}
			top.a -= cost;
			AddInfluence(side, o.id, 1, t.card);
			if (top.a + top.b <= 0)
			{
				EndOps();
			}
			break;
		}

		case T_REALIGN:
		case T_COUP:
			if (!PreviewChoice(slot, side, o))
			{
				RollChoice(side, o);
			}
			break;

		case T_CONFIRM:
			Pop();
			if (o.hint != SelectionHint::CANCEL)
			{
				RollChoice(side, o);
			}
			break;

		default:
			return ApplyCardOption(slot, side, o, optionIndex, data);
	}
	return true;
}

//------------------------------------------------------------------------
// The tasks that run by themselves

static void RequestCommit()
{
	g.waitCommit = 1;
	Emit(EV::CommitPlayerDecision, GameEvent::CommitPlayerDecision{ (g.winner == kUSSR || g.winner == kUS) ? PlayerID(g.winner) : 0 });
}

static void BeginTurn(int turn)
{
	g.turn = turn;
	g.ar = 0;
	g.phasing = -1;
	g.headline[0] = g.headline[1] = 0;
	g.headlineRevealed[0] = g.headlineRevealed[1] = 0;
	if (turn == 4 || turn == 8)
	{
		for (int card = 1; card < (int)g_data.cards.size(); ++card)
		{
			if (g.cardLoc[card] == LOC_ASIDE && Card(card).period == (turn == 4 ? 2 : 3) && card != g_data.chinaCard)
			{
				AddToDeck(card);
			}
		}
		Shuffle();
	}
	Deal();
	PushSeq({ MakeTask(T_ANNOUNCE, -1, 0, turn) });
	g.pause = g.tutorial && turn == 1;		// the tutorial's board is dealt before it loads; turn 1 is announced after
}

static void AnnounceTurn(int turn)
{
	Emit(EV::TurnNumber, GameEvent::TurnNumber{ 0, turn, HandCount(kUSSR), HandCount(kUS), 0 });
	LogItemBegin();
	Log(EV::LogBeginTurn, 0, 0, 0);
	Log(EV::LogBeginActionRound, 0, 0, (turn & 0xFF) << 8);
	Emit(EV::ActionRound, GameEvent::ActionRound{ 0, 0, 0, 0, 0, 0, 0, 0 });
	Emit(EV::PhasingPlayer, GameEvent::PhasingPlayer{ 0 });
	Emit(EV::HeadlineAnnounce, GameEvent::HeadlineAnnounce{ 0 });
	PushSeq({ MakeTask(T_HEADLINE), MakeTask(T_COMMIT), MakeTask(T_HEADLINE_RESOLVE), MakeTask(T_AR, kUSSR, 0, 1) });
}

static int ScoringCardsInHand(int side)
{
	int count = 0;
	for (int card = 1; card < (int)g_data.cards.size(); ++card)
	{
		count += (g.cardLoc[card] == HandLoc(side) && IsScoring(card)) ? 1 : 0;
	}
	return count;
}

static void EndTurn()
{
	LogItemBegin();
	Log(EV::LogEndTurn, 0, 0, 0);
	Emit(EV::EndTurn, GameEvent::EndTurn{ g.defcon, g.milops[kUSSR], g.milops[kUS], 0 });
	int penalty[2];
	for (int side = kUSSR; side <= kUS; ++side)
	{
		penalty[side] = std::max(0, g.defcon - g.milops[side]);
	}
	SetVP(g.vp + penalty[kUSSR] - penalty[kUS], true);
	bool held[2] = { ScoringCardsInHand(kUSSR) > 0, ScoringCardsInHand(kUS) > 0 };
	if (held[kUSSR] != held[kUS])
	{
		SetWinner(held[kUSSR] ? kUS : kUSSR, END_HELD);
	}
	else if (held[kUSSR])
	{
		SetWinner(2, END_HELD);
	}
	if (g.chinaHolder >= 0 && !g.chinaFaceUp)
	{
		g.chinaFaceUp = 1;
		EmitChinaCard();
	}
	EndTurnInPlay();
	SetDefcon(g.defcon + 1, -1);
	SetMilops(kUSSR, 0);
	SetMilops(kUS, 0);
	g.spaced[kUSSR] = g.spaced[kUS] = 0;
	Emit(EV::CardsSpaced, GameEvent::CardsSpaced{ 0, 0 });
	PushSeq({ g.turn >= 10 ? MakeTask(T_FINAL_SCORING) : MakeTask(T_TURN, -1, 0, g.turn + 1) });
}

static void FinalScoring()
{
	Emit(EV::FinalScoring, GameEvent::FinalScoring{ 0 });
	GameData::GameFinalScoreState s;
	FinalScoreState(s);
	int vp = g.vp + s.china_card;
	for (int region = REG_EUROPE; region < REG_SEASIA; ++region)
	{
		const auto& r = s.region[region - 1];
		if (region == REG_EUROPE && (r.player_score_state_usa == GameData::ESCORESTATE__CONTROL || r.player_score_state_ussr == GameData::ESCORESTATE__CONTROL))
		{
			SetWinner(r.player_score_state_usa == GameData::ESCORESTATE__CONTROL ? kUS : kUSSR, END_EUROPE);
			return;
		}
		vp += r.region_victory_points_usa - r.region_victory_points_ussr;
	}
	SetVP(vp, false);
	SetWinner(vp > 0 ? kUS : vp < 0 ? kUSSR : 2, END_FINAL);
}

// The event of side's headline card (the card's own side's, or the player's for neutral and scoring cards).
static Task HeadlineEvent(int side)
{
	const int card = g.headline[side];
	const int faction = Card(card).faction;
	return MakeTask(T_EVENT, (faction == 0 || IsScoring(card)) ? side : faction - 1, card);
}

// A card that has taken effect settles in the resolving area before it leaves (the game shows it).
static void Settle(int card)
{
	if (g.cardLoc[card] == LOC_RESOLVING)
	{
		Emit(EV::OutputEventAnimationCard, GameEvent::OutputEventAnimationCard{ 100 + card, ANIM_EVENTEFFECT, 0, ANIM_EVENTEFFECT, 0, 0 });
		Emit(EV::OutputEventPause, GameEvent::OutputEventPause{ 0, GameEvent::kWaitForDestination, ANIM_EVENTEFFECT });
	}
}

static void Execute()
{
	const Task t = Top();
	const int side = t.side;
	const int card = t.card;
	switch (t.type)
	{
		case T_START:
		{
			Pop();
			const int method = g.params.chooseSidesMethod;
			if (method == SIDES_BID)
			{
				PushSeq({ MakeTask(T_BID), MakeTask(T_COMMIT), MakeTask(T_SIDES), MakeTask(T_SETUP) });
				break;
			}
			int creatorSide = method == SIDES_CREATOR_USSR ? kUSSR : method == SIDES_CREATOR_US ? kUS : (int)(Random() & 1);
			g.players[0].side = creatorSide;
			g.players[1].side = Opp(creatorSide);
			PushSeq({ MakeTask(T_SIDES), MakeTask(T_SETUP) });
			break;
		}

		case T_SIDES:
		{
			Pop();
			LogItemBegin();
			Log(EV::LogReportSides, 0, 0, g.extra);
			if (g.params.chooseSidesMethod == SIDES_BID)
			{
				const Player& ussr = g.players[SlotOfSide(kUSSR)];
				const Player& us = g.players[SlotOfSide(kUS)];
				Log(EV::LogBiddingResult, std::abs(ussr.bid) - 1, std::abs(us.bid) - 1, (ussr.bid > 0 ? 1 : 0) | (us.bid > 0 ? 2 : 0));
			}
			break;
		}

		case T_SETUP:
		{
			Pop();
			const int extraSide = g.extra > 0 ? kUS : kUSSR;
			const int firstTurn = g.params.scenario == GameData::LATE_WAR_SHORT_GAME ? 8 : 1;
			PushSeq({ MakeTask(T_TURN, -1, 0, firstTurn) });
			if (g.params.scenario == GameData::TURN_ZERO_SHORT_GAME)
			{
				StartTurnZero();
			}
			if (g.extra != 0)
			{
				PushSeq({ MakeTask(T_PLACE, extraSide, 0, std::abs(g.extra), 0), MakeTask(T_COMMIT) });
			}
			PushSeq({ MakeTask(T_PLACE, kUSSR, 0, 6, R_EEUROPE), MakeTask(T_COMMIT), MakeTask(T_PLACE, kUS, 0, 7, R_WEUROPE), MakeTask(T_COMMIT) });
			break;
		}

		case T_COMMIT:
			if (TempSlot() >= 0)
			{
				RequestCommit();
			}
			else
			{
				Pop();
			}
			break;

		case T_TURN:
			Pop();
			BeginTurn(t.a);
			break;

		case T_ANNOUNCE:
			Pop();
			AnnounceTurn(t.a);
			break;

		case T_HEADLINE_RESOLVE:
		{
			Pop();
			for (int s = kUSSR; s <= kUS; ++s)
			{
				if (g.headline[s] != 0)
				{
					g.headlineRevealed[s] = 1;
					g.played[g.turn][s][0] = g.headline[s];
					Emit(EV::SetHeadlineCardRevealed, GameEvent::SetHeadlineCardRevealed{ PlayerID(s), 1 });
					// the revealed card is shown on the announcement spot to the other player
					Emit(EV::OutputEventAnimationCard, GameEvent::OutputEventAnimationCard{ 100 + g.headline[s], ANIM_HEADLINE, PlayerID(s), ANIM_HEADLINE, PlayerID(s), ANNOUNCE_OPPONENT_CARD });
					Log(EV::LogRevealHeadline, PlayerID(s), 100 + g.headline[s], 0);
				}
			}
			// the first card comes forward and takes effect; the second comes forward before the first leaves
			int order[2], n = 0;
			const int first = Card(g.headline[kUSSR]).ops > Card(g.headline[kUS]).ops ? kUSSR : kUS;
			for (int s : { first, Opp(first) })
			{
				if (g.headline[s] != 0)
				{
					order[n++] = s;
				}
			}
			auto play = [](int s) { return MakeTask(T_HEADLINE_PLAY, s, g.headline[s]); };
			auto done = [](int s, int flags) { return MakeTask(T_CARD_DONE, s, g.headline[s], 0, 0, flags); };
			if (n == 2)
			{
				PushSeq({ play(order[0]), HeadlineEvent(order[0]), MakeTask(T_SETTLE, order[0], g.headline[order[0]]), play(order[1]),
					done(order[0], 1 | 2), HeadlineEvent(order[1]), done(order[1], 1) });
			}
			else if (n == 1)
			{
				PushSeq({ play(order[0]), HeadlineEvent(order[0]), done(order[0], 1) });
			}
			break;
		}

		case T_HEADLINE_PLAY:
			Pop();
			g.phasing = side;
			Emit(EV::PhasingPlayer, GameEvent::PhasingPlayer{ side + 1 });
			MoveCard(card, LOC_RESOLVING);
			break;

		case T_SETTLE:
			Pop();
			Settle(card);
			break;

		case T_AR:
		{
			Pop();
			if (t.a > ActionRounds())
			{
				PushSeq({ MakeTask(T_TURN_END) });
				break;
			}
			g.ar = t.a;
			g.phasing = side;
			Emit(EV::ActionRound, GameEvent::ActionRound{ 0, t.a, side + 1, PlayerID(side), 0, 0, ScoringCardsInHand(side), (t.a == ActionRounds() && side == kUS) ? 1 : 0 });
			Emit(EV::PhasingPlayer, GameEvent::PhasingPlayer{ side + 1 });
			PushSeq({ MakeTask(Trapped(side) ? T_TRAP : T_CHOOSE_CARD, side), MakeTask(T_COMMIT), MakeTask(T_AR_END, side, 0, t.a) });
			break;
		}

		case T_AR_END:
			Pop();
			if (g.arLogEntry >= 0)
			{
				Log(EV::LogEndActionRound, 0, 0, 0);
			}
			g.arLogEntry = -1;
			PushSeq({ side == kUSSR ? MakeTask(T_AR, kUS, 0, t.a) : MakeTask(T_AR, kUSSR, 0, t.a + 1) });
			break;

		case T_EVENT:
			Pop();
			Log(EV::LogBeginCardEvent, 0, 100 + card, 0);
			ResolveCardEvent(side, card);
			Log(EV::LogEndCardEvent, 0, 0, 0);
			break;

		case T_CARD_DONE:
			Pop();
			if (!(t.flags & 2))
			{
				Settle(card);
			}
			if (card == g_data.chinaCard)
			{
				g.chinaHolder = Opp(side);
				g.chinaFaceUp = 0;
				MoveCard(card, HandLoc(Opp(side)));
				EmitChinaCard();
			}
			else
			{
				MoveCard(card, ((t.flags & 1) && Card(card).starred) ? LOC_REMOVED : LOC_DISCARDED);
			}
			break;

		case T_REALIGN_RESOLVE:
		{
			Pop();
			const int c = t.a;
			int mod[2];
			for (int s = kUSSR; s <= kUS; ++s)
			{
				mod[s] = RealignModifier(s, c, nullptr);
			}
			int total[2] = { g.roll.die[kUSSR] + mod[kUSSR], g.roll.die[kUS] + mod[kUS] };
			Log(EV::LogRealignmentResult, c, 0, ((g.roll.die[kUSSR] & 0xFF) << 24) | ((mod[kUSSR] & 0x7F) << 16) | ((g.roll.die[kUS] & 0xFF) << 8) | (mod[kUS] & 0x7F));
			if (total[kUSSR] != total[kUS])
			{
				int loser = total[kUSSR] > total[kUS] ? kUS : kUSSR;
				RemoveInfluence(loser, c, std::abs(total[kUSSR] - total[kUS]), card);
			}
			g.roll.kind = 0;
			break;
		}

		case T_COUP_RESOLVE:
		{
			Pop();
			const int c = t.a;
			const int ops = g.roll.ops + g.roll.bonus;
			const int result = g.roll.die[0] + ops - CoupStabilityTarget(c);
			if (CubanMissileCrisis(side))
			{
				SetWinner(Opp(side), END_CMC);
			}
			Log(EV::LogCoupResult, 0, c, ((g.roll.die[0] & 0x7F) << 24) | ((ops & 0xFF) << 16) | (Country(c).stability & 0xFF));
			if (result > 0)
			{
				int removed = std::min(result, (int)g.inf[c][Opp(side)]);
				RemoveInfluence(Opp(side), c, removed, card);
				AddInfluence(side, c, result - removed, card);
			}
			SetMilops(side, g.milops[side] + ops);
			if (Country(c).battleground)
			{
				SetDefcon(g.defcon - 1, side);
			}
			g.roll.kind = 0;
			Log(EV::LogEndOps, 0, 0, 0);
			break;
		}

		case T_SPACE_RESOLVE:
		{
			Pop();
			int ops, need, vp1, vp2;
			SpaceBox(g.roll.level, ops, need, vp1, vp2);
			Log(EV::LogSpaceRaceResult, 0, g.roll.die[0], need);
			if (g.roll.die[0] <= need)
			{
				int box = g.roll.level + 1;
				g.space[side] = box;
				Emit(EV::SpaceRaceTrack, GameEvent::SpaceRaceTrack{ g.space[kUSSR], g.space[kUS] });
				Log(EV::LogSpaceRaceAdvance, PlayerID(side), box, 0);
				AddVP(side, g.space[Opp(side)] >= box ? vp2 : vp1, card);
			}
			g.roll.kind = 0;
			Log(EV::LogEndOps, 0, 0, 0);
			break;
		}

		case T_TURN_END:
			Pop();
			EndTurn();
			break;

		case T_FINAL_SCORING:
			Pop();
			FinalScoring();
			break;

		default:
			ExecuteCardTask(t);
			break;
	}
}

void Advance()
{
	while (!g.over && !g.waitCommit)
	{
		if (g.winner >= 0)
		{
			if (TempSlot() >= 0)
			{
				RequestCommit();
				return;
			}
			g.over = 1;
			g.phasing = -1;
			Emit(EV::GameOver, GameEvent::GameOver{ g.winner <= kUS ? PlayerID(g.winner) : 0, g.winType });
			return;
		}
		if ((g.pause && !FastForward()) || g.taskCount == 0)
		{
			return;
		}
		g.pause = 0;
		const Task t = Top();
		if (IsDecision(t.type))
		{
			bool pending[2] = { DecisionPending(0), DecisionPending(1) };
			if (!pending[0] && !pending[1])
			{
				g_advanceSteps++;
				if (t.type == T_INFLUENCE || t.type == T_REALIGN || t.type == T_COUP)
				{
					EndOps();
				}
				else
				{
					Pop();
				}
				continue;
			}
			int temp = TempSlot();
			if (temp >= 0 && !pending[temp])
			{
				RequestCommit();
			}
			return;
		}
		g_advanceSteps++;
		Execute();
	}
}

//------------------------------------------------------------------------
// The AI: scores each of its options and takes the best (the easy AI with more chance in it).

static int ScoringDelta(int side, int card)
{
	GameData::GameRegionScoreState s;
	ScoreRegion(Card(card).region, s);
	int delta = s.region_victory_points_usa - s.region_victory_points_ussr;
	return side == kUS ? delta : -delta;
}

static double InfluenceValue(int side, int c)
{
	const CountryDef& def = Country(c);
	int own = g.inf[c][side], opp = g.inf[c][Opp(side)];
	double value = def.battleground ? 6.0 : 2.0;
	if (!Controls(side, c) && own + 1 - opp >= def.stability)
	{
		value += 5.0;
	}
	if (Controls(side, c) && own - opp >= def.stability + 1)
	{
		value -= 5.0;
	}
	if (Controls(Opp(side), c))
	{
		value -= 2.0;
	}
	if (Adjacent(c, SuperpowerCountry(Opp(side))))
	{
		value += 1.0;
	}
	return value + def.stability * -0.3;
}

static double CoupValue(int side, int c, int ops)
{
	if ((Country(c).battleground && g.defcon <= 2) || CubanMissileCrisis(side))
	{
		return -1000.0;		// DEFCON 1 would lose the game
	}
	double gain = std::max(0.0, ops + 3.5 - CoupStabilityTarget(c));
	return gain * 2.0 + (Country(c).battleground ? 4.0 : 0.0) + std::min<int>(g.inf[c][Opp(side)], 3) - (Country(c).battleground ? 1.5 : 0.0);
}

// The tutorial's next scripted step of script (0 the player's set-up, 1 the AI) when it is one of the
// options: its index (the step is used up), else -1.
static int ScriptedOption(int script, const std::vector<Option>& options, uint32_t& data)
{
	if (g.scriptNext[script] >= g.scriptCount[script])
	{
		return -1;
	}
	const TutorialAIStep& step = g.script[script][g.scriptNext[script]];
	for (int i = 0; i < (int)options.size(); ++i)
	{
		if (options[i].hint == step.selection_hint && options[i].id == step.selection_id)
		{
			g.scriptNext[script]++;
			data = step.selection_data;
			return i;
		}
	}
	return -1;
}

bool TutorialSetupStep()
{
	for (int slot = 0; slot < 2; ++slot)
	{
		std::vector<Option> options;
		std::string prompt;
		Options(slot, options, prompt);
		uint32_t data = 0;
		int option = DecisionPending(slot) ? (g.players[slot].app.playerType == PLAYER_AI ? AIChoose(slot, data) : ScriptedOption(0, options, data)) : -1;
		if (option >= 0)
		{
			return Apply(slot, option, data);
		}
	}
	return false;
}

int AIChoose(int slot, uint32_t& data)
{
	std::vector<Option> options;
	std::string prompt;
	Options(slot, options, prompt);
	data = 0;
	const int scripted = ScriptedOption(1, options, data);
	if (options.empty() || scripted >= 0)
	{
		return options.empty() ? -1 : scripted;
	}
	const Task t = Top();
	const int side = g.players[slot].side;
	const double noise = g.players[slot].app.aiDifficultyLevel >= 2 ? 0.5 : 3.0;
	if (t.type == T_BID)
	{
		data = (Random() & 1) ? 1u : (uint32_t)-1;
		return 0;
	}
	int best = 0;
	double bestValue = -1e18;
	for (int i = 0; i < (int)options.size(); ++i)
	{
		const Option& o = options[i];
		const int card = o.id - 100;
		double value = 0.0;
		switch (t.type)
		{
			case T_PLACE:
			case T_INFLUENCE:
				value = InfluenceValue(side, o.id) - ((t.type == T_INFLUENCE && Controls(Opp(side), o.id)) ? 2.0 : 0.0);
				break;

			case T_HEADLINE:
				value = IsScoring(card) ? ScoringDelta(side, card) * 2.0 : (Card(card).faction == Opp(side) + 1 ? -Card(card).ops : Card(card).ops);
				break;

			case T_CHOOSE_CARD:
				if (o.hint == SelectionHint::NONE || o.hint == SelectionHint::USE_ABILITY)
				{
					value = o.hint == SelectionHint::NONE ? -5.0 : 0.5;
				}
				else if (IsScoring(card))
				{
					int roundsLeft = ActionRounds() - g.ar + 1;
					value = (ScoringCardsInHand(side) >= roundsLeft) ? 100.0 : ScoringDelta(side, card) >= 2 ? 8.0 : -3.0;
				}
				else
				{
					value = Card(card).ops - (Card(card).faction == Opp(side) + 1 ? 1.5 : 0.0) - (card == g_data.chinaCard ? 3.0 : 0.0);
				}
				break;

			case T_CHOOSE_USE:
			{
				const int ops = (t.flags & 8) ? t.a : OpsValue(side, t.card);
				switch (o.hint)
				{
					case SelectionHint::SELECT_OPERATIONS_INFLUENCE: value = 5.0; break;
					case SelectionHint::SELECT_OPERATIONS_REALIGNMENT: value = 1.0; break;
					case SelectionHint::SELECT_SPACE_RACE: value = (Card(t.card).faction == Opp(side) + 1 && ops >= 3) ? 6.0 : 2.0; break;
					case SelectionHint::SELECT_PLAY_EVENT: value = 3.0; break;
					case SelectionHint::SELECT_RESOLVE_OPPONENT_EVENT: value = 0.0; break;
					case SelectionHint::CANCEL: value = -1000.0; break;
					case SelectionHint::SELECT_OPERATIONS_COUP:
					{
						double bestCoup = -1000.0;
						for (int c = 3; c < (int)g_data.countries.size(); ++c)
						{
							if (InGame(c) && g.inf[c][Opp(side)] > 0 && CoupAllowed(c))
							{
								bestCoup = std::max(bestCoup, CoupValue(side, c, ops));
							}
						}
						value = bestCoup < 0.0 ? -1000.0 : (g.milops[side] < g.defcon ? 4.0 : 1.0) + bestCoup * 0.5;
						break;
					}
				}
				break;
			}

			case T_REALIGN:
				value = RealignModifier(side, o.id, nullptr) - RealignModifier(Opp(side), o.id, nullptr) + g.inf[o.id][Opp(side)] * 0.5;
				break;

			case T_COUP:
				value = CoupValue(side, o.id, t.a);
				break;

			default:
				value = AICardValue(side, t, o);
				break;
		}
		if (value > -500.0)
		{
			value += noise * (double)(Random() % 1000) / 1000.0;
		}
		if (value > bestValue)
		{
			bestValue = value;
			best = i;
		}
	}
	return best;
}

}	// namespace Engine
