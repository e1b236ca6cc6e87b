/*
 * Which set of unlock flags an in-app purchase item opens: scenarios, additional cards, other
 * content or avatars.
 */
public enum EUnlockFlagType
{
	SCENARIO,
	ADDITIONAL_CARDS,
	CONTENT,
	AVATAR,
}
