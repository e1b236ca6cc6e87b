// A player's hand as the HUD shows it (TwilightLib.GetGamePlayerHandState).
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerHandState
{
	public int handCardCount;
	public int chinaCardFaceUp;				// 1 when holding the China card face up
	public int chinaCardFaceDown;			// 1 when holding it face down
}
