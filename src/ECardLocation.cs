/*
 * Where a card is. The engine lists the cards of the first five locations (DECK to USHAND) through
 * InstanceProperty.CARD_LOCATION + location; the headlines and the cards in play come by their own
 * calls. USHAND follows USSRHAND (the China card goes to USSRHAND + superpower code - 1) and
 * USAHEADLINE is the last one.
 */
public enum ECardLocation
{
	NONE			= -1,
	DECK			= 0,
	DISCARDED		= 1,
	REMOVED			= 2,
	USSRHAND		= 3,
	USHAND			= 4,
	INPLAY			= 5,
	USSRHEADLINE	= 6,
	USAHEADLINE		= 7,
}
