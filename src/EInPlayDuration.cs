/*
 * How long a card stays in play. Never 0, so a GameEvent.CardInPlayStatus record can carry the
 * duration in its inplay field as well (GameWorld reads it from there when it lists the cards in play).
 */
public enum EInPlayDuration
{
	THIS_ROUND		= 1,
	THIS_TURN		= 2,
	PERMANENT		= 3,
}
