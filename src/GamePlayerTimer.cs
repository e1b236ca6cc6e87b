// A player's remaining time (TwilightLib.GetGamePlayerTimer, and the online timer lists).
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerTimer
{
	public uint userID;
	public int timerHours;
	public int timerMinutes;
	public int timerSeconds;
}
