/*
 * Drives the influence marker of one map location from the count of a single side. Each setter
 * stores the counts and writes the number into both that side's base and control labels. It then
 * shows either the base or the control marker, depending on whether the side holds control. The
 * full setters also hide the other side's markers and the zero marker. The "Only" setters touch
 * just their own side's objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericInfluence : MonoBehaviour 
{
	public GameObject m_USSRInfluenceBase;
	public GameObject m_USSRInfluenceControl;
	public GameObject m_USInfluenceBase;
	public GameObject m_USInfluenceControl;

	public Text m_USSRInfluenceBaseText;
	public Text m_USSRInfluenceControlText;
	public Text m_USInfluenceBaseText;
	public Text m_USInfluenceControlText;

	public GameObject m_ZeroInfluence;

	/// <summary>
	/// Holds the count last passed to a setter. Every setter zeroes the other side's count, so at
	/// most one of the two is nonzero. SetOff leaves both counts as they were.
	/// </summary>
	private int m_USSRInfluence;
	public int USSRInfluence
	{
		get { return m_USSRInfluence; }
	}
	
	private int m_USInfluence;
	public int USInfluence
	{
		get { return m_USInfluence; }
	}

	/// <summary>
	/// Hides every marker without resetting the stored counts. The zero marker is optional here and
	/// is skipped when unassigned.
	/// </summary>
	public void SetOff()
	{
		m_USSRInfluenceBase.SetActive( false );
		m_USSRInfluenceControl.SetActive( false );
		m_USInfluenceBase.SetActive( false );
		m_USInfluenceControl.SetActive( false );

		if ( m_ZeroInfluence != null )
		{
			m_ZeroInfluence.SetActive( false );
		}
	}

	/// <summary>
	/// Only this side's markers change. The US markers and the zero marker keep whatever state they
	/// had, even though the US count is set to 0. A count of 0 or less hides both USSR markers.
	/// </summary>
	public void SetInfluenceUSSROnly( int influence, bool bControl )
	{
		m_USSRInfluence = influence;
		m_USInfluence = 0;

		if ( influence > 0 )
		{
			// Both labels are written so that a later change of control state already shows the
			// right number.
			m_USSRInfluenceBaseText.text = influence.ToString();
			m_USSRInfluenceControlText.text = influence.ToString();
			
			// For example, (3, true) shows the control marker labelled "3" and hides the base
			// marker, while (3, false) does the reverse.
			m_USSRInfluenceBase.SetActive( !bControl );
			m_USSRInfluenceControl.SetActive( bControl );
		}
		else
		{
			m_USSRInfluenceBase.SetActive( false );
			m_USSRInfluenceControl.SetActive( false );
		}
	}

	public void SetInfluenceUSAOnly( int influence, bool bControl )
	{
		m_USSRInfluence = 0;
		m_USInfluence = influence;

		if ( influence > 0 )
		{
			m_USInfluenceBaseText.text = influence.ToString();
			m_USInfluenceControlText.text = influence.ToString();

			m_USInfluenceBase.SetActive( !bControl );
			m_USInfluenceControl.SetActive( bControl );
		}
		else
		{
			m_USInfluenceBase.SetActive( false );
			m_USInfluenceControl.SetActive( false );
		}
	}

	/// <summary>
	/// Unlike the Only variant, this always shows a USSR marker, even for a count of 0 or a
	/// negative count.
	/// </summary>
	public void SetInfluenceUSSR( int influence, bool bControl )
	{
		m_USSRInfluence = influence;
		m_USInfluence = 0;

		m_USSRInfluenceBaseText.text = influence.ToString();
		m_USSRInfluenceControlText.text = influence.ToString();

		m_USSRInfluenceBase.SetActive( !bControl );
		m_USSRInfluenceControl.SetActive( bControl );

		m_USInfluenceBase.SetActive( false );
		m_USInfluenceControl.SetActive( false );
		
		if ( m_ZeroInfluence != null )
		{
			m_ZeroInfluence.SetActive( false );
		}
	}

	/// <summary>
	/// The US mirror of SetInfluenceUSSR. A marker is shown for any count, and the USSR and zero
	/// markers are hidden.
	/// </summary>
	public void SetInfluenceUSA( int influence, bool bControl )
	{
		m_USSRInfluence = 0;
		m_USInfluence = influence;
		
		m_USInfluenceBaseText.text = influence.ToString();
		m_USInfluenceControlText.text = influence.ToString();

		m_USInfluenceBase.SetActive( !bControl );
		m_USInfluenceControl.SetActive( bControl );

		m_USSRInfluenceBase.SetActive( false );
		m_USSRInfluenceControl.SetActive( false );

		if ( m_ZeroInfluence != null )
		{
			m_ZeroInfluence.SetActive( false );
		}
	}

	/// <summary>
	/// Clears both counts and shows only the zero marker.
	/// </summary>
	public void SetZeroInfluence()
	{
		m_USSRInfluence = 0;
		m_USInfluence = 0;
		
		if ( m_ZeroInfluence != null )
		{
			m_ZeroInfluence.SetActive( true );
		}

		m_USSRInfluenceBase.SetActive( false );
		m_USSRInfluenceControl.SetActive( false );
		m_USInfluenceBase.SetActive( false );
		m_USInfluenceControl.SetActive( false );
		
		if ( m_ZeroInfluence != null )
		{
			m_ZeroInfluence.SetActive( true );
		}
	}
}
