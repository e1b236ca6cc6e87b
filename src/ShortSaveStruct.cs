// Summary of a saved or online game: the engine hands one to the save callback (TwilightStruggle.OnSaveData
// stores it with BinaryFormatter as the short save file), and the online game lists are made of them.
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System;
using System.Runtime.InteropServices;

[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct ShortSaveStruct
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
	public string bellevoHeader;
	public int saveFileVersionNumber;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public string player1Name;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public string player2Name;
	public int player1Side;					// UIP_GameSlot.PlayerSide
	public int player2Side;
	public int player1State;				// offline: 0 none, 1 human, 2 AI; online: ENetworkUserState
	public int player2State;
	public int gameID;
	public uint useOptionalCards;			// GameParameters.additionalCardFlags
	public int scenario;
	public int chooseSidesMethod;
	public int additionalInfluence;
	public int roundNumber;					// offline: turn; online: turn << 4 | round
	public int decisionPlayerFlags;			// bit 0 player 1, bit 1 player 2 to decide
	public int currentTurnPlayerIndex;
	public int worldDataVersion;
	public int savedDataSize;
	public int player1ID;
	public int player2ID;
	public int player1Rating;
	public int player2Rating;
	public uint player1Timer;
	public int updateTime;					// seconds
	public int gameState;
	public uint packedPlayerCount;			// joined | required << 16
	public ushort player1Avatar0;
	public ushort player1Avatar1;
	public ushort player2Avatar0;
	public ushort player2Avatar1;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
	public string bellevoFooter;
}
