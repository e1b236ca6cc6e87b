/*
 * Kinds of places a card or marker animates between; with an instance id (a player, a country,
 * a card in play) they name an AnimationLocator registered with the AnimationManager. The rules
 * engine sends these numbers in its card animation events, and the tutorial waits for animations
 * by them. 13 to 16 are taken by the Turn Zero locators (statecraft card, crisis discard, crisis
 * card, crisis results) that their popups register by number.
 */
public enum EAnimationLocator
{
	DRAW = 1,
	HAND = 2,
	DISCARD = 3,
	COMBAT_OR_EVENT_CARD = 4,
	REMOVED = 5,
	EVENTEFFECT = 6,
	REVEALEDCARD = 7,
	HEADLINECARD = 8,
	ANNOUNCEMENTCARD = 9,
	CARDINPLAY = 10,
	COUNTRY = 11,
	VICTORY_POINTS = 12
}
