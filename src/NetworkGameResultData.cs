/*
 * The rating change of both players of a finished online game
 * (TwilightLib.NetworkGetGameResultData). Mirrored by stubs/TwilightLib/NetworkTypes.h.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct NetworkGameResultData
{
	[StructLayout(LayoutKind.Sequential)]
	public struct ResultPlayerData
	{
		public uint userID;
		public int initialRating;
		public int updatedRating;
	}

	public const int k_numPlayers = 2;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = k_numPlayers)]
	public ResultPlayerData[] result_player_data;
}
