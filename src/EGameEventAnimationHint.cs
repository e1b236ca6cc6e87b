// Flags of GameEvent.OutputEventAnimationCard.animation_event_hint. The second byte carries the
// card state the announcement banner shows (how the card is used + 1).
// Mirrored by stubs/TwilightLib/TwilightTypes.h.
public enum EGameEventAnimationHint
{
	COMBAT_OR_EVENT_CARD = 0x0001,
	ANNOUNCE_CARD = 0x0002,
	ANNOUNCE_OPPONENT_CARD = 0x0004,
	ANNOUNCE_OPPONENT_CARD__SHOW_STATUS = 0x0008,
	ANNOUNCE_OPPONENT_CARD__BYTE_SHIFT = 8,
	ANNOUNCE_OPPONENT_CARD__BYTE_MASK = 0xFF00,
	ANNOUNCE_OPPONENT_CARD__SHOW_COUP_STATUS = 2,	// card state (not a flag): played for a coup
}
