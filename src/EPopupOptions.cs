/*
 * Game options a popup offers besides its own buttons, by the selection hint the rules engine
 * gives them: cancelling the scoring popup takes back the choice, and a pending trap brings the
 * trap popup back.
 */
public enum EPopupOptions : ushort
{
	Cancel_Settings = (ushort)GameData.EOptionSelectionHint.OPTION_HINT_CANCEL,
	Trap = (ushort)GameData.EOptionSelectionHint.OPTION_HINT_TRAP_CHOOSE_CARD
}
