/*
 * Keeps the client-side copy of one game's state: the scalar track values, the location of every
 * card, the cards currently resolving, and the card-in-play icons. It also moves the matching
 * country and card GameObjects into the trays and displays that show them. Callers construct it,
 * call CreateMap once the scene is available, and then call Rebuild with the local player's ID.
 * Rebuild resets everything through Initialize and then re-reads the players, world, countries,
 * headlines, card locations and cards in play from the native TwilightLib into pinned byte
 * buffers. SetCardLocation is the single place that keeps m_CardLocation and the per-location
 * lists in step, so every card move should go through it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class GameWorld 
{
	public GameWorld(TwilightStruggle ts)
	{
        m_TS = ts;
        m_PlayerHUDs = new HUD_PlayerDisplay[2];
        // The left HUD is flagged as the USA display and the right HUD as the other side. Rebuild
        // later indexes this array by player-list position when the superpower is unknown.
        m_PlayerHUDs[0] = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/Player_L").GetComponent<HUD_PlayerDisplay>();
        m_PlayerHUDs[1] = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/Player_R").GetComponent<HUD_PlayerDisplay>();
        m_PlayerHUDs[0].SetIsUSADisplay(true);
        m_PlayerHUDs[1].SetIsUSADisplay(false);

        // Minus one marks the action round, phasing player and player IDs as not yet received;
        // DEFCON starts at 5 until Rebuild overwrites it.
        m_Turn = 0;
        m_ActionRound = -1;
        m_PhasingPlayer = -1;
        m_EndOfTurn = 0;
        m_VPTrack = 0;
        m_DefconLevel = 5;
        m_MilitaryOps = new int[2];
        m_SpaceRaceTrack = new int[2];
        m_CardsSpaced = new int[2];

        m_CountryObject = new GameObject[(int)ECountry.MAX];
        m_CardObject = new GameObject[(int)ECard.ENUM_SIZE];
        m_PlayerID = new int[2];
        for (int i = 0; i < 2; i++)
        {
            m_PlayerID[i] = -1;
        }

        m_CardLocation = new ECardLocation[(int)ECard.ENUM_SIZE];
        for (int i = 0; i < (int)ECard.ENUM_SIZE; i++)
        {
            m_CardLocation[i] = ECardLocation.NONE;
        }

        // Runs before CreateMap, which builds each country object through Country.Create.
        Country.CreateDefinitions();

        // One list per location, from 0 up to and including USAHEADLINE, so every ECardLocation
        // that SetCardLocation indexes must not exceed USAHEADLINE; NONE gets no list.
        m_CardList = new List<ECard>[(int)ECardLocation.USAHEADLINE + 1];
        for (int i = 0; i < (int)ECardLocation.USAHEADLINE + 1; i++)
        {
            m_CardList[i] = new List<ECard>();
        }
		m_CardInPlayList = new List<TwilightCardInPlay>();

        m_ResolvingCards = new List<ECard>();

        // The game parameters are copied once out of native memory; CreateMap reads the scenario
        // from this copy to decide whether China is shown.
        IntPtr dataPtr = TwilightLib.GetGameParameters();
        m_GameParameters = (GameParameters)Marshal.PtrToStructure(dataPtr, typeof(GameParameters));
    }

    public void	CreateMap()
	{
        // Create country objects - don't create COUNTRY_FIRST, COUNTRY_US or COUNTRY_USSR
        for (int i = 3; i < (int)ECountry.MAX; i++) 
        {
 		   	GameObject go = Country.Create(i);
			m_CountryObject[i] = go;

            // China's object is still created and stored, but it stays inactive in every scenario
            // except LATE_WAR.
            if( i == (int)ECountry.CHINA && m_GameParameters.scenario != (int)EScenario.LATE_WAR )
            {
                m_CountryObject[i].SetActive(false);
            }
		}


		// Create card objects, but don't attach them to anything yet
		TwilightCardManager twilightCardManager = m_TS.GetComponent<TwilightCardManager>();
        // Card slot 0 is left null. Card i is looked up by instance ID
        // k_gameObjectInstanceIDOffset + i, and the same offset is subtracted again wherever
        // Rebuild turns instance IDs back into ECard values.
        for (int i = 1; i < (int)ECard.ENUM_SIZE; ++i)
        {
            m_CardObject[i] = twilightCardManager.GetCardFromInstanceID(GameOptions.k_gameObjectInstanceIDOffset + i, true);
	    }
   	}

    public void Initialize()
    {
		for (int i = 0; i < (int)ECardLocation.USAHEADLINE + 1; i++)
		{
			m_CardList[i].Clear();
		}
        m_ResolvingCards.Clear();
        // Set all the cards to the unitialized location and force them to the limbo box so they don't remain parented to anything
        for (int i = 1; i < (int)ECard.ENUM_SIZE; i++)
        {
            // Passing NONE with forced parenting moves every existing card object into the limbo
            // tray. Cards whose object is null return early inside SetCardLocation and keep
            // whatever location entry they had before.
            SetCardLocation((ECard)i, ECardLocation.NONE, true);
        }
    }

    public GameObject GetCardObject(ECard e_card)
    {
        return m_CardObject[(int)e_card];
    }

    // Set forceSetParent true if we need to force this change made by the server
    public void PushResolveCard(ECard e_card, bool bForceSetParent)
    {
        // Duplicates are allowed, and PopResolveCard removes only one entry, so a card pushed
        // twice counts as resolving until it has been popped twice.
        m_ResolvingCards.Add(e_card);

        if( bForceSetParent )
        {
            GameObject go = m_CardObject[(int)e_card];
            if (go != null)
            {
                // If we're currently dragging it don't change the parent
                TwilightCard card = go.GetComponent<TwilightCard>();
                // A card the user is dragging stays in the list but is not reparented into the
                // resolving tray.
                if (card != null && !card.IsCurrentlyDragging())
                {
                    go.SetActive(true);
                    AnimateObject ao = go.GetComponent<AnimateObject>();
                    if (ao != null)
                    {
                        m_TS.m_ResolvingCardsTray.PlaceAnimateObject(ao, false, false, false);
                    }
                }
            }
        }
    }

    public void PopResolveCard(ECard e_card)
    {
        m_ResolvingCards.Remove(e_card);

        GameObject go = m_CardObject[(int)e_card];
        // The card is moved back to limbo only if it still sits in the resolving tray, so a card
        // that something else has already moved stays where it is.
        if (go != null && go.transform.parent == m_TS.m_ResolvingCardsTray.transform)
        {
            // put it back in limbo if it is still in the resolving card tray
            AnimateObject ao = go.GetComponent<AnimateObject>();
            if (ao != null)
            {
                m_TS.m_CardLimbo.PlaceAnimateObject(ao, false, false, false);
            }
        }
    }

    public bool CardIsResolving(ECard e_card)
    {
        return m_ResolvingCards.Contains(e_card);
    }


    // ECard Location
    public void PushRevealedCard(ECard e_card, bool bForceSetParent)
    {
        // Revealed cards are not tracked in any list; only their object is moved into the revealed
        // tray, and only when forced.
        if (bForceSetParent)
        {
            GameObject go = m_CardObject[(int)e_card];
            if (go != null)
            {
                go.SetActive(true);
                AnimateObject ao = go.GetComponent<AnimateObject>();
                if (ao != null)
                {
                    m_TS.m_RevealedCardsTray.PlaceAnimateObject(ao, false, false, false);
                }
            }
        }
    }

    public void PopRevealedCard(ECard e_card)
    {
        // Force return to it's place if it wasn't put away properly 
        SetCardLocation(e_card, m_CardLocation[(int)e_card], true);
    }

    public ECardLocation GetCardLocation(ECard e_card)
    {
        return m_CardLocation[(int)e_card];
    }

    public void SetCardLocation(ECard e_card, ECardLocation newLocation, bool bForceSetParent)
    {
        // Get the card game object.  This can be null in situations where cards are for a different scenario
        GameObject go = m_CardObject[(int)e_card];
        // An early return here skips all bookkeeping, so a card without an object never gets a
        // location recorded.
        if (go == null)
        {
            return;
        }

        // Remove from the previous card list
        ECardLocation prevLocation = m_CardLocation[(int)e_card];

        // Add to to the new card list
        m_CardLocation[(int)e_card] = newLocation;
		
        if (newLocation != ECardLocation.NONE)
        {
            m_CardList[(int)newLocation].Add(e_card);
            // Only a card in the local player's own hand goes to the hand tray. A card in the
            // opponent's hand falls through to the final else branch and goes to limbo when
            // forced. m_LocalPlayerSuperpower is the static value set in Rebuild.
            if ((newLocation == ECardLocation.USSRHAND && m_LocalPlayerSuperpower == EPlayer.USSR) || (newLocation == ECardLocation.USHAND && m_LocalPlayerSuperpower == EPlayer.US))
            {
                if (bForceSetParent)
                {
                    go.SetActive(true);
                    m_TS.m_LocalPlayerHandTray.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
                }
            }
            else if (newLocation == ECardLocation.DISCARDED)
            {
                if (bForceSetParent)
                {
                    go.SetActive(true);
                    m_TS.m_DiscardedCardsTray.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
                }
            }
            else if (newLocation == ECardLocation.REMOVED)
            {
                if (bForceSetParent)
                {
                    go.SetActive(true);
                    m_TS.m_RemovedCardsTray.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
                }
            }
            else if (newLocation == ECardLocation.INPLAY)
            {
                // While a card is resolving, its object stays in the resolving tray instead of
                // being pulled into limbo or onto a headline locator.
                if (bForceSetParent && !m_ResolvingCards.Contains(e_card))
                {
                    m_TS.m_CardLimbo.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
                }
            }
            else if (newLocation == ECardLocation.USSRHEADLINE)
            {
                if (bForceSetParent && !m_ResolvingCards.Contains(e_card))
                {
                    go.SetActive(true);
                    m_TS.m_HeadlineLocatorUSSR.PlaceAnimateObject(go.GetComponent<AnimateObject>(), true, false, false);
                }
            }
            else if (newLocation == ECardLocation.USAHEADLINE)
            {
                if (bForceSetParent && !m_ResolvingCards.Contains(e_card))
                {
                    go.SetActive(true);
                    m_TS.m_HeadlineLocatorUS.PlaceAnimateObject(go.GetComponent<AnimateObject>(), true, false, false);
                }
            }
            else if( newLocation == ECardLocation.DECK )
            {
                // A card going from DISCARDED to DECK leaves the discard tray even when parenting
                // is not forced.
                if( bForceSetParent || prevLocation == ECardLocation.DISCARDED ) 
                {
                    m_TS.m_CardLimbo.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
                }
            }
            else
            {
                // thrwo it back into limbo box
                if( bForceSetParent )
                {
                    m_TS.m_CardLimbo.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
                }
            }
        }
        else
        {
            // thrwo it back into limbo box
            if( bForceSetParent )
            {
                m_TS.m_CardLimbo.PlaceAnimateObject(go.GetComponent<AnimateObject>(), false, false, false);
            }
        }
		// Need to remove from current list after it is added to the new list
		// Add/Remove notifiers currently won't be of any use if a card moves lists 
		// within a UI update since the first notice will move them so there is no
		// directional data
		if(prevLocation != ECardLocation.NONE)
		{
		    // Because the card is added before this removal, a move to the same location still
		    // leaves exactly one entry, at the end of the list; List.Remove drops the earlier,
		    // first occurrence.
		    m_CardList[(int)prevLocation].Remove(e_card); 
		}
    }

    public Country GetCountry(ECountry e_country)
    {
        // FIRST and US have no object; CreateMap starts filling at index 3.
        if ((e_country == ECountry.NONE) || (e_country == ECountry.FIRST) || (e_country == ECountry.US))
        {
            // error!
            return null;
        }
        GameObject go = m_CountryObject[(int)e_country];
        if (go != null)
        {
            return go.GetComponent<Country>();
        }
        return null;
    }

    public void SetCountryBattleground(ECountry e_country, bool bBattleground)
    {
        if ((e_country == ECountry.NONE) || (e_country == ECountry.FIRST) || (e_country == ECountry.US))
        {
            // error!
            return;
        }
        GameObject go = m_CountryObject[(int)e_country];
        if (go != null)
        {
            Country country = go.GetComponent<Country>();
            if (country != null)
            {
                country.SetBattleground(bBattleground);
            }
        }
    }

    public void SetCountryStabilityValue(ECountry e_country, int stability)
    {
        if ((e_country == ECountry.NONE) || (e_country == ECountry.FIRST) || (e_country == ECountry.US))
        {
            // error!
            return;
        }
        GameObject go = m_CountryObject[(int)e_country];
        if (go != null)
        {
            Country country = go.GetComponent<Country>();
            if (country != null)
            {
                country.SetStabilityValue(stability);
            }
        }
    }

    public void SetCountryInfluence(ECountry e_country, int USSR_influence, int US_influence)
    {
        if ((e_country == ECountry.NONE) || (e_country == ECountry.FIRST) || (e_country == ECountry.US))
        {
            // error!
            return;
        }
        GameObject go = m_CountryObject[(int)e_country];
        if (go != null)
        {
            Country country = go.GetComponent<Country>();
            if (country != null)
            {
                country.SetInfluence(USSR_influence, US_influence);
            }
        }
    }

	public void UpdateSelectionStatus()
	{
        // Update the country selectablility
        for (int i = 3; i < (int)ECountry.MAX; i++)
        {
            // Countries are indexed from 3, matching CreateMap. A country's instance ID equals its
            // enum value, while a card's instance ID is offset by k_gameObjectInstanceIDOffset.
            MakeCountrySelectable((ECountry)i, 0, GameOptions.IsSelectableInstanceID((ushort)i));
        }

        // Before things like the action banners
		ActionBannerManager selectionManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
		if(selectionManager != null)
		{
			selectionManager.HideAllActionBanners();
		}
		
		for(int i = 1; i < (int)ECard.ENUM_SIZE; i++)
		{
		    MakeCardSelectable((ECard)i, 0, GameOptions.IsSelectableInstanceID((ushort)(i + GameOptions.k_gameObjectInstanceIDOffset)));
		}
		
		foreach(TwilightCardInPlay cardInPlay in m_CardInPlayList)
		{
		    cardInPlay.UpdateSelectionState();
        }
	}
	
    public void MakeCountrySelectable(ECountry e_country, int selectionHint, bool bSelectable)
    {
        GameObject go = m_CountryObject[(int)e_country];
        // The glow shows selectability, and the collider is switched along with it so the country
        // only receives clicks while it is selectable.
        go.GetComponent<Country>().m_goGlow.SetActive(bSelectable);
		go.GetComponent<Collider>().enabled = bSelectable;
    }

    public void MakeCardSelectable(ECard e_card, int selectionHint, bool bSelectable)
    {
        GameObject go = m_CardObject[(int)e_card];
        if (go == null)
        {
            // It's ok if card object is null.  Fails when scenario = Late war and the card is for Standard War
            return;
        }
        TwilightCard card = go.GetComponent<TwilightCard>();
        if (card != null)
        {
            card.MakeSelectable(selectionHint, bSelectable);
        }
    }
    	
	/// <summary>
	/// Linear search by card-in-play instance ID; returns null when no icon has that ID.
	/// </summary>
	public TwilightCardInPlay GetCardInPlay(int cardinplay_instance_id)
	{
	    foreach(TwilightCardInPlay cardInPlay in m_CardInPlayList)
	    {
	       if (cardInPlay.GetCardInPlayInstanceID() == cardinplay_instance_id)
	       {
	           return cardInPlay;
	       }
	    }
		return null;
	}
	
	private void PutCardInPlay(TwilightCardInPlay cardinplay)
	{
	    // The owner index is compared against the stored player IDs. An owner that matches neither
	    // falls to the US branch, because only USSR is tested explicitly.
	    EPlayer playerSide = GetSuperpowerFromPlayerID(cardinplay.GetOwnerPlayerIndex());

		int duration = cardinplay.GetDuration();
		m_TS.m_CardManager.SetCardIconBackground(cardinplay, playerSide);
		Transform  parent;
		if (playerSide == EPlayer.USSR)
		{
		    // THIS_ROUND icons go to the round display and every other duration goes to the turn
		    // display. USSR icons are placed first among their siblings, while US icons keep the
		    // order set by SetParent.
		    parent = (duration == (int)EInPlayDuration.THIS_ROUND) ? m_TS.m_CardsInPlayDisplayUSSR.transform : m_TS.m_CardsInPlayTurnDisplayUSSR.transform;
            cardinplay.transform.SetParent(parent, false);
            cardinplay.transform.SetSiblingIndex(0);
        }
        else
        {
		    parent = (duration == (int)EInPlayDuration.THIS_ROUND) ? m_TS.m_CardsInPlayDisplayUS.transform : m_TS.m_CardsInPlayTurnDisplayUS.transform;
            cardinplay.transform.SetParent(parent, false);
        }

        if (m_TS.GetAnimationManager() != null)
        {
            AnimationLocator al = cardinplay.GetComponent<AnimationLocator>();
            if (al != null)
            {
                // The icon is registered under its card-in-play instance ID, so RemoveCardFromPlay
                // can unregister it with the same ID.
                m_TS.GetAnimationManager().SetAnimationLocator(AnimationManager.k_ANIM, cardinplay.GetCardInPlayInstanceID(), al);
            }
        }
	}

	public void PutCardInPlay(int cardinplay_instance_id, int sourcecard_instance_id, int owner_player_index, int duration)
    {
        TwilightCardInPlay existing = GetCardInPlay(cardinplay_instance_id);
        // If an icon with this ID already exists, nothing changes, including its owner and
        // duration. If the card manager fails to create one, nothing is added to the list.
        if (existing == null)
        {
			TwilightCardInPlay newCardInPlay = m_TS.m_CardManager.CreateCardInPlay(cardinplay_instance_id, sourcecard_instance_id);
			if(newCardInPlay == null)
			{
				return;
			}
			newCardInPlay.SetOwnerPlayerIndex(owner_player_index);
			newCardInPlay.SetDuration(duration);
			// Add to the list of card in play
			m_CardInPlayList.Add(newCardInPlay);
			
			PutCardInPlay(newCardInPlay);
		}
	}

    public bool RemoveCardFromPlay(int cardinplay_instance_id)
    {
		    foreach(TwilightCardInPlay cardInPlay in m_CardInPlayList)
	    {
	       if (cardInPlay.GetCardInPlayInstanceID() == cardinplay_instance_id)
	       {
			   // Removing the icon inside the foreach is followed by an unconditional return, so
			   // the enumeration never resumes after the list changes.
			   m_CardInPlayList.Remove(cardInPlay);
		       if( m_TS.GetAnimationManager() != null )
		       {
			       m_TS.GetAnimationManager().RemoveAnimationLocator( AnimationManager.k_ANIM, cardinplay_instance_id );
		       }
                // Make sure ot unmagnify if it was magnified
               TwilightCard sourceCard = cardInPlay.GetSourceCard() as TwilightCard;
               // A source card magnified from this icon is unmagnified before the icon object is
               // destroyed.
               if (sourceCard != null && sourceCard.IsMagnified())
               {
                   sourceCard.UnmagnifyFromIcon();
                   sourceCard.FinishUnmagnifyFromIcon();
               }

			   GameObject.DestroyImmediate(cardInPlay.gameObject);

               return true;
		   }
        }
        return false;
	}

    private void RefreshCardsInPlay()
    {
        // All four displays are emptied first so that surviving icons can be re-parented in the
        // native order by PutCardInPlay.
        m_TS.m_CardsInPlayDisplayUSSR.transform.DetachChildren();
        m_TS.m_CardsInPlayTurnDisplayUSSR.transform.DetachChildren();
        m_TS.m_CardsInPlayDisplayUS.transform.DetachChildren();
        m_TS.m_CardsInPlayTurnDisplayUS.transform.DetachChildren();

        // The old icons are kept aside as candidates for reuse, and the live list is rebuilt from
        // the native data.
        List<TwilightCardInPlay> replacedCardsinPlay = new List<TwilightCardInPlay>(m_CardInPlayList);
        m_CardInPlayList.Clear();

        int cardInPlayStructSize = Marshal.SizeOf(typeof(GameEvent.CardInPlayStatus));
        // The buffer holds one CardInPlayStatus per card enum value, and it is pinned so native
        // code can write into it; GetCardsInPlay returns how many records it filled.
        int cardArraySize = cardInPlayStructSize * (int)ECard.ENUM_SIZE;
        var cardArray = new byte[cardArraySize];
        GCHandle cardArrayHandle = GCHandle.Alloc(cardArray, GCHandleType.Pinned);
        IntPtr cardArrayPtr = cardArrayHandle.AddrOfPinnedObject();
        int cardsInPlay = TwilightLib.GetCardsInPlay(cardArrayPtr, cardArraySize);
        for (int i = 0; i < cardsInPlay; i++)
        {
            GameEvent.CardInPlayStatus cardInPlay = (GameEvent.CardInPlayStatus)Marshal.PtrToStructure(cardArrayPtr, typeof(GameEvent.CardInPlayStatus));
            TwilightCardInPlay currentCardInPlay = null;

            // Associate current cards 
            foreach (TwilightCardInPlay oldCardObject in replacedCardsinPlay)
            {
                if (oldCardObject.GetCardInPlayInstanceID() == cardInPlay.cardinplay_instance_id)
                {
                    replacedCardsinPlay.Remove(oldCardObject);

                    CardObject sourceCardObject = oldCardObject.GetSourceCard();
                    // An old icon is reused only when both its card-in-play ID and its source card
                    // instance ID match. With the same ID but a different source, it is destroyed
                    // and a new icon is created under that ID.
                    if (sourceCardObject == null || sourceCardObject.GetCardInstanceID() != cardInPlay.sourcecard_instance_id)
                    {
                        GameObject.DestroyImmediate(oldCardObject.gameObject);
                    }
                    else
                    {
                        currentCardInPlay = oldCardObject;
                    }
                    break;
                }
            }

            if (currentCardInPlay != null)
            {
                m_CardInPlayList.Add(currentCardInPlay);
                PutCardInPlay(currentCardInPlay);
            }
            else
            {
                // The live list was cleared, so the existence check inside this overload finds
                // nothing and always tries to create a new icon.
                PutCardInPlay(cardInPlay.cardinplay_instance_id, cardInPlay.sourcecard_instance_id, cardInPlay.owner_index, cardInPlay.inplay);
            }

            // Steps to the next record. For example, with a 16-byte struct, record 2 starts 32
            // bytes after the buffer start.
            cardArrayPtr = new System.IntPtr(cardArrayPtr.ToInt64() + cardInPlayStructSize);
        }
        cardArrayHandle.Free();

        // Any icon the native list no longer reports is destroyed.
        while (replacedCardsinPlay.Count > 0)
        {
            TwilightCardInPlay old = replacedCardsinPlay[0];
            replacedCardsinPlay.RemoveAt(0);
            GameObject.DestroyImmediate(old.gameObject);
        }
    }

    public void SetActionRound(int roundNumber, int endOfTurn)
    {
        m_ActionRound = roundNumber;
        m_EndOfTurn = endOfTurn;
    }
    public void SetPhasingPlayer(int phasingPlayer)
    {
        m_PhasingPlayer = phasingPlayer;
    }
	public void 	SetTurnNumber(int turnNumber)
	{
		m_Turn = turnNumber;
	}
	public void SetVPTrack(int VPTrack)
    {
        m_VPTrack = VPTrack;
    }
    public void SetDefconLevel(int defconLevel)
    {
        m_DefconLevel = defconLevel;
    }
    public void SetMilitaryOps(int milOpsUSSR, int milOpsUSA)
    {
        // Index 0 holds the USSR value and index 1 the USA value, for military ops and likewise
        // for the space race and cards spaced.
        m_MilitaryOps[0] = milOpsUSSR;
        m_MilitaryOps[1] = milOpsUSA;
    }
    public void SetSpaceRaceTrack(int spaceUSSR, int spaceUSA)
    {
        m_SpaceRaceTrack[0] = spaceUSSR;
        m_SpaceRaceTrack[1] = spaceUSA;
    }
    public void SetCardsSpaced(int cardsSpacedUSSR, int cardsSpacedUSA)
    {
        m_CardsSpaced[0] = cardsSpacedUSSR;
        m_CardsSpaced[1] = cardsSpacedUSA;
    }
    public void SetChinaCard(int instanceID, EPlayer player, bool bFaceup, bool bForceSetParent )
    {
        GameObject go = m_CardObject[(int)ECard.THECHINACARD];
        if (go != null)
        {
            TwilightCard card = go.GetComponent<TwilightCard>();
            // The China card object is turned face up or face down when it exists, but its
            // location is still set either way, and SetCardLocation ignores the call if the object
            // is null.
            card.MakeFacedown(!bFaceup);
        }

        // The player value minus one is added to USSRHAND, which relies on the ordering of both
        // enums; for example, a player value of 1 gives USSRHAND itself.
        SetCardLocation(ECard.THECHINACARD, ECardLocation.USSRHAND + (int)player - 1, bForceSetParent);
    }
	public EPlayer GetSuperpowerFromPlayerID(int playerID)
	{
		// Unset slots hold -1, so a playerID of -1 matches the USSR slot first when that slot is
		// unset.
		if (m_PlayerID[(int)EPlayer.USSR] == playerID)
		{
			return EPlayer.USSR;
		}
		else if (m_PlayerID[(int)EPlayer.US] == playerID)
		{
			return EPlayer.US;
		}
		else
		{
			return EPlayer.NONE;
		}
	}
    public void Rebuild( int playerID )
    {
        // Zero everything out
        Initialize();

        // One 256-byte pinned buffer is reused for every native struct read below: player, world
        // and country data.
        var structArray = new byte[k_maxDataSize];
        GCHandle structHandle = GCHandle.Alloc(structArray, GCHandleType.Pinned);
        IntPtr structPtr = structHandle.AddrOfPinnedObject();

        var tempArray = new int[2];
        GCHandle tempHandle = GCHandle.Alloc(tempArray, GCHandleType.Pinned);
        // At most two player instances are requested.
        int count = TwilightLib.GetInstanceList( playerID, (int)InstanceProperty.PLAYER_INSTANCE, tempHandle.AddrOfPinnedObject(), 2 );
        for (int i = 0; i < count; i++)
        {
            TwilightLib.GetInstanceData((int)InstanceProperty.PLAYER_INSTANCE, tempArray[i],
                structPtr, k_maxDataSize);
            GameData.PlayerData data = (GameData.PlayerData)Marshal.PtrToStructure(structPtr, typeof(GameData.PlayerData));

            if (data.superpower != (int)EOnlineSuperpower.UNKNOWN)
            {
                // A known superpower value is used directly as the index into m_PlayerID. An
                // unknown one hides the superpower banners, shows the raw player ID on the HUD at
                // the same list position, and clears both IDs.
                m_PlayerID[data.superpower] = data.playerID;
                m_TS.m_bHideSuperpowerBanners = false;
            }
            else
            {
                m_TS.m_bHideSuperpowerBanners = true;
                m_PlayerHUDs[i].m_playerIDOverride = data.playerID;
                m_PlayerID[(int)EPlayer.USSR] = -1;         // Though unnecessary, it cleans up
                m_PlayerID[(int)EPlayer.US] = -1;
            }
        }
        tempHandle.Free();

        m_LocalPlayerSuperpower = GetSuperpowerFromPlayerID(playerID);
        // World, country and card data are loaded only when the local player maps to a superpower;
        // otherwise the game stays in the reset state from Initialize.
        if (m_LocalPlayerSuperpower != EPlayer.NONE)
        {

            TwilightLib.GetInstanceData((int)InstanceProperty.WORLD_INSTANCE, 0,
                structPtr, k_maxDataSize);
            GameData.WorldData worldData = (GameData.WorldData)Marshal.PtrToStructure(structPtr, typeof(GameData.WorldData));

            SetTurnNumber(worldData.turnNumber);
            SetActionRound(worldData.actionRound, worldData.endOfTurn);
            SetPhasingPlayer(worldData.phasingPlayer);
            SetVPTrack(worldData.VPTrack);
            SetDefconLevel(worldData.defconLevel);
            SetMilitaryOps(worldData.ussr_milops, worldData.us_milops);
            SetSpaceRaceTrack(worldData.ussr_space, worldData.us_space);
            SetCardsSpaced(worldData.ussr_cardsspaced, worldData.us_cardsspaced);
            SetChinaCard(worldData.chinacard_ID, (EPlayer)worldData.chinacard_player, (worldData.chinacard_faceup > 0), true );

            var hud = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame");
            hud.GetComponent<HUD_TurnTrack>().SetNeedsUpdate();
            hud.GetComponent<HUD_VictoryPointTrack>().SetNeedsUpdate();

            GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/SpaceRace").GetComponent<HUD_SpaceRaceTrack>().SetNeedsUpdate();
            GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/DEFCON_MilOps").GetComponent<HUD_DefconTrack>().SetNeedsUpdate();

            m_TS.m_RevealCardPlayerIndex = worldData.reveal_card_list_player;

            // Every country index from 3 is read. A record is applied only if its own index is at
            // least 3 and that country has an object.
            for (int i = 3; i < (int)ECountry.MAX; i++)
            {
                TwilightLib.GetInstanceData((int)InstanceProperty.COUNTRY_INSTANCE, i,
                    structPtr, k_maxDataSize);
                GameData.CountryData countryData = (GameData.CountryData)Marshal.PtrToStructure(structPtr, typeof(GameData.CountryData));

                if (countryData.index >= 3)
                {
                    GameObject go = m_CountryObject[countryData.index];
                    if (go != null)
                    {
                        Country country = go.GetComponent<Country>();
                        if (country != null)
                        {
                            country.SetBattleground(countryData.is_battleground != 0);
                            country.SetStabilityValue(countryData.stability_value);
                            country.SetInfluence(countryData.ussr_influence, countryData.us_influence);
                        }
                    }
                }
            }
            tempArray = new int[(int)ECard.ENUM_SIZE];
            tempHandle = GCHandle.Alloc(tempArray, GCHandleType.Pinned);
            // The slot is zeroed before each headline query, so a value that is still 0 means no
            // headline card. For example, an ID of k_gameObjectInstanceIDOffset + 5 places card 5.
            tempArray[0] = 0;

            bool leftCardRevealed = TwilightLib.GetHeadlineInstance((int)InstanceProperty.USSRHEADLINE_INSTANCE, tempHandle.AddrOfPinnedObject());
            if (tempArray[0] > 0)
            {
                SetCardLocation((ECard)(tempArray[0] - GameOptions.k_gameObjectInstanceIDOffset), ECardLocation.USSRHEADLINE, true);
                m_TS.m_RevealedHeadlineCardUSSR = leftCardRevealed;
            }
            else
            {
                m_TS.m_RevealedHeadlineCardUSSR = false;
            }


            tempArray[0] = 0;
            bool rightCardRevealed = TwilightLib.GetHeadlineInstance((int)InstanceProperty.USAHEADLINE_INSTANCE, tempHandle.AddrOfPinnedObject());
            if (tempArray[0] > 0)
            {
                SetCardLocation((ECard)(tempArray[0] - GameOptions.k_gameObjectInstanceIDOffset), ECardLocation.USAHEADLINE, true);
                m_TS.m_RevealedHeadlineCardUS = rightCardRevealed;
            }
            else
            {
                m_TS.m_RevealedHeadlineCardUS = false;
            }


            // CARD LOCATION
            for (int location = 0; location < 5; location++)
            {
                // Locations 0 through 4 are read with the query CARD_LOCATION + location, which
                // assumes that both enums list these locations in the same order.
                int counter = TwilightLib.GetInstanceList( playerID, (int)InstanceProperty.CARD_LOCATION + location,
                    tempHandle.AddrOfPinnedObject(), (int)ECard.ENUM_SIZE );
                for (int i = 0; i < counter; i++)
                {
                    SetCardLocation((ECard)(tempArray[i] - GameOptions.k_gameObjectInstanceIDOffset), (ECardLocation)location, true);
                }
            }

            // RESOLVING CARDS
            {
                int counter = TwilightLib.GetInstanceList( playerID,  (int)InstanceProperty.RESOLVING_INSTANCE,
                    tempHandle.AddrOfPinnedObject(), (int)ECard.ENUM_SIZE );
                for (int i = 0; i < counter; i++)
                {
                    // Resolving and revealed cards are applied after the locations, so forced tray
                    // placement overrides the placement that SetCardLocation just made.
                    PushResolveCard((ECard)(tempArray[i] - GameOptions.k_gameObjectInstanceIDOffset), true);
                }
            }

            // REVEALED CARDS
            {
                int counter = TwilightLib.GetInstanceList( playerID, (int)InstanceProperty.REVEALED_INSTANCE,
                    tempHandle.AddrOfPinnedObject(), (int)ECard.ENUM_SIZE );
                for (int i = 0; i < counter; i++)
                {
                    PushRevealedCard((ECard)(tempArray[i] - GameOptions.k_gameObjectInstanceIDOffset), true);
                }
            }
            tempHandle.Free();
            // Icons are refreshed last, after the temporary handle is freed; the struct buffer
            // stays pinned until the method ends.
            RefreshCardsInPlay();
        }
                
        structHandle.Free();
    }

    public struct CardInPlayInfo
    {
        public int playerIndex;
        public int duration;
    }
    /// <summary>
    /// Size in bytes of the shared buffer passed to GetInstanceData; each marshalled data struct
    /// must fit in it.
    /// </summary>
    public const int k_maxDataSize = 256;
    public int m_Turn;
    public int m_ActionRound;
    public int m_PhasingPlayer;
    public int m_EndOfTurn;
    public int m_VPTrack;
    public int m_DefconLevel;
    public int[] m_MilitaryOps;
    public int[] m_SpaceRaceTrack;
    public int[] m_CardsSpaced;
    public List<ECard>[] m_CardList;
    public List<ECard> m_ResolvingCards;
	public List<TwilightCardInPlay> m_CardInPlayList;
    /// <summary>
    /// Static, so it is shared by every GameWorld and is overwritten by each Rebuild.
    /// </summary>
    public static EPlayer m_LocalPlayerSuperpower;

    private GameObject[] m_CountryObject;
    private GameObject[] m_CardObject;
	private HUD_PlayerDisplay[] m_PlayerHUDs;
    /// <summary>
    /// Indexed by superpower; -1 means unset.
    /// </summary>
    public int[] m_PlayerID;
    /// <summary>
    /// Indexed by ECard value, giving that card's current location, or NONE.
    /// </summary>
    public ECardLocation[] m_CardLocation;
    public GameParameters m_GameParameters;

    private TwilightStruggle m_TS;
}
