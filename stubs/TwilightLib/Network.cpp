// Stand-in for TwilightLib's online client and the server behind it: a plain in-process server.
// It keeps the accounts (passwords hashed), newsletter sign-ups, friends, profiles and ratings,
// the games (open, invited, played, finished) with their decisions and chat, and the quick match
// requests in one text file, network_server.dat, in the data folder given to Initialize. The file
// is read again whenever another process has changed it and written after every change, so a
// second account (or a second run) sees what the first did. It never opens a connection.
//
// File: one record a line, a record type then tab-separated fields (\t \n \\ escaped):
//   next nextUserID nextGameID nextRequestID
//   user id email passwordHash name avatar0 avatar1 online lastSeen friendIDs(comma list)
//   stats type(0 standard, 1 other scenarios) rating completed forfeits wins_us losses_us wins_ussr losses_ussr
//   newsletter email flags
//   game id state parametersHex secondsPerPlayer seed rematchOf forfeiterID decisionSince resultsValid
//        turn actionRound phasingSuperpower decisionPlayerFlags ussrPlayerID gameOver winnerPlayerID
//   seat index userID state timeLeft initialRating updatedRating
//   move playerID optionIndex data withData
//   chat userID text
//   read userID lastReadMessageIndex
//   match id userID secondsPerPlayer ratingRange expires parametersHex
// stats follow their user, seat/move/chat/read their game. Times are seconds since 1970.
#include "NetworkTypes.h"
#include "OnlineBridge.h"

#include <sys/stat.h>
#include <algorithm>
#include <cmath>
#include <cstdio>
#include <cstdlib>
#include <ctime>
#include <deque>
#include <fstream>
#include <map>
#include <random>
#include <sstream>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

const std::string& TwilightDataPath();	// TwilightLib.cpp: the data folder given to Initialize

namespace
{

constexpr int k_startRating = 1500;
constexpr int k_ratingFactor = 32;			// Elo K
constexpr int k_maxOpenGames = 10;			// waiting games one user may have created
constexpr int k_maxMatchRequests = 3;		// waiting quick match requests of one user
constexpr int64_t k_heartbeatSeconds = 30;	// how often a logged-in client says it is there
constexpr int64_t k_activeSeconds = 120;	// heard from more recently: active
constexpr int64_t k_awaySeconds = 600;		// more recently: away; longer ago: offline

struct Stats
{
	int rating = k_startRating, completed = 0, forfeits = 0, wins_us = 0, losses_us = 0, wins_ussr = 0, losses_ussr = 0;
};

struct User
{
	uint32_t id = 0;
	std::string email, passwordHash, name;
	int avatar0 = 0, avatar1 = 0;
	int online = 0;
	int64_t lastSeen = 0;
	Stats stats[2];							// [0] standard scenario games, [1] the other scenarios
	std::vector<uint32_t> friends;
};

struct Seat
{
	uint32_t id = 0;						// 0: open
	int state = USERSTATE_OFFLINE;
	int64_t timeLeft = 0;					// seconds left at Game::decisionSince
	int initialRating = 0, updatedRating = 0;
};

struct Move
{
	uint32_t playerID;
	int32_t option;
	uint32_t data;
	int32_t withData;
};

struct ChatLine
{
	uint32_t userID;
	std::string text;
};

struct Game
{
	uint32_t id = 0;
	int state = GAMESTATE_STAGING;
	std::string params;						// the GameParameters bytes
	uint32_t secondsPerPlayer = 0, seed = 0, rematchOf = 0, forfeiterID = 0;
	int64_t decisionSince = 0;				// since when the deciding players' clocks run
	int resultsValid = 0;
	OnlineGameStatus status = {};
	Seat seats[2];							// [0] the creator
	std::vector<Move> moves;
	std::vector<ChatLine> chat;
	std::map<uint32_t, uint32_t> chatRead;	// user id -> index of the last message read
};

struct MatchRequest
{
	uint32_t id = 0, userID = 0, secondsPerPlayer = 0, ratingRange = 0;
	int64_t expires = 0;
	std::string params;
};

struct Database
{
	uint32_t nextUserID = 1, nextGameID = 1, nextRequestID = 1;
	std::vector<User> users;
	std::vector<std::pair<std::string, uint32_t>> newsletter;
	std::vector<Game> games;
	std::vector<MatchRequest> requests;
};

// The server's data as last read from or written to the file.
Database g_db;
std::string g_file;
struct stat g_fileStat = {};
bool g_fileExists = false;

// This client's session.
uint32_t g_localUser = 0;
std::deque<NetworkEvent> g_events;
std::vector<ShortSaveStruct> g_availableGames;				// as of the last refresh
std::map<uint32_t, NetworkPlayerProfileInfo> g_profiles;	// as of their last request
int64_t g_lastHeartbeat = 0;
uint32_t g_currentGame = 0;									// the online game in the engine
size_t g_appliedMoves = 0;									// how many of its moves the engine has
bool g_forfeitApplied = false;
bool g_replaying = false;
bool g_replayStatusSet = false;
OnlineGameStatus g_replayStatus = {};

int64_t Now()
{
	return (int64_t)time(nullptr);
}

std::string Str(const char* s)
{
	return s ? s : "";
}

std::string Lower(std::string s)
{
	for (char& c : s)
	{
		c = (char)tolower((unsigned char)c);
	}
	return s;
}

template <size_t N> void CopyString(char (&dst)[N], const std::string& src)
{
	snprintf(dst, N, "%s", src.c_str());
}

// FNV-1a of the e-mail and password: the file keeps no password.
std::string HashPassword(const std::string& email, const std::string& password)
{
	uint64_t hash = 14695981039346656037ull;
	for (char c : Lower(email) + '\n' + password)
	{
		hash = (hash ^ (unsigned char)c) * 1099511628211ull;
	}
	char text[17];
	snprintf(text, sizeof text, "%016llx", (unsigned long long)hash);
	return text;
}

std::string Hex(const std::string& bytes)
{
	std::string text;
	char digits[3];
	for (char c : bytes)
	{
		snprintf(digits, sizeof digits, "%02x", (unsigned char)c);
		text += digits;
	}
	return text;
}

std::string Unhex(const std::string& text)
{
	std::string bytes;
	for (size_t i = 0; i + 1 < text.size(); i += 2)
	{
		bytes += (char)strtol(text.substr(i, 2).c_str(), nullptr, 16);
	}
	return bytes;
}

std::string Escape(const std::string& s)
{
	std::string out;
	for (char c : s)
	{
		out += c == '\\' ? "\\\\" : c == '\t' ? "\\t" : c == '\n' ? "\\n" : std::string(1, c);
	}
	return out;
}

std::string Unescape(const std::string& s)
{
	std::string out;
	for (size_t i = 0; i < s.size(); ++i)
	{
		char c = s[i];
		if (c == '\\' && i + 1 < s.size())
		{
			c = s[++i];
			c = c == 't' ? '\t' : c == 'n' ? '\n' : c;
		}
		out += c;
	}
	return out;
}

// Writes one record: its type, then its fields separated by tabs.
struct Writer
{
	std::ostringstream out;

	static std::string Field(const std::string& s) { return Escape(s); }
	template <class T> static std::string Field(T value) { return std::to_string(value); }

	template <class... T> void Record(const char* type, const T&... fields)
	{
		out << type;
		((out << '\t' << Field(fields)), ...);
		out << '\n';
	}
};

// Reads the fields of one record in order.
struct Reader
{
	std::vector<std::string> fields;
	size_t next = 1;

	explicit Reader(const std::string& line)
	{
		std::istringstream in(line);
		for (std::string field; std::getline(in, field, '\t');)
		{
			fields.push_back(field);
		}
	}
	std::string Text() { return next < fields.size() ? Unescape(fields[next++]) : std::string(); }
	long long Number() { return next < fields.size() ? strtoll(fields[next++].c_str(), nullptr, 10) : 0; }
};

void Save()
{
	Writer w;
	w.Record("next", g_db.nextUserID, g_db.nextGameID, g_db.nextRequestID);
	for (const User& u : g_db.users)
	{
		std::string friends;
		for (uint32_t id : u.friends)
		{
			friends += std::to_string(id) + ",";
		}
		w.Record("user", u.id, u.email, u.passwordHash, u.name, u.avatar0, u.avatar1, u.online, u.lastSeen, friends);
		for (int t = 0; t < 2; ++t)
		{
			const Stats& s = u.stats[t];
			w.Record("stats", t, s.rating, s.completed, s.forfeits, s.wins_us, s.losses_us, s.wins_ussr, s.losses_ussr);
		}
	}
	for (const auto& entry : g_db.newsletter)
	{
		w.Record("newsletter", entry.first, entry.second);
	}
	for (const Game& g : g_db.games)
	{
		const OnlineGameStatus& s = g.status;
		w.Record("game", g.id, g.state, Hex(g.params), g.secondsPerPlayer, g.seed, g.rematchOf, g.forfeiterID, g.decisionSince, g.resultsValid,
			s.turnNumber, s.actionRound, s.phasingSuperpower, s.decisionPlayerFlags, s.ussrPlayerID, s.gameOver, s.winnerPlayerID);
		for (int i = 0; i < 2; ++i)
		{
			const Seat& seat = g.seats[i];
			w.Record("seat", i, seat.id, seat.state, seat.timeLeft, seat.initialRating, seat.updatedRating);
		}
		for (const Move& m : g.moves)
		{
			w.Record("move", m.playerID, m.option, m.data, m.withData);
		}
		for (const ChatLine& line : g.chat)
		{
			w.Record("chat", line.userID, line.text);
		}
		for (const auto& read : g.chatRead)
		{
			w.Record("read", read.first, read.second);
		}
	}
	for (const MatchRequest& r : g_db.requests)
	{
		w.Record("match", r.id, r.userID, r.secondsPerPlayer, r.ratingRange, r.expires, Hex(r.params));
	}
	std::string temp = g_file + ".tmp";
	{
		std::ofstream file(temp, std::ios::binary | std::ios::trunc);
		file << w.out.str();
	}
	rename(temp.c_str(), g_file.c_str());
	g_fileExists = stat(g_file.c_str(), &g_fileStat) == 0;
}

void Load()
{
	g_db = Database();
	std::ifstream file(g_file, std::ios::binary);
	for (std::string line; std::getline(file, line);)
	{
		Reader r(line);
		const std::string type = r.fields.empty() ? "" : r.fields[0];
		if (type == "next")
		{
			g_db.nextUserID = r.Number();
			g_db.nextGameID = r.Number();
			g_db.nextRequestID = r.Number();
		}
		else if (type == "user")
		{
			User u;
			u.id = r.Number();
			u.email = r.Text();
			u.passwordHash = r.Text();
			u.name = r.Text();
			u.avatar0 = r.Number();
			u.avatar1 = r.Number();
			u.online = r.Number();
			u.lastSeen = r.Number();
			std::istringstream friends(r.Text());
			for (std::string id; std::getline(friends, id, ',');)
			{
				u.friends.push_back(strtoul(id.c_str(), nullptr, 10));
			}
			g_db.users.push_back(u);
		}
		else if (type == "stats" && !g_db.users.empty())
		{
			Stats& s = g_db.users.back().stats[r.Number() != 0];
			s.rating = r.Number();
			s.completed = r.Number();
			s.forfeits = r.Number();
			s.wins_us = r.Number();
			s.losses_us = r.Number();
			s.wins_ussr = r.Number();
			s.losses_ussr = r.Number();
		}
		else if (type == "newsletter")
		{
			std::string email = r.Text();
			g_db.newsletter.emplace_back(email, (uint32_t)r.Number());
		}
		else if (type == "game")
		{
			Game g;
			g.id = r.Number();
			g.state = r.Number();
			g.params = Unhex(r.Text());
			g.secondsPerPlayer = r.Number();
			g.seed = r.Number();
			g.rematchOf = r.Number();
			g.forfeiterID = r.Number();
			g.decisionSince = r.Number();
			g.resultsValid = r.Number();
			OnlineGameStatus& s = g.status;
			s.turnNumber = r.Number();
			s.actionRound = r.Number();
			s.phasingSuperpower = r.Number();
			s.decisionPlayerFlags = r.Number();
			s.ussrPlayerID = r.Number();
			s.gameOver = r.Number();
			s.winnerPlayerID = r.Number();
			g_db.games.push_back(g);
		}
		else if (type == "seat" && !g_db.games.empty())
		{
			Seat& seat = g_db.games.back().seats[r.Number() != 0];
			seat.id = r.Number();
			seat.state = r.Number();
			seat.timeLeft = r.Number();
			seat.initialRating = r.Number();
			seat.updatedRating = r.Number();
		}
		else if (type == "move" && !g_db.games.empty())
		{
			Move m;
			m.playerID = r.Number();
			m.option = r.Number();
			m.data = r.Number();
			m.withData = r.Number();
			g_db.games.back().moves.push_back(m);
		}
		else if (type == "chat" && !g_db.games.empty())
		{
			uint32_t userID = r.Number();
			g_db.games.back().chat.push_back({ userID, r.Text() });
		}
		else if (type == "read" && !g_db.games.empty())
		{
			uint32_t userID = r.Number();
			g_db.games.back().chatRead[userID] = r.Number();
		}
		else if (type == "match")
		{
			MatchRequest m;
			m.id = r.Number();
			m.userID = r.Number();
			m.secondsPerPlayer = r.Number();
			m.ratingRange = r.Number();
			m.expires = r.Number();
			m.params = Unhex(r.Text());
			g_db.requests.push_back(m);
		}
	}
}

// Reads the file again if it is another one, or was changed since this process last saw it. Not
// while a game is being replayed, so the engine's calls then leave the data as it is.
void Sync()
{
	if (g_replaying)
	{
		return;
	}
	const std::string& folder = TwilightDataPath();
	std::string file = folder.empty() ? "network_server.dat" : folder + "/network_server.dat";
	struct stat st = {};
	bool exists = stat(file.c_str(), &st) == 0;
	if (file == g_file && exists == g_fileExists && (!exists || (st.st_size == g_fileStat.st_size &&
		st.st_mtim.tv_sec == g_fileStat.st_mtim.tv_sec && st.st_mtim.tv_nsec == g_fileStat.st_mtim.tv_nsec)))
	{
		return;
	}
	g_file = file;
	g_fileExists = exists;
	g_fileStat = st;
	Load();
}

void Push(int32_t type, int32_t data)
{
	g_events.push_back({ type, data });
}

User* FindUser(uint32_t id)
{
	for (User& u : g_db.users)
	{
		if (u.id == id)
		{
			return &u;
		}
	}
	return nullptr;
}

// By e-mail, or by user name; neither minds case.
User* FindUserBy(const std::string& key, bool bByName)
{
	for (User& u : g_db.users)
	{
		if (Lower(bByName ? u.name : u.email) == Lower(key))
		{
			return &u;
		}
	}
	return nullptr;
}

User* LocalUser()
{
	return g_localUser != 0 ? FindUser(g_localUser) : nullptr;
}

Game* FindGame(uint32_t id)
{
	for (Game& g : g_db.games)
	{
		if (g.id == id)
		{
			return &g;
		}
	}
	return nullptr;
}

int SeatOf(const Game& g, uint32_t userID)
{
	return userID == 0 ? -1 : g.seats[0].id == userID ? 0 : g.seats[1].id == userID ? 1 : -1;
}

GameParameters Params(const std::string& bytes)
{
	GameParameters p = {};
	memcpy(&p, bytes.data(), std::min(bytes.size(), sizeof p));
	return p;
}

std::string Bytes(const void* p, size_t size)
{
	return p ? std::string((const char*)p, std::min(size, sizeof(GameParameters))) : std::string();
}

// Which ratings and statistics a game counts for: 0 standard scenario, 1 the others.
int StatsType(const GameParameters& p)
{
	return p.scenario != 0;
}

int OnlineStatus(uint32_t userID)
{
	const User* u = FindUser(userID);
	if (u == nullptr)
	{
		return ONLINE_STATUS_UNKNOWN;
	}
	int64_t silence = Now() - u->lastSeen;
	return u->id == g_localUser ? ONLINE_STATUS_ACTIVE : !u->online || silence >= k_awaySeconds ? ONLINE_STATUS_OFFLINE :
		silence >= k_activeSeconds ? ONLINE_STATUS_AWAY : ONLINE_STATUS_ACTIVE;
}

// A player's clock runs while the game is played and the player has a decision pending.
int64_t TimeLeft(const Game& g, int seat)
{
	bool bRunning = g.state == GAMESTATE_PLAYING && ((g.status.decisionPlayerFlags >> seat) & 1) != 0;
	return std::max<int64_t>(0, g.seats[seat].timeLeft - (bRunning ? Now() - g.decisionSince : 0));
}

void ChargeClocks(Game& g)
{
	for (int i = 0; i < 2; ++i)
	{
		g.seats[i].timeLeft = TimeLeft(g, i);
	}
	g.decisionSince = Now();
}

void FillTimer(GamePlayerTimer& timer, uint32_t userID, int64_t seconds)
{
	timer.userID = userID;
	timer.timerHours = (int32_t)(seconds / 3600);
	timer.timerMinutes = (int32_t)(seconds / 60 % 60);
	timer.timerSeconds = (int32_t)(seconds % 60);
}

Game& NewGame(uint32_t ownerID, const std::string& params, uint32_t secondsPerPlayer)
{
	Game g;
	g.id = g_db.nextGameID++;
	g.params = params;
	g.secondsPerPlayer = secondsPerPlayer;
	g.seats[0].id = ownerID;
	g.seats[0].state = USERSTATE_READY;
	g_db.games.push_back(g);
	return g_db.games.back();
}

// Starts a game: sides left to chance are drawn here, and the player to move is named before a
// client opens it (the USSR sets up first; in a bid both bid).
void Launch(Game& g)
{
	g.state = GAMESTATE_PLAYING;
	g.seed = std::random_device()();
	g.decisionSince = Now();
	for (Seat& seat : g.seats)
	{
		seat.state = USERSTATE_PLAYING;
		seat.timeLeft = g.secondsPerPlayer;
	}
	GameParameters p = Params(g.params);
	if (p.chooseSidesMethod == CHOOSE_SIDES_RANDOM)
	{
		p.chooseSidesMethod = (g.seed & 1) ? CHOOSE_SIDES_CREATOR_US : CHOOSE_SIDES_CREATOR_USSR;
		g.params = Bytes(&p, sizeof p);
	}
	int ussrSeat = p.chooseSidesMethod == CHOOSE_SIDES_CREATOR_USSR ? 0 : 1;
	g.status.decisionPlayerFlags = p.chooseSidesMethod == CHOOSE_SIDES_BID ? 3u : 1u << ussrSeat;
	g.status.ussrPlayerID = p.chooseSidesMethod == CHOOSE_SIDES_BID ? 0 : g.seats[ussrSeat].id;
}

// Ends a game (winnerID 0: a draw) and rates it: Elo for both players, and their statistics.
void CompleteGame(Game& g, uint32_t winnerID, uint32_t forfeiterID)
{
	ChargeClocks(g);
	g.state = GAMESTATE_COMPLETED;
	g.forfeiterID = forfeiterID;
	g.status.gameOver = 1;
	g.status.decisionPlayerFlags = 0;
	g.status.winnerPlayerID = winnerID;
	int type = StatsType(Params(g.params));
	User* players[2] = { FindUser(g.seats[0].id), FindUser(g.seats[1].id) };
	int ratings[2] = { players[0]->stats[type].rating, players[1]->stats[type].rating };
	for (int i = 0; i < 2; ++i)
	{
		Stats& s = players[i]->stats[type];
		double expected = 1.0 / (1.0 + std::pow(10.0, (ratings[1 - i] - ratings[i]) / 400.0));
		double score = winnerID == 0 ? 0.5 : winnerID == players[i]->id ? 1.0 : 0.0;
		g.seats[i].initialRating = ratings[i];
		g.seats[i].updatedRating = s.rating = std::clamp<int>(ratings[i] + (int)std::lround(k_ratingFactor * (score - expected)), 0, 0xFFFF);
		s.completed++;
		if (forfeiterID == players[i]->id)
		{
			s.forfeits++;
			g.seats[i].state = USERSTATE_FORFEIT;
		}
		if (winnerID != 0 && g.status.ussrPlayerID != 0)
		{
			bool bWon = winnerID == players[i]->id;
			if (g.status.ussrPlayerID == players[i]->id)
			{
				(bWon ? s.wins_ussr : s.losses_ussr)++;
			}
			else
			{
				(bWon ? s.wins_us : s.losses_us)++;
			}
		}
	}
	g.resultsValid = 1;
}

// The player at seat is done with a completed game; once both are, it leaves the game lists.
void FinishSeat(Game& g, int seat)
{
	if (g.seats[seat].state != USERSTATE_FORFEIT)
	{
		g.seats[seat].state = USERSTATE_FINISHED;
	}
	if (g.seats[1 - seat].state == USERSTATE_FINISHED || g.seats[1 - seat].state == USERSTATE_FORFEIT)
	{
		g.state = GAMESTATE_ARCHIVED;
	}
}

bool ApplyStatus(Game& g, const OnlineGameStatus& status)
{
	if (g.state != GAMESTATE_PLAYING || memcmp(&g.status, &status, sizeof status) == 0)
	{
		return false;
	}
	ChargeClocks(g);
	g.status = status;
	if (status.gameOver != 0)
	{
		CompleteGame(g, status.winnerPlayerID, 0);
	}
	return true;
}

// The game as the game lists show it.
ShortSaveStruct Summary(const Game& g)
{
	ShortSaveStruct s = {};
	GameParameters p = Params(g.params);
	s.gameID = (int32_t)g.id;
	s.useOptionalCards = p.additionalCardFlags;
	s.scenario = p.scenario;
	s.chooseSidesMethod = p.chooseSidesMethod;
	s.additionalInfluence = p.additionalInfluence;
	s.roundNumber = g.status.turnNumber << 4 | (g.status.actionRound & 0xF);
	s.decisionPlayerFlags = (int32_t)g.status.decisionPlayerFlags;
	s.currentTurnPlayerIndex = g.status.phasingSuperpower;
	s.updateTime = (int32_t)g.secondsPerPlayer;
	s.gameState = g.state;
	uint32_t joined = 0;
	for (const Seat& seat : g.seats)
	{
		joined += seat.id != 0 && seat.state != USERSTATE_INVITED;
	}
	s.packedPlayerCount = joined | 2u << 16;
	s.player1Timer = (uint32_t)TimeLeft(g, 0);
	auto fill = [&](int i, auto& id, auto& name, auto& rating, auto& state, auto& side, auto& avatar0, auto& avatar1)
	{
		const Seat& seat = g.seats[i];
		state = seat.state;
		side = g.status.ussrPlayerID == 0 || seat.id == 0 ? PLAYERSIDE_UNKNOWN : seat.id == g.status.ussrPlayerID ? PLAYERSIDE_USSR : PLAYERSIDE_US;
		if (const User* u = FindUser(seat.id))
		{
			id = (int32_t)u->id;
			CopyString(name, u->name);
			rating = u->stats[StatsType(p)].rating;
			avatar0 = (uint16_t)u->avatar0;
			avatar1 = (uint16_t)u->avatar1;
		}
	};
	fill(0, s.player1ID, s.player1Name, s.player1Rating, s.player1State, s.player1Side, s.player1Avatar0, s.player1Avatar1);
	fill(1, s.player2ID, s.player2Name, s.player2Rating, s.player2State, s.player2Side, s.player2Avatar0, s.player2Avatar1);
	return s;
}

NetworkPlayerProfileInfo Profile(const User& u)
{
	NetworkPlayerProfileInfo info = {};
	info.userID = (int32_t)u.id;
	CopyString(info.displayName, u.name);
	info.userAvatar0 = (uint16_t)u.avatar0;
	info.userAvatar1 = (uint16_t)u.avatar1;
	NetworkPlayerProfileInfo::GameTypeStats* stats[2] = { &info.userGameTypeStats_std, &info.userGameTypeStats_alt };
	for (int t = 0; t < 2; ++t)
	{
		const Stats& s = u.stats[t];
		*stats[t] = { (uint16_t)s.rating, s.completed, s.forfeits, s.wins_us, s.losses_us, s.wins_ussr, s.losses_ussr };
	}
	for (const Game& g : g_db.games)
	{
		int seat = SeatOf(g, u.id);
		if (seat >= 0 && g.state == GAMESTATE_PLAYING)
		{
			info.inProgressGames++;
		}
		else if (seat >= 0 && g.state >= GAMESTATE_COMPLETED && u.id != g_localUser && g.seats[1 - seat].id == g_localUser && g.status.winnerPlayerID != 0)
		{
			(g.status.winnerPlayerID == g_localUser ? info.wins_vs : info.losses_vs)++;
		}
	}
	return info;
}

void StartSession(User& u)
{
	g_localUser = u.id;
	u.online = 1;
	u.lastSeen = g_lastHeartbeat = Now();
	Save();
	Push(Event_Connected, (int32_t)u.id);
}

void EndSession()
{
	if (User* u = LocalUser())
	{
		u->online = 0;
		u->lastSeen = Now();
		Save();
	}
	g_localUser = 0;
	g_currentGame = 0;
	g_events.clear();
	g_availableGames.clear();
	g_profiles.clear();
}

// Hands the other player's new decisions in the current game, and a forfeit of his, to the engine.
void DeliverMoves()
{
	for (Game* g = FindGame(g_currentGame); g != nullptr && g_appliedMoves < g->moves.size(); g = FindGame(g_currentGame))
	{
		Move m = g->moves[g_appliedMoves++];
		if (m.playerID != g_localUser)
		{
			OnlineEngine_ApplyMove(m.playerID, m.option, m.data, m.withData, 0);
		}
	}
	Game* g = FindGame(g_currentGame);
	if (g != nullptr && g->forfeiterID != 0 && g->forfeiterID != g_localUser && !g_forfeitApplied)
	{
		g_forfeitApplied = true;
		OnlineEngine_PlayerForfeited(g->forfeiterID);
	}
}

// The game gameID if it is in the given state and the local user sits in it (at seat), or null.
Game* LocalGame(uint32_t gameID, int state, int& seat)
{
	Sync();
	Game* g = FindGame(gameID);
	seat = g != nullptr ? SeatOf(*g, g_localUser) : -1;
	return seat >= 0 && g->state == state ? g : nullptr;
}

}	// namespace

//------------------------------------------------------------------------
// Session

EXPORT void NetworkCreate()
{
	g_events.clear();
	g_availableGames.clear();
	g_profiles.clear();
}

EXPORT void NetworkDestroy()
{
	Sync();
	EndSession();
}

EXPORT void NetworkDisconnect()
{
	Sync();
	EndSession();
}

EXPORT void NetworkLogin(const char* pLoginEmail, const char* pLoginPassword, const char* platformAccount)
{
	Sync();
	EndSession();
	User* u = FindUserBy(Str(pLoginEmail), false);
	if (u == nullptr || u->passwordHash != HashPassword(Str(pLoginEmail), Str(pLoginPassword)))
	{
		Push(Event_ConnectFailed, E_CONNECT_BAD_LOGIN);
		return;
	}
	StartSession(*u);
}

EXPORT void NetworkCreateAccount(const char* pLoginEmail, const char* pLoginPassword, const char* pLoginUsername, const char* platformAccount)
{
	Sync();
	EndSession();
	std::string email = Str(pLoginEmail), password = Str(pLoginPassword), name = Str(pLoginUsername);
	int error = email.empty() || password.empty() || name.empty() ? E_CONNECT_INVALID : FindUserBy(email, false) ? E_CONNECT_EMAIL_IN_USE :
		FindUserBy(name, true) ? E_CONNECT_NAME_IN_USE : 0;
	if (error != 0)
	{
		Push(Event_ConnectFailed, error);
		return;
	}
	User u;
	u.id = g_db.nextUserID++;
	u.email = email;
	u.passwordHash = HashPassword(email, password);
	u.name = name;
	g_db.users.push_back(u);
	StartSession(g_db.users.back());
}

EXPORT void NetworkConnectNewsletter(const char* pNewsletterEmail, uint32_t newsletterFlags)
{
	Sync();
	std::string email = Str(pNewsletterEmail);
	auto entry = std::find_if(g_db.newsletter.begin(), g_db.newsletter.end(), [&](const auto& e) { return Lower(e.first) == Lower(email); });
	if (entry != g_db.newsletter.end())
	{
		entry->second = newsletterFlags;
	}
	else
	{
		g_db.newsletter.emplace_back(email, newsletterFlags);
	}
	Save();
}

EXPORT int32_t NetworkUpdate(NetworkEvent* pNetworkEvents, int32_t maxEvents)
{
	Sync();
	User* u = LocalUser();
	if (u != nullptr && Now() - g_lastHeartbeat >= k_heartbeatSeconds)
	{
		u->online = 1;
		u->lastSeen = g_lastHeartbeat = Now();
		Save();
	}
	DeliverMoves();
	int32_t count = 0;
	for (; count < maxEvents && !g_events.empty(); ++count)
	{
		pNetworkEvents[count] = g_events.front();
		g_events.pop_front();
	}
	return count;
}

EXPORT uint32_t NetworkGetLocalID()
{
	return g_localUser;
}

EXPORT void NetworkSendLocalAvatarIndex(uint32_t avatarIndex0, uint32_t avatarIndex1)
{
	Sync();
	if (User* u = LocalUser())
	{
		u->avatar0 = (int)avatarIndex0;
		u->avatar1 = (int)avatarIndex1;
		Save();
	}
}

//------------------------------------------------------------------------
// Friends, online status, profiles

EXPORT int32_t NetworkGetFriendsList(FriendInfo* pFriendsBuffer, int32_t maxFriends)
{
	Sync();
	User* me = LocalUser();
	int32_t count = 0;
	for (size_t i = 0; me != nullptr && i < me->friends.size() && count < maxFriends; ++i)
	{
		if (const User* u = FindUser(me->friends[i]))
		{
			FriendInfo& info = pFriendsBuffer[count++];
			info = {};
			info.userID = u->id;
			CopyString(info.displayName, u->name);
			info.userAvatar0 = u->avatar0;
			info.userAvatar1 = u->avatar1;
			info.userRating = (uint16_t)u->stats[0].rating;
		}
	}
	return count;
}

EXPORT int32_t NetworkAddFriendFromUsername(const char* userName)
{
	Sync();
	User* me = LocalUser();
	std::string name = Str(userName);
	if (me == nullptr || Lower(name) == Lower(me->name))
	{
		return E_UPDATE_FRIEND_FAILED;
	}
	User* other = FindUserBy(name, true);
	if (other != nullptr && std::find(me->friends.begin(), me->friends.end(), other->id) != me->friends.end())
	{
		return E_UPDATE_FRIEND_DUPLICATE;
	}
	if (other != nullptr)
	{
		me->friends.push_back(other->id);
		Save();
	}
	Push(Event_FriendRequestReply, other != nullptr ? E_UPDATE_FRIEND_ADDED : E_UPDATE_FRIEND_NOT_FOUND);
	return E_UPDATE_FRIEND_PENDING;
}

EXPORT int32_t NetworkRemoveFriendWithUserId(uint32_t exFriendID)
{
	Sync();
	User* me = LocalUser();
	bool bRemoved = false;
	if (me != nullptr)
	{
		auto it = std::find(me->friends.begin(), me->friends.end(), exFriendID);
		bRemoved = it != me->friends.end();
		if (bRemoved)
		{
			me->friends.erase(it);
			Save();
		}
	}
	Push(Event_FriendRequestReply, bRemoved ? E_UPDATE_FRIEND_REMOVED : E_UPDATE_FRIEND_FAILED);
	return bRemoved;
}

EXPORT int32_t NetworkGetUserOnlineStatus(uint32_t userId)
{
	Sync();
	return OnlineStatus(userId);
}

EXPORT void NetworkRequestUsersOnlineStatus(const uint32_t* pUsers, int32_t numUsers)
{
	for (int32_t i = 0; i < numUsers; ++i)
	{
		Push(Event_UpdatedOnlineStatus, (int32_t)pUsers[i]);
	}
}

EXPORT void NetworkRequestPlayerProfile(uint32_t userID)
{
	Sync();
	if (const User* u = FindUser(userID))
	{
		g_profiles[userID] = Profile(*u);
		Push(Event_UpdatedPlayerProfile, (int32_t)userID);
	}
}

EXPORT void NetworkRemotePlayerProfile(int32_t userID, NetworkPlayerProfileInfo* c)
{
	auto it = g_profiles.find((uint32_t)userID);
	*c = it != g_profiles.end() ? it->second : NetworkPlayerProfileInfo{};
}

EXPORT void NetworkLocalPlayerProfile(NetworkPlayerProfileInfo* c)
{
	Sync();
	const User* u = LocalUser();
	*c = u != nullptr ? Profile(*u) : NetworkPlayerProfileInfo{};
}

//------------------------------------------------------------------------
// Games: create, find and join, invitations, quick match

EXPORT int32_t NetworkCreateGame(uint32_t maxPlayerCount, const uint32_t* invitationIds, uint32_t startPlayerTime, const void* pGameParameters, int32_t paramSize)
{
	Sync();
	User* me = LocalUser();
	uint32_t inviteID = maxPlayerCount == 2 && invitationIds != nullptr ? invitationIds[0] : 0;
	int reply = NETMSG_CREATE_GAME_FAILED;
	if (me != nullptr && maxPlayerCount == 2 && (inviteID == 0 || (inviteID != me->id && FindUser(inviteID) != nullptr)))
	{
		int open = (int)std::count_if(g_db.games.begin(), g_db.games.end(), [&](const Game& g) { return g.state == GAMESTATE_STAGING && g.seats[0].id == me->id; });
		reply = open >= k_maxOpenGames ? NETMSG_CREATE_TOO_MANY_OPEN : NETMSG_CREATE_GAME_SUCCESS;
	}
	if (reply == NETMSG_CREATE_GAME_SUCCESS)
	{
		Game& g = NewGame(me->id, Bytes(pGameParameters, (size_t)paramSize), startPlayerTime);
		g.seats[1].id = inviteID;
		g.seats[1].state = inviteID != 0 ? USERSTATE_INVITED : USERSTATE_OFFLINE;
		Save();
	}
	Push(Event_CreateGameReply, reply);
	return reply == NETMSG_CREATE_GAME_SUCCESS;
}

// Lists the waiting games with a free seat that the local user does not sit in.
EXPORT void NetworkRefreshAvailableGames()
{
	Sync();
	g_availableGames.clear();
	for (const Game& g : g_db.games)
	{
		if (g_localUser != 0 && g.state == GAMESTATE_STAGING && g.seats[1].id == 0 && SeatOf(g, g_localUser) < 0)
		{
			ShortSaveStruct s = Summary(g);
			int hostStatus = OnlineStatus(g.seats[0].id);
			s.player1Timer = hostStatus == ONLINE_STATUS_ACTIVE || hostStatus == ONLINE_STATUS_AWAY;	// UIP_GameSlot: host online
			g_availableGames.push_back(s);
		}
	}
	Push(Event_AvailableGamesRefreshed, (int32_t)g_availableGames.size());
}

EXPORT int32_t NetworkGetAvailableGames(ShortSaveStruct* pGames, int32_t maxGames)
{
	int32_t count = std::min<int32_t>(maxGames, (int32_t)g_availableGames.size());
	std::copy(g_availableGames.begin(), g_availableGames.begin() + count, pGames);
	return count;
}

// The local user's games: waiting, invited to, being played, and finished ones not yet closed.
EXPORT int32_t NetworkGetActiveGames(ShortSaveStruct* pGames, int32_t maxGames)
{
	Sync();
	int32_t count = 0;
	for (const Game& g : g_db.games)
	{
		int seat = SeatOf(g, g_localUser);
		if (count < maxGames && seat >= 0 && g.state != GAMESTATE_ARCHIVED && g.seats[seat].state != USERSTATE_FINISHED && g.seats[seat].state != USERSTATE_FORFEIT)
		{
			pGames[count++] = Summary(g);
		}
	}
	return count;
}

EXPORT void NetworkJoinGame(int32_t gameIndex)
{
	Sync();
	Game* g = FindGame((uint32_t)gameIndex);
	int reply = LocalUser() == nullptr ? NETMSG_JOIN_GAME_DISCONNECTED : g == nullptr || g->state != GAMESTATE_STAGING ? NETMSG_JOIN_GAME_MISSING :
		g->seats[1].id != 0 || g->seats[0].id == g_localUser ? NETMSG_JOIN_GAME_FULL : NETMSG_JOIN_GAME_SUCCESS;
	if (reply == NETMSG_JOIN_GAME_SUCCESS)
	{
		g->seats[1].id = g_localUser;
		g->seats[1].state = USERSTATE_READY;
		Save();
	}
	Push(Event_JoinGameReply, reply);
}

EXPORT int32_t NetworkAcceptGameInvite(uint32_t gameID)
{
	int seat;
	Game* g = LocalGame(gameID, GAMESTATE_STAGING, seat);
	if (g == nullptr || g->seats[seat].state != USERSTATE_INVITED)
	{
		return 0;
	}
	g->seats[seat].state = USERSTATE_READY;
	Save();
	return 1;
}

// The joined (or invited) player leaves a waiting game; the seat is open again.
EXPORT int32_t NetworkWithdrawFromGame(uint32_t gameID)
{
	int seat;
	Game* g = LocalGame(gameID, GAMESTATE_STAGING, seat);
	if (g == nullptr || seat != 1)
	{
		return 0;
	}
	g->seats[1] = Seat();
	Save();
	return 1;
}

EXPORT int32_t NetworkDeleteGame(uint32_t gameID)
{
	int seat;
	Game* g = LocalGame(gameID, GAMESTATE_STAGING, seat);
	if (g == nullptr || seat != 0)
	{
		return 0;
	}
	g_db.games.erase(g_db.games.begin() + (g - g_db.games.data()));
	Save();
	return 1;
}

// The creator starts a waiting game once the other player has joined or accepted.
EXPORT int32_t NetworkLaunchGame(uint32_t gameID)
{
	int seat;
	Game* g = LocalGame(gameID, GAMESTATE_STAGING, seat);
	if (g == nullptr || seat != 0 || g->seats[1].state != USERSTATE_READY)
	{
		return 0;
	}
	Launch(*g);
	Save();
	return 1;
}

// A quick match request is matched with a waiting one of another player that wants the same game
// (scenario, cards, influence, time, compatible sides, ratings within both ranges); the two are
// then put in a game that starts at once. Otherwise the request waits maxWaitTime seconds.
EXPORT int32_t NetworkRequestMatchmaking(uint32_t startPlayerTimer, uint32_t maxRatingRange, uint32_t maxWaitTime, const void* pGameParameters, uint32_t gameParameterSize)
{
	Sync();
	User* me = LocalUser();
	int reply = NETMSG_MATCHMAKING_FAILED;
	if (me != nullptr)
	{
		int64_t now = Now();
		auto& requests = g_db.requests;
		requests.erase(std::remove_if(requests.begin(), requests.end(), [&](const MatchRequest& r) { return r.expires <= now; }), requests.end());
		std::string params = Bytes(pGameParameters, gameParameterSize);
		GameParameters mine = Params(params);
		int type = StatsType(mine);
		auto match = std::find_if(requests.begin(), requests.end(), [&](const MatchRequest& r)
		{
			GameParameters theirs = Params(r.params);
			const User* other = FindUser(r.userID);
			int spread = other != nullptr ? std::abs(other->stats[type].rating - me->stats[type].rating) : 0;
			return other != nullptr && r.userID != me->id && r.secondsPerPlayer == startPlayerTimer && theirs.scenario == mine.scenario &&
				theirs.additionalCardFlags == mine.additionalCardFlags && theirs.additionalInfluence == mine.additionalInfluence &&
				(theirs.chooseSidesMethod == CHOOSE_SIDES_RANDOM || mine.chooseSidesMethod == CHOOSE_SIDES_RANDOM || theirs.chooseSidesMethod != mine.chooseSidesMethod) &&
				(r.ratingRange == 0 || spread <= (int)r.ratingRange) && (maxRatingRange == 0 || spread <= (int)maxRatingRange);
		});
		if (std::count_if(requests.begin(), requests.end(), [&](const MatchRequest& r) { return r.userID == me->id; }) >= k_maxMatchRequests)
		{
			reply = NETMSG_MATCHMAKING_TOO_MANY_OPEN;
		}
		else if (match != requests.end())
		{
			// The waiting player creates the game; a side he left to chance is the one the other did not want.
			GameParameters theirs = Params(match->params);
			if (theirs.chooseSidesMethod == CHOOSE_SIDES_RANDOM && mine.chooseSidesMethod != CHOOSE_SIDES_RANDOM)
			{
				theirs.chooseSidesMethod = mine.chooseSidesMethod == CHOOSE_SIDES_CREATOR_US ? CHOOSE_SIDES_CREATOR_USSR : CHOOSE_SIDES_CREATOR_US;
			}
			uint32_t hostID = match->userID;
			requests.erase(match);
			Game& g = NewGame(hostID, Bytes(&theirs, sizeof theirs), startPlayerTimer);
			g.seats[1].id = me->id;
			Launch(g);
			reply = NETMSG_MATCHMAKING_SUCCESS;
		}
		else
		{
			MatchRequest r;
			r.id = g_db.nextRequestID++;
			r.userID = me->id;
			r.secondsPerPlayer = startPlayerTimer;
			r.ratingRange = maxRatingRange;
			r.expires = now + maxWaitTime;
			r.params = params;
			requests.push_back(r);
			reply = NETMSG_MATCHMAKING_SUCCESS;
		}
		Save();
	}
	Push(Event_MatchmakingReply, reply);
	return reply == NETMSG_MATCHMAKING_SUCCESS;
}

// The local user's waiting quick match requests as the game lists show them: the request id, the
// game wanted, the time per player, the rating range (currentTurnPlayerIndex) and the seconds left
// before it expires (player1Timer).
EXPORT int32_t NetworkGetMatchmakingGames(ShortSaveStruct* pGames, int32_t maxGames)
{
	Sync();
	int32_t count = 0;
	int64_t now = Now();
	for (const MatchRequest& r : g_db.requests)
	{
		if (count < maxGames && r.userID == g_localUser && r.expires > now)
		{
			Game g;
			g.id = r.id;
			g.params = r.params;
			g.secondsPerPlayer = r.secondsPerPlayer;
			g.seats[0].id = r.userID;
			pGames[count] = Summary(g);
			pGames[count].currentTurnPlayerIndex = (int32_t)r.ratingRange;
			pGames[count++].player1Timer = (uint32_t)(r.expires - now);
		}
	}
	return count;
}

EXPORT int32_t NetworkDeleteMatchmakingGame(uint32_t requestID)
{
	Sync();
	auto& requests = g_db.requests;
	auto r = std::find_if(requests.begin(), requests.end(), [&](const MatchRequest& m) { return m.id == requestID && m.userID == g_localUser; });
	if (r == requests.end())
	{
		return 0;
	}
	requests.erase(r);
	Save();
	return 1;
}

//------------------------------------------------------------------------
// Playing: resume, timers, forfeit, the end of a game, rematch

// Makes a started game of the local user the engine's current game: its set-up, then every
// decision taken in it so far.
EXPORT void NetworkResumeGame(int32_t gameIndex)
{
	Sync();
	Game* g = FindGame((uint32_t)gameIndex);
	if (g == nullptr || SeatOf(*g, g_localUser) < 0 || g->state < GAMESTATE_PLAYING)
	{
		return;
	}
	AppPlayerData players[2] = {};
	for (int i = 0; i < 2; ++i)
	{
		const User* u = FindUser(g->seats[i].id);
		players[i].id = (int32_t)u->id;
		CopyString(players[i].name, u->name);
		players[i].userAvatars[0] = (uint16_t)u->avatar0;
		players[i].userAvatars[1] = (uint16_t)u->avatar1;
		players[i].userRatings[0] = (uint16_t)u->stats[0].rating;
		players[i].userRatings[1] = (uint16_t)u->stats[1].rating;
		players[i].playerType = u->id == g_localUser ? 0 : k_onlineRemotePlayerType;
		players[i].networkPlayerState = g->seats[i].state;
		players[i].networkPlayerTimer = (int32_t)TimeLeft(*g, i);
	}
	g_currentGame = g->id;
	g_appliedMoves = g->moves.size();
	g_forfeitApplied = false;
	g_replaying = true;
	g_replayStatusSet = false;
	std::vector<Move> moves = g->moves;
	OnlineEngine_StartGame(g->id, Params(g->params), players, g->seed);
	for (const Move& m : moves)
	{
		OnlineEngine_ApplyMove(m.playerID, m.option, m.data, m.withData, 1);
	}
	g_replaying = false;
	if (g_replayStatusSet && ApplyStatus(*g, g_replayStatus))
	{
		Save();
	}
	DeliverMoves();
}

EXPORT int32_t NetworkGetGameStartingTimer(uint32_t gameID)
{
	Sync();
	const Game* g = FindGame(gameID);
	return g != nullptr ? (int32_t)g->secondsPerPlayer : 0;
}

EXPORT int32_t NetworkGetGamePlayerTimers(uint32_t gameID, PlayerTimers* pTimers)
{
	Sync();
	const Game* g = FindGame(gameID);
	if (g == nullptr)
	{
		return 0;
	}
	for (int i = 0; i < 2; ++i)
	{
		FillTimer(pTimers->timers[i], g->seats[i].id, TimeLeft(*g, i));
	}
	return 2;
}

// bLastPlayer 0: the local user gives up a game being played, which the other player wins.
// bLastPlayer 1: the local user closes a game the other player has forfeited.
EXPORT int32_t NetworkForfeitGame(uint32_t gameID, int32_t bLastPlayer)
{
	Sync();
	Game* g = FindGame(gameID);
	int seat = g != nullptr ? SeatOf(*g, g_localUser) : -1;
	if (seat < 0 || (bLastPlayer ? g->state < GAMESTATE_COMPLETED : g->state != GAMESTATE_PLAYING))
	{
		return 0;
	}
	if (bLastPlayer)
	{
		FinishSeat(*g, seat);
	}
	else
	{
		CompleteGame(*g, g->seats[1 - seat].id, g_localUser);
	}
	Save();
	return 1;
}

// The local user is done with the finished current game.
EXPORT void NetworkGameFinished()
{
	Sync();
	Game* g = FindGame(g_currentGame);
	int seat = g != nullptr ? SeatOf(*g, g_localUser) : -1;
	if (seat >= 0 && g->state == GAMESTATE_COMPLETED)
	{
		FinishSeat(*g, seat);
		Save();
	}
	g_currentGame = 0;
}

EXPORT int32_t NetworkGetGameResultData(uint32_t gameID, NetworkGameResultData* pData, int32_t maxDataSize)
{
	Sync();
	const Game* g = FindGame(gameID);
	if (g == nullptr || !g->resultsValid || maxDataSize < (int32_t)sizeof(NetworkGameResultData))
	{
		return 0;
	}
	for (int i = 0; i < 2; ++i)
	{
		pData->result_player_data[i] = { g->seats[i].id, g->seats[i].initialRating, g->seats[i].updatedRating };
	}
	return 1;
}

// Asks the other player of a finished game for another one with the same set-up; if he already
// asked, accepts his.
EXPORT void NetworkRematchGame(uint32_t gameID)
{
	Sync();
	Game* g = FindGame(gameID);
	int seat = g != nullptr ? SeatOf(*g, g_localUser) : -1;
	if (seat < 0 || g->state < GAMESTATE_COMPLETED)
	{
		return;
	}
	for (Game& r : g_db.games)
	{
		if (r.rematchOf == gameID && r.state == GAMESTATE_STAGING && r.seats[1].id == g_localUser && r.seats[1].state == USERSTATE_INVITED)
		{
			r.seats[1].state = USERSTATE_READY;
			Save();
			return;
		}
	}
	uint32_t opponentID = g->seats[1 - seat].id;
	std::string params = g->params;
	Game& r = NewGame(g_localUser, params, g->secondsPerPlayer);
	r.rematchOf = gameID;
	r.seats[1].id = opponentID;
	r.seats[1].state = USERSTATE_INVITED;
	Save();
}

//------------------------------------------------------------------------
// Chat: one channel per game, for its players

EXPORT uint32_t NetworkGetLastChatMessageIndex(uint32_t channelID)
{
	Sync();
	const Game* g = FindGame(channelID);
	return g != nullptr ? (uint32_t)g->chat.size() : 0;
}

EXPORT uint32_t NetworkGetChatPosition(uint32_t channelID)
{
	Sync();
	const Game* g = FindGame(channelID);
	auto read = g != nullptr ? g->chatRead.find(g_localUser) : std::map<uint32_t, uint32_t>::const_iterator();
	return g != nullptr && read != g->chatRead.end() ? read->second : 0;
}

EXPORT void NetworkSubmitChatPosition(uint32_t channelID, uint32_t chatPositionIndex)
{
	Sync();
	Game* g = FindGame(channelID);
	if (g != nullptr && SeatOf(*g, g_localUser) >= 0)
	{
		g->chatRead[g_localUser] = std::min<uint32_t>(chatPositionIndex, (uint32_t)g->chat.size());
		Save();
	}
}

EXPORT void NetworkSubmitChatMessage(uint32_t channelID, uint32_t chatLength, const char* chatMessage)
{
	Sync();
	Game* g = FindGame(channelID);
	if (g != nullptr && SeatOf(*g, g_localUser) >= 0)
	{
		g->chat.push_back({ g_localUser, std::string(Str(chatMessage), 0, chatLength) });
		Save();
	}
}

// Messages firstMessageIndex (1-based) on, at most maxMessageCount and maxDataSize bytes of them.
EXPORT uint32_t NetworkGetChatChannelMessageList(uint32_t channelID, uint32_t firstMessageIndex, uint32_t maxMessageCount, NetworkChatMessage* pData, int32_t maxDataSize)
{
	Sync();
	const Game* g = FindGame(channelID);
	uint32_t count = 0;
	for (uint32_t index = std::max(firstMessageIndex, 1u); g != nullptr && index <= g->chat.size() && count < maxMessageCount &&
		(count + 1) * sizeof(NetworkChatMessage) <= (size_t)maxDataSize; ++index)
	{
		const ChatLine& line = g->chat[index - 1];
		NetworkChatMessage& message = pData[count++];
		message = {};
		message.messageIndex = index;
		message.userID = line.userID;
		if (const User* u = FindUser(line.userID))
		{
			CopyString(message.userName, u->name);
		}
		CopyString(message.message, line.text);
	}
	return count;
}

//------------------------------------------------------------------------
// OnlineBridge.h: the engine's calls during the current online game

void OnlineServer_SubmitMove(uint32_t playerID, int32_t optionIndex, uint32_t data, int32_t bWithData)
{
	Sync();
	Game* g = FindGame(g_currentGame);
	if (g != nullptr && g->state == GAMESTATE_PLAYING)
	{
		g->moves.push_back({ playerID, optionIndex, data, bWithData });
		Save();
	}
}

void OnlineServer_ReportStatus(const OnlineGameStatus& status)
{
	if (g_replaying)
	{
		g_replayStatus = status;
		g_replayStatusSet = true;
		return;
	}
	Sync();
	Game* g = FindGame(g_currentGame);
	if (g != nullptr && ApplyStatus(*g, status))
	{
		Save();
	}
}

int32_t OnlineServer_GetPlayerTimer(uint32_t playerID, GamePlayerTimer* pTimer)
{
	Sync();
	const Game* g = FindGame(g_currentGame);
	int seat = g != nullptr ? SeatOf(*g, playerID) : -1;
	if (seat < 0)
	{
		return 0;
	}
	FillTimer(*pTimer, playerID, TimeLeft(*g, seat));
	return 1;
}
