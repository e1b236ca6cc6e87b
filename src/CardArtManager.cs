/*
 * Card art settings, saved as "Option_CardType": 0 the standard cards, 1 the collector's art.
 */
public class CardArtManager
{
	public enum CardType
	{
		CT_STANDARD = 0
	}
}
