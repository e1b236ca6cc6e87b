/*
 * The scenarios a game is created with (GameParameters.scenario), the values of GameData.EScenario;
 * UI_QuickMatch checks a saved choice against them. GameWorld.CreateMap shows the China space only
 * in a LATE_WAR game, and China is a country of the board only in the Chinese Civil War (the
 * engine's scenario 1), so LATE_WAR names that game.
 */
public enum EScenario
{
	STANDARD			= (int)GameData.EScenario.STANDARD_GAME,
	CHINESE_CIVIL_WAR	= (int)GameData.EScenario.EARLY_WAR_SHORT_GAME,
	LATE_WAR			= CHINESE_CIVIL_WAR,
	LATE_WAR_SHORT_GAME	= (int)GameData.EScenario.LATE_WAR_SHORT_GAME,
	TURN_ZERO			= (int)GameData.EScenario.TURN_ZERO_SHORT_GAME,
}
