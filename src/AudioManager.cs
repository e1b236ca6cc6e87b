/*
 * Music settings: which music blocks play, saved by the settings menu as "Option_AudioBlocks".
 */
public class AudioManager
{
	public enum BlockType
	{
		BT_ALL = 0,
		BT_OLDSCHOOL = 1,
		BT_TURNZERO = 2
	}
}
