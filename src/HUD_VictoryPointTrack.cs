/*
 * Shows the victory point track as a magnitude, the leading side and a tint. It redraws when
 * SetNeedsUpdate marks it dirty and the GameWorld can be found.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_VictoryPointTrack : MonoBehaviour
{

	public Color		m_ColorEven;
	public Color		m_ColorUSSR;
	public Color		m_ColorUS;

	public GameObject	m_VPCounterText;
	public GameObject	m_VPLeaderText;
	public GameObject	m_VPColorTint;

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

			UpdateVictoryPointTrackDisplay( gw.m_VPTrack );

			m_bNeedsUpdate = false;
		}
	}

	public void SetNeedsUpdate()		{ m_bNeedsUpdate = true; }


	public void UpdateVictoryPointTrackDisplay( int vp_track )
	{
		if ( m_VPCounterText != null )
		{
			Text txtComp = m_VPCounterText.GetComponent<Text>();
			if ( txtComp != null )
			{
				// Negative values mean the USSR leads and positive values mean the US leads. For
				// example, -7 shows "07" with USSR, 12 shows "12" with US, and 0 shows "00" with
				// EVEN.
				int score = ( vp_track < 0 )? -vp_track : vp_track;
				string score_string = score.ToString();
				txtComp.text = score_string.PadLeft( 2, '0' );
			}
		}
		
		if ( m_VPLeaderText != null )
		{
			Text txtComp = m_VPLeaderText.GetComponent<Text>();
			if ( txtComp != null )
			{
				txtComp.text = ( vp_track == 0 ) ? "EVEN" : ( ( vp_track < 0 ) ? "USSR" : "US" );
			}
		}

		if ( m_VPColorTint != null )
		{
			Image icon = m_VPColorTint.GetComponent<Image>();
			if ( icon != null )
			{
				if ( vp_track == 0 )
					icon.color = m_ColorEven;
				else if ( vp_track < 0 )
					icon.color = m_ColorUSSR;
				else
					icon.color = m_ColorUS;
			}
		}

	}


}
