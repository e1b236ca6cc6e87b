// Set-up of a game: given (pinned) to TwilightLib.StartGame and the network calls, read back with
// TwilightLib.GetGameParameters. Blittable. Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GameParameters
{
	public int scenario;					// GameData.EScenario
	public int chooseSidesMethod;			// EChooseSidesMethod
	public int additionalInfluence;			// > 0 for the US, < 0 for the USSR
	public uint additionalCardFlags;		// 1 optional cards, 2 promo pack 1, 4 promo pack 2, 8 alternate space race
}
