/*
 * Shows the per-round announcement: turn, round, rounds left, military operations, a space race
 * marker, a warning about held scoring cards, and icons for active card effects. Callers fill it
 * in order: SetRoundNumber first, then SetScoreCardCount, which reads the rounds-remaining value
 * the first call stores, and SetCardIcons, which reads active effects from the native engine.
 * ActivatePopup shows the popup and fires FadeIn, and SetDisplayAutomatic chooses how it closes.
 * In automatic mode StartTimer fades it out after m_PauseTime, or a double click fires Exit;
 * otherwise a Continue button triggers FadeOut. EndAnnounce then clears the popup through the
 * manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; // click events
using TMPro;

public class AnnouncePopup_Round : Popup_Base
{
    /// <summary>
    /// Byte size of the buffer that SetCardIcons pins and hands to the native engine, passed along
    /// as that buffer's limit.
    /// </summary>
    const int k_maxDataSize = 1024;

    public TMP_Text TMP_m_turnText;
    public TMP_Text TMP_m_roundText;
    public TMP_Text TMP_m_roundsRemainingText;
    public TMP_Text TMP_m_milOpsText;
    public TMP_Text TMP_m_milOpsNeededText;
    public GameObject m_spaceRaceIcon;
    public GameObject m_CardIcon_MissileEnvy;
    public GameObject m_CardIcon_KremlinFlu;
    public GameObject m_CardIcon_Trap;
    public GameObject m_CardIcon_CubanMissile;
    public GameObject m_CardIcon_ScarePurge;
    public GameObject m_CardIcon_Containment;
    public GameObject m_CardIcon_Brezhnev;
    public GameObject m_CardIcon_VietnamRevolts;
    public GameObject m_CardIcon_WeWillBuryYou;
    public GameObject m_CardIcon_NuclearSubs;
    public GameObject m_CardIcon_FlowerPower;
    public GameObject m_CardIcon_YuriSamantha;
    public GameObject m_CardIcon_NORAD;
    public GameObject m_ScoreCardCountGeneral;
    public GameObject m_ScoreCardCountWarning;
    public GameObject m_ScoreCardCountCritical;
    public TMP_Text m_ScoreCardCountTextGeneralText;
    public TMP_Text m_ScoreCardCountTextWarningText;

    public Animator m_animator;
    public GameObject m_animatorButton;
    public TMP_Text m_animatorButtonText;
    public float m_PauseTime;
    public GameObject m_announceBase;

    /// <summary>
    /// True from ActivatePopup until DismissPopup; the Continue button and EndAnnounce check it so
    /// that a late call does nothing once the popup is dismissed.
    /// </summary>
    bool m_bActive;
    /// <summary>
    /// Holds the inverse of the automatic flag: true means the player closes the popup with the
    /// Continue button, and false means the timer or a double click closes it.
    /// </summary>
    bool m_bUseAnimator;
    /// <summary>
    /// SetRoundNumber stores this and SetScoreCardCount reads it, so the round must be set first or
    /// the warning works from an old or zero count.
    /// </summary>
    int m_roundsRemaining;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetDisplayAutomatic(bool bAutomatic)
    {
        m_bUseAnimator = !bAutomatic;
        // The animator is enabled in both modes because every closing path relies on its triggers.
        m_animator.enabled = true;
    }

    public override void ActivatePopup()
    {
        m_announceBase.SetActive(true);
        gameObject.SetActive(true);

        m_bActive = true;

        m_animator.SetTrigger("FadeIn");

        // Only manual mode shows the Continue button; DismissPopup hides it again.
        if (m_bUseAnimator)
        {
            m_animatorButton.SetActive(true);
            m_animatorButtonText.text = "Continue";
        }
    }

    public override void DismissPopup()
    {
        m_bActive = false;

        m_announceBase.SetActive(false);
        gameObject.SetActive(false);

        m_animatorButton.SetActive(false);
    }

    public void OnDoubleClick(BaseEventData baseData)
    {
        PointerEventData pointerData = ((PointerEventData)baseData);

        // Single clicks and manual mode return here, so only a double click in automatic mode
        // starts the exit.
        if (m_bUseAnimator || pointerData.clickCount != 2)
            return;

        // Begin an exit
        if (!m_bUseAnimator)
            m_animator.SetTrigger("Exit");
    }

    public override void StartTimer()
    {
        // In manual mode no timer runs, and the popup stays up until Continue is pressed.
        if (!m_bUseAnimator)
            StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(m_PauseTime);

        m_animator.SetTrigger("FadeOut");
    }

    public override void OnActionButtonGeneric()
    {
        // Both flags are checked so the button does nothing in automatic mode or after the popup
        // is dismissed.
        if (m_bUseAnimator && m_bActive)
        {
            m_animator.SetTrigger("FadeOut");
            m_animatorButton.SetActive(false);
        }
    }

    public override void EndAnnounce()
    {
        if (m_bActive)
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    public void SetRoundNumber(int turnNumber, int roundNumber, int totalRounds, int milOps, int milOpsNeeded, bool bIsSpaceRaceRound)
    {
        // The current round counts as remaining: round 4 of 6 gives 3, and round 6 of 6 gives 1,
        // which shows "Final Round!".
        m_roundsRemaining = totalRounds - roundNumber + 1;

        TMP_m_turnText.text = turnNumber.ToString();
        TMP_m_roundText.text = roundNumber.ToString();
        TMP_m_roundsRemainingText.text = (m_roundsRemaining > 1) ? (m_roundsRemaining.ToString() + " Rounds Remaining") : "Final Round!";
        TMP_m_milOpsText.text = milOps.ToString();
        TMP_m_milOpsNeededText.text = milOpsNeeded.ToString();
        m_spaceRaceIcon.SetActive(bIsSpaceRaceRound);
    }

    public void SetScoreCardCount(int cardCount)
    {
        if (cardCount > 0)
        {
            // Subtracts the held scoring cards from the rounds left after this one. With 3 rounds
            // remaining, 1 card gives 1 (general notice), 2 cards give 0 (warning of loss at turn
            // end), and 3 cards give -1 (critical).
            int targetCount = m_roundsRemaining - 1 - cardCount;

            if (targetCount < 0) // Game Loss
            {
                m_ScoreCardCountGeneral.SetActive(false);
                m_ScoreCardCountWarning.SetActive(false);
                m_ScoreCardCountCritical.SetActive(true);
            }
            else if (targetCount == 0) // Game loss at END of turn
            {
                m_ScoreCardCountGeneral.SetActive(false);
                m_ScoreCardCountWarning.SetActive(true);
                m_ScoreCardCountCritical.SetActive(false);
                m_ScoreCardCountTextWarningText.text = cardCount.ToString() + " Score Card" + ((cardCount > 1) ? "s" : "") + " in Hand, Game LOSS at End of TURN imminent";
            }
            else // Normal situation
            {
                m_ScoreCardCountGeneral.SetActive(true);
                m_ScoreCardCountWarning.SetActive(false);
                m_ScoreCardCountCritical.SetActive(false);
                m_ScoreCardCountTextGeneralText.text = cardCount.ToString() + " Score Card" + ((cardCount > 1) ? "s" : "") + " currently in Hand";
            }
        }
        else // No score cards, no display at all
        {
            m_ScoreCardCountGeneral.SetActive(false);
            m_ScoreCardCountWarning.SetActive(false);
            m_ScoreCardCountCritical.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the icons for card effects that bear on playerID by comparing it with each record's
    /// owner index.
    /// </summary>
    public void SetCardIcons(int playerID, bool bAffectedByMissileCrisis, bool bAffectedByKremlinFlu)
    {
        // Get the data about what cards are in play
        byte[] data = new byte[k_maxDataSize];
        // The buffer is pinned so the garbage collector cannot move it while native code writes
        // through its raw address; the handle is freed after parsing.
        System.Runtime.InteropServices.GCHandle dataHandle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
        System.IntPtr dataPointer = dataHandle.AddrOfPinnedObject();
        // Returns the number of fixed-size CardInPlayStatus records written, and that number
        // bounds the parse loop.
        int cardRecords = TwilightLib.GetCardsInPlay(dataPointer, k_maxDataSize);

        // Parse the data                    
        int typeSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(GameEvent.CardInPlayStatus));
        bool bTrap = false;
        bool bCubanMissile = false;
        bool bScarePurge = false;
        bool bContainment = false;
        bool bBrezhnev = false;
        bool bVietnamRevolts = false;
        bool bWeWillBuryYou = false;
        bool bNuclearSubs = false;
        bool bFlowerPower = false;
        bool bYuriSamantha = false;
        bool bNORAD = false;
        // Each pass reads the record at the current address, then moves the address forward by the
        // marshalled struct size to reach the next record.
        for (int i = 0; i < cardRecords; i++)
        {
            GameEvent.CardInPlayStatus statusCard = (GameEvent.CardInPlayStatus)System.Runtime.InteropServices.Marshal.PtrToStructure(dataPointer, typeof(GameEvent.CardInPlayStatus));

            // The instance id is offset by 100 before matching. Trap, Cuban Missile, scare purges,
            // We Will Bury You, Flower Power and Yuri and Samantha count only when the other
            // player owns the card. Containment, Brezhnev, Vietnam Revolts and nuclear subs count
            // only when this player owns it. NORAD counts whoever owns it, and ids that match no
            // case are skipped.
            switch (statusCard.sourcecard_instance_id - GameOptions.k_gameObjectInstanceIDOffset)
            {
                case 42: // Trap
                case 44: // Trap
                    if (statusCard.owner_index != playerID)
                        bTrap = true;
                    break;
                case 40: // Cuban Missile
                    if (statusCard.owner_index != playerID)
                        bCubanMissile = true;
                    break;

                case 31: // scare_purges
                    if (statusCard.owner_index != playerID) bScarePurge = true;
                    break;
                case 25: // containment
                    if (statusCard.owner_index == playerID) bContainment = true;
                    break;

                case 51: // brezhnev
                    if (statusCard.owner_index == playerID) bBrezhnev = true;
                    break;
                case 9: // vietnam_revolts
                    if (statusCard.owner_index == playerID) bVietnamRevolts = true;
                    break;
                case 50: // We will bury you
                    if (statusCard.owner_index != playerID) bWeWillBuryYou = true;
                    break;
                case 41: // nuclear_subs
                    if (statusCard.owner_index == playerID) bNuclearSubs = true;
                    break;
                case 59: // Flower Power
                    if (statusCard.owner_index != playerID) bFlowerPower = true;
                    break;
                case 109: // Yuri and Samantha
                    if (statusCard.owner_index != playerID) bYuriSamantha = true;
                    break;
                case 106: // NORAD
                    bNORAD = true;
                    break;
            }

            dataPointer = new System.IntPtr(dataPointer.ToInt64() + typeSize);
        }

        // Unpins the buffer; dataPointer must not be used after this.
        dataHandle.Free();

        // Set the Icons
        if (m_CardIcon_MissileEnvy != null)
            m_CardIcon_MissileEnvy.SetActive(bAffectedByMissileCrisis);

        // Missile Envy and Kremlin Flu come from the caller's flags, not from the native records,
        // and these first four icons may be left unassigned.
        if (m_CardIcon_KremlinFlu != null)
            m_CardIcon_KremlinFlu.SetActive(bAffectedByKremlinFlu);

        if (m_CardIcon_Trap != null)
            m_CardIcon_Trap.SetActive(bTrap);
        if (m_CardIcon_CubanMissile != null)
            m_CardIcon_CubanMissile.SetActive(bCubanMissile);
        // From here on the icons are used without a null check, so each one must be assigned.
        m_CardIcon_ScarePurge.SetActive(bScarePurge);
        m_CardIcon_Containment.SetActive(bContainment);
        m_CardIcon_Brezhnev.SetActive(bBrezhnev);
        m_CardIcon_VietnamRevolts.SetActive(bVietnamRevolts);
        m_CardIcon_WeWillBuryYou.SetActive(bWeWillBuryYou);
        m_CardIcon_NuclearSubs.SetActive(bNuclearSubs);
        m_CardIcon_FlowerPower.SetActive(bFlowerPower);
        m_CardIcon_YuriSamantha.SetActive(bYuriSamantha);
        m_CardIcon_NORAD.SetActive(bNORAD);
    }
}
