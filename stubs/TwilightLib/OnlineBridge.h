// OnlineBridge.h - the internal interface between the online server (Network.cpp) and the rules
// engine (Game*.cpp) for games played online.
//
// An online game is kept on the server as its set-up (parameters, the two players, the dice seed)
// and the list of every decision taken in it. A client plays it by starting the game from that
// set-up and replaying the decisions; the engine, being driven only by the seed and the decisions,
// reaches the same state on every client. Player ids in an online game are the players' online
// user ids. Only the local user's decisions are made here; the engine waits for the other
// player's, which the server hands over as they arrive.

#pragma once

#include "TwilightTypes.h"

// AppPlayerData::playerType of the other (remote) player of an online game. The local player has
// playerType 0. The engine makes no decisions for a remote player and asks no one for them: it
// waits until OnlineEngine_ApplyMove brings them.
constexpr int32_t k_onlineRemotePlayerType = 3;

// The state of the current online game as the engine sees it.
struct OnlineGameStatus
{
	int32_t turnNumber;				// 0 during set-up
	int32_t actionRound;			// 0 during the headline phase
	int32_t phasingSuperpower;		// superpower code of the phasing player (1 USSR, 2 USA, 0 none)
	uint32_t decisionPlayerFlags;	// bit i: players[i] of OnlineEngine_StartGame has a decision pending
	uint32_t ussrPlayerID;			// the USSR player's id, 0 while sides are not decided
	int32_t gameOver;				// nonzero once the game has ended
	uint32_t winnerPlayerID;		// the winner's id when gameOver, 0 for a draw
};

//------------------------------------------------------------------------
// Implemented by the engine (Game*.cpp), called by the server.

// Makes the online game gameID the current game, as StartGame(params, 2, players, seed) does, with
// players[0] the game's creator and players[1] the other player (GameParameters::chooseSidesMethod
// as in StartGame: 1 players[0] takes the US, 0 the USSR, 2 random, 3 bid). Afterwards
// GetIsOnlineGame() is 1, GetCurrentGameID() is gameID, and GetLocalPlayerIndex() and friends name
// the player with playerType 0.
void OnlineEngine_StartGame(uint32_t gameID, const GameParameters& params, const AppPlayerData players[2], uint32_t seed);

// Hands one decision of player playerID to the current online game, as if that player had called
// SelectGameOption(optionIndex) (bWithData 0) or SelectGameOptionWithData(optionIndex, data).
// bReplay 1: an old decision, replayed right after OnlineEngine_StartGame to rebuild the game as a
// resumed game (LoadProgress records while replaying, then progress 2.0). bReplay 0: a new decision
// of the remote player; the engine goes on and shows it like any move. The decisions of the two
// players that were pending at the same time (the headline) may come in another order than the one
// in which this client applied them.
void OnlineEngine_ApplyMove(uint32_t playerID, int32_t optionIndex, uint32_t data, int32_t bWithData, int32_t bReplay);

// The player playerID has forfeited the current online game: end it as a win of the other player
// by forfeit (GameOver win_type GAME_ENDED_BY_FORFEIT).
void OnlineEngine_PlayerForfeited(uint32_t playerID);

//------------------------------------------------------------------------
// Implemented by the server (Network.cpp), called by the engine during the current online game.

// A decision of the local player, once it is final (after CommitTemporaryMoveBuffer where the move
// buffer is used), in the order the engine applied them. Not for the decisions that came in through
// OnlineEngine_ApplyMove.
void OnlineServer_SubmitMove(uint32_t playerID, int32_t optionIndex, uint32_t data, int32_t bWithData);

// The game's status after each change of it (a new decision pending, sides set, the game over).
// The server runs the players' clocks and rates the game with it.
void OnlineServer_ReportStatus(const OnlineGameStatus& status);

// The remaining time of player playerID of the current online game (for GetGamePlayerTimer).
// Returns 0 when there is no such player.
int32_t OnlineServer_GetPlayerTimer(uint32_t playerID, GamePlayerTimer* pTimer);
