/*
 * The state of a piece of paid content. Content that is not owned is NOT_AVAILABLE whatever it is
 * called (locked, or waiting to be bought in the store), so every check for "not bought" sees the
 * same value.
 */
public enum EUnlockedContent
{
	NOT_AVAILABLE		= 0,
	Locked				= NOT_AVAILABLE,
	PENDINGUNLOCK		= NOT_AVAILABLE,
	AVAILABLE			= 1,		// bought
	AVAILABLE_REWARD	= 2,		// unlocked by a reward code
}
