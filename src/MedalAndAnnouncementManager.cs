/*
 * Announcement settings, saved as "Option_Announcements": 0 shows announcements and closes them
 * on a timer, ANN_Pause waits for the player, ANN_None shows none.
 */
public class MedalAndAnnouncementManager
{
	public enum AnnouncementOption
	{
		ANN_Pause = 1,
		ANN_None = 2
	}
}
