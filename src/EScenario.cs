/*
 * The scenarios a game is created with (GameParameters.scenario), the values of GameData.EScenario.
 */
public enum EScenario
{
	STANDARD			= (int)GameData.EScenario.STANDARD_GAME,
	CHINESE_CIVIL_WAR	= (int)GameData.EScenario.EARLY_WAR_SHORT_GAME,
	LATE_WAR			= (int)GameData.EScenario.LATE_WAR_SHORT_GAME,
	TURN_ZERO			= (int)GameData.EScenario.TURN_ZERO_SHORT_GAME,
}
