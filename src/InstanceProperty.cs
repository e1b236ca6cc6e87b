/*
 * What TwilightLib.GetInstanceList/GetInstanceData/GetHeadlineInstance are asked about. CARD_LOCATION
 * + an ECardLocation value (DECK to USHAND) asks for the cards in that location.
 */
public enum InstanceProperty
{
	PLAYER_INSTANCE,
	WORLD_INSTANCE,
	COUNTRY_INSTANCE,
	CARDINPLAY_INSTANCE,
	USSRHEADLINE_INSTANCE,
	USAHEADLINE_INSTANCE,
	RESOLVING_INSTANCE,
	REVEALED_INSTANCE,
	CARD_LOCATION,
}
