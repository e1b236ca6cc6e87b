/*
 * Names of engine moves that tutorial steps script. Each is the selection hint of the game option
 * through which the engine makes that move.
 */
public class MoveControl
{
	public enum EMoveAPI : ushort
	{
		COUNTRY_ADD_INFLUENCE_SHOWMOVE	= SelectionHint.PLACE_INFLUENCE_COUNTRY,
		PROCESS_CARD_EVENTS				= SelectionHint.SELECT_HEADLINE_EVENT,
		PROCESS_CARD_REMOVE				= SelectionHint.SELECT_HEADLINE_EVENT,
	}
}
