/*
 * Why a game ended, as the engine reports it (GameEvent.GameOver); Tutorial.TUTORIAL_GAME_END_TYPE
 * numbers the same causes alike.
 */
public enum GameOverType
{
	VictoryPoints		= 1,
	EuropeControl		= 2,
	FinalScoring		= 3,
	DEFCON				= 4,
	HeldCards			= 5,
	CubanMissileCrisis	= 6,
	Wargames			= 7,
	Forfeit				= 8,
}
