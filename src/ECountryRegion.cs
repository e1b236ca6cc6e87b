/*
 * The region of a country as bit flags, the bits the engine's region choices use (Chernobyl's log
 * gives Europe as 3 and Asia as 12). Austria and Finland are in both halves of Europe; the
 * Southeast Asian countries are in Asia and Southeast Asia.
 */
[System.Flags]
public enum ECountryRegion
{
	NONE				= 0,
	WESTERN_EUROPE		= 1 << 0,
	EASTERN_EUROPE		= 1 << 1,
	ASIA				= 1 << 2,
	SOUTHEAST_ASIA		= 1 << 3,
	MIDDLE_EAST			= 1 << 4,
	AFRICA				= 1 << 5,
	CENTRAL_AMERICA		= 1 << 6,
	SOUTH_AMERICA		= 1 << 7,
}
