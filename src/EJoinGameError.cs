/*
 * Reply of the server to joining an open online game (NetworkEvent Event_JoinGameReply).
 */
public enum EJoinGameError
{
	NETMSG_JOIN_GAME_SUCCESS = 0,
	NETMSG_JOIN_GAME_PENDING = 1,
	NETMSG_JOIN_GAME_MISSING = 2,
	NETMSG_JOIN_GAME_FULL = 3,
	NETMSG_JOIN_GAME_DISCONNECTED = 4,
}
