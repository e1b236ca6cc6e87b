/*
 * Shows a victory point badge on whichever side a signed value favors: USSR for negative values,
 * US for positive ones.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

public class MarkerVictoryPoints : MonoBehaviour
{
	public GameObject	m_VictoryPointsBase_USSR;
	public TMP_Text		m_VictoryPointsText_USSR;

	public GameObject	m_VictoryPointsBase_US;
	public TMP_Text		m_VictoryPointsText_US;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Hides both badges without changing their text.
	/// </summary>
	public void SetOff()
	{
		if ( m_VictoryPointsBase_USSR != null )
			m_VictoryPointsBase_USSR.SetActive( false );

		if ( m_VictoryPointsBase_US != null )
			m_VictoryPointsBase_US.SetActive( false );

	}

	/// <summary>
	/// Zero hides both badges and leaves both texts untouched. For -3 the USSR badge shows "+3";
	/// the value is negated only when the USSR text exists.
	/// </summary>
	public void SetVictoryPoints( int vp )
	{
		if ( m_VictoryPointsBase_USSR != null )
			m_VictoryPointsBase_USSR.SetActive( vp < 0 );

		if ( m_VictoryPointsBase_US != null )
			m_VictoryPointsBase_US.SetActive( vp > 0 );

        if (vp < 0)
        {
            if ( m_VictoryPointsText_USSR != null )
            {
                vp = -vp;
                m_VictoryPointsText_USSR.text = "+" + vp.ToString();
            }
        }
		else if (vp > 0 && m_VictoryPointsText_US != null)
		{
			m_VictoryPointsText_US.text = "+" + vp.ToString();
		}	
	}
}
