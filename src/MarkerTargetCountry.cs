/*
 * Shows at most one target icon per marker, picked from either the USSR or the US array.
 */
using UnityEngine;

public class MarkerTargetCountry : MonoBehaviour
{
	public GameObject[]		m_TargetIcons_USSR;
	public GameObject[]		m_TargetIcons_US;

	private GameObject		m_ActiveTargetIcon;

	/// <summary>
	/// iconIndex is 1-based, so 1 selects element 0. The current icon is always hidden first, so an
	/// index below 1 or past the end of the array just clears the marker.
	/// </summary>
	public void SetTargetIcon( bool bUSSR, int iconIndex )
	{
		if ( m_ActiveTargetIcon != null )
		{
			m_ActiveTargetIcon.SetActive( false );
			m_ActiveTargetIcon = null;
		}

		if ( iconIndex < 1 )
			return;

		GameObject target = null;

		if ( bUSSR )
		{
			if ( m_TargetIcons_USSR != null && iconIndex <= m_TargetIcons_USSR.Length )
				target = m_TargetIcons_USSR[ iconIndex - 1 ];
		}
		else
		{
			if ( m_TargetIcons_US != null && iconIndex <= m_TargetIcons_US.Length )
				target = m_TargetIcons_US[ iconIndex - 1 ];
		}

		if ( target != null )
		{
			target.SetActive( true );
			m_ActiveTargetIcon = target;
		}
	}

}
