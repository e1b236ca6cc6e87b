// One player of a new game, as TwilightLib.StartGame / StartTutorial take them.
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct AppPlayerData
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public ushort[] userAvatars;			// [0] as USSR, [1] as USA
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public ushort[] userRatings;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public string name;
	public int id;
	public int playerType;					// 0 local, 1 second local player, 2 AI
	public int aiDifficultyLevel;
	public int networkPlayerState;
	public int networkPlayerTimer;
}
