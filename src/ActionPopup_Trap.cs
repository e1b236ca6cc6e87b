/*
 * Shows a trap popup: the card that set the trap, which superpower is trapped and, after a roll,
 * the die result with a success or failure message. UpdateDisplay reads the live trap state from
 * TwilightLib into a pinned buffer while no roll is known; once a roll exists it uses the snapshot
 * saved by StoreResult, which DisplayStoredResults replays. The temporary card objects it creates
 * stay owned here until ReturnCard destroys them, and Reset and DismissPopup both call it.
 * Opening, closing and hiding are driven through the animator's IsOpen, InTrans and IsHidden
 * parameters, and LateUpdate turns the object off once the closing animation has finished.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ActionPopup_Trap : Popup_Base
{
    //--------------------------------------------------------------------------

    public const int k_maxDataSize = 256;

    //--------------------------------------------------------------------------

    public AnimationLocator m_cardLocator;
    /// <summary>
    /// Receives the discarded card, which is shown only for a rolled result with a non-zero discard
    /// id.
    /// </summary>
    public AnimationLocator m_discardCardLocator;

    public GameObject m_USSR_Display;
    public GameObject m_USA_Display;

    public GameObject m_buttonSpacer;

    public GameObject m_ShowButton;
    public GameObject m_ShowButtonBase;
    public GameObject m_ShowButtonBaseShadow;

    public Animator m_animator;

    public TextMeshProUGUI m_titleText;

    public GameObject m_rightSideResult;

    public GameObject m_blueDie;
    public GameObject m_redDie;
    public GameObject m_centerDie;

    public Color m_colorBlue;
    public Color m_colorRed;

    public Sprite[] m_dieSprites;

    public GameObject m_dieMessageObj;
    public TextMeshProUGUI m_dieMessage;

    //--------------------------------------------------------------------------

    [SerializeField] private GameObject m_ActionButton_Check;

    //--------------------------------------------------------------------------

    private GameObject m_playedCard;
    private GameObject m_discardCard;

    /// <summary>
    /// Mirrors the animator's IsHidden parameter so GetIsHidden can answer without querying the
    /// animator.
    /// </summary>
    private bool m_bIsHidden;

    public GameObject m_skipButton;
    public GameObject m_skipDisplay;
    /// <summary>
    /// Both skip flags are recomputed by UpdateDisplay; HidePopup also reads m_bShowingSkipButton
    /// so hiding and restoring keep the skip button and its base consistent.
    /// </summary>
    private bool m_bShowingSkipDisplay;
    private bool m_bShowingSkipButton;

    //--------------------------------------------------------------------------

    private int m_storedPlayerID;
    private int m_storedRoll;
    private GameData.PlayerTrapState m_storedTrapData;

    //--------------------------------------------------------------------------

    override public void ActivatePopup()
    {
        SetActive(true);
    }

    override public void OnActionButtonCheck()
    {
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    override public void DismissPopup()
    {
        // Returning early matters because SetActive(false) activates the GameObject to play the
        // closing animation, which would otherwise reopen an already inactive popup.
        if (!gameObject.activeSelf)
        {
            return;
        }

        HidePopupButtons();
        ReturnCard(false);
        Reset();
        SetActive(false);
    }

    public void HidePopupButtons()
    {
        if (m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(false);
        }
    }

    public void ShowPopupButtons(bool bIsResult)
    {
        if (m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(bIsResult);
        }
    }

    public override bool GetIsHidden()
    {
        return m_bIsHidden;
    }

    //--------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------

    public void LateUpdate()
    {
        // InTrans is set as a trigger, so it reads false once the transition has consumed it;
        // after that, a closing state past normalized time 1 means the animation has played out
        // and the object can be turned off.
        if (m_animator.GetBool("IsOpen") == false && m_animator.GetBool("InTrans") == false)
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    //--------------------------------------------------------------------------

    public void SetActive(bool bActive)
    {
        // Unhiding first means the popup always opens or closes from its normal state and the show
        // button is turned off.
        HidePopup(false);

        if(!bActive)
        {
            Reset();
        }
        // The object is activated even when closing so the animator can play the close; LateUpdate
        // deactivates it afterwards.
        gameObject.SetActive(true);

        m_animator.SetBool("IsOpen", bActive);
        m_animator.SetTrigger("InTrans");

        if (m_buttonSpacer != null && !bActive)
        {
            m_buttonSpacer.SetActive(false);
        }
    }

    //--------------------------------------------------------------------------

    public void Reset()
    {
        ReturnCard(false);
    }

    //--------------------------------------------------------------------------

    private void HidePopup(bool bIsHidden)
    {
        // Hidden: the show button, its base and its shadow appear. Visible: the skip button
        // appears only if flagged, and the base and shadow stay visible whenever the skip button
        // is flagged.
        m_animator.SetBool("IsHidden", bIsHidden);
        m_bIsHidden = bIsHidden;

        if (m_buttonSpacer != null)
        {
            m_buttonSpacer.SetActive(bIsHidden);
        }

        m_ShowButton.SetActive(bIsHidden);
        m_ShowButtonBase.SetActive(bIsHidden || m_bShowingSkipButton);
        m_ShowButtonBaseShadow.SetActive(bIsHidden || m_bShowingSkipButton);

        m_skipButton.SetActive(!bIsHidden && m_bShowingSkipButton);
    }

    //--------------------------------------------------------------------------

    public void SetHideValue(bool bIsHidden)
    {
        // The popup manager must accept the hide or restore; if it refuses, nothing here changes.
        if(bIsHidden)
        {
            if (!m_PopupManager.HideActivePopup(this))
            {
                return;
            }
        }
        else
        {
            if(!m_PopupManager.RestoreHiddenPopup(this))
            {
                return;
            }
        }

        HidePopup(bIsHidden);
    }

    //--------------------------------------------------------------------------

    public void DisplaySingle(int dieResult, bool bIsUSA, string message)
    {
        m_blueDie.SetActive(false);
        m_redDie.SetActive(false);

        m_centerDie.SetActive(true);
        // Only rolls 1 to 6 map to a sprite (roll 4 uses m_dieSprites[3]); any other value leaves
        // the centre die with its previous sprite and colour.
        if (dieResult > 0 && dieResult < 7)
        {
            Image die = m_centerDie.GetComponent<Image>();
            die.color = (bIsUSA ? m_colorBlue : m_colorRed);
            die.sprite = m_dieSprites[dieResult - 1];
        }
        // An empty message hides the message object instead of showing blank text.
        if (message.Length > 0)
        {
            m_dieMessageObj.SetActive(true);
            m_dieMessage.text = message;
        }
        else
        {
            m_dieMessageObj.SetActive(false);
        }

    }

    //--------------------------------------------------------------------------

    public void  StoreResult(int playerID, int roll, GameData.PlayerTrapState trapData)
    {
        m_storedPlayerID = playerID;
        m_storedRoll = roll;
        m_storedTrapData = trapData;
    }

    //--------------------------------------------------------------------------

    public void DisplayStoredResults()
    {
        // The roll and player are cleared afterwards, so a second call without a new StoreResult
        // takes the roll-0 path and queries live trap state for player 0.
        UpdateDisplay(m_storedPlayerID, m_storedRoll);
        m_storedRoll = 0;
        m_storedPlayerID = 0;
    }

    //--------------------------------------------------------------------------

    public void UpdateDisplay(int currentPlayerID, int rollResult)
    {
        // The Check button appears only when a roll result is being shown.
        ShowPopupButtons(rollResult != 0);

        // These stay false when currentPlayerID is -1, so both skip elements are hidden in that
        // case.
        m_bShowingSkipDisplay = false;
        m_bShowingSkipButton = false;

        TwilightStruggle ts = (GameObject.Find("/TwilightStruggle")).GetComponent<TwilightStruggle>();

        ts.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

        // The buffer is pinned so the native call can write into it at a fixed address; the method
        // has no early return, and the handle is freed at its end.
        byte[] data = new byte[k_maxDataSize];
        GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        IntPtr p = handle.AddrOfPinnedObject();
        // A player id of -1 skips all trap content and only updates the skip elements.
        if (currentPlayerID != -1)
        {
            GameData.PlayerTrapState trapData;
            if (rollResult == 0)
            {

                // The native call fills up to k_maxDataSize bytes, which are then marshalled into
                // the managed trap-state struct.
                TwilightLib.GetGamePlayerTrapState(currentPlayerID, p, k_maxDataSize);
                trapData = (GameData.PlayerTrapState)Marshal.PtrToStructure(p, typeof(GameData.PlayerTrapState));
            }
            else
            {
                trapData = m_storedTrapData;
            }

            // Colours and the side display follow the trapped player's superpower, not the local
            // viewer's.
            bool bIsUSA = (ts.m_GameWorld.GetSuperpowerFromPlayerID(trapData.trap_player_index) == EPlayer.US);

            Colorize(bIsUSA);

            if (m_USSR_Display != null) { m_USSR_Display.SetActive(!bIsUSA); }
            if (m_USA_Display != null) { m_USA_Display.SetActive(bIsUSA); }

            // The instance id minus the offset gives the definition index for the name lookup,
            // while CreateTemporaryCard below takes the unadjusted id. Asterisks are removed
            // before the length is taken.
            string cardName = TwilightCardDefinitions.GetCardName(trapData.trap_source_id - GameOptions.k_gameObjectInstanceIDOffset).ToUpper();
            string filler = " ";
            cardName = cardName.Replace("*", "");
            int length = cardName.Length;
            for (int i = 0; i < length; i++)
            {
                // Inserts a space after each character, so "ABC" becomes "A B C " with a trailing
                // space.
                cardName = cardName.Insert(i * 2 + 1, filler);
            }

            m_titleText.text = cardName;

            TwilightCardManager cardMan = ts.gameObject.GetComponent<TwilightCardManager>();
            m_playedCard = cardMan.CreateTemporaryCard(trapData.trap_source_id);
            m_playedCard.GetComponent<TwilightCard>().MakeFacedown(false);
            if (m_cardLocator != null)
            {
                m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
            }
            m_playedCard.SetActive(true);

            if (rollResult != 0)
            {
                m_rightSideResult.SetActive(true);

                // A discard id of 0 means no card was discarded, so none is created.
                if (trapData.trap_discard_card_id != 0)
                {
                    m_discardCard = cardMan.CreateTemporaryCard(trapData.trap_discard_card_id);
                    m_discardCard.GetComponent<TwilightCard>().MakeFacedown(false);
                    if (m_discardCardLocator != null)
                    {
                        m_discardCardLocator.PlaceAnimateObject(m_discardCard.GetComponent<AnimateObject>(), true, false, false);
                    }
                    m_discardCard.SetActive(true);
                }

                // Success when the roll is at or below the escape target: with target 4, a roll of
                // 3 succeeds and a roll of 5 fails.
                string message = (rollResult <= trapData.trap_escape_roll_target ? "SUCCESS!" : "FAILURE...");
                DisplaySingle(rollResult, bIsUSA, message);
            }
            else
            {
                m_rightSideResult.SetActive(false);

                // The skip button appears when skipping the round is a selectable option; the skip
                // display appears only when none of the discard or scoring-card trap options is
                // selectable.
                m_bShowingSkipButton = GameOptions.IsSelectableHint(SelectionHint.SKIP_ACTION_ROUND_FOR_TRAP);
                m_bShowingSkipDisplay = (!GameOptions.IsSelectableHint(SelectionHint.DISCARD_CARD_FOR_TRAP) &&
                                         !GameOptions.IsSelectableHint(SelectionHint.DISCARD_CARD_FOR_TRAP_NEW) &&
                                         !GameOptions.IsSelectableHint(SelectionHint.PLAY_SCORING_CARD_FOR_TRAP));
            }
        }
        m_skipDisplay.SetActive(m_bShowingSkipDisplay);
        m_skipButton.SetActive(m_bShowingSkipButton);

        handle.Free();
    }

    //--------------------------------------------------------------------------

    public void OnSkipActionRoundButtonPressed()
    {
        // The popup closes only when the skip option was actually selected.
        if (GameOptions.SelectOptionByHint(SelectionHint.SKIP_ACTION_ROUND_FOR_TRAP))
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    //--------------------------------------------------------------------------

    public void ReturnCard(bool bPlaceInResolve)
    {
        // Destroyed immediately and nulled, so repeated calls from Reset and DismissPopup do
        // nothing further.
        if (m_playedCard != null)
        {
            GameObject.DestroyImmediate(m_playedCard);
            m_playedCard = null;
        }

        if (m_discardCard != null)
        {
            GameObject.DestroyImmediate(m_discardCard);
            m_discardCard = null;
        }
    }

    //--------------------------------------------------------------------------
}
