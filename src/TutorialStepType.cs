/*
 * The kind of a tutorial step. DrawCardFromDeck, SetupAction, OpponentAction and DieRollResult
 * steps script the engine (deck order, the player's setup, the AI's moves, the dice); TextPopup,
 * UserAction, Wait and the OpponentAction steps that wait for the AI are the steps the player
 * goes through on screen.
 */
public enum TutorialStepType
{
	DrawCardFromDeck,
	SetupAction,
	OpponentAction,
	DieRollResult,
	TextPopup,
	UserAction,
	Wait,
}
