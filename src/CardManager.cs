/*
 * Keeps the game's card objects: m_MasterCardList maps a card instance id to its object, and
 * GetCardFromInstanceID creates a card the first time it is asked for (through the subclass's
 * CreateCardFromInstanceID). CreateCard makes a card object without listing it (temporary cards,
 * the source cards of cards in play); FinishCreateCard gives a new card its instance id and
 * callbacks and keeps it hidden until it is placed somewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CardManager : MonoBehaviour
{
	public Dictionary<int, GameObject> m_MasterCardList = new Dictionary<int, GameObject>();

	public abstract GameObject CreateCard(int cardInstanceID, string cardName);

	public abstract GameObject CreateCardFromInstanceID(int instanceID);

	public void FinishCreateCard(GameObject newCard, int cardInstanceID)
	{
		CardObject card = newCard.GetComponent<CardObject>();
		card.SetCardInstanceID(cardInstanceID);
		card.SetupCallbacks();
		newCard.SetActive(false);
	}

	public GameObject GetCardFromInstanceID(int instanceID, bool bCreate = true)
	{
		GameObject card;
		if (!m_MasterCardList.TryGetValue(instanceID, out card) && bCreate)
		{
			card = CreateCardFromInstanceID(instanceID);
		}
		return card;
	}
}
