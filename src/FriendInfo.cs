/*
 * One entry of the local user's friend list (TwilightLib.NetworkGetFriendsList).
 * Mirrored by stubs/TwilightLib/NetworkTypes.h.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public class FriendInfo
{
	public uint userID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = NetworkPlayerProfileInfo.k_maxNameLength)]
	public string displayName;
	public int userAvatar0;
	public int userAvatar1;
	public ushort userRating;				// standard games rating
}
