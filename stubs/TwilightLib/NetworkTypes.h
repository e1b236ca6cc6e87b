// NetworkTypes.h - the online protocol between the C# scripts and TwilightLib's online client.
// Mirrors, field for field, the marshaled C# network types in src/ (NetworkEvent.cs,
// NetworkGameResultData.cs, NetworkPlayerProfileInfo.cs, FriendInfo.cs, PlayerTimers.cs,
// Popup_Chat.ChatMessage) and the values of the C# network enums. The C# side is the source of
// truth: change both together. The game lists are runs of ShortSaveStruct (TwilightTypes.h).
//
// CALLING PROTOCOL (as the C# callers use it; see also TwilightTypes.h, General)
//  - Requests (login, create/join game, matchmaking, friend changes, profile, game list refresh,
//    online status) are answered by NetworkEvents that NetworkUpdate(pEvents, maxEvents) hands out
//    on a later call: it writes at most maxEvents records and returns how many it wrote.
//  - NetworkJoinGame(gameIndex) and NetworkResumeGame(gameIndex) take a game id (the callers pass
//    ShortSaveStruct.gameID). Chat channel ids are game ids.
//  - List reads (NetworkGetFriendsList, NetworkGetAvailableGames, NetworkGetActiveGames,
//    NetworkGetChatChannelMessageList) write whole records only and return their count;
//    NetworkGetGamePlayerTimers fills one PlayerTimers and returns the number of timers in it.

#pragma once

#include "TwilightTypes.h"

// NetworkEvent.EventType
enum ENetworkEventType : int32_t
{
	Event_Connected					= 1,	// data: local user id
	Event_ConnectFailed				= 2,	// data: EConnectError
	Event_CreateGameReply			= 3,	// data: ECreateGameError
	Event_JoinGameReply				= 4,	// data: EJoinGameError
	Event_MatchmakingReply			= 5,	// data: ECreateMatchmakingError
	Event_AvailableGamesRefreshed	= 6,	// data: number of games listed
	Event_FriendRequestReply		= 7,	// data: EUpdateFriendReply
	Event_UpdatedPlayerProfile		= 8,	// data: user id
	Event_UpdatedOnlineStatus		= 9,	// data: user id
};

// Network.EConnectError
enum EConnectError : int32_t
{
	E_CONNECT_BAD_LOGIN		= 1,	// no account with that e-mail, or a wrong password
	E_CONNECT_EMAIL_IN_USE	= 2,
	E_CONNECT_NAME_IN_USE	= 3,
	E_CONNECT_INVALID		= 4,	// an empty e-mail, password or user name
};

// ECreateGameError, EJoinGameError, ECreateMatchmakingError, EUpdateFriendReply
enum ECreateGameError : int32_t { NETMSG_CREATE_GAME_SUCCESS = 0, NETMSG_CREATE_GAME_PENDING = 1, NETMSG_CREATE_GAME_FAILED = 2, NETMSG_CREATE_TOO_MANY_OPEN = 3 };
enum EJoinGameError : int32_t { NETMSG_JOIN_GAME_SUCCESS = 0, NETMSG_JOIN_GAME_PENDING = 1, NETMSG_JOIN_GAME_MISSING = 2, NETMSG_JOIN_GAME_FULL = 3, NETMSG_JOIN_GAME_DISCONNECTED = 4 };
enum ECreateMatchmakingError : int32_t { NETMSG_MATCHMAKING_SUCCESS = 0, NETMSG_MATCHMAKING_PENDING = 1, NETMSG_MATCHMAKING_FAILED = 2, NETMSG_MATCHMAKING_TOO_MANY_OPEN = 3 };
// NetworkAddFriendFromUsername returns 0 when the reply follows as an event, else the reply itself.
enum EUpdateFriendReply : int32_t { E_UPDATE_FRIEND_PENDING = 0, E_UPDATE_FRIEND_ADDED = 1, E_UPDATE_FRIEND_REMOVED = 2, E_UPDATE_FRIEND_DUPLICATE = 3, E_UPDATE_FRIEND_NOT_FOUND = 4, E_UPDATE_FRIEND_FAILED = 5 };

// eNetworkUsersPlayerOnlineStatus and PlayerOnlineStatus (NetworkGetUserOnlineStatus)
enum EOnlineStatus : int32_t { ONLINE_STATUS_UNKNOWN = 0, ONLINE_STATUS_OFFLINE = 1, ONLINE_STATUS_ACTIVE = 2, ONLINE_STATUS_AWAY = 3 };

// EOnlineSuperpower: a side index (GameData::PlayerData::superpower), UNKNOWN before sides are set.
enum EOnlineSuperpower : int32_t { ONLINE_SUPERPOWER_USSR = 0, ONLINE_SUPERPOWER_US = 1, ONLINE_SUPERPOWER_UNKNOWN = -1 };

// UIP_GameSlot.ENetworkGameState, ENetworkUserState and PlayerSide (ShortSaveStruct fields)
enum ENetworkGameState : int32_t { GAMESTATE_OFFLINE = 0, GAMESTATE_STAGING = 1, GAMESTATE_PLAYING = 2, GAMESTATE_COMPLETED = 3, GAMESTATE_ARCHIVED = 4 };
enum ENetworkUserState : int32_t { USERSTATE_OFFLINE = 0, USERSTATE_READY = 1, USERSTATE_INVITED = 2, USERSTATE_PLAYING = 3, USERSTATE_FORFEIT = 4, USERSTATE_FINISHED = 5 };
enum EPlayerSide : int32_t { PLAYERSIDE_UNKNOWN = 0, PLAYERSIDE_USSR = 1, PLAYERSIDE_US = 2 };

// EChooseSidesMethod as GameParameters::chooseSidesMethod carries it
enum EChooseSides : int32_t { CHOOSE_SIDES_CREATOR_USSR = 0, CHOOSE_SIDES_CREATOR_US = 1, CHOOSE_SIDES_RANDOM = 2, CHOOSE_SIDES_BID = 3 };

constexpr int k_networkNameLength = 64;		// NetworkPlayerProfileInfo.k_maxNameLength
constexpr int k_chatMessageLength = 256;	// Popup_Chat.k_maxMessageLength

// NetworkEvent.cs
struct NetworkEvent
{
	int32_t eventType;		// ENetworkEventType
	int32_t eventData;
};

// NetworkGameResultData.cs: the rating change of both players of a finished game.
struct NetworkGameResultData
{
	struct ResultPlayerData
	{
		uint32_t userID;
		int32_t initialRating;
		int32_t updatedRating;
	};
	ResultPlayerData result_player_data[2];
};

// NetworkPlayerProfileInfo.cs. _std: standard scenario games, _alt: the other scenarios.
struct NetworkPlayerProfileInfo
{
	struct GameTypeStats
	{
		uint16_t userRating;
		int32_t completedGames;
		int32_t forfeits;
		int32_t wins_us;
		int32_t losses_us;
		int32_t wins_ussr;
		int32_t losses_ussr;
	};
	int32_t userID;
	char displayName[k_networkNameLength];
	uint16_t userAvatar0;		// avatar as USSR
	uint16_t userAvatar1;		// avatar as USA
	GameTypeStats userGameTypeStats_std;
	GameTypeStats userGameTypeStats_alt;
	int32_t inProgressGames;
	int32_t wins_vs;			// the local user's wins against this user
	int32_t losses_vs;			// and losses
};

// FriendInfo.cs
struct FriendInfo
{
	uint32_t userID;
	char displayName[k_networkNameLength];
	int32_t userAvatar0;
	int32_t userAvatar1;
	uint16_t userRating;		// standard rating
};

// PlayerTimers.cs: the remaining time of each player of a game.
struct PlayerTimers
{
	GamePlayerTimer timers[2];
};

// Popup_Chat.ChatMessage
struct NetworkChatMessage
{
	uint32_t messageIndex;		// 1-based position in the channel
	uint32_t userID;
	char userName[k_networkNameLength];
	char message[k_chatMessageLength];
};

static_assert(sizeof(NetworkEvent) == 8, "NetworkEvent");
static_assert(sizeof(NetworkGameResultData) == 24, "NetworkGameResultData");
static_assert(sizeof(NetworkPlayerProfileInfo) == 140, "NetworkPlayerProfileInfo");
static_assert(sizeof(FriendInfo) == 80, "FriendInfo");
static_assert(sizeof(PlayerTimers) == 32, "PlayerTimers");
static_assert(sizeof(NetworkChatMessage) == 328, "NetworkChatMessage");
