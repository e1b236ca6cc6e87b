/*
 * Reply of the server to adding or removing a friend (NetworkEvent Event_FriendRequestReply).
 * Network.AddFriendFromUsername returns 0 when the reply follows as an event, else the reply.
 */
public enum EUpdateFriendReply
{
	E_UPDATE_FRIEND_ADDED = 1,
	E_UPDATE_FRIEND_REMOVED = 2,
	E_UPDATE_FRIEND_DUPLICATE = 3,
	E_UPDATE_FRIEND_NOT_FOUND = 4,
	E_UPDATE_FRIEND_FAILED = 5,
}
