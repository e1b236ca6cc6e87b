/*
 * The version shown on the main menu: the version of the game's scripts.
 */
public class VersionManager
{
	public static VersionManager instance = new VersionManager();

	public string GetVersionTextString()
	{
		return "Version " + typeof(VersionManager).Assembly.GetName().Version.ToString(3);
	}
}
