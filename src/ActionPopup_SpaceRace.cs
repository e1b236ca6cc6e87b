using System;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using TMPro;

/// <summary>
/// Special ability popup for the Space Race card tracking space race track position.
/// </summary>
public class ActionPopup_SpaceRace : Popup_Base
{
    /// <summary>
    /// Wrapper so we can have an array of struct fields in the inspector window.
    /// </summary>
    [System.Serializable]
    public struct SpaceRaceSpace
    {
        public GameObject USSR;
        public GameObject USA;
        public GameObject Both;
        public GameObject ActiveAbilityUSSR;
        public GameObject ActiveAbilityUSA;
        public GameObject AbilityUsedUSSR;
        public GameObject AbilityUsedUSA;
    }

    /// <summary>
    /// Maximum data size for GameWorld calls.
    /// </summary>
    public const int k_maxDataSize = 256;

    /// <summary>
    /// The animation locator used for displaying the played card.
    /// </summary>
    [SerializeField] private AnimationLocator m_cardLocator;
    /// <summary>
    /// The track displaying standard track info (rolls are needed).
    /// </summary>
    [SerializeField] private GameObject m_StandardTrack;
    /// <summary>
    /// Array of abilty spaces on the standard track.
    /// </summary>
    [SerializeField] private SpaceRaceSpace[] m_spaceRaceSpaces;
    /// <summary>
    /// The track displaying alternate track info (auto-success at 7 or less).
    /// </summary>
    [SerializeField] private GameObject m_AlternateTrack;
    /// <summary>
    /// Array of abilty spaces on the alternate track (auto-success at 7 or less).
    /// </summary>
    [SerializeField] private SpaceRaceSpace[] m_AlternateSpaceRaceSpaces;
    /// <summary>
    /// Root object for any VP results.
    /// </summary>
    [SerializeField] private GameObject m_Result_VP_Display;
    /// <summary>
    /// Parent object for USSR VP results.
    /// </summary>
    [SerializeField] private GameObject m_Result_VP_Display_USSR;
    /// <summary>
    /// Text for USSR VP results.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_Result_VP_Text_USSR;
    /// <summary>
    /// Parent object for USA VP results.
    /// </summary>
    [SerializeField] private GameObject m_Result_VP_Display_USA;
    /// <summary>
    /// Text for USA VP results.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_Result_VP_Text_USA;

    /// <summary>
    /// Root object for die rolling results.
    /// </summary>
    [SerializeField] private GameObject m_Results_DieRoll;
    /// <summary>
    /// Special message (other than success/failure) for a die roll.
    /// </summary>
    [SerializeField] private GameObject m_Results_DieRoll_Message;
    /// <summary>
    /// Special message (other than success/failure) for a die roll text.
    /// </summary>
    [SerializeField] private UILocalizedText m_Results_DieRoll_MessageText;
    /// <summary>
    /// Displayed image for a single die roll.
    /// </summary>
    [SerializeField] private GameObject m_Results_DieRoll_DieDisplay;
    /// <summary>
    /// Die images, one for each value.
    /// </summary>
    [SerializeField] private Sprite[] m_dieSprites;
    /// <summary>
    /// Die outline image color when rolling for the US.
    /// </summary>
    [SerializeField] private Color m_colorBlue;
    /// <summary>
    /// Die outline image color when rolling for the USSR.
    /// </summary>
    [SerializeField] private Color m_colorRed;

    /// <summary>
    /// Object to enable when not rolling, because the roll was high enough to always succeed (7+).
    /// </summary>
    [SerializeField] private GameObject m_Results_AutoSuccess;

    /// <summary>
    /// USSR banner/flag display.
    /// </summary>
    [SerializeField] private GameObject m_USSR_Display;
    /// <summary>
    /// USA banner/flag display.
    /// </summary>
    [SerializeField] private GameObject m_USA_Display;

    /// <summary>
    /// Button to dismiss the popup without choosing.
    /// </summary>
    [SerializeField] private GameObject m_ActionButton_Cancel;
    /// <summary>
    /// Button to dismiss the popup with confirmation.
    /// </summary>
    [SerializeField] private GameObject m_ActionButton_Check;
    /// <summary>
    /// Button to dismiss the popup by rolling.
    /// </summary>
    [SerializeField] private GameObject m_ActionButton_Roll;
    /// <summary>
    /// Button to back out of confirmation during defcon change.
    /// </summary>
    [SerializeField] private GameObject m_ActionButton_DefconWarning;

    /// <summary>
    /// For the duration of the popup, a temporary "held" card to display for the played card.
    /// </summary>
    private TwilightCard m_ownedCard;
    /// <summary>
    /// For the duration of the popup, a reference to the original card, which will be animated into place.
    /// Should be null if this is a non-active ability.
    /// </summary>
    private TwilightCard m_animateCard;
    /// <summary>
    /// The victory point result of the ability. Will be spent when the card is resolved.
    /// </summary>
    private int m_ResultVictoryPoints;
    /// <summary>
    /// True if the victory point is earned by the US.
    /// </summary>
    private bool m_bResultVPForUSA;

    /// <summary>
    /// Activates the popup for display.
    /// </summary>
    public override void ActivatePopup()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Exits the popup without choosing.
    /// </summary>
    public override void DismissPopup()
    {
        HidePopupButtons();
        Reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles tutorial flags for the popup.
    /// </summary>
    /// <param name="tutorialFlags">Tutorial flags.</param>
    public override void HandleTutorialFlags(uint tutorialFlags)
    {
        if ((tutorialFlags & 16u) != 0 && m_ActionButton_Cancel != null)
        {
            m_ActionButton_Cancel.SetActive(false);
        }

        if ((tutorialFlags & 128u) != 0)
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

        if ((tutorialFlags & 32u) != 0)
        {
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(false);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }

        if ((tutorialFlags & 2048u) != 0)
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

        if ((tutorialFlags & 512u) != 0)
        {
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(true);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hide all popup decision buttons.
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
    }

    /// <summary>
    /// Show relevant popup decision buttons based on a result.
    /// </summary>
    /// <param name="bIsResult">True if a roll has completed.</param>
    public void ShowPopupButtons(bool bIsResult)
    {
        if (bIsResult)
        {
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
        }
        else
        {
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
                m_ActionButton_DefconWarning.SetActive(false);
            }
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Function tied to the cancel button.
    /// </summary>
    public override void OnActionButtonCancel()
    {
        if (m_animateCard != null)
        {
            // Return the animated card to its prior location.
            int cardId = m_animateCard.GetComponent<TwilightCard>().DefinitionIndex;
            TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

            // Ensure the game logic is aware we didn't play it.
            twilightStruggle.m_GameWorld.PopResolveCard((ECard)cardId);

            AnimationLocator startingLocator = (twilightStruggle.m_LocalPlayerHandTray);

            if (startingLocator != null)
            {
                AnimateObject animObj = m_animateCard.GetComponent<AnimateObject>();
                if (animObj != null)
                {
                    AnimationManager animationManager = animObj.GetAnimationManager();
                    if (animationManager != null)
                    {
                        animationManager.StartAnimationToLocator(animObj, startingLocator);
                    }
                }
            }

            m_animateCard.SetAllowCancelOnUnmagnify(true);
            m_animateCard = null;
        }

        // Specific undo the SPACE_RACE_NO/SPACE_RACE_CARD_INITIATE options.
        if (GameOptions.IsSelectableHint(SelectionHint.CANCEL))
        {
            GameOptions.SelectOptionByHint(SelectionHint.CANCEL);
        }

        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Function tied to the Confirmation button.
    /// </summary>
    public override void OnActionButtonCheck()
    {
        if (m_ResultVictoryPoints != 0)
        {
            TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            if (twilightStruggle != null)
            {
                if (m_bResultVPForUSA)
                {
                    twilightStruggle.StartAnimationVictoryPoints(m_ResultVictoryPoints, m_Result_VP_Display_USA);
                }
                else
                {
                    twilightStruggle.StartAnimationVictoryPoints(-m_ResultVictoryPoints, m_Result_VP_Display_USSR);
                }
            }
            m_ResultVictoryPoints = 0;
            m_bResultVPForUSA = false;
        }

        m_PopupManager.SetPopup(EPopups.NONE);

        GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/SpaceRace").GetComponent<HUD_SpaceRaceTrack>()
            .SetNeedsUpdate();
    }

    /// <summary>
    /// Function tied to the roll button.
    /// </summary>
    public override void OnActionButtonRoll()
    {
        if (m_animateCard != null)
        {
            AnimationLocator resolveLocator = (GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().m_ResolvingCardsTray);

            if (resolveLocator != null)
            {
                AnimateObject animObj = m_animateCard.GetComponent<AnimateObject>();
                if (animObj != null)
                {
                    AnimationManager animationManager = animObj.GetAnimationManager();
                    if (animationManager != null)
                    {
                        animationManager.StartAnimationToLocator(animObj, resolveLocator);
                    }
                }
            }

            m_animateCard.SetAllowCancelOnUnmagnify(true);
            m_animateCard = null;
        }

        if (GameOptions.IsSelectableHint(SelectionHint.SELECT_SPACE_RACE))
        {
            GameOptions.SelectOptionByHint(SelectionHint.SELECT_SPACE_RACE);
        }

        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Reset the popup to a non-active state.
    /// </summary>
    public void Reset()
    {
        ReturnCard(); // Return card for 'Cancel'.
        if (m_animateCard != null)
        {
            m_animateCard.SetAllowCancelOnUnmagnify(true); // Just in case. Reset it.
        }
        m_animateCard = null;
        m_ResultVictoryPoints = 0;
        m_bResultVPForUSA = false;
    }

    /// <summary>
    /// Displays the state a single roll outcome in the popup.
    /// </summary>
    /// <param name="dieResult">Value of the roll.</param>
    /// <param name="bIsUSA">True if the roll is for the US.</param>
    /// <param name="message">Special message (other than success/failure) for this roll.</param>
    public void DisplaySingle(int dieResult, bool bIsUSA, string message)
    {
        if (m_Results_DieRoll_DieDisplay != null)
        {
            m_Results_DieRoll_DieDisplay.SetActive(true);
            if (dieResult > 0 && dieResult < 7)
            {
                Image resultImage = m_Results_DieRoll_DieDisplay.GetComponent<Image>();
                resultImage.color = bIsUSA ? m_colorBlue : m_colorRed;
                resultImage.sprite = m_dieSprites[dieResult - 1];
            }
        }

        if (m_Results_DieRoll_Message != null)
        {
            m_Results_DieRoll_Message.SetActive(message.Length > 0);
        }
        if (m_Results_DieRoll_MessageText != null)
        {
            m_Results_DieRoll_MessageText.KeyText = message;
        }
    }

    /// <summary>
    /// Sets up the popup.
    /// </summary>
    /// <param name="currentPlayerID">For this player ID.</param>
    /// <param name="playedCardNumber">If there is no animation card, this card will be instantiated as a temporary display.</param>
    /// <param name="animateCard">Card to be animated into place as the card display.</param>
    /// <param name="rollResult">If non-zero, the previously rolled value.</param>
    public void UpdateDisplay(int currentPlayerID, int playedCardNumber, TwilightCard animateCard, int rollResult)
    {
        m_ResultVictoryPoints = 0;
        m_bResultVPForUSA = false;

        TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        ShowPopupButtons(rollResult != 0);

        byte[] spaceRaceStateBytes = new byte[k_maxDataSize];
        GCHandle spaceRaceStateData = GCHandle.Alloc(spaceRaceStateBytes, GCHandleType.Pinned);
        IntPtr spaceRaceStatePtr = spaceRaceStateData.AddrOfPinnedObject();
        TwilightLib.GetGamePlayerSpaceRaceState(currentPlayerID, spaceRaceStatePtr, k_maxDataSize);
        GamePlayerSpaceRaceState spaceRaceState = (GamePlayerSpaceRaceState)Marshal.PtrToStructure(spaceRaceStatePtr, typeof(GamePlayerSpaceRaceState));

        if (rollResult == 0 || twilightStruggle.m_GameWorld.GetSuperpowerFromPlayerID(spaceRaceState.space_race_player_index)
            != GameWorld.m_LocalPlayerSuperpower)
        {
            twilightStruggle.m_musicHandler.PlaySoundEffect(SoundEffects.SpaceRace);
        }

        bool bSpaceRaceForUSA = (twilightStruggle.m_GameWorld.GetSuperpowerFromPlayerID(spaceRaceState.space_race_player_index) == EPlayer.US);
        Colorize(bSpaceRaceForUSA);

        if (m_USSR_Display != null)
        {
            m_USSR_Display.SetActive(!bSpaceRaceForUSA);
        }
        if (m_USA_Display != null)
        {
            m_USA_Display.SetActive(bSpaceRaceForUSA);
        }

        if (animateCard != null)
        {
            m_animateCard = animateCard;
            m_animateCard.SetAllowCancelOnUnmagnify(false);
            if (m_cardLocator != null)
            {
                AnimateObject animObj = m_animateCard.GetComponent<AnimateObject>();
                if (animObj != null)
                {
                    AnimationManager animationManager = animObj.GetAnimationManager();
                    if (animationManager != null)
                    {
                        m_cardLocator.SetAnimationManager(animationManager);
                        animationManager.StartAnimationToLocator(animObj, m_cardLocator);
                    }
                }
            }
        }
        else
        {
            // We'll basically create "fake" card.
            GameObject originalCard = twilightStruggle.gameObject.GetComponent<TwilightCardManager>().CreateTemporaryCard(GameOptions.k_gameObjectInstanceIDOffset + playedCardNumber);
            m_ownedCard = originalCard.GetComponent<TwilightCard>();
            if (m_ownedCard != null)
            {
                m_ownedCard.MakeFacedown(false);
                m_ownedCard.SetAllowCancelOnUnmagnify(false);
            }

            // Animate card into place.
            if (m_cardLocator != null)
            {
                m_cardLocator.PlaceAnimateObject(originalCard.GetComponent<AnimateObject>(), true, false, false);
            }
            originalCard.SetActive(true); // Place first so we don't visually see an animation.
        }

        int usaLevel;
        int ussrLevel;
        if (bSpaceRaceForUSA)
        {
            usaLevel = spaceRaceState.space_race_current_level;
            ussrLevel = spaceRaceState.space_race_opponent_level;
        }
        else
        {
            ussrLevel = spaceRaceState.space_race_current_level;
            usaLevel = spaceRaceState.space_race_opponent_level;
        }

        if (rollResult != 0) // first time on popup, not undo
        {
            bool bIsRollSuccess = (rollResult <= spaceRaceState.space_race_required_roll) || (rollResult >= 7);
            if (bIsRollSuccess && spaceRaceState.space_race_advance_victory_points != 0)
            {
                m_ResultVictoryPoints = spaceRaceState.space_race_advance_victory_points;
                m_bResultVPForUSA = bSpaceRaceForUSA;
                if (m_Result_VP_Display != null)
                {
                    m_Result_VP_Display.SetActive(true);
                }
                if (bSpaceRaceForUSA)
                {
                    if (m_Result_VP_Display_USSR != null)
                    {
                        m_Result_VP_Display_USSR.SetActive(false);
                    }
                    if (m_Result_VP_Display_USA != null)
                    {
                        m_Result_VP_Display_USA.SetActive(true);
                    }
                    if (m_Result_VP_Text_USA != null)
                    {
                        m_Result_VP_Text_USA.text = spaceRaceState.space_race_advance_victory_points.ToString();
                    }
                }
                else
                {
                    if (m_Result_VP_Display_USA != null)
                    {
                        m_Result_VP_Display_USA.SetActive(false);
                    }
                    if (m_Result_VP_Display_USSR != null)
                    {
                        m_Result_VP_Display_USSR.SetActive(true);
                    }
                    if (m_Result_VP_Text_USSR != null)
                    {
                        m_Result_VP_Text_USSR.text = spaceRaceState.space_race_advance_victory_points.ToString();
                    }
                }
            }
            else if (m_Result_VP_Display != null)
            {
                m_Result_VP_Display.SetActive(false);
            }

            if (rollResult >= 7)
            {
                // Auto-success
                if (m_Results_DieRoll != null)
                {
                    m_Results_DieRoll.SetActive(false);
                }
                if (m_Results_AutoSuccess != null)
                {
                    m_Results_AutoSuccess.SetActive(true);
                }
            }
            else
            {
                // Roll
                if (m_Results_AutoSuccess != null)
                {
                    m_Results_AutoSuccess.SetActive(false);
                }
                if (m_Results_DieRoll != null)
                {
                    m_Results_DieRoll.SetActive(true);
                }

                string message;
                if (bIsRollSuccess)
                {
                    twilightStruggle.m_musicHandler.PlaySoundEffect(SoundEffects.DieRollSuccess);
                    message = "Key_RollSuccess"; // "Success!"
                    if (bSpaceRaceForUSA)
                    {
                        usaLevel = spaceRaceState.space_race_next_level;
                    }
                    else
                    {
                        ussrLevel = spaceRaceState.space_race_next_level;
                    }
                }
                else
                {
                    twilightStruggle.m_musicHandler.PlaySoundEffect(SoundEffects.DieRollFailure);
                    message = "Key_RollFailure"; // "Failure!"
                }

                DisplaySingle(rollResult, bSpaceRaceForUSA, message);
            }
        }
        else
        {
            // Hide all results as we don't have any available.
            if (m_Result_VP_Display != null)
            {
                m_Result_VP_Display.SetActive(false);
            }
            if (m_Results_DieRoll != null)
            {
                m_Results_DieRoll.SetActive(false);
            }
            if (m_Results_AutoSuccess != null)
            {
                m_Results_AutoSuccess.SetActive(false);
            }
        }

        if ((twilightStruggle.m_GameWorld.m_GameParameters.additionalCardFlags & 8u)
            != 0)
        {
            // Alternate track.
            if (m_StandardTrack != null)
            {
                m_StandardTrack.SetActive(false);
            }
            if (m_AlternateTrack != null)
            {
                m_AlternateTrack.SetActive(true);
            }

            bool[] ussrUsedAbilityPrior = new bool[m_AlternateSpaceRaceSpaces.Length];
            bool[] usaUsedAbilityPrior = new bool[m_AlternateSpaceRaceSpaces.Length];
            for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; ++i)
            {
                ussrUsedAbilityPrior[i] = false;
                usaUsedAbilityPrior[i] = false;
            }
            if (bSpaceRaceForUSA)
            {
                if (ussrLevel > usaLevel)
                {
                    // USA advanced from 1 space forward to the opponent's space, and could be something like A to C, in which case
                    // the space(s) skipped should show 'used' state.
                    if (ussrLevel >= 4 && usaLevel < 4) // 4 is proxy for Coup. In Alt space race, only coup and defcon track ability (at time
                                                                   // of writing)
                    {
                        ussrUsedAbilityPrior[4] = (spaceRaceState.opponent_used_coup_reroll != 0); // 4 is proxy for Coup. In Alt space race, only coup
                                                                                                  // and defcon track ability (at time of writing)
                    }
                }
                else if (usaLevel > ussrLevel)
                {
                    // USSR advanced from 1 space forward to the opponent's space, and could be something like A to C, in which
                    // case the space(s) skipped should show 'used' state.
                    if (usaLevel >= 4 && ussrLevel < 4) // 4 is proxy for Coup. In Alt space race, only coup and defcon track ability (at time
                                                                   // of writing)
                    {
                        usaUsedAbilityPrior[4] = (spaceRaceState.player_used_coup_reroll != 0); // 4 is proxy for Coup. In Alt space race, only coup
                                                                                              // and defcon track ability (at time of writing)
                    }
                }
            }
            else
            {
                if (ussrLevel > usaLevel)
                {
                    // USSR advanced from 1 space forward to the opponent's space, and could be something like A to C, in which
                    // case the space(s) skipped should show 'used' state.
                    if (ussrLevel >= 4 && usaLevel < 4) // 4 is proxy for Coup. In Alt space race, only coup and defcon track ability (at time
                                                                   // of writing)
                    {
                        ussrUsedAbilityPrior[4] = (spaceRaceState.player_used_coup_reroll != 0); // 4 is proxy for Coup. In Alt space race, only coup
                                                                                                // and defcon track ability (at time of writing)
                    }
                }
                else if (usaLevel > ussrLevel)
                {
                    // USA advanced from 1 space forward to the opponent's space, and could be something like A to C, in which case the
                    // space(s) skipped should show 'used' state.
                    if (usaLevel >= 4 && ussrLevel < 4) // 4 is proxy for Coup. In Alt space race, only coup and defcon track ability (at time
                                                                   // of writing)
                    {
                        usaUsedAbilityPrior[4] = (spaceRaceState.opponent_used_coup_reroll != 0); // 4 is proxy for Coup. In Alt space race, only coup
                                                                                                // and defcon track ability (at time of writing)
                    }
                }
            }

            for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; ++i)
            {
                if (m_AlternateSpaceRaceSpaces[i].Both != null)
                {
                    m_AlternateSpaceRaceSpaces[i].Both.SetActive((i == usaLevel) && (i == ussrLevel));
                }
                if (m_AlternateSpaceRaceSpaces[i].USA != null)
                {
                    m_AlternateSpaceRaceSpaces[i].USA.SetActive((i == usaLevel) && (i != ussrLevel));
                }
                if (m_AlternateSpaceRaceSpaces[i].USSR != null)
                {
                    m_AlternateSpaceRaceSpaces[i].USSR.SetActive((i == ussrLevel) && (i != usaLevel));
                }
                if (m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR != null)
                {
                    m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR.SetActive((i <= ussrLevel) && (i > usaLevel));
                }
                if (m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA != null)
                {
                    m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA.SetActive((i <= usaLevel) && (i > ussrLevel));
                }
                if (m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR != null)
                {
                    m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR.SetActive(ussrUsedAbilityPrior[i]);
                }
                if (m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA != null)
                {
                    m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA.SetActive(usaUsedAbilityPrior[i]);
                }
            }
        }
        else
        {
            // Standard track.
            if (m_AlternateTrack != null)
            {
                m_AlternateTrack.SetActive(false);
            }
            if (m_StandardTrack != null)
            {
                m_StandardTrack.SetActive(true);
            }

            // Fill in game state boxes.
            for (int i = 0; i < m_spaceRaceSpaces.Length; ++i)
            {
                if (m_spaceRaceSpaces[i].Both != null)
                {
                    m_spaceRaceSpaces[i].Both.SetActive((i == usaLevel) && (i == ussrLevel));
                }
                if (m_spaceRaceSpaces[i].USA != null)
                {
                    m_spaceRaceSpaces[i].USA.SetActive((i == usaLevel) && (i != ussrLevel));
                }
                if (m_spaceRaceSpaces[i].USSR != null)
                {
                    m_spaceRaceSpaces[i].USSR.SetActive((i == ussrLevel) && (i != usaLevel));
                }
                if (m_spaceRaceSpaces[i].ActiveAbilityUSSR != null)
                {
                    m_spaceRaceSpaces[i].ActiveAbilityUSSR.SetActive((i <= ussrLevel) && (i > usaLevel));
                }
                if (m_spaceRaceSpaces[i].ActiveAbilityUSA != null)
                {
                    m_spaceRaceSpaces[i].ActiveAbilityUSA.SetActive((i <= usaLevel) && (i > ussrLevel));
                }
                if (m_spaceRaceSpaces[i].AbilityUsedUSSR != null)
                {
                    m_spaceRaceSpaces[i].AbilityUsedUSSR.SetActive(false); // left behind empty spaces don't track used/activated
                }
                if (m_spaceRaceSpaces[i].AbilityUsedUSA != null)
                {
                    m_spaceRaceSpaces[i].AbilityUsedUSA.SetActive(false); // left behind empty spaces don't track used/activated
                }
            }
        }

        spaceRaceStateData.Free();
    }

    /// <summary>
    /// Destroys the temporary card.
    /// </summary>
    public void ReturnCard()
    {
        if (m_ownedCard != null)
        {
            DestroyImmediate(m_ownedCard.gameObject);
            m_ownedCard = null; // Release card.
        }
    }
}
