/*
 * The layout a card shows: full, half, two halves side by side, or the small icon. A locator with
 * DISPLAY_UNKNOWN leaves a card's layout as it is.
 */
public enum ETwilightCardDisplayState
{
	DISPLAY_UNKNOWN,
	DISPLAY_FULL,
	DISPLAY_HALF,
	DISPLAY_DOUBLEHALF,
	DISPLAY_ICON,
}
