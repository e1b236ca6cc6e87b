/*
 * Online status of a user as TwilightLib.NetworkGetUserOnlineStatus returns it.
 * Same values as PlayerOnlineStatus.
 */
public enum eNetworkUsersPlayerOnlineStatus
{
	E_NETWORKUSERSPLAYERONLINESTATUS_UNKNOWN = 0,
	E_NETWORKUSERSPLAYERONLINESTATUS_OFFLINE = 1,
	E_NETWORKUSERSPLAYERONLINESTATUS_ACTIVE = 2,
	E_NETWORKUSERSPLAYERONLINESTATUS_AWAY = 3,
}
