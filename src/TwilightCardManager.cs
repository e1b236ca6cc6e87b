/*
 * Loads one art set of card prefabs into a table indexed by card definition, then builds cards
 * from it: an instance ID becomes a definition index, whose prefab is instantiated and given the
 * shared back, glow overlays and game reference. Start must run before any create call. In-play
 * cards come from their own prefab, get ability IDs read through the native library, and hold a
 * temporary source card.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class TwilightCardManager : CardManager {

	/// <summary>
	/// Slot N holds the prefab for definition index N; slots whose definition has no loaded prefab
	/// stay null.
	/// </summary>
	private GameObject[] m_CardPrefabs;

	[SerializeField]
	private GameObject m_Prefab_CardBack;

	[SerializeField]
	private GameObject m_Prefab_GlowFull;

	[SerializeField]
	private GameObject m_Prefab_GlowHalf;

	[SerializeField]
	private GameObject m_Prefab_CardInPlay;

	[SerializeField]
	private Sprite m_IconBackground_USSR;

	[SerializeField]
	private Sprite m_IconBackground_USA;

	void Start()
	{
		TwilightCardDefinitions.CreateDefinitions();

		// Now load the selected art set.
		InAppPurchaseWrapper iap = GameObject.Find("/InAppPurchase Manager").GetComponent<InAppPurchaseWrapper>();
		int cardTypeSetting = PlayerPrefs.GetInt("Option_CardType", 0);
		// Any nonzero setting loads the deluxe folder; a stored 1 without the purchased content is
		// reset to 0 and saved.
		if ((cardTypeSetting == 1) && (int)iap.IsUnlockedContent("twilight.collectorcardart") == (int)InAppPurchaseConstants.Purchased.NON_PURCHASED)
		{
			// User doesn't have this content, default to standard cards.
			cardTypeSetting = 0;
			PlayerPrefs.SetInt("Option_CardType", 0);
		}
		// The tutorial forces the standard set for this session only; the stored preference is
		// left unchanged.
		if (TwilightLib.GetIsTutorialGame())
		{
			cardTypeSetting = 0;
		}
		UnityEngine.Object[] prefabs = Resources.LoadAll((cardTypeSetting == 0) ? "Cards/Standard" : "Cards/Deluxe", typeof(GameObject));
		m_CardPrefabs = new GameObject[prefabs.Length + 10];      // Extra room in the array accomodates 'Card_END' at the end (the array ends after this card) ... 'Card_Invalid' in the middle ... and 'Card_TempaoraryCardInPlay' at the end.

		for (int i = 0; (i < prefabs.Length); i++)
		{
			GameObject card = (GameObject)prefabs[i];
			// The first character of the asset name is dropped before the lookup; names that match
			// no definition give a negative index and are skipped.
			int cardIndex = TwilightCardDefinitions.GetCardIndexFromPrefabName(card.name.Remove(0, 1));
			if (cardIndex >= 0)
			{
				m_CardPrefabs[cardIndex] = card;
			}
		}
		prefabs = null;

		// With the local array cleared, loaded assets not kept in m_CardPrefabs have no remaining
		// references, so this call can unload them.
		Resources.UnloadUnusedAssets();
	}

	void OnDestroy()
	{
		m_CardPrefabs = null;
		Resources.UnloadUnusedAssets();
	}

	public GameObject CreateCardFromDefinitionIndex(int definitionIndex)
	{
		TwilightCardDefinition cardDefinition = TwilightCardDefinitions.GetCardDefinition(definitionIndex);

		if (cardDefinition == null)
		{
			return null;
		}

		GameObject newCard = TwilightCard.CreateFromPrefab(m_CardPrefabs[definitionIndex]);
		if (newCard == null)
		{
			return null;
		}

		TwilightCard twilightCard = newCard.GetComponent<TwilightCard>();

		if (twilightCard != null)
		{
			twilightCard.name = "Card: " + cardDefinition.Name;
			twilightCard.DefinitionIndex = definitionIndex;

			TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
			twilightCard.m_TS = twilightStruggle;

			twilightCard.MergeCardbackFromPrefab(m_Prefab_CardBack);
			twilightCard.MergeCardGlowFullFromPrefab(m_Prefab_GlowFull);
			twilightCard.MergeCardGlowHalfFromPrefab(m_Prefab_GlowHalf);

			twilightCard.ShowHalfCard(1.0f);
		}

		return newCard;
	}

	public void SetCardIconBackground(TwilightCard card, EPlayer playerSuperpower)
	{
		if (card == null)
		{
			return;
		}

		// USSR uses its own frame; any other player value falls through to the USA frame. A
		// missing sprite leaves the card unchanged.
		Sprite frame = (playerSuperpower == EPlayer.USSR) ? m_IconBackground_USSR : m_IconBackground_USA;
		if (frame == null)
		{
			return;
		}

		card.SetIconBackground(frame, playerSuperpower);
	}

	public void SetCardIconBackground(TwilightCardInPlay cardinplay, EPlayer playerSuperpower)
	{
		if (cardinplay == null)
		{
			return;
		}

		TwilightCard card = cardinplay.GetSourceCard() as TwilightCard;

		if (card == null)
		{
			return;
		}

		SetCardIconBackground(card, playerSuperpower);
	}

	public override GameObject CreateCard(int cardInstanceID, string cardName)
	{
		// Instance IDs are offset from definition indices, e.g. an ID of
		// k_gameObjectInstanceIDOffset + 5 builds definition 5.
		GameObject newCard = CreateCardFromDefinitionIndex(cardInstanceID - GameOptions.k_gameObjectInstanceIDOffset);
		if (newCard != null)
		{
			FinishCreateCard(newCard, cardInstanceID);
		}

		return newCard;
	}

	public GameObject CreateTemporaryCard(int cardInstanceID)
	{
		return CreateCard(cardInstanceID, "Card: " + cardInstanceID);
	}

	public override GameObject CreateCardFromInstanceID(int instanceID)
	{
		GameObject newCard = null;

		newCard = CreateCard(instanceID, "Card: " + instanceID);

		if (newCard != null)
		{
			// Only this path records the card in m_MasterCardList under its instance ID;
			// CreateTemporaryCard and CreateCard leave it unregistered.
			m_MasterCardList.Add(instanceID, newCard);
		}

		return newCard;
	}

	public TwilightCardInPlay CreateCardInPlay(int cardinplay_instance_id, int sourcecard_instance_id)
	{
		if (m_Prefab_CardInPlay == null)
		{
			return null;
		}

		GameObject realobj = GameObject.Instantiate(m_Prefab_CardInPlay);
		if (realobj == null)
		{
			return null;
		}

		TwilightCardInPlay realobjTCIP = realobj.GetComponent<TwilightCardInPlay>();
		if (realobjTCIP == null)
		{
			return null;
		}

		// Get the card in play data, and update the card_in_play object.

		byte[] array = new byte[256];
		// The buffer is pinned so the native call can write into it at a fixed address, with 256
		// as its byte limit.
		GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
		IntPtr pointer = handle.AddrOfPinnedObject();

		TwilightLib.GetInstanceData((int)GameOptions.InstanceType.CardInPlay, cardinplay_instance_id, pointer, 256);

		// PtrToStructure copies the bytes into a managed struct, so the pinned buffer is no longer
		// needed once the ability IDs are read.
		GameData.CardInPlayData newdata = (GameData.CardInPlayData)Marshal.PtrToStructure(pointer, typeof(GameData.CardInPlayData));

		realobjTCIP.SetCardInPlayInstanceID(cardinplay_instance_id);
		for (int i = 0; i < newdata.ability_count; ++i)
		{
			realobjTCIP.AddAbilityInstance(newdata.ability_instance_id_list[i]);
		}

		// A pinned handle is never collected on its own; it must be freed here or the buffer stays
		// fixed in memory.
		handle.Free();

		// Create the temporary source card that was put into play, and associate it with the card_in_play prefab.

		GameObject source_card = CreateTemporaryCard(sourcecard_instance_id);
		if (source_card != null)
		{
			TwilightCard source_card_T = source_card.GetComponent<TwilightCard>();
			if (source_card_T != null)
			{
				realobj.name = "[In Play] " + source_card_T.name;
				realobjTCIP.SetSourceCard(source_card_T);
				source_card_T.MakeFacedown(false);
				// With an AnimationLocator the source card is placed through it; otherwise it is
				// parented directly, keeping its local transform.
				AnimationLocator locator = realobjTCIP.GetComponent<AnimationLocator>();
				if (locator != null)
				{
					locator.PlaceAnimateObject(source_card_T.GetComponent<AnimateObject>(), true, false, false);
				}
				else
				{
					source_card_T.transform.SetParent(realobjTCIP.transform, false);
				}

				source_card.SetActive(true);
			}
		}
		return realobjTCIP;
	}
}
