/*
 * Shows the turn number, its war period and the current action round, and redraws only after
 * SetNeedsUpdate marks it dirty. Update retries each frame until the TwilightStruggle object and
 * its GameWorld exist. It then passes the turn, action round, phasing player and end-of-turn flag
 * to the two public display methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_TurnTrack : MonoBehaviour
{
	public GameObject	m_ActionRoundText;
	public GameObject	m_TurnTrackText;
	public GameObject[]	m_TurnTrackNumbersLeftTop;
	public GameObject[]	m_TurnTrackNumbersLeftBottom;
	public GameObject[]	m_TurnTrackNumbersRightTop;
	public GameObject[]	m_TurnTrackNumbersRightBottom;

	private bool		m_bNeedsUpdate = true;

	void Update()
	{
		if ( m_bNeedsUpdate )
		{
			GameObject gameObj;
			gameObj = GameObject.Find( "/TwilightStruggle" );
			if (gameObj == null) return;

			TwilightStruggle script = gameObj.GetComponent<TwilightStruggle>();
			if (script == null) return;

			GameWorld gw = script.m_GameWorld;
			if (gw == null) return;

			UpdateTurnTrackDisplay( gw.m_Turn );
			UpdateActionRoundDisplay( gw.m_ActionRound, gw.m_PhasingPlayer, gw.m_EndOfTurn );

			m_bNeedsUpdate = false;
		}
	}

	public void SetNeedsUpdate()		{ m_bNeedsUpdate = true; }

	public void UpdateTurnTrackDisplay( int turn_number )
	{
		if ( m_TurnTrackText != null )
		{
			Text txtComp = m_TurnTrackText.GetComponent<Text>();
			if ( txtComp != null )
			{
				// Turn 0 reads SETUP. Turns 1-3 are EARLY WAR, 4-7 MID WAR and 8 onward LATE WAR,
				// so turn 4 reads "TURN 4: MID WAR".
				if ( turn_number == 0 )
					txtComp.text = "SETUP";
				else
					txtComp.text = "TURN " + turn_number.ToString() + ( turn_number < 4 ? ": EARLY WAR" : ( turn_number > 7 ? ": LATE WAR" : ": MID WAR" ) );
			}
		}

		// Each array holds one object per digit, and only the object at the digit's index stays
		// active: turn 10 activates index 1 of both left arrays and index 0 of both right arrays.
		int left_digit = ( ( turn_number / 10 ) % 10 );
		for ( int idx = 0; idx < m_TurnTrackNumbersLeftTop.Length; ++idx )
		{
			if ( m_TurnTrackNumbersLeftTop[idx] == null )
				continue;

			m_TurnTrackNumbersLeftTop[idx].SetActive( ( left_digit == idx ) );
		}

		for ( int idx = 0; idx < m_TurnTrackNumbersLeftBottom.Length; ++idx )
		{
			if ( m_TurnTrackNumbersLeftBottom[idx] == null )
				continue;

			m_TurnTrackNumbersLeftBottom[idx].SetActive( ( left_digit == idx ) );
		}

		int right_digit  = ( turn_number % 10 );
		for ( int idx = 0; idx < m_TurnTrackNumbersRightTop.Length; ++idx )
		{
			if ( m_TurnTrackNumbersRightTop[idx] == null )
				continue;

			m_TurnTrackNumbersRightTop[idx].SetActive( ( right_digit == idx ) );
		}

		for ( int idx = 0; idx < m_TurnTrackNumbersRightBottom.Length; ++idx )
		{
			if ( m_TurnTrackNumbersRightBottom[idx] == null )
				continue;

			m_TurnTrackNumbersRightBottom[idx].SetActive( ( right_digit == idx ) );
		}

	}

	public void UpdateActionRoundDisplay( int action_round, int phasing_player, int end_of_turn )
	{
		if ( m_ActionRoundText == null )
			return;

		Text txtComp = m_ActionRoundText.GetComponent<Text>();
		if ( txtComp == null )
			return;

		string action_round_string = "";

		// A nonzero end-of-turn flag overrides the round. Otherwise -1 reads Setup, 0 reads
		// Headline, and round 3 with the Soviet phasing player reads "AR 3: USSR". A phasing
		// player that matches neither superpower gets no suffix.
		if ( end_of_turn != 0 )
		{
			action_round_string = "End of Turn";
		}
		else
		{
			if ( action_round == -1 ) action_round_string = "Setup";
			else if ( action_round == 0 ) action_round_string = "Headline";
			else
			{
				action_round_string = "AR " + action_round.ToString();
				if ( phasing_player == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET )	action_round_string += ": USSR";
				else if ( phasing_player == (int)ETwilightEnums.ESuperpower.SUPERPOWER_US ) action_round_string += ": US";
			}
		}

		txtComp.text = action_round_string;
	}
}
