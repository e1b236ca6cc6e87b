/*
 * Shows a card-driven choice or result panel. The Update methods build the view for one card, and
 * SetUpCard creates a temporary face-up copy of that card and writes its spaced-out title. The
 * button handlers pass the player's pick to GameOptions and then close the popup through the popup
 * manager. Buttons come in three layouts: two large fixed choices, a list of large choices copied
 * from GameOptions.m_GameOption, or six small region buttons, and each button stores either a
 * selection hint or an option position. Opening and closing run through the animator, LateUpdate
 * switches the object off only after the closing animation ends, and closing destroys the
 * temporary card.
 */
using UnityEngine;
using TMPro;

public class ActionPopup_YesNo : Popup_Base {
    /// <summary>
    /// Data behind one option button. The Set…Interface methods and the Chernobyl case write these
    /// fields, and OnButtonPressed and OnButtonPressedLarge read them.
    /// </summary>
    [System.Serializable]
    public struct YesNoButton {
        public GameObject m_base;
        public TextMeshProUGUI m_text;
        /// <summary>
        /// Selection hint given to GameOptions.SelectOptionByHint when m_bUseIndex is false.
        /// </summary>
        public ushort m_hint;
        /// <summary>
        /// Position in GameOptions.m_GameOption given to GameOptions.SelectOption when m_bUseIndex
        /// is true.
        /// </summary>
        public int m_hintIndex;
        public bool m_bUseIndex;
    }

    public AnimationLocator m_cardLocator;
    public TextMeshProUGUI m_titleText;
    public TextMeshProUGUI m_descText;
    public TextMeshProUGUI m_rightText;
    /// <summary>
    /// Small buttons used for the region list. The result view and the Chernobyl case index the
    /// first six directly, so the array needs at least six entries.
    /// </summary>
    public YesNoButton[] m_buttons;
    /// <summary>
    /// Large buttons for two-way and listed choices. UpdateDisplayResult and SetTwoButtonInterface
    /// index the first two directly, so at least two entries are needed.
    /// </summary>
    public YesNoButton[] m_buttonsLarge;
    public GameObject m_scrollbar;
    public GameObject m_buttonsGroup;
    public GameObject m_buttonsLargeGroup;
    public GameObject m_USSR_Display, m_USA_Display;

    public Animator m_animator;
    public GameObject m_checkButton;
    public GameObject m_cancelButton;
    public GameObject m_rollButton;
    public GameObject m_hideButton;
    public GameObject m_buttonSpacer;
    public UnityEngine.UI.Image[] m_buttonImages;
    public Sprite[] m_buttonThemeSprites;

    public GameObject m_diceRollGroup;
    public GameObject m_blueDie;
    public GameObject m_redDie;
    public GameObject m_centerDie;
    public Color m_colorBlue, m_colorRed;
    public Sprite[] m_dieSprites;

    public GameObject m_dieMessageObj;
    public TextMeshProUGUI m_dieMessage;
    public TextMeshProUGUI m_leftDieModifier;
    public TextMeshProUGUI m_rightDieModifier;
    public TextMeshProUGUI m_leftDieFinal;
    public TextMeshProUGUI m_rightDieFinal;

    /// <summary>
    /// Temporary card created by SetUpCard and destroyed by ReturnCard; null while no card is
    /// shown.
    /// </summary>
    GameObject m_playedCard;
    /// <summary>
    /// Mirrors the animator's IsHidden flag so GetIsHidden can answer without querying the
    /// animator.
    /// </summary>
    bool m_bIsHidden;

    public override void ActivatePopup() { SetActive(true); }
    public override void DismissPopup() { SetActive(false); }

    public override void OnActionButtonCancel()
    {
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    public override void OnActionButtonCheck()
    {
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// The object stays active while its closing animation plays. Once the animator is neither open
    /// nor in transition and layer 0's current state has run past its end (normalizedTime above 1),
    /// the object is switched off.
    /// </summary>
    public void LateUpdate()
    {
        if (m_animator.GetBool("IsOpen") == false && m_animator.GetBool("InTrans") == false)
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    string WordWrapOptionText(string optionText)
    {
        string text = optionText;
        int iLen = text.Length;
        if (iLen <= 15)
        {
            return text;
        }

        for (int i = 15; i < iLen; i++)
        {
            if (text[i] == ' ')
            {
                text = text.Remove(i, 1);
                text = text.Insert(i, "\n");
                i += 14;
            }
        }
        return text;
    }

    /// <summary>
    /// Shows both dice for a contested roll: the US result on the blue die, the USSR result on the
    /// red die, with the centre die hidden.
    /// </summary>
    public void DisplayDouble(int dieResultUS, int dieResultUSSR, string message)
    {
        // Init OK Group
        m_diceRollGroup.SetActive(true);
        m_blueDie.SetActive(true);
        m_redDie.SetActive(true);
        m_centerDie.SetActive(false);

        // Set US Die
        if (dieResultUS > 0 && dieResultUS < 7)
        {
            UnityEngine.UI.Image pImage = m_blueDie.GetComponent<UnityEngine.UI.Image>();
            pImage.sprite = m_dieSprites[dieResultUS - 1];
        }

        // Set USSR Die
        if (dieResultUSSR > 0 && dieResultUSSR < 7)
        {
            UnityEngine.UI.Image pImage = m_redDie.GetComponent<UnityEngine.UI.Image>();
            pImage.sprite = m_dieSprites[dieResultUSSR - 1];
        }

        // Check message
        if(message.Length > 0)
        {
            m_dieMessageObj.SetActive(true);
            m_dieMessage.text = message;
        }
        else
        {
            m_dieMessageObj.SetActive(false);
        }
    }

    /// <summary>
    /// Opens or closes through the animator's IsOpen flag and InTrans trigger. The object is made
    /// active in both cases so the closing animation can play, and LateUpdate deactivates it
    /// afterwards.
    /// </summary>
    public void SetActive(bool bActive)
    {
        // Every open or close clears the hidden state first, so a popup that was hidden comes back
        // unhidden.
        HidePopup(false);

        // Reset when deactivating
        if (bActive == false)
        {
            Reset();
        }

        gameObject.SetActive(true);
        m_animator.SetBool("IsOpen", bActive);
        m_animator.SetTrigger("InTrans");
        
        // Spacer
        if (m_buttonSpacer != null && bActive == false)
        {
            m_buttonSpacer.SetActive(false);
        }
    }

    public void Reset()
    {
        ReturnCard(false);
    }

    /// <summary>
    /// Applies the hidden state without asking the popup manager; SetHideValue is the checked
    /// route. The spacer is shown only while the popup is hidden.
    /// </summary>
    void HidePopup(bool bIsHidden)
    {
        m_animator.SetBool("IsHidden", bIsHidden);
        m_bIsHidden = bIsHidden;

        // Activate spacer
        if (m_buttonSpacer != null)
        {
            m_buttonSpacer.SetActive(bIsHidden);
        }
    }

    /// <summary>
    /// Changes the hidden state only when the popup manager accepts the hide or restore. A refusal
    /// leaves the animator, the flag and the spacer unchanged.
    /// </summary>
    public void SetHideValue(bool bIsHidden)
    {
        if (bIsHidden == true)
        {
            // First make sure the popup manager allows this popup to be hidden
            if (m_PopupManager.HideActivePopup(this) == false)
            {
                return;
            }
        }
        else
        {
            // First make sure the popup manager allows this popup to be restored
            if (m_PopupManager.RestoreHiddenPopup(this) == false)
            {
                return;
            }
        }

        HidePopup(bIsHidden);
    }

    public override bool GetIsHidden()
    {
        return m_bIsHidden;
    }

    // Interface to update after EVENT_OPS_RESULT
    public void UpdateDisplayResult(int cardID, int roll_USSR, int modify_USSR, int roll_USA, int modify_USA)
    {
        TwilightStruggle gameManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        gameManager.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

        m_rollButton.SetActive(false);
        m_cancelButton.SetActive(false);
        m_checkButton.SetActive(true);
        m_hideButton.SetActive(true);

        // Spacer
        if (m_buttonSpacer != null)
        {
            m_buttonSpacer.SetActive(false);
        }

        SetUpCard(cardID);

        // Init non-OK buttons
        m_buttonsLarge[0].m_base.SetActive(false);
        m_buttonsLarge[1].m_base.SetActive(false);
        m_rightText.text = "RESULT";

        // Assumes m_buttons has at least six entries.
        for (int i = 0; i < 6; i++)
        {
            m_buttons[i].m_base.SetActive(false);
        }
        m_scrollbar.SetActive(false);
        m_buttonsGroup.SetActive(false);
        m_buttonsLargeGroup.SetActive(false);

        // Modifiers get an explicit sign from zero upwards: 2 gives "+2", 0 gives "+0", -1 gives
        // "-1". Each total is roll plus modifier, so a roll of 3 with +2 shows 5.
        m_leftDieModifier.text = (modify_USA >= 0 ? "+" : "") + modify_USA;
        m_rightDieModifier.text = (modify_USSR >= 0 ? "+" : "") + modify_USSR;
        m_leftDieFinal.text = "" + (roll_USA + modify_USA);
        m_rightDieFinal.text = "" + (roll_USSR + modify_USSR);

        // The higher total wins. For example, USSR 4+1=5 against USA 3+1=4 gives "USSR Wins!", and
        // equal totals are a tie. Cards other than these two leave the dice group and description
        // as they were. DisplayDouble takes the US roll first, matching the blue die.
        ECard eVal = (ECard)cardID;
        switch (eVal)
        {
            case ECard.OLYMPICGAMES:
                {
                    if (roll_USSR + modify_USSR > roll_USA + modify_USA)
                    {
                        DisplayDouble(roll_USA, roll_USSR, "USSR Wins!");
                        m_descText.text = "USSR Gains 2 VP";
                    }
                    else if (roll_USSR + modify_USSR < roll_USA + modify_USA)
                    {
                        DisplayDouble(roll_USA, roll_USSR, "USA Wins!");
                        m_descText.text = "USA Gains 2 VP";
                    }
                    else
                    {
                        DisplayDouble(roll_USA, roll_USSR, "Tie");
                        m_descText.text = "Olympics end in a Draw";
                    }
                    break;
                }
            case ECard.SUMMIT:
                {
                    if (roll_USSR + modify_USSR > roll_USA + modify_USA)
                    {
                        DisplayDouble(roll_USA, roll_USSR, "USSR Wins!");
                        m_descText.text = "USSR Gains 2 VP";
                    }
                    else if (roll_USSR + modify_USSR < roll_USA + modify_USA)
                    {
                        DisplayDouble(roll_USA, roll_USSR, "USA Wins!");
                        m_descText.text = "USA Gains 2 VP";
                    }
                    else
                    {
                        DisplayDouble(roll_USA, roll_USSR, "Tie");
                        m_descText.text = "Summit ends without incident";
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Builds the choice view for a card that asks for a decision. Check and Cancel are hidden, so
    /// the popup closes through an option button once the player answers.
    /// </summary>
    public void UpdateDisplayDecision(int cardID)
    {
        m_rollButton.SetActive(false);
        m_cancelButton.SetActive(false);
        m_checkButton.SetActive(false);
        m_hideButton.SetActive(true);

        // Spacer
        if (m_buttonSpacer != null)
        {
            m_buttonSpacer.SetActive(false);
        }

        TwilightStruggle gameManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        gameManager.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

        SetUpCard(cardID);

        m_rightText.text = "OPTIONS";

        ECard eVal = (ECard)cardID;
        switch (eVal)
        {
            case ECard.OLYMPICGAMES:
                {
                    // Two-way choices carry selection hints, so OnButtonPressedLarge selects by
                    // hint rather than by option position.
                    SetTwoButtonInterface(SelectionHint.YES, "Participate", SelectionHint.NO, "Boycott");
                    m_descText.text = "Participate in Olympic Games?";
                    break;
                }
            case ECard.WARGAMES:
                {
                    SetTwoButtonInterface(SelectionHint.YES, "End the Game", SelectionHint.NO, "Keep Playing");
                    m_descText.text = "Give your opponent 6 VP & end the game?";
                    break;
                }

            // The region choice uses the small buttons. Each is tagged with a region hint and has
            // m_bUseIndex cleared, so a press selects by hint. Every small button is shown, but
            // only indices 0 to 5 get labels and hints.
            case ECard.CHERNOBYL:
                {
                    for (int i = 0; i < m_buttonsLarge.Length; ++i)
                    {
                        m_buttonsLarge[i].m_base.SetActive(false);
                    }
                    for (int i = 0; i < m_buttons.Length; ++i)
                    {
                        m_buttons[i].m_base.SetActive(true);
                        // Writing through the array element changes the stored struct in place.
                        m_buttons[i].m_bUseIndex = false;
                    }
                    m_buttonsGroup.SetActive(true);
                    m_buttonsLargeGroup.SetActive(false);
                    m_diceRollGroup.SetActive(false);

                    m_buttons[0].m_text.text = "Africa";
                    m_buttons[0].m_hint = SelectionHint.SELECT_REGION_AFRICA;
                    m_buttons[1].m_text.text = "Asia";
                    m_buttons[1].m_hint = SelectionHint.SELECT_REGION_ASIA;
                    m_buttons[2].m_text.text = "Central America";
                    m_buttons[2].m_hint = SelectionHint.SELECT_REGION_CENTRAL_AMERICA;
                    m_buttons[3].m_text.text = "Europe";
                    m_buttons[3].m_hint = SelectionHint.SELECT_REGION_EUROPE;
                    m_buttons[4].m_text.text = "Middle East";
                    m_buttons[4].m_hint = SelectionHint.SELECT_REGION_MIDDLE_EAST;
                    m_buttons[5].m_text.text = "South America";
                    m_buttons[5].m_hint = SelectionHint.SELECT_REGION_SOUTH_AMERICA;

                    m_descText.text = "Select a Region";
                    m_scrollbar.SetActive(true);
                    break;
                }
            // Both cards offer whatever CHOOSE_EFFECT options GameOptions currently holds.
            case ECard.WARSAWPACTFORMED:
            case ECard.SOUTHAFRICANUNREST:
                {
                    SetChooseEffectInterface();
                    m_descText.text = "Choose Effect:";
                    break;
                }
            // Any other card keeps the buttons and description left from the previous use.
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the abilities a card in play can use now. The card ID is the source card's instance ID
    /// minus GameOptions.k_gameObjectInstanceIDOffset, and SetUpCard adds the offset back to create
    /// the temporary card. Cancel is the only other button offered, and Hide is off.
    /// </summary>
    public void UpdateDisplayUseAbility(TwilightCardInPlay cardInPlay)
    {
        int cardID = cardInPlay.GetSourceCard().GetCardInstanceID() - GameOptions.k_gameObjectInstanceIDOffset;

        m_rollButton.SetActive(false);
        m_cancelButton.SetActive(true);
        m_checkButton.SetActive(false);
        m_hideButton.SetActive(false);

        // Spacer
        if (m_buttonSpacer != null)
        {
            m_buttonSpacer.SetActive(false);
        }

        TwilightStruggle gameManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        gameManager.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

        SetUpCard(cardID);
        m_rightText.text = "OPTIONS";
        SetUseAbilityInterface(cardInPlay);
        m_descText.text = "Use Ability:";
    }
    
    /// <summary>
    /// The index is the small button's position. Buttons filled from the option list select by
    /// their stored option position, and fixed buttons select by hint. Either way the popup then
    /// closes.
    /// </summary>
    public void OnButtonPressed(int index)
    {
        if(m_buttons[index].m_bUseIndex)
            GameOptions.SelectOption(m_buttons[index].m_hintIndex);
        else
            GameOptions.SelectOptionByHint(m_buttons[index].m_hint);
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Works like OnButtonPressed, but for the large buttons.
    /// </summary>
    public void OnButtonPressedLarge(int index)
    {
        if (m_buttonsLarge[index].m_bUseIndex)
            GameOptions.SelectOption(m_buttonsLarge[index].m_hintIndex);
        else
            GameOptions.SelectOptionByHint(m_buttonsLarge[index].m_hint);
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Prepares the card side of the panel. It shows the USSR or USA decoration for the local
    /// player's superpower, creates a temporary face-up copy of the card at the locator, and writes
    /// the card's name as the title.
    /// </summary>
    void SetUpCard(int cardID)
    {
        TwilightStruggle gameManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        bool bIsUS = gameManager.m_GameWorld.GetSuperpowerFromPlayerID(gameManager.GetLocalPlayerIndex()) == EPlayer.US;

        if (m_USSR_Display != null)
        {
            m_USSR_Display.SetActive(bIsUS == false);
        }
        if (m_USA_Display != null)
        {
            m_USA_Display.SetActive(bIsUS == true);
        }

        // Summon card
        TwilightCardManager cardManager = gameManager.gameObject.GetComponent<TwilightCardManager>();
        // The temporary card is created from GameOptions.k_gameObjectInstanceIDOffset + cardID,
        // and ReturnCard destroys it when the popup closes.
        m_playedCard = cardManager.CreateTemporaryCard(GameOptions.k_gameObjectInstanceIDOffset + cardID);
        TwilightCard twilightCard = m_playedCard.GetComponent<TwilightCard>();
        twilightCard.MakeFacedown(false);
        if (m_cardLocator != null)
        {
            m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true);
        }
        m_playedCard.SetActive(true);
        // The title is the name in capitals with every '*' removed, then a space inserted after
        // each character. Pass i inserts at 2i+1, so "SUMMIT" becomes "S U M M I T " with a
        // trailing space.
        string sName = TwilightCardDefinitions.GetCardName(twilightCard.DefinitionIndex).ToUpper();
        string sFiller = " ";
        sName = sName.Replace("*", "");
        int iTextlen = sName.Length;
        for (int i = 0; i < iTextlen; i++)
        {
            sName = sName.Insert((2 * i) + 1, sFiller);
        }
        m_titleText.text = sName;
    }

    /// <summary>
    /// Lists the CHOOSE_EFFECT options on the large buttons in GameOptions order, storing each
    /// option's position for OnButtonPressedLarge. For example, if options 1 and 3 match, button 0
    /// selects option 1 and button 1 selects option 3. Matches beyond the number of large buttons
    /// get no button, and unused buttons are hidden.
    /// </summary>
    void SetChooseEffectInterface()
    {
        m_diceRollGroup.SetActive(false);

        int iOption = 0;
        for (int i = 0; i < GameOptions.m_OptionCount; ++i)
        {
            if (iOption < m_buttonsLarge.Length)
            {
                // Only include options that match the hint
                if (GameOptions.m_GameOption[i].selectionHint == SelectionHint.CHOOSE_EFFECT) {
                    string sText = GameOptions.m_GameOption[i].optionText;
                    m_buttonsLarge[iOption].m_base.SetActive(true);
                    m_buttonsLarge[iOption].m_text.text = sText;
                    m_buttonsLarge[iOption].m_hintIndex = i;
                    m_buttonsLarge[iOption++].m_bUseIndex = true;
                }
            }
        }

        while (iOption < m_buttonsLarge.Length)
        {
            m_buttonsLarge[iOption].m_base.SetActive(false);
            iOption++;
        }

        for (int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].m_base.SetActive(false);
        }
        m_buttonsGroup.SetActive(false);
        m_buttonsLargeGroup.SetActive(true);
        m_scrollbar.SetActive(false);
    }

    /// <summary>
    /// Puts a yes choice and a no choice, each identified by its hint, on the first two large
    /// buttons. It then hides the remaining large buttons and all small buttons.
    /// </summary>
    void SetTwoButtonInterface(ushort yesHint, string yesString, ushort noHint, string noString)
    {
        m_diceRollGroup.SetActive(false);

        int iOption = 0;
        {
            m_buttonsLarge[iOption].m_base.SetActive(true);
            m_buttonsLarge[iOption].m_text.text = yesString;
            m_buttonsLarge[iOption].m_hint = yesHint;
            m_buttonsLarge[iOption++].m_bUseIndex = false;
        }
        {
            m_buttonsLarge[iOption].m_base.SetActive(true);
            m_buttonsLarge[iOption].m_text.text = noString;
            m_buttonsLarge[iOption].m_hint = noHint;
            m_buttonsLarge[iOption++].m_bUseIndex = false;
        }

        while (iOption < m_buttonsLarge.Length)
        {
            m_buttonsLarge[iOption].m_base.SetActive(false);
            iOption++;
        }

        for (int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].m_base.SetActive(false);
        }
        m_buttonsGroup.SetActive(false);
        m_buttonsLargeGroup.SetActive(true);
        m_scrollbar.SetActive(false);
    }

    /// <summary>
    /// Works like SetChooseEffectInterface, but lists an option only if it is a USE_ABILITY option
    /// whose selectionID the given card accepts through IsAbilityInstance.
    /// </summary>
    void SetUseAbilityInterface(TwilightCardInPlay cardInPlay)
    {
        m_diceRollGroup.SetActive(false);

        int iOption = 0;
        for (int i = 0; i < GameOptions.m_OptionCount; ++i)
        {
            if (iOption < m_buttonsLarge.Length)
            {
                ushort selectionID = GameOptions.m_GameOption[i].selectionID;

                // Only include options that match the hint and are of the correct card ID
                if (GameOptions.m_GameOption[i].selectionHint == SelectionHint.USE_ABILITY && cardInPlay.IsAbilityInstance(selectionID))
                {
                    string sText = GameOptions.m_GameOption[i].optionText;
                    m_buttonsLarge[iOption].m_base.SetActive(true);
                    m_buttonsLarge[iOption].m_text.text = sText;
                    m_buttonsLarge[iOption].m_hintIndex = i;
                    m_buttonsLarge[iOption++].m_bUseIndex = true;
                }
            }
        }

        while (iOption < m_buttonsLarge.Length)
        {
            m_buttonsLarge[iOption].m_base.SetActive(false);
            iOption++;
        }

        for (int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].m_base.SetActive(false);
        }
        m_buttonsGroup.SetActive(false);
        m_buttonsLargeGroup.SetActive(true);
        m_scrollbar.SetActive(false);
    }

    /// <summary>
    /// Destroys the temporary card at once and clears the reference, so a second call does nothing.
    /// </summary>
    public void ReturnCard(bool bPlaceInResolve)
    {
        if (m_playedCard != null)
        {
            DestroyImmediate(m_playedCard);
        }
        m_playedCard = null;
    }
}
