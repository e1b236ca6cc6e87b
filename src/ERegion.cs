/*
 * The scoring regions, in the order of the score panels and the engine's region score arrays
 * (the engine's region index is this value + 1). Southeast Asia is last; NUM_REGIONS is the count.
 */
public enum ERegion
{
	EUROPE,
	ASIA,
	MIDDLE_EAST,
	AFRICA,
	CENTRAL_AMERICA,
	SOUTH_AMERICA,
	SOUTHEAST_ASIA,
	NUM_REGIONS
}
