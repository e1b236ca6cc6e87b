/*
 * One event of the online client, as TwilightLib.NetworkUpdate writes it into its buffer: what
 * happened, and one value that goes with it (a reply code or a user id). Network hands each one to
 * the handlers added with AddNetworkEventHandler. Mirrored by stubs/TwilightLib/NetworkTypes.h.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class NetworkEvent
{
	public enum EventType
	{
		Event_Connected = 1,				// logged in; data: the local user id
		Event_ConnectFailed = 2,			// login or new account refused; data: Network.EConnectError
		Event_CreateGameReply = 3,			// data: ECreateGameError
		Event_JoinGameReply = 4,			// data: EJoinGameError
		Event_MatchmakingReply = 5,			// data: ECreateMatchmakingError
		Event_AvailableGamesRefreshed = 6,	// data: number of games listed
		Event_FriendRequestReply = 7,		// data: EUpdateFriendReply
		Event_UpdatedPlayerProfile = 8,		// data: the user id of the profile
		Event_UpdatedOnlineStatus = 9,		// data: the user id whose status is known
	}

	public EventType eventType;
	public int eventData;
}
