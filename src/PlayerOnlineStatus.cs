/*
 * Online status of a user as the game slots show it (Network.GetUserOnlineStatus).
 * Same values as eNetworkUsersPlayerOnlineStatus.
 */
public enum PlayerOnlineStatus
{
	STATUS_UNKNOWN = 0,
	STATUS_OFFLINE = 1,
	STATUS_ONLINE = 2,
	STATUS_AWAY = 3,
}
