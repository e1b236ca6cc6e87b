/*
 * Base of a card on screen (TwilightCard): its card instance id (GameOptions.k_gameObjectInstanceIDOffset
 * plus the card's index) and the hook where a card type connects its animation and drag callbacks
 * when the CardManager has made it.
 */
using UnityEngine;

public abstract class CardObject : MonoBehaviour
{
	private int m_CardInstanceID;

	public static GameObject CreateFromPrefab(GameObject cardPrefab)
	{
		return (cardPrefab != null) ? Instantiate(cardPrefab) : null;
	}

	public int GetCardInstanceID()
	{
		return m_CardInstanceID;
	}

	internal void SetCardInstanceID(int cardInstanceID)
	{
		m_CardInstanceID = cardInstanceID;
	}

	public abstract void SetupCallbacks();
}
