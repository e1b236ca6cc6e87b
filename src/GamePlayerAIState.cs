// Whether a computer player is deciding, and how far (TwilightLib.GetGamePlayerAIState).
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerAIState
{
	public int isAIThinking;				// 1 while deciding
	public float aiThinkingPercentage;		// 0-100
}
