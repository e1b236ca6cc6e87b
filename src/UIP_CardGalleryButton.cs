/*
 * A thumbnail button of the card gallery: holds one card object (and the index of its gallery
 * entry) under the button, faded while another card is shown large.
 */
using UnityEngine;

public class UIP_CardGalleryButton : MonoBehaviour
{
	public GameObject m_Fade;

	private TwilightCard m_Card;
	private int m_Index;

	public void SetCard(TwilightCard card, int i)
	{
		ReleaseCard();
		m_Card = card;
		m_Index = i;
		card.transform.SetParent(transform, false);
		card.transform.localPosition = Vector3.zero;
	}

	public TwilightCard GetCard()
	{
		return m_Card;
	}

	public int GetIndex()
	{
		return m_Index;
	}

	// The button's card is its own copy, so it goes with it.
	public void ReleaseCard()
	{
		if (m_Card != null)
		{
			Destroy(m_Card.gameObject);
			m_Card = null;
		}
	}
}
