/*
 * The achievements. The engine reports some through GameEvent.AchievementData by these numbers.
 */
public enum EAchievements
{
	/// <summary>
	/// Each value is written out and they run from 0 here to 21 without a gap, so an achievement
	/// keeps its number even if members are reordered.
	/// </summary>
	WinTutorial							= 0,
	WinAgainstAI						= 1,
	LoseToAI							= 2,
	LoseToAIByFinalScoring				= 3,
	WinAnOnlineGame						= 4,
	WinAnOnlineGameWith300RatingDiff	= 5,
	WinAsUSA							= 6,
	WinAsUSSR							= 7,
	WinBy20VP							= 8,
	WinByFinalScoring					= 9,
	WinByEuropeControl					= 10,
	WinByDEFCON1						= 11,
	WinByCubanMissileCrisis				= 12,
	WinByWargames						= 13,
	WinInEarlyWar						= 14,
	WinAfterOppHas18VP					= 15,
	WinAfterMaxingSpaceRace				= 16,
	WinWithoutSpaceRaceAttempt			= 17,
	WinByVPWhenOppDominates4Regions		= 18,
	DominateAnyRegion					= 19,
	AdvanceSpaceRaceFirst				= 20,
	/// <summary>
	/// This is the highest value. There is no count member, so the 22 achievements number one more
	/// than this.
	/// </summary>
	Score8VPFromSoutheastAsiaScoring	= 21,
}
