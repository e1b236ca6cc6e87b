/*
 * The popups of the game screen, as the PopupManager knows them. The numbers are part of the game's
 * data: the tutorial steps wait for a popup to open or close by its value (1 coup, 2 realignment,
 * 4 space race, 18 to 23 the turn, round, DEFCON, end of turn and headline announcements).
 */
public enum EPopups
{
	NONE = 0,
	COUP = 1,
	REALIGN = 2,
	WAR = 3,
	SPACE_RACE = 4,
	SCORING = 5,
	DEFCON = 6,
	TRAP = 7,
	YES_NO = 8,
	RESULTS = 9,
	BIDDING = 10,
	TURN_ZERO = 11,
	DETAILS_DEFCON = 12,
	DETAILS_SPACE_RACE = 13,
	DETAILS_TURN_TRACK = 14,
	DETAILS_FINAL_SCORING = 15,
	DETAILS_GAME_OVER = 16,
	DETAILS_REMATCH = 17,
	ANNOUNCE_TURN = 18,
	ANNOUNCE_ROUND_USSR = 19,
	ANNOUNCE_ROUND_USA = 20,
	ANNOUNCE_DEFCON = 21,
	ANNOUNCE_ENDTURN = 22,
	ANNOUNCE_HEADLINE = 23,
	ANNOUNCE_RESHUFFLE = 24
}
