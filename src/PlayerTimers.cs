/*
 * The clocks of an online game: the time per player a new game may be given (with its labels),
 * how such a time is shown, and the buffer TwilightLib.NetworkGetGamePlayerTimers fills with the
 * time each player has left. Mirrored by stubs/TwilightLib/NetworkTypes.h.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class PlayerTimers
{
	public const int k_maxPlayers = 2;

	// Seconds per player, and their labels.
	public static int[] s_playerTimerOptions = new int[] { 60 * 60, 60 * 60 * 2, 60 * 60 * 24, 60 * 60 * 24 * 3, 60 * 60 * 24 * 7, 60 * 60 * 24 * 14 };
	public static string[] s_playerTimerText = new string[] { "1 Hour", "2 Hours", "1 Day", "3 Days", "7 Days", "14 Days" };

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = k_maxPlayers)]
	public GamePlayerTimer[] timers;

	// Index of the option nearest to nGameTimeValue (the first of equally near ones).
	public static int GetClosestValue(int nGameTimeValue, int[] options)
	{
		int closest = 0;
		for (int i = 1; i < options.Length; ++i)
		{
			if (Math.Abs((long)options[i] - nGameTimeValue) < Math.Abs((long)options[closest] - nGameTimeValue))
			{
				closest = i;
			}
		}
		return closest;
	}

	// An offered time by its label; any other as "2d 5h", or "01:30:00" below a day.
	public static string GetTimeStringFromSeconds(int seconds_per_player)
	{
		int option = Array.IndexOf(s_playerTimerOptions, seconds_per_player);
		if (option >= 0)
		{
			return s_playerTimerText[option];
		}
		TimeSpan time = TimeSpan.FromSeconds(seconds_per_player);
		if (time.TotalDays >= 1)
		{
			return (int)time.TotalDays + "d " + time.Hours + "h";
		}
		return time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
	}
}
