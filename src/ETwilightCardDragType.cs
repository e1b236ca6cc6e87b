/*
 * When a card in a locator may be dragged: while the engine offers it, always, or never.
 */
public enum ETwilightCardDragType
{
	Selectable,
	Always,
	Never,
}
