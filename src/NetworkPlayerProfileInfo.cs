/*
 * A player's online profile: name, avatars, ratings and results for standard games (_std) and
 * for the other scenarios (_alt), games in progress, and the results against the local user
 * (TwilightLib.NetworkRemotePlayerProfile / NetworkLocalPlayerProfile).
 * Mirrored by stubs/TwilightLib/NetworkTypes.h.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public class NetworkPlayerProfileInfo
{
	[StructLayout(LayoutKind.Sequential)]
	public struct GameTypeStats
	{
		public ushort userRating;
		public int completedGames;
		public int forfeits;
		public int wins_us;
		public int losses_us;
		public int wins_ussr;
		public int losses_ussr;
	}

	public const int k_maxNameLength = 64;

	public int userID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = k_maxNameLength)]
	public string displayName;
	public ushort userAvatar0;				// avatar as USSR
	public ushort userAvatar1;				// avatar as USA
	public GameTypeStats userGameTypeStats_std;
	public GameTypeStats userGameTypeStats_alt;
	public int inProgressGames;
	public int wins_vs;						// the local user's wins against this player
	public int losses_vs;					// and losses
}
