// A player of the current game (TwilightLib.GetGamePlayerInfo). Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct GamePlayerInfo
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public string displayName;
	public int avatarIndex0;				// avatar as USSR
	public int avatarIndex1;				// avatar as USA
	public int forfeit;
}
