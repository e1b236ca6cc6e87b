/*
 * Filters a fixed, inspector-filled card table by turning the toggles into bit masks for period,
 * faction and set, loads prefabs for the chosen art style and clones each match onto a thumbnail
 * button. Entering the menu or changing any toggle runs RebuildCardLists. Its coroutine clears the
 * old buttons, reloads prefabs only when the art style differs from m_loadedSet, fills buttons in
 * table order and then selects the first one. Selecting a button replaces the single large clone
 * held in m_fullCard and loads that entry's history text. The history popup and the large card are
 * kept from showing together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_CardGallery : MonoBehaviour
{
    /// <summary>
    /// One table entry. card is filled at runtime from m_cardFileName and cleared on Start and on
    /// exit, so it is hidden from the inspector.
    /// </summary>
    [Serializable]
    public struct CardGalleryCard
    {
        [HideInInspector]
        public GameObject card;
        public CardGalleryWarPeriod period;
        public CardGalleryFaction faction;
        public CardGallerySet cardset;
        public string m_cardFileName;
        public string m_cardName;
        [TextArea(3, 10)]
        public string m_history;
    }

    /// <summary>
    /// Each value is a single bit, so a selection can be ORed into a mask and tested against an
    /// entry with a bitwise AND.
    /// </summary>
    public enum CardGalleryWarPeriod
    {
        EarlyWar = 1 << 0,
        MidWar = 1 << 1,
        LateWar = 1 << 2,
        Crisis = 1 << 3,
        Statecraft = 1 << 4
    }

    public enum CardGalleryFaction
    {
        Neutral = 1 << 0,
        USSR = 1 << 1,
        USA = 1 << 2
    }

    public enum CardGallerySet
    {
        Standard = 1 << 0,
        Promo = 1 << 1,
        TurnZero = 1 << 2
    }

    public CardGalleryCard[]            m_cards;
    public UIP_CardGalleryButton[]      m_buttons;
    /// <summary>
    /// Layout of the large card: 0 full, 1 half, 2 double half, 3 icon, cycled by
    /// DisplayTypeButtonPressed.
    /// </summary>
    private int                         m_DisplayMode = 0;
    private bool                        m_bDisplayingHistory = false;
    /// <summary>
    /// Index into m_cards of the card shown large, or -1 when none is shown.
    /// </summary>
    private int                         m_DisplayingCardIndex = -1;
    /// <summary>
    /// Art style whose prefabs are held in m_cards: -1 none loaded, 0 standard, 1 deluxe.
    /// </summary>
    private int                         m_loadedSet = -1;

    public GameObject                   m_cardLocator;
    private TwilightCard                m_fullCard;
    public float m_cardScale;
    public float m_cardScaleCrisisCard;

    public GameObject                   m_loadingScreen;
    public GameObject                   m_displayButton;
    public GameObject                   m_historyPopup;
    public TMP_Text                     m_historyPopupTitle;
    public TMP_Text                     m_historyPopupText;
    public ScrollRect                   m_historyScroll;
    public GameObject                   m_ToggleGroupStandardAndPromo;
     public GameObject                   m_ToggleGroupStandardAndPromo_Factions;
     public GameObject                  m_ToggleGroupTurnZero;
    public Toggle                       m_ToggleCardDisplay;
    public Toggle                       m_ToggleDeluxeCardDisplay;
    public Toggle                       m_TogglePromoCardDisplay;
     public Toggle                       m_ToggleTurnZeroDisplay;
    public Toggle                      m_ToggleHistoryDisplay;
    public GameObject               m_ToggleHistoryDisplayShadow;
    public Toggle              m_ToggleEarlyWar;
    public Toggle              m_ToggleMidWar;
    public Toggle              m_ToggleLateWar;
    public Toggle              m_ToggleTZ_Crisis;
    public Toggle              m_ToggleTZ_Statecraft;
    public Toggle                   m_ToggleUSSR;
    public Toggle                    m_ToggleUSA;
    public Toggle                    m_ToggleNeutral;
    public AutoTypeTMP                  m_lowerText;
    public AudioSource                  m_rebuildAudio;
    private bool                        m_bIgnoreAudio;

    // Start is called before the first frame update
    void Start()
    {
        m_historyPopup.SetActive(false);
        for (int i = 0; i < m_cards.GetLength(0); i++)
        {
            m_cards[i].card = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnEnterMenu()
    {
        // The flag is read only synchronously inside RebuildCardLists, before the coroutine
        // starts, so clearing it right after the call is enough.
        m_bIgnoreAudio = true;
        m_loadingScreen.SetActive(true);
        ClearCardLists();
        RebuildCardLists();
        m_bIgnoreAudio = false;
    }

    public void OnExitMenu(bool bUnderPopup)
    {
        ClearCardLists();
        for (int i = 0; i < m_cards.Length; i++)
        {
            m_cards[i].card = null;
        }
        // With no prefabs referenced, the next rebuild always reloads whichever art style is
        // selected.
        m_loadedSet = -1;
        Resources.UnloadUnusedAssets();         // When swapping between promo and not, this seems to leave cards in memory causing swapping to get really slow.
    }

    public void RebuildCardLists()
    {
        if(!m_bIgnoreAudio)
            m_rebuildAudio.Play();
        StartCoroutine(RebuildCardListsAsync());
    }

    private IEnumerator RebuildCardListsAsync()
    {
        Debug.Log("Rebuild Card List");

        // Figure out what we're looking for
        int setFlag = (int)CardGallerySet.Standard;
        // The period and faction masks must each end with exactly one bit set. Mid War alone gives
        // warFlags 2, but Early and Mid together give 3, which stops the rebuild below without
        // changing anything.
        int warFlags = 0;
        if (m_ToggleEarlyWar.isOn)
            warFlags |= (int)CardGalleryWarPeriod.EarlyWar;
        if (m_ToggleMidWar.isOn)
            warFlags |= (int)CardGalleryWarPeriod.MidWar;
        if (m_ToggleLateWar.isOn)
            warFlags |= (int)CardGalleryWarPeriod.LateWar;

        int factionFlags = 0;
        if (m_ToggleNeutral.isOn)
            factionFlags |= (int)CardGalleryFaction.Neutral;
        if (m_ToggleUSSR.isOn)
            factionFlags |= (int)CardGalleryFaction.USSR;
        if (m_ToggleUSA.isOn)
            factionFlags |= (int)CardGalleryFaction.USA;

        // Ensure valid toggles for war and factions
        if (warFlags != (int)CardGalleryWarPeriod.EarlyWar && warFlags != (int)CardGalleryWarPeriod.MidWar && warFlags != (int)CardGalleryWarPeriod.LateWar)
            yield break;
        if (factionFlags != (int)CardGalleryFaction.Neutral && factionFlags != (int)CardGalleryFaction.USA && factionFlags != (int)CardGalleryFaction.USSR)
            yield break;
        // Exactly one of standard and deluxe art must be on. Both on or both off stops the
        // rebuild.
        if (m_ToggleCardDisplay.isOn == m_ToggleDeluxeCardDisplay.isOn)
            yield break;

        bool bShowHistory = true;
        // Promo alone or Turn Zero alone picks that set. Both on or both off falls through to the
        // Standard set, with the war and faction toggle groups shown.
        if (m_TogglePromoCardDisplay.isOn && !m_ToggleTurnZeroDisplay.isOn)
        {
            m_ToggleGroupStandardAndPromo.SetActive(true);
            m_ToggleGroupStandardAndPromo_Factions.SetActive(true);
            m_ToggleGroupTurnZero.SetActive(false);
            setFlag = (int)CardGallerySet.Promo;
        }
        else if (m_ToggleTurnZeroDisplay.isOn && !m_TogglePromoCardDisplay.isOn)
        {
            bShowHistory = false;
            m_ToggleGroupStandardAndPromo.SetActive(false);
            m_ToggleGroupStandardAndPromo_Factions.SetActive(false);
            m_ToggleGroupTurnZero.SetActive(true);
            setFlag = (int)CardGallerySet.TurnZero;

            // Turn Zero replaces the war mask with its own Crisis or Statecraft choice, again
            // requiring exactly one.
            warFlags = 0;
            if (m_ToggleTZ_Crisis.isOn)
                warFlags |= (int)CardGalleryWarPeriod.Crisis;
            if (m_ToggleTZ_Statecraft.isOn)
                warFlags |= (int)CardGalleryWarPeriod.Statecraft;

            if (warFlags != (int)CardGalleryWarPeriod.Crisis && warFlags != (int)CardGalleryWarPeriod.Statecraft)
                yield break;

            // 7 is Neutral | USSR | USA (1 | 2 | 4), so every entry passes the faction test.
            factionFlags = 7;       // Turn Zero cards really don't have factions, so no point in sorting by them.
        }
        else
        {
            m_ToggleGroupStandardAndPromo.SetActive(true);
            m_ToggleGroupStandardAndPromo_Factions.SetActive(true);
            m_ToggleGroupTurnZero.SetActive(false);
        }

        m_loadingScreen.SetActive(true);        // Should show loading screen, as ClearCardLists can be slow with promo cards
        
        ClearCardLists();
        // Waiting a frame lets the loading screen draw before the prefab loads start.
        yield return new WaitForEndOfFrame();

        if (m_TogglePromoCardDisplay.isOn && !m_ToggleTurnZeroDisplay.isOn)
            m_lowerText.SetMessage("PROMO CARDS");
        else if (m_ToggleTurnZeroDisplay.isOn && !m_TogglePromoCardDisplay.isOn)
            m_lowerText.SetMessage("TURN ZERO CARDS");
        else
            m_lowerText.SetMessage(warFlags == (int)CardGalleryWarPeriod.EarlyWar ? "EARLY WAR CARDS" : (warFlags == (int)CardGalleryWarPeriod.MidWar ? "MID WAR CARDS" : "LATE WAR CARDS"));

        // If we have changed what types of cards we're loading, then unload whatever we have and reload what's needed
        if ((m_ToggleCardDisplay.isOn && m_loadedSet != 0) || (m_ToggleDeluxeCardDisplay.isOn && m_loadedSet != 1))
        {
            // Prefabs are reloaded only when the loaded style differs from the selected one, so
            // changing filters with the same art reuses them. Each load is awaited in turn, using
            // the folder prefix followed by the entry's m_cardFileName.
            string path = m_ToggleCardDisplay.isOn ? "Cards/Standard/C" : "Cards/Deluxe/D";

            for (int i = 0; i < m_cards.GetLength(0); i++)
            {
                ResourceRequest request = Resources.LoadAsync<GameObject>(path + m_cards[i].m_cardFileName);
                yield return request;
                m_cards[i].card = (GameObject)request.asset;
            }

            m_loadedSet = m_ToggleCardDisplay.isOn ? 0 : 1;
            Debug.Log("Loaded path: " + path);
        }

        yield return new WaitForEndOfFrame();

        int index = 0;

        // Build new set
        for (int i = 0; i < m_cards.GetLength(0); i++)
        {
            // An entry matches when each of its three bits overlaps the selected masks. With
            // warFlags 2, a Mid War card gives 2 & 2 = 2 and is kept, while an Early War card
            // gives 1 & 2 = 0 and is skipped.
            if ( ((int)m_cards[i].faction & factionFlags) != 0 && ((int)m_cards[i].period & warFlags) != 0 && ((int)m_cards[i].cardset & setFlag) != 0)
            {
                GameObject cardObject = TwilightCard.CreateFromPrefab(m_cards[i].card);
                TwilightCard card = cardObject.GetComponent<TwilightCard>();
                m_buttons[index].gameObject.SetActive(true);
                // Buttons fill from slot zero in table order, and SetCard also stores i so the
                // button maps back to its m_cards entry. m_buttons needs at least as many slots as
                // there are matching cards.
                m_buttons[index++].SetCard(card,i);
                cardObject.GetComponent<DragObject>().enabled = false;
            }
        }

        // With no matches there is no card to read history for, so the history toggle is hidden.
        if (index == 0)
            bShowHistory = false;

        m_ToggleHistoryDisplay.gameObject.SetActive(bShowHistory);
        m_ToggleHistoryDisplayShadow.SetActive(bShowHistory);

        yield return new WaitForEndOfFrame();

        OnCardGalleryButtonPressed(0);
        Resources.UnloadUnusedAssets();
        m_loadingScreen.SetActive(false);
    }

    private void ClearCardLists()
    {
        // The toggle is turned off before the handler is called, because OnHistoryButtonPressed
        // reads its state to close the popup and show the card again.
        if(m_bDisplayingHistory)
        {
            m_ToggleHistoryDisplay.isOn = false;
            OnHistoryButtonPressed();
        }

        for(int i = 0; i < m_buttons.GetLength(0); i++)
        {
            m_buttons[i].ReleaseCard();
            m_buttons[i].m_Fade.SetActive(true);
            m_buttons[i].gameObject.SetActive(false);
        }

        if(m_fullCard != null)
        {
            Destroy(m_fullCard.gameObject);
            m_fullCard = null;
            m_DisplayingCardIndex = -1;
        }

        Resources.UnloadUnusedAssets();
    }

    public void OnCardGalleryButtonPressed(int index)
    {
        TwilightCard card = m_buttons[index].GetCard();
        if (card)
        {
            for (int i = 0; i < m_buttons.GetLength(0); i++)
            {
                m_buttons[i].m_Fade.SetActive(true);
            }

            if(m_fullCard != null)
            {
                Destroy(m_fullCard.gameObject);
                m_fullCard = null;
            }

            m_buttons[index].m_Fade.SetActive(false);
            // Once filters apply, button slots and table entries differ, so the name and history
            // are looked up through the entry index the button stored.
            m_DisplayingCardIndex = m_buttons[index].GetIndex();
            m_historyPopupTitle.text = m_cards[m_DisplayingCardIndex].m_cardName;
            m_historyPopupText.text = m_cards[m_DisplayingCardIndex].m_history;
            // A normalized position of 1 is the top, so each new card's history starts at its
            // beginning.
            m_historyScroll.verticalNormalizedPosition = 1;

            // The large card is a separate clone of the thumbnail's card, placed at the locator's
            // origin at unit scale, while the thumbnail stays in its button.
            GameObject cardObject = TwilightCard.CreateFromPrefab(card.gameObject);
            m_fullCard = cardObject.GetComponent<TwilightCard>();
            cardObject.GetComponent<DragObject>().enabled = false;

            cardObject.transform.SetParent(m_cardLocator.transform);
            cardObject.transform.localPosition = Vector3.zero;
            cardObject.transform.localScale = Vector3.one;

            SetCardDisplay(m_fullCard);

            // While the history popup is open the new large card stays hidden, so the two never
            // show together.
            if (m_bDisplayingHistory)
                m_fullCard.gameObject.SetActive(!m_bDisplayingHistory);
        }
    }

    public void OnHistoryButtonPressed()
    {
        // With no large card, the history toggle is forced back off and nothing opens.
        if(m_fullCard == null)
        {
            m_ToggleHistoryDisplay.isOn = false;
            return;
        }

        m_bDisplayingHistory = m_ToggleHistoryDisplay.isOn;
        m_historyPopup.SetActive(m_bDisplayingHistory);
        if(m_fullCard != null)
            m_fullCard.gameObject.SetActive(!m_bDisplayingHistory);
    }

    private void SetCardDisplay(TwilightCard card)
    {
        // The Crisis scale applies only when the Turn Zero group is shown and Crisis is selected;
        // otherwise m_cardScale is used.
        float cardScale = (m_ToggleTZ_Crisis.isOn && m_ToggleGroupTurnZero.activeSelf) ? m_cardScaleCrisisCard : m_cardScale;
        // The card component is enabled only for the layout call and left disabled afterward.
        card.enabled = true;
        switch (m_DisplayMode)
        {
            case 0:
                card.ShowFullCard(cardScale);
                break;
            case 1:
                card.ShowHalfCard();
                break;
            case 2:
                card.ShowDoubleHalfCard();
                break;
            case 3:
                card.ShowIcon();
                break;
            default:
                card.ShowFullCard(cardScale);
                break;
        }
        card.enabled = false;
    }

    public void DisplayTypeButtonPressed()
    {
        // Cycles 0, 1, 2, 3 and back to 0. The new mode applies to the current large card now and
        // to later selections through SetCardDisplay.
        m_DisplayMode = (m_DisplayMode + 1) % 4;
        if (m_fullCard)
            SetCardDisplay(m_fullCard);
    }
}
