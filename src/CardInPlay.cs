/*
 * Base of a card in play (TwilightCardInPlay): a lasting effect on the board with its own instance
 * id, shown by the card that put it in play. Card types decide how it shows whether its abilities
 * can be used now.
 */
using UnityEngine;

public abstract class CardInPlay : MonoBehaviour
{
	public CardObject m_SourceCard;

	private int m_CardInPlayInstanceID;

	public int GetCardInPlayInstanceID()
	{
		return m_CardInPlayInstanceID;
	}

	public void SetCardInPlayInstanceID(int cardinplay_instance_id)
	{
		m_CardInPlayInstanceID = cardinplay_instance_id;
	}

	public CardObject GetSourceCard()
	{
		return m_SourceCard;
	}

	public void SetSourceCard(CardObject sourceCard)
	{
		m_SourceCard = sourceCard;
	}

	public abstract void UpdateSelectionState();
}
