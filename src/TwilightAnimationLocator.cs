/*
 * Extends AnimationLocator with inspector-set options for card hiding, drag handling, display
 * state and scale, and turns its child cards face-down or face-up when visibility to the local
 * player changes.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class TwilightAnimationLocator : AnimationLocator
{
	#region Attributes

	[SerializeField]
	private bool m_bHidden;

	[SerializeField]
	private bool m_bVisibleToLocalPlayer;

	[SerializeField]
	private bool m_bInterceptHorizontalCardDrag;

	[SerializeField]
	private ETwilightCardDragType m_CardDragType;		// on mouse up, where to put the card?

	[SerializeField]
	private ETwilightCardDisplayState m_CardDisplayState = ETwilightCardDisplayState.DISPLAY_HALF;

	[SerializeField]
	private float m_CardDisplayScale = 1f;

	#endregion

	#region Properties

	/// <summary>
	/// Example: with m_bHidden true and m_bVisibleToLocalPlayer false this returns true; setting
	/// either flag the other way makes it false.
	/// </summary>
	public bool IsHiddenToLocalPlayer()
	{ return m_bHidden && !m_bVisibleToLocalPlayer; }

	public bool InterceptHorizontalCardDrag()
	{ return m_bInterceptHorizontalCardDrag; }

	public ETwilightCardDisplayState GetCardDisplayState()
	{ return m_CardDisplayState; }

	public float GetCardDisplayScale()
	{ return m_CardDisplayScale; }

	public ETwilightCardDragType GetCardDragType()
	{ return m_CardDragType; } 

	#endregion


	public void SetVisibleToLocalPlayer(bool bVisible)
	{
		// Returning here when the value is unchanged skips walking the card hierarchy again.
		if( m_bVisibleToLocalPlayer == bVisible )
			return;

		m_bVisibleToLocalPlayer = bVisible;
		bool bHidden = IsHiddenToLocalPlayer();

		// GetComponentsInChildren searches this object and all of its descendants, not just direct
		// children, and by default skips inactive objects.
		TwilightCard[] cards = GetComponentsInChildren<TwilightCard>( );
		foreach( TwilightCard card in cards )
		{
			card.DisplayCardBack( bHidden );
		}
	}
}
