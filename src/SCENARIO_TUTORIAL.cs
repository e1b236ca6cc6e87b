/*
 * Tutorial step flags that show or hide the buttons of the coup popup. The realignment, space
 * race and scoring popups test the same bits by value.
 */
public enum SCENARIO_TUTORIAL : uint
{
	HIDE_CANCEL_COUP	= 0x10,
	HIDE_CHECK_COUP		= 0x20,
	HIDE_ROLL_COUP		= 0x80,
	SHOW_CHECK_COUP		= 0x200,
	SHOW_ROLL_COUP		= 0x800,
}
