/*
 * Drives the coup popup. UpdateDisplay asks TwilightLib to write the coup state for a player and
 * country into a pinned byte buffer, then marshals it into GameData.PlayerCoupCountryState. From
 * that state it builds the title, temporary card and country clones, either a die or reroll result
 * or a six-roll preview, and a DEFCON message, then calls ShowPopupButtons in a mode chosen by
 * whether a roll result was passed. The button handlers make the matching GameOptions selection,
 * by hint or by the stored country instance ID, and then close the popup through the popup
 * manager. The popup owns the temporary card and country objects; Reset and ReturnCard destroy
 * them, and DismissPopup runs both before hiding the object.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using TMPro;

public class ActionPopup_Coup : Popup_Base
{
    /// <summary>
    /// Size in bytes of the pinned buffer that UpdateDisplay passes to
    /// TwilightLib.GetGamePlayerCoupCountryState and marshals the coup state out of.
    /// </summary>
    public const int k_maxDataSize = 256;
    /// <summary>
    /// Six preview slots, one per die face; slot i shows the influence outcome for a roll of i + 1
    /// when no roll result is given.
    /// </summary>
    public GenericInfluence[] m_rolls;
    /// <summary>
    /// Where the temporary copy of the card that launched the coup is placed.
    /// </summary>
    public AnimationLocator m_cardLocator;
    /// <summary>
    /// One locator per affecting-card slot. Entry i holds the card from the i-th packed adjust
    /// entry, and locators past the used entries are hidden.
    /// </summary>
    public AnimationLocator[] m_affectingCardLocators;
    public GameObject m_USSR_Display;
    public GameObject m_USA_Display;
    public TextMeshProUGUI m_titleText;
    public TextMeshProUGUI m_leftText;
    public TextMeshProUGUI m_centerText;
    public TextMeshProUGUI m_rightText;
    public GameObject m_defcon;
    public TextMeshProUGUI m_defconText;
    public GameObject m_centerCountryLocator;
    public GameObject m_rightCountryLocator;
    public GameObject m_rightSidePreview;
    public Color m_colorBlue;
    public Color m_colorRed;
    /// <summary>
    /// Indexed by die value minus one, so only values 1 to 6 are looked up.
    /// </summary>
    public Sprite[] m_dieSprites;
    [SerializeField]
    GameObject m_DisplayResult;
    [SerializeField]
    public GameObject m_DisplayResultCountryLocator;
    [SerializeField]
    GameObject m_DisplayResultDie;
    [SerializeField]
    GameObject m_DisplayResultMessage;
    [SerializeField]
    TextMeshProUGUI m_DisplayResultMessageText;
    [SerializeField]
    GameObject m_DisplayReroll;
    [SerializeField]
    public GameObject m_DisplayRerollCountryLocator;
    [SerializeField]
    GameObject m_DisplayRerollOriginalDie;
    [SerializeField]
    GameObject m_DisplayRerollOriginalMessage;
    [SerializeField]
    TextMeshProUGUI m_DisplayRerollOriginalMessageText;
    [SerializeField]
    GameObject m_DisplayRerollFinalDie;
    [SerializeField]
    GameObject m_DisplayRerollFinalMessage;
    [SerializeField]
    TextMeshProUGUI m_DisplayRerollFinalMessageText;
    [SerializeField]
    GameObject m_ActionButton_Cancel;
    [SerializeField]
    GameObject m_ActionButton_Check;
    [SerializeField]
    GameObject m_ActionButton_Roll;
    [SerializeField]
    GameObject m_ActionButton_DefconWarning;
    [SerializeField]
    GameObject m_ActionButton_Commit;
    [SerializeField]
    GameObject m_ActionButton_RerollCoup;
    [SerializeField]
    GameObject m_ActionButton_AcceptCoup;

    /// <summary>
    /// Temporary objects created by UpdateDisplay and owned by this popup; ReturnCard and Reset
    /// destroy them and set the fields back to null.
    /// </summary>
    GameObject m_playedCard = null;
    GameObject[] m_affectingCards = null;
    GameObject m_countryBefore = null;
    GameObject m_countryAfter = null;
    /// <summary>
    /// Country index from the last UpdateDisplay, which OnActionButtonRoll uses as an instance ID;
    /// 0 means none is held.
    /// </summary>
    ushort m_SelectedCoupCountry = 0;

    /// <summary>
    /// Only shows the object; UpdateDisplay fills in the content.
    /// </summary>
    public override void ActivatePopup()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Buttons are hidden and temporary objects destroyed before deactivating, so the next
    /// activation starts empty.
    /// </summary>
    public override void DismissPopup()
    {
        HidePopupButtons();
        Reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Flags are tested in order, so a SHOW flag wins over the matching HIDE flag when both bits
    /// are set. Hiding or showing Roll both turn the DEFCON warning button off.
    /// </summary>
    public override void HandleTutorialFlags(uint tutorialFlags)
    {
        if ((tutorialFlags & (uint)SCENARIO_TUTORIAL.HIDE_CANCEL_COUP) > 0 && m_ActionButton_Cancel != null)
        {
            m_ActionButton_Cancel.SetActive(false);
        }
        if ((tutorialFlags & (uint)SCENARIO_TUTORIAL.HIDE_ROLL_COUP) > 0)
        {
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(false);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
        if ((tutorialFlags & (uint)SCENARIO_TUTORIAL.HIDE_CHECK_COUP) > 0 && m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(false);
        }
        if ((tutorialFlags & (uint)SCENARIO_TUTORIAL.SHOW_ROLL_COUP) > 0)
        {
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(true);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
        if ((tutorialFlags & (uint)SCENARIO_TUTORIAL.SHOW_CHECK_COUP) > 0 && m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(true);
        }
    }

    /// <summary>
    /// Hides every action button. Each reference is null-checked, so a prefab without some button
    /// still works.
    /// </summary>
    public void HidePopupButtons()
    {
        if (m_ActionButton_Cancel != null)
        {
            m_ActionButton_Cancel.SetActive(false);
        }
        if (m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(false);
        }
        if (m_ActionButton_Roll != null)
        {
            m_ActionButton_Roll.SetActive(false);
        }
        if (m_ActionButton_DefconWarning != null)
        {
            m_ActionButton_DefconWarning.SetActive(false);
        }
        if (m_ActionButton_RerollCoup != null)
        {
            m_ActionButton_RerollCoup.SetActive(false);
        }
        if (m_ActionButton_Commit != null)
        {
            m_ActionButton_Commit.SetActive(false);
        }
        if (m_ActionButton_AcceptCoup != null)
        {
            m_ActionButton_AcceptCoup.SetActive(false);
        }
    }

    /// <summary>
    /// Three layouts: a result while a reroll is selectable, a plain result, and the pre-roll
    /// choice. Every branch sets all seven buttons, so no part of the previous layout survives.
    /// </summary>
    public void ShowPopupButtons(bool bIsResult, bool bDefconWarning)
    {
        // Reroll layout: Roll and Reroll are offered, while Commit and Accept appear only if
        // accepting is also selectable.
        if (bIsResult && GameOptions.IsSelectableHint(SelectionHint.SELECT_COUP_REROLL))
        {
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(true);
            }
            if (m_ActionButton_RerollCoup != null)
            {
                m_ActionButton_RerollCoup.SetActive(true);
            }
            if (m_ActionButton_Commit != null)
            {
                m_ActionButton_Commit.SetActive(GameOptions.IsSelectableHint(SelectionHint.SELECT_COUP_ACCEPT));
            }
            if (m_ActionButton_AcceptCoup != null)
            {
                m_ActionButton_AcceptCoup.SetActive(GameOptions.IsSelectableHint(SelectionHint.SELECT_COUP_ACCEPT));
            }
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(false);
            }
            if (m_ActionButton_Cancel != null)
            {
                m_ActionButton_Cancel.SetActive(false);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
        else if (bIsResult)
        {
            // Plain result: only Check is shown, and it just closes the popup.
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(true);
            }
            if (m_ActionButton_Cancel != null)
            {
                m_ActionButton_Cancel.SetActive(false);
            }
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(false);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
            if (m_ActionButton_RerollCoup != null)
            {
                m_ActionButton_RerollCoup.SetActive(false);
            }
            if (m_ActionButton_Commit != null)
            {
                m_ActionButton_Commit.SetActive(false);
            }
            if (m_ActionButton_AcceptCoup != null)
            {
                m_ActionButton_AcceptCoup.SetActive(false);
            }
        }
        else
        {
            // Pre-roll: Cancel and Roll, plus the DEFCON warning only when UpdateDisplay flagged
            // one.
            if (m_ActionButton_Cancel != null)
            {
                m_ActionButton_Cancel.SetActive(true);
            }
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(true);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(bDefconWarning);
            }
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(false);
            }
            if (m_ActionButton_RerollCoup != null)
            {
                m_ActionButton_RerollCoup.SetActive(false);
            }
            if (m_ActionButton_Commit != null)
            {
                m_ActionButton_Commit.SetActive(false);
            }
            if (m_ActionButton_AcceptCoup != null)
            {
                m_ActionButton_AcceptCoup.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Cancel is sent only when the game offers it; the popup closes either way.
    /// </summary>
    public override void OnActionButtonCancel()
    {
        if (GameOptions.IsSelectableHint(SelectionHint.CANCEL))
        {
            GameOptions.SelectOptionByHint(SelectionHint.CANCEL);
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Only closes the popup; no game option is selected.
    /// </summary>
    public override void OnActionButtonCheck()
    {
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// A selectable reroll takes priority. Otherwise the roll is made by selecting the country
    /// stored by UpdateDisplay, if that value is non-zero and selectable. The popup closes even
    /// when neither case applies.
    /// </summary>
    public override void OnActionButtonRoll()
    {
        if (GameOptions.IsSelectableHint(SelectionHint.SELECT_COUP_REROLL))
        {
            GameOptions.SelectOptionByHint(SelectionHint.SELECT_COUP_REROLL);
        }
        else if (m_SelectedCoupCountry != 0 && GameOptions.IsSelectableInstanceID(m_SelectedCoupCountry))
        {
            GameOptions.SelectOptionByInstanceID(m_SelectedCoupCountry);
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Runs only when accepting is selectable. The selection is made, the temporary move buffer
    /// committed and the waiting message set, in that order. Queued achievements are then committed
    /// if the TwilightStruggle object and its achievement manager exist.
    /// </summary>
    public override void OnActionButtonCommit()
    {
        if (GameOptions.IsSelectableHint(SelectionHint.SELECT_COUP_ACCEPT))
        {
            GameOptions.SelectOptionByHint(SelectionHint.SELECT_COUP_ACCEPT);
            TwilightLib.CommitTemporaryMoveBuffer();
            GameOptions.SetWaitingMessage();
            {
                TwilightStruggle twilightStruggleScript = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
                if( twilightStruggleScript != null && twilightStruggleScript.m_achievementManager != null)
                {
                    twilightStruggleScript.m_achievementManager.CommitQueue();
                }
            }
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// DestroyImmediate removes the clones at once rather than at the end of the frame. The fields
    /// are nulled so later null checks treat the objects as gone.
    /// </summary>
    public void Reset()
    {
        if (m_countryBefore != null)
        {
            DestroyImmediate(m_countryBefore);
            m_countryBefore = null;
        }
        if (m_countryAfter != null)
        {
            DestroyImmediate(m_countryAfter);
            m_countryAfter = null;
        }
        ReturnCard();
        m_SelectedCoupCountry = 0;
    }

    /// <summary>
    /// The die object is shown for any value, but its sprite and color change only for 1 to 6, so
    /// an out-of-range value leaves the previous face in place. An empty message hides the message
    /// object, though its text is still assigned.
    /// </summary>
    public void UpdateResultDie(int dieResult, bool bIsUSA, string message)
    {
        if (m_DisplayResultDie != null)
        {
            m_DisplayResultDie.SetActive(true);
            if (dieResult > 0 && dieResult < 7)
            {
                Image dieImg = m_DisplayResultDie.GetComponent<Image>();
                dieImg.color = (bIsUSA) ? m_colorBlue : m_colorRed;
                dieImg.sprite = m_dieSprites[dieResult - 1];
            }
        }
        if (m_DisplayResultMessage != null)
        {
            m_DisplayResultMessage.SetActive((message.Length > 0));
        }
        if (m_DisplayResultMessageText != null)
        {
            m_DisplayResultMessageText.text = message;
        }
    }

    /// <summary>
    /// Applies the same rules as UpdateResultDie to the original and final dice; both take one
    /// side's color.
    /// </summary>
    public void UpdateRerollDie(int dieResultOriginal, int dieResultFinal, bool bIsUSA, string messageOriginal, string messageFinal)
    {
        if (m_DisplayRerollOriginalDie != null)
        {
            m_DisplayRerollOriginalDie.SetActive(true);
            if (dieResultOriginal > 0 && dieResultOriginal < 7)
            {
                Image dieImg = m_DisplayRerollOriginalDie.GetComponent<Image>();
                dieImg.color = (bIsUSA) ? m_colorBlue : m_colorRed;
                dieImg.sprite = m_dieSprites[dieResultOriginal - 1];
            }
        }
        if (m_DisplayRerollOriginalMessage != null)
        {
            m_DisplayRerollOriginalMessage.SetActive((messageOriginal.Length > 0));
        }
        if (m_DisplayRerollOriginalMessageText != null)
        {
            m_DisplayRerollOriginalMessageText.text = messageOriginal;
        }
        if (m_DisplayRerollFinalDie != null)
        {
            m_DisplayRerollFinalDie.SetActive(true);
            if (dieResultFinal > 0 && dieResultFinal < 7)
            {
                Image dieImg = m_DisplayRerollFinalDie.GetComponent<Image>();
                dieImg.color = (bIsUSA) ? m_colorBlue : m_colorRed;
                dieImg.sprite = m_dieSprites[dieResultFinal - 1];
            }
        }
        if (m_DisplayRerollFinalMessage != null)
        {
            m_DisplayRerollFinalMessage.SetActive((messageFinal.Length > 0));
        }
        if (m_DisplayRerollFinalMessageText != null)
        {
            m_DisplayRerollFinalMessageText.text = messageFinal;
        }
    }

    /// <summary>
    /// rollResult 0 means no roll yet and selects the preview. A non-zero value selects the result
    /// view, unless the state reports a reroll, which takes precedence.
    /// </summary>
    public void UpdateDisplay(int currentPlayerID, int countryDefIndex, int rollResult)
    {
        m_SelectedCoupCountry = (ushort)countryDefIndex; //needed if dieResults have not yet been resolved
        bool bDefconWarning = false;
        TwilightStruggle twilightStruggleScript = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

        // The buffer is pinned so its address stays fixed while native code writes into it. It is
        // freed after the player branch, whether or not that branch ran.
        GCHandle handle = GCHandle.Alloc(new byte[k_maxDataSize], GCHandleType.Pinned);
        System.IntPtr pBytes = handle.AddrOfPinnedObject();

        // With -1 nothing is read or drawn, and the buttons are shown with no DEFCON warning.
        if (currentPlayerID != -1)
        {
            TwilightLib.GetGamePlayerCoupCountryState(currentPlayerID, countryDefIndex, pBytes, k_maxDataSize);
            GameData.PlayerCoupCountryState stateInfo = (GameData.PlayerCoupCountryState)Marshal.PtrToStructure(pBytes, typeof(GameData.PlayerCoupCountryState));
            // The side that ran the coup decides the colors, which superpower display is shown and
            // the direction of the influence math below.
            bool bIsUSA = twilightStruggleScript.m_GameWorld.GetSuperpowerFromPlayerID(stateInfo.coup_player_index) == EPlayer.US;

            // The coup sound plays before any roll, or when the coup belongs to the other
            // superpower. A local player's own result only gets the victory or defeat sound later.
            if (rollResult == 0 || twilightStruggleScript.m_GameWorld.GetSuperpowerFromPlayerID(stateInfo.coup_player_index) != GameWorld.m_LocalPlayerSuperpower)
            {
                twilightStruggleScript.m_musicHandler.PlaySoundEffect(SoundEffects.Coup);
            }

            Colorize(bIsUSA);
            if (m_USSR_Display != null)
            {
                m_USSR_Display.SetActive(!bIsUSA);
            }
            if (m_USA_Display != null)
            {
                m_USA_Display.SetActive(bIsUSA);
            }

            // Puts a space after each letter for the spaced title. For CUBA the inserts land at 1,
            // 3, 5 and 7, giving "C U B A " with a trailing space.
            string countryName = Country.GetCountryDisplayName(countryDefIndex).ToUpper();
            string spaceString = " ";
            int nameLength = countryName.Length;
            for (int nChar = 0; nChar < nameLength; ++nChar)
            {
                countryName = countryName.Insert((2 * nChar) + 1, spaceString);
            }
            m_titleText.text = "M I L I T A R Y  C O U P  I N  " + countryName;

            //Get the card and place
            TwilightCardManager twilightCardManagerScript = twilightStruggleScript.gameObject.GetComponent<TwilightCardManager>();
            // Any card left from an earlier update is destroyed before the new temporary copy is
            // made.
            ReturnCard();
            m_playedCard = twilightCardManagerScript.CreateTemporaryCard(stateInfo.coup_source_card_id);
            TwilightCard twilightCardScript = m_playedCard.GetComponent<TwilightCard>();
            twilightCardScript.MakeFacedown(false);
            if (m_cardLocator != null)
            {
                m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false);
            }
            m_playedCard.SetActive(true);

            // set others
            int operationsPoint = stateInfo.coup_operations_points + stateInfo.coup_operations_bonus;
            // The left figure is operations points plus bonus plus die-roll adjust.
            // operationsAdjust below is the same total without the base points, and the influence
            // formulas use it.
            operationsPoint += stateInfo.coup_die_roll_adjust;
            m_leftText.text = (operationsPoint).ToString();
            int operationsAdjust = stateInfo.coup_die_roll_adjust + stateInfo.coup_operations_bonus;
            int cardEntry = 0;
            // m_affectingCards is allocated once at the locator count and reused by later updates.
            if (stateInfo.coup_operations_adjust_count > 0)
            {
                if (m_affectingCards == null)
                {
                    m_affectingCards = new GameObject[m_affectingCardLocators.Length];
                }
                for (cardEntry = 0; cardEntry < stateInfo.coup_operations_adjust_count; cardEntry++)
                {
                    // Each entry packs a card id in its low 16 bits and a player id in its high 16
                    // bits. Only ids at or above the instance ID offset get a card; other entries
                    // hide their locator.
                    int modifyCardID = stateInfo.coup_operations_adjust_id[cardEntry] & 0xFFFF;
                    int modifyPlayerID = (stateInfo.coup_operations_adjust_id[cardEntry] >> 16) & 0xFFFF;
                    if (modifyCardID >= GameOptions.k_gameObjectInstanceIDOffset)
                    {
                        // The slot's previous card is destroyed first so the new one replaces it.
                        if (m_affectingCards[cardEntry] != null)
                        {
                            DestroyImmediate(m_affectingCards[cardEntry]);
                        }

                        GameObject affectingCard = twilightCardManagerScript.CreateTemporaryCard(modifyCardID);

                        // A player id of 0 leaves the card's default icon background.
                        if(affectingCard != null && modifyPlayerID != 0)
                        {
                            var card = affectingCard.GetComponent<TwilightCard>();
                            if (card != null)
                            {
                                var sp = twilightStruggleScript.m_GameWorld.GetSuperpowerFromPlayerID(modifyPlayerID);
                                twilightCardManagerScript.SetCardIconBackground(card, sp);
                            }
                        }
                        m_affectingCardLocators[cardEntry].PlaceAnimateObject(affectingCard.GetComponent<AnimateObject>(),true, false);
                        affectingCard.SetActive(true);
                        m_affectingCardLocators[cardEntry].gameObject.SetActive(true);
                        m_affectingCards[cardEntry] = affectingCard;
                    }
                    else
                    {
                        m_affectingCardLocators[cardEntry].gameObject.SetActive(false);
                    }
                }
            }
            // cardEntry continues from the loop above, or starts at 0 if that loop did not run, so
            // only locators past the used entries are hidden.
            for (; cardEntry < m_affectingCardLocators.Length; cardEntry++)
            {
                m_affectingCardLocators[cardEntry].gameObject.SetActive(false);
            }

            // The before clone shows stability and influence exactly as read from the state,
            // parented at the origin of the center locator.
            if (m_countryBefore != null)
            {
                DestroyImmediate(m_countryBefore);
            }
            // CreateTemporaryCountry may return null, in which case no before clone is shown.
            m_countryBefore = Country.CreateTemporaryCountry(countryDefIndex);
            if (m_countryBefore != null)
            {
                Country countryScript = m_countryBefore.GetComponent<Country>();
                if (countryScript != null)
                {
                    countryScript.SetStabilityValue(stateInfo.coup_country_stability);
                    countryScript.SetInfluence(stateInfo.coup_country_before_influence_ussr, stateInfo.coup_country_before_influence_usa);
                }
                m_countryBefore.transform.SetParent(m_centerCountryLocator.transform, false);
                m_countryBefore.transform.localPosition = Vector3.zero;
            }
            m_centerText.text = (stateInfo.coup_stability_target).ToString();
            m_rightText.text = (stateInfo.coup_gain_military_ops).ToString();

            // Chooses one of three views: a non-zero coup_die_reroll shows the reroll panel,
            // otherwise a non-zero rollResult shows the result panel, otherwise the six-roll
            // preview.
            if (stateInfo.coup_die_reroll != 0)
            {
                m_rightSidePreview.SetActive(false);
                m_DisplayResult.SetActive(false);
                m_DisplayReroll.SetActive(true);

                if (m_countryAfter != null)
                {
                    DestroyImmediate(m_countryAfter);
                }
                m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
                if (m_countryAfter != null)
                {
                    m_countryAfter.transform.SetParent(m_DisplayRerollCountryLocator.transform, false);
                    m_countryAfter.transform.localPosition = Vector3.zero;
                    // Influence gained is ops + adjust + rollResult - target, floored at 0. It
                    // first removes the opponent's influence, and any excess is added to the coup
                    // side. Example: a US coup with 3 ops, adjust 0, roll 4 and target 4 gains 3;
                    // from USSR 2 and USA 0 this gives USSR 0 and USA 1.
                    int totalInfluence = stateInfo.coup_operations_points + operationsAdjust + rollResult - stateInfo.coup_stability_target;
                    if (totalInfluence < 0)
                    {
                        totalInfluence = 0;
                    }
                    int USSRInfluence = stateInfo.coup_country_before_influence_ussr;
                    int USAInfluence = stateInfo.coup_country_before_influence_usa;
                    if (bIsUSA)
                    {
                        if (totalInfluence > USSRInfluence)
                        {
                            USAInfluence += (totalInfluence - USSRInfluence);
                            USSRInfluence = 0;
                        }
                        else
                        {
                            USSRInfluence -= totalInfluence;
                        }
                    }
                    else
                    {
                        if (totalInfluence > USAInfluence)
                        {
                            USSRInfluence += (totalInfluence - USAInfluence);
                            USAInfluence = 0;
                        }
                        else
                        {
                            USAInfluence -= totalInfluence;
                        }
                    }
                    Country countryScript = m_countryAfter.GetComponent<Country>();
                    if (countryScript != null)
                    {
                        countryScript.SetStabilityValue(stateInfo.coup_country_stability);
                        countryScript.SetInfluence(USSRInfluence, USAInfluence);
                    }
                }
                // The original die is coup_die_reroll and the final is coup_die_result. Each
                // succeeds when ops + bonus + adjust + die - target is above 0: 3 + 0 + 0 + 2 - 4
                // = 1 succeeds, while a die of 1 gives 0 and fails. The sound follows the final
                // outcome.
                string resultMsgOriginal = ((stateInfo.coup_operations_points + stateInfo.coup_operations_bonus + stateInfo.coup_die_roll_adjust + stateInfo.coup_die_reroll - stateInfo.coup_stability_target) > 0) ? "SUCCESS!" : "FAILURE...";
                bool coupSuccessful = ((stateInfo.coup_operations_points + stateInfo.coup_operations_bonus + stateInfo.coup_die_roll_adjust + stateInfo.coup_die_result - stateInfo.coup_stability_target) > 0);
                string resultMsgFinal = (coupSuccessful) ? "SUCCESS!" : "FAILURE...";
                UpdateRerollDie(stateInfo.coup_die_reroll, stateInfo.coup_die_result, bIsUSA, resultMsgOriginal, resultMsgFinal);
                twilightStruggleScript.m_musicHandler.PlaySoundEffect((coupSuccessful) ? SoundEffects.Victory : SoundEffects.Defeat);
            }
            else if (rollResult != 0)
            {
                m_rightSidePreview.SetActive(false);
                m_DisplayResult.SetActive(true);
                m_DisplayReroll.SetActive(false);

                if (m_countryAfter != null)
                {
                    DestroyImmediate(m_countryAfter);
                }
                m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
                if (m_countryAfter != null)
                {
                    m_countryAfter.transform.SetParent(m_DisplayResultCountryLocator.transform, false);
                    m_countryAfter.transform.localPosition = Vector3.zero;
                    // Same influence shift as the reroll branch, with the after clone placed under
                    // the result locator.
                    int totalInfluence = stateInfo.coup_operations_points + operationsAdjust + rollResult - stateInfo.coup_stability_target;
                    if (totalInfluence < 0)
                    {
                        totalInfluence = 0;
                    }
                    int USSRInfluence = stateInfo.coup_country_before_influence_ussr;
                    int USAInfluence = stateInfo.coup_country_before_influence_usa;
                    if (bIsUSA)
                    {
                        if (totalInfluence > USSRInfluence)
                        {
                            USAInfluence += (totalInfluence - USSRInfluence);
                            USSRInfluence = 0;
                        }
                        else
                        {
                            USSRInfluence -= totalInfluence;
                        }
                    }
                    else
                    {
                        if (totalInfluence > USAInfluence)
                        {
                            USSRInfluence += (totalInfluence - USAInfluence);
                            USAInfluence = 0;
                        }
                        else
                        {
                            USAInfluence -= totalInfluence;
                        }
                    }
                    Country countryScript = m_countryAfter.GetComponent<Country>();
                    if (countryScript != null)
                    {
                        countryScript.SetStabilityValue(stateInfo.coup_country_stability);
                        countryScript.SetInfluence(USSRInfluence, USAInfluence);
                    }
                }
                // Success uses coup_die_result from the state, not rollResult, just as the reroll
                // branch's final die does.
                bool coupSuccessful = ((stateInfo.coup_operations_points + stateInfo.coup_operations_bonus + stateInfo.coup_die_roll_adjust + stateInfo.coup_die_result - stateInfo.coup_stability_target) > 0);
                string resultMsg = (coupSuccessful) ? "SUCCESS!" : "FAILURE...";
                UpdateResultDie(stateInfo.coup_die_result, bIsUSA, resultMsg);
                twilightStruggleScript.m_musicHandler.PlaySoundEffect((coupSuccessful) ? SoundEffects.Victory : SoundEffects.Defeat);
            }
            else
            {
                m_rightSidePreview.SetActive(true);
                m_DisplayResult.SetActive(false);
                m_DisplayReroll.SetActive(false);
                // For each face the same gain is computed. If it exceeds the opponent's influence,
                // the slot shows the coup side's total with the excess added; otherwise it shows
                // the opponent's remaining influence. The flag passed with the count is whether
                // that figure, or for the opponent its lead over the coup side, reaches the
                // country's stability.
                int stabilityVal = stateInfo.coup_country_stability;
                if (bIsUSA)
                {
                    // Example for a US coup with ops 3, adjust 0, target 4, USSR 2, USA 0 and
                    // stability 2. A roll of 1 gains 0, so USSR stays 2 and 2 - 0 >= 2 sets the
                    // flag. A roll of 6 gains 5, an excess of 3, so USA shows 3 with the flag set.
                    for (int rolledDie = 0; rolledDie < 6; rolledDie++)
                    {
                        int dieRoll = rolledDie + 1;
                        int totalInfluence = stateInfo.coup_operations_points + operationsAdjust + dieRoll - stateInfo.coup_stability_target;
                        if (totalInfluence < 0)
                        {
                            totalInfluence = 0;
                        }
                        int influenceRemainder = 0;
                        if (totalInfluence > stateInfo.coup_country_before_influence_ussr)
                        {
                            influenceRemainder = totalInfluence - stateInfo.coup_country_before_influence_ussr;
                            totalInfluence = stateInfo.coup_country_before_influence_ussr;
                            m_rolls[rolledDie].SetInfluenceUSA(stateInfo.coup_country_before_influence_usa + influenceRemainder, ((stateInfo.coup_country_before_influence_usa + influenceRemainder) >= stabilityVal));
                        }
                        else
                        {
                            influenceRemainder = 0;
                            int USSRCount = stateInfo.coup_country_before_influence_ussr - totalInfluence;
                            m_rolls[rolledDie].SetInfluenceUSSR(USSRCount, ((USSRCount - stateInfo.coup_country_before_influence_usa) >= stabilityVal));
                        }
                    }
                }
                else
                {
                    // Mirror of the US loop, with the roles of the two influences swapped.
                    for (int rolledDie = 0; rolledDie < 6; rolledDie++)
                    {
                        int dieRoll = rolledDie + 1;
                        int totalInfluence = stateInfo.coup_operations_points + operationsAdjust + dieRoll - stateInfo.coup_stability_target;
                        if (totalInfluence < 0)
                        {
                            totalInfluence = 0;
                        }
                        int influenceRemainder = 0;
                        if (totalInfluence > stateInfo.coup_country_before_influence_usa)
                        {
                            influenceRemainder = totalInfluence - stateInfo.coup_country_before_influence_usa;
                            totalInfluence = stateInfo.coup_country_before_influence_usa;
                            m_rolls[rolledDie].SetInfluenceUSSR(stateInfo.coup_country_before_influence_ussr + influenceRemainder, ((stateInfo.coup_country_before_influence_ussr + influenceRemainder) >= stabilityVal));
                        }
                        else
                        {
                            influenceRemainder = 0;
                            int USACount = stateInfo.coup_country_before_influence_usa - totalInfluence;
                            m_rolls[rolledDie].SetInfluenceUSA(USACount, ((USACount - stateInfo.coup_country_before_influence_ussr) >= stabilityVal));
                        }
                    }
                }
            }

            // The pending DEFCON is lowered by any degrade below and then checked against the
            // threshold at the end.
            int currDefcon = TwilightLib.GetPendingDefconLevel(currentPlayerID);
            string defconStr;
            Color defconCol;

            // A Cuban Missile Crisis takes precedence over a DEFCON change and always raises the
            // warning, naming the coup side as the loser.
            if (stateInfo.coup_cuban_missile_crisis != 0)
            {
                defconStr = "WARNING!\nCuban Missile Crisis!\n" + ((bIsUSA) ? "US" : "USSR") + " will Lose the Game!\n";
                defconCol = new Color32(0xF8, 0x00, 0x22, 0xFF);
                bDefconWarning = true;
            }
            else if (stateInfo.coup_degrade_defcon > 0)
            {
                currDefcon -= stateInfo.coup_degrade_defcon;
                // The shown level comes from coup_current_defcon, not the pending level. Current 3
                // with degrade 1 reads "will degrade to 2", while reaching 1 or less names the
                // phasing player as the loser and raises the warning.
                int nextHigherDefcon = stateInfo.coup_current_defcon - stateInfo.coup_degrade_defcon;
                defconStr = "DEFCON Status\nwill degrade to " + nextHigherDefcon + "!";
                if (nextHigherDefcon <= 1)
                {
                    defconStr = "DEFCON Status\nwill be " + nextHigherDefcon + "!";
                    defconStr += "\n" + ((twilightStruggleScript.m_GameWorld.GetSuperpowerFromPlayerID(stateInfo.coup_phasing_player) == EPlayer.US) ? "US" : "USSR") + " will Lose the Game!\n";
                    bDefconWarning = true;
                }
                defconCol = new Color32(0xF8, 0x00, 0x22, 0xFF);
            }
            else
            {
                defconStr = "DEFCON Status\nwill remain at " + stateInfo.coup_current_defcon;
                defconCol = new Color32(0xF0, 0xF0, 0xF0, 0xFF);
            }
            m_defconText.color = defconCol;
            m_defconText.text = defconStr;
            m_defcon.SetActive(true);
            if (currDefcon <= 1) //last Defcon that's not a game-lose
            {
                bDefconWarning = true;
            }
        }

        handle.Free();

        // Any non-zero rollResult picks a result layout, even when the reroll panel was shown.
        ShowPopupButtons((rollResult != 0), bDefconWarning);
    }

    /// <summary>
    /// Destroys the played card and every affecting card and clears each slot; the array itself is
    /// kept for reuse.
    /// </summary>
    public void ReturnCard()
    {
        if (m_playedCard != null)
        {
            DestroyImmediate(m_playedCard);
            m_playedCard = null;
        }
        if (m_affectingCards != null)
        {
            for (int cardEntry = 0; cardEntry < m_affectingCards.Length; cardEntry++)
            {
                if (m_affectingCards[cardEntry] != null)
                {
                    DestroyImmediate(m_affectingCards[cardEntry]);
                    m_affectingCards[cardEntry] = null;
                }
            }
        }
    }


}
