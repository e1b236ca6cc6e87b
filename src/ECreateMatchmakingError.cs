/*
 * Reply of the server to a quick match request (NetworkEvent Event_MatchmakingReply).
 */
public enum ECreateMatchmakingError
{
	NETMSG_MATCHMAKING_SUCCESS = 0,
	NETMSG_MATCHMAKING_PENDING = 1,
	NETMSG_MATCHMAKING_FAILED = 2,
	NETMSG_MATCHMAKING_TOO_MANY_OPEN = 3,
}
