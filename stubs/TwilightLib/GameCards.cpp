// GameCards.cpp - the card events of the rules engine: the events of the cards the game's popups
// exist for (wars, traps, yes/no and effect choices, the DEFCON choice, cards in play and their
// abilities, the events the tutorial plays) with their decision tasks, and the Turn Zero crises.
// Other cards' events do nothing beyond their card's discard or removal.
//
// Decisions and their options (selectionHint / selectionID / what the option does):
//  T_PLACE          (GameRules.cpp) the influence an event places
//  T_EV_REMOVE      REMOVE_OPPONENT_INFLUENCE_COUNTRY / country: removes all the opponent's influence there
//  T_EV_MATCH       MATCH_INFLUENCE_COUNTRY / country: adds influence up to the opponent's there
//  T_CHOOSE_EFFECT  SPECIAL_CARD_INTERFACE / card (opens the popup, no move), CHOOSE_EFFECT / 0 / data:
//                   the effect (data when nonzero, else the option's place among the effects)
//  T_YESNO          SPECIAL_CARD_INTERFACE / card, YES / 0, NO / 0
//  T_REGION         SPECIAL_CARD_INTERFACE / card, SELECT_REGION_EUROPE .. _SOUTH_AMERICA / 0
//  T_DEFCON         SELECT_DEFCON_1 .. _5 / card: sets DEFCON to that level
//  T_WAR            SELECT_WAR_COUNTRY / country: rolls the war against it (WarRoll; a human confirms it
//                   first, see T_CONFIRM in GameRules.cpp)
//  T_TRAP           DISCARD_CARD_FOR_TRAP / card: discards it and rolls to escape (TrapRoll),
//                   PLAY_SCORING_CARD_FOR_TRAP / card: plays the scoring card, SKIP_ACTION_ROUND_FOR_TRAP
//                   / 0: no card can be discarded
//  T_STATECRAFT     SELECT_STATECRAFT_CARD / card: both sides' statecraft card for the crisis
// Task parameters: T_EV_REMOVE a = countries left, b = region flags; T_DEFCON a, b = the lowest and
// highest level offered; T_WAR_RESOLVE / T_CRISIS* a = country / crisis index (0..5).
// Cards in play are records of GameEvent::CardInPlayStatus; their instance id is 1000 + card, and
// the abilities of the Cuban Missile Crisis (USE_ABILITY in the action round's card choice) have
// the ids 2000 + the country they take influence from.
#include "GameEngine.h"

#include <algorithm>

namespace Engine
{

using EV = GameEvent::EventType;

static constexpr int kInPlayID = 1000, kAbilityID = 2000;

//------------------------------------------------------------------------
// Cards in play

const GameEvent::CardInPlayStatus* InPlay(int card)
{
	for (int i = 0; i < g.inPlayCount; ++i)
	{
		if (g.inPlay[i].cardinplay_instance_id == kInPlayID + card)
		{
			return &g.inPlay[i];
		}
	}
	return nullptr;
}

static void PutInPlay(int card, int side, int duration)
{
	if (InPlay(card) != nullptr || g.inPlayCount >= kMaxInPlay)
	{
		return;
	}
	g.inPlay[g.inPlayCount++] = GameEvent::CardInPlayStatus{ kInPlayID + card, 100 + card, PlayerID(side), duration, duration };
	Emit(EV::CardInPlayStatus, g.inPlay[g.inPlayCount - 1]);
	Log(EV::LogCardInPlayStatus, 100 + card, 0, 1);
}

static void RemoveInPlay(int card)
{
	const GameEvent::CardInPlayStatus* record = InPlay(card);
	if (record == nullptr)
	{
		return;
	}
	GameEvent::CardInPlayStatus status = *record;
	status.inplay = 0;
	GameEvent::CardInPlayStatus* at = g.inPlay + (record - g.inPlay);
	std::copy(at + 1, g.inPlay + g.inPlayCount, at);
	g.inPlayCount--;
	g.chernobylRegion = card == C_CHERNOBYL ? REG_NONE : g.chernobylRegion;
	Emit(EV::CardInPlayStatus, status);
	Log(EV::LogCardInPlayStatus, 100 + card, 0, 0);
}

void EndTurnInPlay()
{
	for (int i = g.inPlayCount - 1; i >= 0; --i)
	{
		if (g.inPlay[i].duration_type != INPLAY_PERMANENT)
		{
			RemoveInPlay(g.inPlay[i].sourcecard_instance_id - 100);
		}
	}
}

static int OwnerSide(const GameEvent::CardInPlayStatus* record)
{
	return record != nullptr && record->owner_index == PlayerID(kUS) ? kUS : kUSSR;
}

// Quagmire traps the US, Bear Trap the USSR.
static int TrapCard(int side)
{
	return side == kUS ? C_QUAGMIRE : C_BEARTRAP;
}

bool Trapped(int side)
{
	return InPlay(TrapCard(side)) != nullptr;
}

bool CubanMissileCrisis(int side)
{
	const GameEvent::CardInPlayStatus* record = InPlay(C_CUBANMISSILECRISIS);
	return record != nullptr && OwnerSide(record) != side;
}

// The countries from which side may take 2 influence to end the Cuban Missile Crisis.
static std::vector<int> CrisisCountries(int side)
{
	return side == kUSSR ? std::vector<int>{ CountryByKey("CUBA") } : std::vector<int>{ CountryByKey("WESTGERMANY"), CountryByKey("TURKEY") };
}

void AbilityOptions(int side, std::vector<Option>& options)
{
	for (int c : CubanMissileCrisis(side) ? CrisisCountries(side) : std::vector<int>())
	{
		if (g.inf[c][side] >= 2)
		{
			options.push_back({ SelectionHint::USE_ABILITY, (uint16_t)(kAbilityID + c), "Remove 2 Influence from " + CountryName(c) + " to end the Crisis" });
		}
	}
}

void UseAbility(int side, int abilityID)
{
	RemoveInfluence(side, abilityID - kAbilityID, 2, C_CUBANMISSILECRISIS);
	RemoveInPlay(C_CUBANMISSILECRISIS);
}

void CardInPlayAbilities(int cardInPlayID, GameData::CardInPlayData& d)
{
	d = {};
	const GameEvent::CardInPlayStatus* record = InPlay(C_CUBANMISSILECRISIS);
	for (int c : (record != nullptr && cardInPlayID == record->cardinplay_instance_id) ? CrisisCountries(1 - OwnerSide(record)) : std::vector<int>())
	{
		d.ability_instance_id_list[d.ability_count++] = kAbilityID + c;
	}
}

//------------------------------------------------------------------------
// Wars: the side attacks a country; it wins on die + modifiers >= the target.

struct WarDef { int card; const char* targets[2]; int rollTarget, vp, milops; bool opponentControl; };

static const WarDef kWars[] = {
	{ C_KOREANWAR, { "SOUTHKOREA" }, 4, 2, 2, false },
	{ C_ARABISRAELIWAR, { "ISRAEL" }, 4, 2, 2, true },
	{ C_INDOPAKISTANIWAR, { "INDIA", "PAKISTAN" }, 4, 2, 2, false },
	{ C_IRANIRAQWAR, { "IRAN", "IRAQ" }, 4, 2, 2, false },
	{ C_BRUSHWAR, {}, 3, 1, 3, false },		// any country of stability 1 or 2
};

static const WarDef* War(int card)
{
	for (const WarDef& w : kWars)
	{
		if (w.card == card)
		{
			return &w;
		}
	}
	return nullptr;
}

static bool WarTarget(const WarDef& w, int c)
{
	if (w.targets[0] == nullptr)
	{
		return InGame(c) && Country(c).stability <= 2;
	}
	return c == CountryByKey(w.targets[0]) || (w.targets[1] != nullptr && c == CountryByKey(w.targets[1]));
}

// The war's die modifiers against country c (each -1): enemy-controlled neighbours, the target's own
// control (Arab-Israeli War), the unresolved Chinese Civil War (Korean War).
static void WarModifiers(int side, const WarDef& w, int c, GameData::PlayerWarCountryState& s)
{
	for (int other : Country(c).adjacent)
	{
		if (other >= 3 && InGame(other) && Controls(1 - side, other) && s.war_adjacent_control_count < 6)
		{
			s.war_adjacent_control[s.war_adjacent_control_count++] = other;
		}
	}
	s.war_die_adjust_adjacent_control = -s.war_adjacent_control_count;
	s.war_die_adjust_opponent_control = (w.opponentControl && Controls(1 - side, c)) ? -1 : 0;
	s.war_die_adjust_chinese_civil_war = (w.card == C_KOREANWAR && side == kUSSR && g.params.scenario == GameData::EARLY_WAR_SHORT_GAME && g.chinaHolder < 0) ? -1 : 0;
}

bool WarState(int side, int country, GameData::PlayerWarCountryState& s)
{
	const bool rolled = g.roll.kind == 4 && g.roll.side == side && g.roll.country == country;
	const Task* pending = rolled ? nullptr : ChoiceTask(T_WAR, side);
	const WarDef* w = War(rolled ? g.roll.card : pending ? pending->card : 0);
	if (w == nullptr || !WarTarget(*w, country))
	{
		return false;
	}
	s = {};
	s.war_player_index = PlayerID(side);
	s.war_source_card_id = 100 + w->card;
	s.war_country_id = country;
	s.war_die_result = rolled ? g.roll.die[0] : 0;
	int before[2] = { rolled ? g.roll.before[kUSSR] : g.inf[country][kUSSR], rolled ? g.roll.before[kUS] : g.inf[country][kUS] };
	s.war_country_before_influence_ussr = before[kUSSR];
	s.war_country_before_influence_usa = before[kUS];
	WarModifiers(side, *w, country, s);
	s.war_success_roll_target = w->rollTarget;
	s.war_military_ops_gain = w->milops;
	s.war_victory_point_gain = w->vp;
	const int modifier = s.war_die_adjust_adjacent_control + s.war_die_adjust_opponent_control + s.war_die_adjust_chinese_civil_war;
	if (!rolled || s.war_die_result + modifier >= w->rollTarget)	// the preview shows the victory
	{
		before[side] += before[1 - side];
		before[1 - side] = 0;
	}
	s.war_country_after_influence_ussr = before[kUSSR];
	s.war_country_after_influence_usa = before[kUS];
	return true;
}

void RollWar(int side, int c)
{
	const Task t = Top();
	Pop();
	g.roll = Roll{ 4, (int8_t)side, t.card, (uint8_t)c, 0, 0, { (int8_t)Die(), 0 }, { g.inf[c][kUSSR], g.inf[c][kUS] }, 0 };
	Emit(EV::WarRoll, GameEvent::WarRoll{ PlayerID(side), c });
	PushSeq({ MakeTask(T_WAR_RESOLVE, side, t.card, c) });
}

static void ResolveWar(int side, int card, int c)
{
	GameData::PlayerWarCountryState s;
	WarState(side, c, s);
	const int modifier = s.war_die_adjust_adjacent_control + s.war_die_adjust_opponent_control + s.war_die_adjust_chinese_civil_war;
	Log(EV::LogWarResult, 0, c, ((s.war_die_result & 0xFF) << 16) | (modifier < 0 ? 1 << 15 : 0) | ((std::abs(modifier) & 0x7F) << 8) | s.war_success_roll_target);
	SetMilops(side, g.milops[side] + s.war_military_ops_gain);
	if (s.war_die_result + modifier >= s.war_success_roll_target)
	{
		const int taken = g.inf[c][1 - side];
		RemoveInfluence(1 - side, c, taken, card);
		AddInfluence(side, c, taken, card);
		AddVP(side, s.war_victory_point_gain, card);
	}
	g.roll.kind = 0;
}

//------------------------------------------------------------------------
// Traps: the trapped side discards a card of 2 or more operations each action round and escapes on 1-4.

bool TrapState(int side, GameData::PlayerTrapState& s)
{
	if (!Trapped(side))
	{
		return false;
	}
	s = GameData::PlayerTrapState{ PlayerID(side), 4, 2, 100 + TrapCard(side), g.trapDiscard[side] ? 100 + g.trapDiscard[side] : 0 };
	return true;
}

static void TrapDiscard(int side, int card)
{
	BeginPlay(side, card);
	GameData::PlayerTrapState s;
	g.trapDiscard[side] = card;
	TrapState(side, s);
	const int roll = Die();
	Emit(EV::TrapRoll, GameEvent::TrapRoll{ s.trap_player_index, s.trap_escape_roll_target, s.trap_required_operations_points, s.trap_source_id, s.trap_discard_card_id, roll });
	Log(EV::LogTrapResult, PlayerID(side), 100 + card, roll);
	if (roll <= s.trap_escape_roll_target)
	{
		RemoveInPlay(TrapCard(side));
	}
	PushSeq({ MakeTask(T_CARD_DONE, side, card) });
}

//------------------------------------------------------------------------
// Effects and rolls of the other events

// Places count influence of side for card's event (see T_PLACE).
static void PushPlace(int side, int card, int count, int area, int flags)
{
	std::fill(g.placed, g.placed + kMaxCountries, (uint8_t)0);
	PushSeq({ MakeTask(T_PLACE, side, card, count, area, flags) });
}

// Fidel, Romanian Abdication: the opponent's influence goes, side gets control.
static void TakeControl(int side, int card, int c)
{
	RemoveInfluence(1 - side, c, g.inf[c][1 - side], card);
	AddInfluence(side, c, std::max(0, Country(c).stability - g.inf[c][side]), card);
}

// Olympic Games and Summit: both roll (the USSR first); the higher total wins.
static int EffectRoll(int card, const int modifier[2])
{
	int roll[2];
	roll[kUSSR] = Die();
	roll[kUS] = Die();
	Emit(EV::EffectRoll, GameEvent::EffectRoll{ 100 + card, roll[kUSSR], modifier[kUSSR], roll[kUS], modifier[kUS] });
	const int total[2] = { roll[kUSSR] + modifier[kUSSR], roll[kUS] + modifier[kUS] };
	return total[kUSSR] > total[kUS] ? kUSSR : total[kUS] > total[kUSSR] ? kUS : -1;
}

static void Summit(int card)
{
	int modifier[2] = {};
	for (int region = REG_EUROPE; region < REG_SEASIA; ++region)
	{
		GameData::GameRegionScoreState s;
		ScoreRegion(region, s);
		modifier[kUSSR] += s.player_score_state_ussr >= GameData::ESCORESTATE__DOMINATION ? 1 : 0;
		modifier[kUS] += s.player_score_state_usa >= GameData::ESCORESTATE__DOMINATION ? 1 : 0;
	}
	int winner = EffectRoll(card, modifier);
	if (winner >= 0)
	{
		AddVP(winner, 2, card);
		PushSeq({ MakeTask(T_DEFCON, winner, card, std::max(1, g.defcon - 1), std::min(5, g.defcon + 1)) });
	}
}

void ResolveCardEvent(int side, int card)
{
	if (IsScoring(card))
	{
		ScoreCard(side, card);
	}
	else if (War(card) != nullptr)
	{
		PushSeq({ MakeTask(T_WAR, side, card) });
	}
	switch (card)
	{
		case C_MARSHALLPLAN: PushPlace(side, card, 7, R_WEUROPE, 1 | 2); break;
		case C_COMECON: PushPlace(side, card, 4, R_EEUROPE, 1 | 2); break;
		case C_FIDEL: TakeControl(side, card, CountryByKey("CUBA")); break;
		case C_ROMANIANABDICATION: TakeControl(side, card, CountryByKey("ROMANIA")); break;
		case C_INDEPENDENTREDS: PushSeq({ MakeTask(T_EV_MATCH, side, card) }); break;
		case C_CONTAINMENT: PutInPlay(card, side, INPLAY_THIS_TURN); break;
		case C_CUBANMISSILECRISIS: SetDefcon(2, side); PutInPlay(card, side, INPLAY_THIS_TURN); break;
		case C_QUAGMIRE: case C_BEARTRAP: g.trapDiscard[1 - side] = 0; PutInPlay(card, side, INPLAY_PERMANENT); break;
		case C_OLYMPICGAMES: PushSeq({ MakeTask(T_YESNO, 1 - side, card) }); break;
		case C_WARGAMES: PushSeq({ MakeTask(T_YESNO, side, card) }); break;
		case C_CHERNOBYL: PushSeq({ MakeTask(T_REGION, side, card) }); break;
		case C_WARSAWPACT: case C_SOUTHAFRICANUNREST: PushSeq({ MakeTask(T_CHOOSE_EFFECT, side, card) }); break;
		case C_HOWILEARNED: SetMilops(side, g.milops[side] + 5); PushSeq({ MakeTask(T_DEFCON, side, card, 1, 5) }); break;
		case C_SUMMIT: Summit(card); break;
	}
}

//------------------------------------------------------------------------
// Turn Zero: six crises before turn 1. For each, both sides play a statecraft card (modifier
// (n + 1) / 2 for their n-th card), then a die + the US's modifier - the USSR's, kept within 1..6,
// gives the result. The crisis card's faction favours its side: a USSR crisis goes the USSR's way
// on 1-3 and the US's on 6, a US crisis the USSR's way on 1 and the US's on 4-6; in between each
// side gets 1 influence in the crisis's country, else the favoured side 2 (The Chinese Civil War
// going the US's way also gives the US the China card).

static const char* const kCrisisCountry[6] = { "POLAND", "WESTGERMANY", "UK", "ISRAEL", "TAIWAN", "JAPAN" };

void StartTurnZero()
{
	PushSeq({ MakeTask(T_CRISIS, -1, 0, 0) });
}

static int StatecraftModifier(int card)
{
	return card ? (card - (Card(card).faction == 1 ? C_STATECRAFT_USSR : C_STATECRAFT_US) + 2) / 2 : 0;
}

static void ResolveCrisis(int index)
{
	const int card = g.crisis;
	const int result = g.crisisResult[index];
	const bool ussrCrisis = Card(card).faction == 1;
	const int favoured = result <= (ussrCrisis ? 3 : 1) ? kUSSR : result >= (ussrCrisis ? 6 : 4) ? kUS : -1;
	const int c = CountryByKey(kCrisisCountry[index]);
	for (int side = kUSSR; side <= kUS; ++side)
	{
		AddInfluence(side, c, favoured < 0 ? 1 : favoured == side ? 2 : 0, card);
	}
	if (card == C_CHINESECIVILWAR && favoured == kUS && g_data.chinaCard > 0)
	{
		g.chinaHolder = kUS;
		MoveCard(g_data.chinaCard, LOC_USHAND);
		EmitChinaCard();
	}
	g.crisisDone[index] = (uint8_t)card;
	g.crisisCount = index + 1;
	g.crisis = 0;
	g.statecraftRevealed = 0;
	for (int side = kUSSR; side <= kUS; ++side)
	{
		if (g.statecraft[side] != 0)
		{
			MoveCard(g.statecraft[side], LOC_STATECRAFT_USED);
		}
		Emit(EV::SetStatecraftCardRevealed, GameEvent::SetStatecraftCardRevealed{ PlayerID(side), 0 });
		g.statecraft[side] = 0;
	}
	MoveCard(card, LOC_CRISIS_DONE);
	Log(EV::LogEndCardEvent, 0, 0, 0);
}

bool CrisisState(GameData::CrisisCardResolutionState& s)
{
	if (g.params.scenario != GameData::TURN_ZERO_SHORT_GAME)
	{
		return false;
	}
	s = {};
	s.crisis_card_instance_id = g.crisis ? 100 + g.crisis : 0;
	s.statecraft_card_ussr = g.statecraft[kUSSR] ? 100 + g.statecraft[kUSSR] : 0;
	s.statecraft_card_usa = g.statecraft[kUS] ? 100 + g.statecraft[kUS] : 0;
	s.statecraft_cards_revealed = g.statecraftRevealed;
	s.resolved_crisis_card_count = g.crisisCount;
	for (int i = 0; i < g.crisisCount; ++i)
	{
		s.resolved_crisis_card_instance_id[i] = 100 + g.crisisDone[i];
		s.resolved_crisis_card_result[i] = g.crisisResult[i];
	}
	return true;
}

//------------------------------------------------------------------------
// The card tasks' options, moves and runs

bool IsCardDecision(int type)
{
	switch (type)
	{
		case T_EV_REMOVE: case T_EV_MATCH: case T_CHOOSE_EFFECT: case T_YESNO: case T_REGION: case T_DEFCON: case T_WAR: case T_TRAP: case T_STATECRAFT:
			return true;
	}
	return false;
}

static const char* const kRegionNames[REG_COUNT] = { "", "Europe", "Asia", "Middle East", "Africa", "Central America", "South America", "Southeast Asia" };

void CardOptions(int slot, int side, const Task& t, std::vector<Option>& options, std::string& prompt)
{
	(void)slot;
	const uint16_t cardID = (uint16_t)(100 + t.card);
	const Option popup = { SelectionHint::SPECIAL_CARD_INTERFACE, cardID, CardName(t.card) };
	const int nCountries = (int)g_data.countries.size();
	switch (t.type)
	{
		case T_EV_REMOVE:
			prompt = "Remove all US Influence from " + std::to_string(t.a) + " countries in Eastern Europe";
			for (int c = 3; c < nCountries; ++c)
			{
				if (InGame(c) && (Country(c).regions & (uint32_t)t.b) && g.inf[c][1 - side] > 0)
				{
					options.push_back({ SelectionHint::REMOVE_OPPONENT_INFLUENCE_COUNTRY, (uint16_t)c, "Remove Influence from " + CountryName(c) });
				}
			}
			break;

		case T_EV_MATCH:
			prompt = "Match the USSR's Influence in one country";
			for (const char* key : { "YUGOSLAVIA", "ROMANIA", "BULGARIA", "HUNGARY", "CZECHOSLOVAKIA" })
			{
				int c = CountryByKey(key);
				if (c > 0 && g.inf[c][1 - side] > g.inf[c][side])
				{
					options.push_back({ SelectionHint::MATCH_INFLUENCE_COUNTRY, (uint16_t)c, "Match Influence in " + CountryName(c) });
				}
			}
			break;

		case T_CHOOSE_EFFECT:
		{
			const bool warsaw = t.card == C_WARSAWPACT;
			prompt = "Choose the effect of " + CardName(t.card);
			options.push_back(popup);
			options.push_back({ SelectionHint::CHOOSE_EFFECT, 0, warsaw ? "Remove all US Influence from 4 countries in Eastern Europe" : "Add 2 Influence in South Africa" });
			options.push_back({ SelectionHint::CHOOSE_EFFECT, 0, warsaw ? "Add 5 Influence in Eastern Europe, at most 2 per country" : "Add 1 Influence in South Africa and 2 next to it" });
			break;
		}

		case T_YESNO:
		{
			const bool olympics = t.card == C_OLYMPICGAMES;
			prompt = olympics ? "Participate in the Olympic Games?" : "Give your opponent 6 VP and end the game?";
			options.push_back(popup);
			options.push_back({ SelectionHint::YES, 0, olympics ? "Participate" : "End the Game" });
			options.push_back({ SelectionHint::NO, 0, olympics ? "Boycott" : "Keep Playing" });
			break;
		}

		case T_REGION:
			prompt = "Select a Region closed to USSR Influence this turn";
			options.push_back(popup);
			for (int region = REG_EUROPE; region < REG_SEASIA; ++region)
			{
				options.push_back({ (uint16_t)(SelectionHint::SELECT_REGION + region), 0, kRegionNames[region] });
			}
			break;

		case T_DEFCON:
			prompt = "Set the DEFCON level";
			for (int level = t.a; level <= t.b; ++level)
			{
				options.push_back({ (uint16_t)(SelectionHint::SELECT_DEFCON_1 + level - 1), cardID, "DEFCON " + std::to_string(level) });
			}
			break;

		case T_WAR:
			prompt = CardName(t.card) + ": choose the country attacked";
			for (int c = 3; c < nCountries; ++c)
			{
				if (InGame(c) && WarTarget(*War(t.card), c))
				{
					options.push_back({ SelectionHint::SELECT_WAR_COUNTRY, (uint16_t)c, "War in " + CountryName(c) });
				}
			}
			break;

		case T_TRAP:
		{
			prompt = CardName(TrapCard(side)) + ": discard a card of 2 or more Ops, roll 1-4 to escape";
			bool discard = false;
			for (int card = 1; card < (int)g_data.cards.size(); ++card)
			{
				if (g.cardLoc[card] != HandLoc(side) || card == g_data.chinaCard)
				{
					continue;
				}
				if (IsScoring(card))
				{
					options.push_back({ SelectionHint::PLAY_SCORING_CARD_FOR_TRAP, (uint16_t)(100 + card), "Play " + CardName(card) });
				}
				else if (OpsValue(side, card) >= 2)
				{
					discard = true;
					options.push_back({ SelectionHint::DISCARD_CARD_FOR_TRAP, (uint16_t)(100 + card), "Discard " + CardName(card) });
				}
			}
			if (!discard)
			{
				options.push_back({ SelectionHint::SKIP_ACTION_ROUND_FOR_TRAP, 0, "Skip the Action Round" });
			}
			break;
		}

		case T_STATECRAFT:
			if (side < 0 || (t.flags & (1 << side)))
			{
				break;
			}
			prompt = "Choose a Statecraft card for " + CardName(g.crisis);
			for (int card = 1; card < (int)g_data.cards.size(); ++card)
			{
				if (g.cardLoc[card] == HandLoc(side) && Card(card).type == 2)
				{
					options.push_back({ SelectionHint::SELECT_STATECRAFT_CARD, (uint16_t)(100 + card), "Play " + CardName(card) });
				}
			}
			break;
	}
}

bool ApplyCardOption(int slot, int side, const Option& o, int optionIndex, uint32_t data)
{
	Task& top = Top();
	const Task t = top;
	if (o.hint == SelectionHint::SPECIAL_CARD_INTERFACE)
	{
		return false;		// opens the card's popup; the choice is one of the other options
	}
	switch (t.type)
	{
		case T_EV_REMOVE:
			RemoveInfluence(1 - side, o.id, g.inf[o.id][1 - side], t.card);
			if (--top.a <= 0)
			{
				Pop();
			}
			break;

		case T_EV_MATCH:
			Pop();
			AddInfluence(side, o.id, g.inf[o.id][1 - side] - g.inf[o.id][side], t.card);
			break;

		case T_CHOOSE_EFFECT:
		{
			Pop();
			const int effect = data != 0 ? (int)data : optionIndex - 1;
			const int southAfrica = CountryByKey("SOUTHAFRICA");
			if (t.card == C_WARSAWPACT && effect == 0)
			{
				PushSeq({ MakeTask(T_EV_REMOVE, side, t.card, 4, R_EEUROPE) });
			}
			else if (t.card == C_WARSAWPACT)
			{
				PushPlace(side, t.card, 5, R_EEUROPE, 4);
			}
			else
			{
				AddInfluence(side, southAfrica, effect == 0 ? 2 : 1, t.card);
				if (effect != 0)
				{
					PushPlace(side, t.card, 2, -southAfrica, 0);
				}
			}
			break;
		}

		case T_YESNO:
		{
			Pop();
			const bool yes = o.hint == SelectionHint::YES;
			if (t.card == C_OLYMPICGAMES)
			{
				const int sponsor = 1 - side;
				Log(EV::LogOlympics, PlayerID(sponsor), yes ? 1 : 0, 0);
				if (yes)
				{
					const int modifier[2] = { sponsor == kUSSR ? 2 : 0, sponsor == kUS ? 2 : 0 };
					int winner = EffectRoll(t.card, modifier);
					if (winner >= 0)
					{
						AddVP(winner, 2, t.card);
					}
				}
				else
				{
					SetDefcon(g.defcon - 1, sponsor);
					PushSeq({ MakeTask(T_CHOOSE_USE, sponsor, t.card, 4, 0, 1 | 8) });
				}
			}
			else if (yes)
			{
				SetVP(g.vp + (side == kUS ? -6 : 6), false, t.card);
				SetWinner(g.vp > 0 ? kUS : g.vp < 0 ? kUSSR : 2, END_WARGAMES);
			}
			break;
		}

		case T_REGION:
		{
			static const int logFlags[REG_COUNT] = { 0, 3, 12, 16, 32, 64, 128 };
			Pop();
			g.chernobylRegion = o.hint - SelectionHint::SELECT_REGION;
			PutInPlay(t.card, side, INPLAY_THIS_TURN);
			Log(EV::LogChernobyl, PlayerID(side), logFlags[g.chernobylRegion], 0);
			break;
		}

		case T_DEFCON:
			Pop();
			SetDefcon(o.hint - SelectionHint::SELECT_DEFCON_1 + 1, side);
			break;

		case T_WAR:
			if (!PreviewChoice(slot, side, o))
			{
				RollWar(side, o.id);
				g.pause = 1;
			}
			break;

		case T_TRAP:
		{
			Pop();
			const int card = o.id - 100;
			if (o.hint == SelectionHint::DISCARD_CARD_FOR_TRAP)
			{
				TrapDiscard(side, card);
			}
			else if (o.hint == SelectionHint::PLAY_SCORING_CARD_FOR_TRAP)
			{
				BeginPlay(side, card);
				PushSeq({ MakeTask(T_EVENT, side, card), MakeTask(T_CARD_DONE, side, card, 0, 0, 1) });
			}
			break;
		}

		case T_STATECRAFT:
			g.statecraft[side] = (uint8_t)(o.id - 100);
			top.flags |= (uint8_t)(1 << side);
			MoveCard(o.id - 100, LOC_STATECRAFT);
			if (top.flags == 3)
			{
				Pop();
			}
			break;
	}
	return true;
}

void ExecuteCardTask(const Task& t)
{
	Pop();
	switch (t.type)
	{
		case T_WAR_RESOLVE:
			ResolveWar(t.side, t.card, t.a);
			break;

		case T_CRISIS:
		{
			if (t.a == 0)
			{
				Emit(EV::TurnZero, GameEvent::TurnZero{ 1 });
				for (int card = C_STATECRAFT_USSR; card < C_STATECRAFT_USSR + 12 && card < (int)g_data.cards.size(); ++card)
				{
					MoveCard(card, HandLoc(Card(card).faction - 1));
				}
			}
			if (t.a >= 6)
			{
				Emit(EV::TurnZero, GameEvent::TurnZero{ 0 });
				break;
			}
			g.crisis = C_CRISIS_FIRST + t.a;
			g.statecraft[kUSSR] = g.statecraft[kUS] = 0;
			MoveCard(g.crisis, LOC_CRISIS);
			Emit(EV::TurnZeroCrisisCard, GameEvent::TurnZeroCrisisCard{ 100 + g.crisis });
			LogItemBegin();
			Log(EV::LogBeginCardEvent, 0, 100 + g.crisis, 0);
			PushSeq({ MakeTask(T_STATECRAFT), MakeTask(T_COMMIT), MakeTask(T_CRISIS_ROLL, -1, 0, t.a) });
			break;
		}

		case T_CRISIS_ROLL:
		{
			g.statecraftRevealed = 1;
			for (int side = kUSSR; side <= kUS; ++side)
			{
				Emit(EV::SetStatecraftCardRevealed, GameEvent::SetStatecraftCardRevealed{ PlayerID(side), 1 });
			}
			const int modifier[2] = { StatecraftModifier(g.statecraft[kUSSR]), StatecraftModifier(g.statecraft[kUS]) };
			const int die = Die();
			g.crisisResult[t.a] = (int8_t)std::max(1, std::min(6, die + modifier[kUS] - modifier[kUSSR]));
			Emit(EV::CrisisCardRoll, GameEvent::CrisisCardRoll{ 100 + g.crisis, t.a + 1, modifier[kUSSR], modifier[kUS], die, g.crisisResult[t.a] });
			PushSeq({ MakeTask(T_CRISIS_RESOLVE, -1, 0, t.a) });
			g.pause = 1;
			break;
		}

		case T_CRISIS_RESOLVE:
			ResolveCrisis(t.a);
			PushSeq({ MakeTask(T_CRISIS, -1, 0, t.a + 1) });
			break;
	}
}

// The AI's worth of an option of a card task (it adds some chance and takes the best).
double AICardValue(int side, const Task& t, const Option& o)
{
	const int c = o.id;
	switch (o.hint)
	{
		case SelectionHint::SPECIAL_CARD_INTERFACE: return -1e12;
		case SelectionHint::REMOVE_OPPONENT_INFLUENCE_COUNTRY: return g.inf[c][1 - side];
		case SelectionHint::MATCH_INFLUENCE_COUNTRY: return g.inf[c][1 - side] - g.inf[c][side] + (Country(c).battleground ? 2 : 0);
		case SelectionHint::YES: return t.card == C_WARGAMES ? ((side == kUS ? g.vp - 6 > 0 : g.vp + 6 < 0) ? 100.0 : -100.0) : 2.0;
		case SelectionHint::SELECT_WAR_COUNTRY:
		{
			GameData::PlayerWarCountryState s;
			WarState(side, c, s);
			return s.war_die_adjust_adjacent_control + s.war_die_adjust_opponent_control + g.inf[c][1 - side] * 0.3;
		}
		case SelectionHint::DISCARD_CARD_FOR_TRAP: return (Card(c - 100).faction == 2 - side ? 2.0 : 0.0) - OpsValue(side, c - 100);
		case SelectionHint::PLAY_SCORING_CARD_FOR_TRAP: return 1.0;		// before the turn ends with it held
	}
	if (o.hint >= SelectionHint::SELECT_DEFCON_1 && o.hint <= SelectionHint::SELECT_DEFCON_5)
	{
		const int level = o.hint - SelectionHint::SELECT_DEFCON_1 + 1;
		return level == 1 ? -1000.0 : level >= 3 ? 1.0 : 0.0;
	}
	if (o.hint > SelectionHint::SELECT_REGION && o.hint < SelectionHint::SELECT_REGION + REG_SEASIA)
	{
		double presence = 0.0;
		for (int country = 3; country < (int)g_data.countries.size(); ++country)
		{
			presence += (InGame(country) && InRegion(country, o.hint - SelectionHint::SELECT_REGION) && g.inf[country][kUSSR] > 0) ? 1.0 : 0.0;
		}
		return presence;
	}
	return 0.0;
}

}	// namespace Engine
