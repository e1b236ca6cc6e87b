/*
 * Holds the side values the bidding results use (GameEvent.BiddingResult bid sides): the engine's
 * superpower codes, 0 being neither side.
 */
public class ETwilightEnums
{
	public enum ESuperpower
	{
		SUPERPOWER_SOVIET	= 1,
		SUPERPOWER_US		= 2,
	}
}
