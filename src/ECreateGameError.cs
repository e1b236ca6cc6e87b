/*
 * Reply of the server to a new online game (NetworkEvent Event_CreateGameReply).
 */
public enum ECreateGameError
{
	NETMSG_CREATE_GAME_SUCCESS = 0,
	NETMSG_CREATE_GAME_PENDING = 1,
	NETMSG_CREATE_GAME_FAILED = 2,
	NETMSG_CREATE_TOO_MANY_OPEN = 3,
}
