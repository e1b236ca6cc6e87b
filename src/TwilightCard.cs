using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TwilightCard : CardObject, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public new static GameObject CreateFromPrefab(GameObject cardPrefab)
    {
        if (cardPrefab == null)
            return null;

        //Instantiate the prefab
        GameObject cardGameObject = (GameObject)GameObject.Instantiate(cardPrefab);
        if (cardGameObject == null)
            return null;

        //Get the game card
        TwilightCard gameCard = cardGameObject.GetComponent<TwilightCard>();
        if (gameCard != null)
        {
            //Activate the Full transform underneath the card if it exists
            Transform fullTransform = gameCard.transform.Find("Full");
            if (fullTransform != null)
            {
                gameCard.m_FullCard = fullTransform.gameObject;
                gameCard.m_FullCard.SetActive(false);
            }
            //Activate the Half transform underneath the card if it exists
            Transform halfTransform = gameCard.transform.Find("Half");
            if (halfTransform != null)
            {
                gameCard.m_HalfCard = halfTransform.gameObject;
                gameCard.m_HalfCard.SetActive(false);
            }
            //Activate the icon transform underneath the card if it exists
            Transform iconTransform = gameCard.transform.Find("Icon");
            if (iconTransform != null)
            {
                gameCard.m_Icon = iconTransform.gameObject;
                gameCard.m_Icon.SetActive(false);
            }

            //Activate the "Halfx2" transform underneath the card if it exists
            Transform halfx2Transform = gameCard.transform.Find("Halfx2");
            if (halfx2Transform != null)
            {
                gameCard.m_DoubleHalfHeight = halfx2Transform.gameObject;
                gameCard.m_DoubleHalfHeight.SetActive(false);
            }

            //initially hide this, unless we really need it
            gameCard.SetActiveCrisisCardResult(0);
        }


        return cardGameObject;
    }

    public void MergeCardbackFromPrefab(GameObject cardbackPrefab)
    {
        if (cardbackPrefab == null)
            return;

        //copy the "Full" transform as a child of this object if it exists
        Transform fullTransform = cardbackPrefab.transform.Find("Full");
        if (fullTransform != null)
        {
            GameObject cardBackFull = (GameObject)GameObject.Instantiate(fullTransform.gameObject);
            if (cardBackFull != null)
            {
                cardBackFull.transform.SetParent(this.transform);
                m_CardBackFullCard = cardBackFull;
                m_CardBackFullCard.SetActive(false);
            }
        }
        //copy the "Half" transform as a child of this object if it exists
        Transform halfTransform = cardbackPrefab.transform.Find("Half");
        if (halfTransform != null)
        {
            GameObject cardBackHalf = (GameObject)GameObject.Instantiate(halfTransform.gameObject);
            if (cardBackHalf != null)
            {
                cardBackHalf.transform.SetParent(this.transform);
                m_CardBackHalfCard = cardBackHalf;
                m_CardBackHalfCard.SetActive(false);
            }
        }
    }

    public void MergeCardGlowFullFromPrefab(GameObject glowPrefab)
    {
        if (glowPrefab == null)
            return;

        if (m_CardGlowFull != null)
            GameObject.DestroyImmediate(m_CardGlowFull);

        GameObject cardGlow = (GameObject)GameObject.Instantiate(glowPrefab);
#if UNITY_5_5_OR_NEWER
        cardGlow.transform.SetParent(this.transform);
#else
        cardGlow.transform.parent = this.transform;
#endif
        cardGlow.transform.SetAsLastSibling();
        cardGlow.SetActive(false);

        m_CardGlowFull = cardGlow;
    }

    public void MergeCardGlowHalfFromPrefab(GameObject glowPrefab)
    {
        if (glowPrefab == null)
            return;

        if (m_CardGlowHalf != null)
            GameObject.DestroyImmediate(m_CardGlowHalf);

        GameObject cardGlow = (GameObject)GameObject.Instantiate(glowPrefab);
#if UNITY_5_5_OR_NEWER
        cardGlow.transform.SetParent(this.transform);
#else
        cardGlow.transform.parent = this.transform;
#endif
        cardGlow.transform.SetAsLastSibling();
        cardGlow.SetActive(false);

        m_CardGlowHalf = cardGlow;
    }

    public override void SetupCallbacks()
    {
        AnimateObject animateObject = GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animateObject.AddOnBeginAnimationCallback(BeginAnimationCallback);
            animateObject.AddOnEndAnimationCallback(EndAnimationCallback);
        }

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.AddOnBeginDragCallback(BeginDragCallback);
            dragObject.AddOnEndDragCallback(EndDragCallback);
        }
    }

    void OnDestroy()
    {
        //if i was the magnified card and i died, make sure magnification no longer thinks it's active
        if (m_bMagnifying)
        {
            m_bMagnifying = false;

            if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
            {
                if (!m_bMagnified)
                    FinishUnmagnifyFromIcon();
            }
        }
    }

    // Access
    public int DefinitionIndex { get { return m_DefinitionIndex; } set { m_DefinitionIndex = value; } }

    // State changes
    public void MakeSelectable(int selectionHint, bool bSelectable)
    {
        if (m_ActiveGlowDisplay != null)
            m_ActiveGlowDisplay.SetActive(bSelectable);

        m_bGlowActive = bSelectable;
        DragObject drag = GetComponent<DragObject>();
        if (drag != null)
        {
            if (!m_bShowingCardBack)
            {
                if (m_DragType == ETwilightCardDragType.Selectable)
                    drag.SetIsDraggable(m_bGlowActive);
            }
        }

        if (bSelectable)
        {
            ActionBannerManager actionBannerManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
            ushort cardInstanceId = (ushort)GetCardInstanceID();
            if (actionBannerManager != null)
            {
                List<ushort> selectionHints = GameOptions.GetSelectionHints(cardInstanceId);
                
                {
                    foreach (ushort hint in selectionHints)
                    {
                        switch (hint)
                        {
                            case (ushort)(GameOptions.ESelectionHint.STANDARD_OPPONENT_EVENT):
                                actionBannerManager.DisplayActionBannerOpponentEvent();
                                break;
                            case (ushort)(GameOptions.ESelectionHint.DISPLAY_TAKE_ACTION):
                                actionBannerManager.DisplayActionBannerPlayEvent();
                                break;
                            case (ushort)(GameOptions.ESelectionHint.DISPLAY_INFLUENCE):
                                actionBannerManager.DisplayActionBannerOpsInfluence();
                                break;
                            case (ushort)(GameOptions.ESelectionHint.DISPLAY_THE_REALIGNMENT):
                                actionBannerManager.DisplayActionBannerOpsRealignment();
                                break;
                            case (ushort)(GameOptions.ESelectionHint.DISPLAY_COUP):
                                actionBannerManager.DisplayActionBannerOpsCoup();
                                break;
                            case (ushort)(GameOptions.ESelectionHint.DISPLAY_SPACE_RACE):
                                actionBannerManager.DisplayActionBannerSpaceRace();
                                break;
                        }
                    }
                }

                //show action banners if in an opponent event
                if (GameOptions.IsSelectableInstanceIDWithHint(cardInstanceId, (ushort)(GameOptions.ESelectionHint.STANDARD_OPPONENT_EVENT), true))
                {
                    actionBannerManager.SetActionBannersForOpponentEvent();
                }
            }

            if (m_bCurrentlyDragging)
            {
                if (drag != null)
                {
                    DragManager dragManager = drag.GetDragManager();
                    if (dragManager != null)
                    {
                        dragManager.SetDragTargetZones(drag.GetDragSelectionID());
                    }
                }
            }
        }
    }

    public void MakeFacedown(bool bFacedown)
    {
        if (m_FacedownLabel != null)
            m_FacedownLabel.SetActive(bFacedown);
    }

    public void SetUnplayableIcon(int unplayable, int turn_number)
    {
        if (unplayable != 0)
        {
            if (m_UnplayableEarlyWarIcon != null)
            {
                m_UnplayableEarlyWarIcon.SetActive(turn_number <= 3);
            
                if (m_UnplayableIcon != null)
                    m_UnplayableIcon.SetActive(turn_number > 3);
            }
            else if (m_UnplayableIcon != null)
                m_UnplayableIcon.SetActive(true);
        }
        else
        {
            if (m_UnplayableIcon != null)
                m_UnplayableIcon.SetActive(false);
            if (m_UnplayableEarlyWarIcon != null)
                m_UnplayableEarlyWarIcon.SetActive(false);
        }
    }
    public void SetGlowIcon(bool bActive)
    {
        if (m_bGlowIconActive == bActive)
            return;

        if (m_CardGlowIcon != null)
        {
            m_CardGlowIcon.SetActive(bActive);
            m_bGlowIconActive = bActive;
        }
    }

    public void SetActiveCrisisCardResult(int active_result)
    {
        if (m_CrisisCardResultSections == null)
            return;

        for (int idx = 0; idx < m_CrisisCardResultSections.Length; ++idx)
        {
            if (m_CrisisCardResultSections[idx] != null)
                m_CrisisCardResultSections[idx].SetActive(false);
        }

        if (active_result >= 1 && active_result <= m_CrisisCardResultSections.Length)
            m_CrisisCardResultSections[active_result - 1].SetActive(true);
    }

    public void SelectCard()
    {
        ushort cardOptionId = (ushort)(m_DefinitionIndex + GameOptions.k_gameObjectInstanceIDOffset);
        if (GameOptions.IsSelectableInstanceID(cardOptionId))
            GameOptions.SelectOptionByInstanceID(cardOptionId);
    }

    public void SetIconBackground(Sprite background, EPlayer player)
    {
        m_iconPlayer = player;

        if (m_Icon != null)
        {
            Image iconImage = m_Icon.GetComponent<Image>();
            if (iconImage == null)
            {
                Transform iconTransform = m_Icon.transform.Find("Icon");
                if (iconTransform != null)
                {
                    iconImage = iconTransform.GetComponent<Image>();
                }
            }

            iconImage.sprite = background;
        }
    }

    // Animation Callbacks
    private void BeginAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        //check hidden states
        bool bSourceHiddenState = false;
        bool bDestinationHiddenState = false;

        TwilightAnimationLocator twilightSource = sourceLocator as TwilightAnimationLocator;
        if (twilightSource != null)
            bSourceHiddenState = twilightSource.IsHiddenToLocalPlayer();

        TwilightAnimationLocator twilightDest = destinationLocator as TwilightAnimationLocator;
        if (twilightDest != null)
        {
            bDestinationHiddenState = twilightDest.IsHiddenToLocalPlayer();

            if (twilightDest.GetCardDisplayState() != ETwilightCardDisplayState.DISPLAY_UNKNOWN)
            {
                DisplayCardBack(bSourceHiddenState && bDestinationHiddenState);

                ETwilightCardDisplayState new_state = twilightDest.GetCardDisplayState();
                float new_scale = twilightDest.GetCardDisplayScale();

                if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_FULL && m_ActiveCardDisplay != null)
                {
                    RectTransform curDisplayRectTransform = m_ActiveCardDisplay.GetComponent<RectTransform>();
                    if (curDisplayRectTransform != null)
                    {
                        float curDisplayRectWidth = curDisplayRectTransform.rect.width;
                        GameObject newDisplay = GetCardDisplay(new_state, m_bShowingCardBack);
                        if (newDisplay != null)
                        {
                            RectTransform newDisplayRectTransform = newDisplay.GetComponent<RectTransform>();
                            if (newDisplayRectTransform != null)
                            {
                                float newDisplayWidth = newDisplayRectTransform.rect.width * new_scale;
                                new_scale = newDisplayWidth / curDisplayRectWidth;
                                new_state = ETwilightCardDisplayState.DISPLAY_FULL;
                            }
                        }
                    }
                }

                SetCardDisplayState(new_state);

                if (new_scale > 0f)
                    SetTargetScale(new_scale);

                return;
            }
        }

        //default
        DisplayCardBack(false);
        SetUnplayableIcon(0, 0);
    }
    private void EndAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        if (m_bMagnifying)
        {
            FinishMagnify();

            if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
            {
                if (!m_bMagnified)
                    FinishUnmagnifyFromIcon();
                return;
            }
        }

        SetUnplayableIcon(0, 0);

        TwilightAnimationLocator twilightDest = destinationLocator as TwilightAnimationLocator;
        if (twilightDest != null)
        {
            DisplayCardBack(twilightDest.IsHiddenToLocalPlayer());
            SetDragType(twilightDest.GetCardDragType());

            if (twilightDest.GetCardDisplayState() != ETwilightCardDisplayState.DISPLAY_UNKNOWN)
                SetCardDisplayState(twilightDest.GetCardDisplayState(), twilightDest.GetCardDisplayScale());

            DragObject drag = GetComponent<DragObject>();
            if (drag != null)
                drag.SetSendHorizontalDragToParentScrollRect(twilightDest.InterceptHorizontalCardDrag());
        }

        if (destinationLocator == m_TS.m_LocalPlayerHandTray)
        {
            m_TS.UpdatePlayerHandResolveState();
        }
    }

    public bool IsCurrentlyDragging()
    {
        return m_bCurrentlyDragging;
    }

    public void SetDragType(ETwilightCardDragType dragType)
    {
        if (m_DragType == dragType)
            return;

        m_DragType = dragType;
        DragObject drag = GetComponent<DragObject>();
        if (drag != null)
        {
            if (m_bShowingCardBack)
            {
                drag.SetIsDraggable(false);
                return;
            }

            switch (m_DragType)
            {
                case ETwilightCardDragType.Never:
                    drag.SetIsDraggable(false);
                    break;
                case ETwilightCardDragType.Always:
                    drag.SetIsDraggable(true);
                    break;
                case ETwilightCardDragType.Selectable:
                    drag.SetIsDraggable(m_bGlowActive);
                    break;
            }
        }
    }

    // Drag Callbacks
    private void BeginDragCallback(DragObject dragObject, PointerEventData eventData)
    {
        m_bCurrentlyDragging = true;

        m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.CardSelected);

        ShowFullCard();
        SetTargetScale(0.55f);

        List<ushort> selectionHints = GameOptions.GetSelectionHints((ushort)GetCardInstanceID());
        if (selectionHints.Count > 0)
        {
            if (selectionHints.Contains((ushort)(GameOptions.ESelectionHint.STANDARD_CHALLENGE)) ||
                selectionHints.Contains((ushort)(GameOptions.ESelectionHint.STANDARD_CONQUER_RESTRICTION)) ||
                selectionHints.Contains((ushort)(GameOptions.ESelectionHint.STANDARD_INFLUENCE_RESTRICTION)) ||
                selectionHints.Contains((ushort)(GameOptions.ESelectionHint.STANDARD_COUP_RESTRICTION)))
            {
                SelectCard();
            }
            else if (!selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISCARD_CRISIS_TRAP_FROM_COMMAND)) &&
                !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISCARD_TRAP_IMMEDIATELY)) &&
                !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISCARD_CRISIS_TRAP_IMMEDIATELY)))
            {
                if (selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_SCORING)))
                {
                    //show action banner
                    ActionBannerManager actionBannerManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
                    if (actionBannerManager != null)
                    {
                        actionBannerManager.DisplayActionBannerScoring();
                    }
                }
                else if (selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_HEADLINE)))
                {
                    //show action banner
                    ActionBannerManager actionBannerManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
                    if (actionBannerManager != null)
                    {
                        actionBannerManager.DisplayActionBannerHeadline();
                    }
                }
                else if (selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_DEFCON)) ||
                        selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_TURN_ORDER)) ||
                        selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_MILITARYOPS)))
                {
                    //show action banner
                    ActionBannerManager actionBannerManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
                    if (actionBannerManager != null)
                    {
                        actionBannerManager.DisplayActionBannerDiscard();
                    }
                }
                else if (!m_TS.m_PopupManager.HasActiveOrHiddenPopup())
                {
                    if (selectionHints.Contains((ushort)(GameOptions.ESelectionHint.STANDARD_PLAY_CARD)))
                    {
                        //hand popup
                        m_TS.DisplayHandTray();
                    }
                    else
                    {
                        if (!selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_INFLUENCE)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_THE_REALIGNMENT)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_COUP)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISPLAY_SPACE_RACE)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.TRADE_IN)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISCARD_CRISIS_TRAP_FROM_COMMAND)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISCARD_TRAP_IMMEDIATELY)) &&
                            !selectionHints.Contains((ushort)(GameOptions.ESelectionHint.DISCARD_CRISIS_TRAP_IMMEDIATELY)))
                        {
                            //show action banner
                            ActionBannerManager actionBannerManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
                            if (actionBannerManager != null)
                            {
                                //don't know what popup we're looking for, so display generic action banner
                                actionBannerManager.DisplayActionBannerGeneric();
                            }
                        }
                    }
                }
            }
        }
    }

    private void EndDragCallback(DragObject dragObject, PointerEventData eventData)
    {
        m_bCurrentlyDragging = false;

        SoundEffects dragSoundEffect = SoundEffects.CardReleased;

        //hide action banners if they are being show
        ActionBannerManager actionBannerManager = m_TS.gameObject.GetComponent<ActionBannerManager>();
        if (actionBannerManager != null)
        {
            actionBannerManager.HideAllActionBanners();
        }

        if (eventData != null && eventData.pointerEnter != null)
        {
            ushort dragSelectionId = dragObject.GetDragSelectionID();
            ushort dragHint = dragObject.GetDragSelectionHint();
            if (dragSelectionId != 0 && dragHint != 0)
            {
                if (dragHint == (ushort)(GameOptions.ESelectionHint.DISPLAY_SPACE_RACE))
                {
                    dragSoundEffect = SoundEffects.TakeAction;

                    dragObject.ClearReturnToParent();

                    //play space race directly
                    ActionPopup_SpaceRace spaceRacePopup = m_TS.m_PopupManager.GetPopup(EPopups.SPACE_RACE) as ActionPopup_SpaceRace;
                    if (spaceRacePopup != null)
                    {
                        m_TS.m_GameWorld.PushResolveCard((ECard)(m_DefinitionIndex), false);

                        spaceRacePopup.UpdateDisplay(m_TS.GetLocalPlayerIndex(), m_DefinitionIndex, this, 0);
                        m_TS.m_PopupManager.SetPopup(EPopups.SPACE_RACE);

                        //advance tutorial
                        if (m_TS.GetTutorial() != null)
                            m_TS.AdvanceTutorial();
                    }
                    else
                        m_TS.m_GameWorld.PushResolveCard((ECard)(m_DefinitionIndex), true);
                }
                else if (dragHint == (ushort)(GameOptions.ESelectionHint.DISPLAY_SCORING) ||
                        dragHint == (ushort)(GameOptions.ESelectionHint.DISCARD_CRISIS_TRAP_IMMEDIATELY))
                {
                    if (GameOptions.IsSelectableInstanceIDWithHint(dragSelectionId, dragHint, false))
                    {
                        dragSoundEffect = SoundEffects.ScoreCard;

                        dragObject.ClearReturnToParent();

                        if (m_TS.m_PopupManager.GetActivePopup() == EPopups.TRAP)
                        {
                            ActionPopup_Trap trapPopup = m_TS.m_PopupManager.GetPopup(EPopups.TRAP) as ActionPopup_Trap;
                            if (trapPopup != null)
                            {
                                trapPopup.gameObject.SetActive(false);
                            }
                        }

                        //play scoring directly
                        ActionPopup_Scoring scoringPopup = m_TS.m_PopupManager.GetPopup(EPopups.SCORING) as ActionPopup_Scoring;
                        if (scoringPopup != null)
                        {
                            m_TS.m_GameWorld.PushResolveCard((ECard)(m_DefinitionIndex), false);

                            scoringPopup.UpdateDisplay(m_TS.GetLocalPlayerIndex(), m_DefinitionIndex, this, m_TS, false);
                            m_TS.m_PopupManager.SetPopup(EPopups.SCORING);

                            //advance tutorial
                            if (m_TS.GetTutorial() != null)
                                m_TS.AdvanceTutorial();
                        }
                        else
                            m_TS.m_GameWorld.PushResolveCard((ECard)(m_DefinitionIndex), true);
                    }
                }
                else if (dragHint == (ushort)(GameOptions.ESelectionHint.DISCARD_CRISIS_TRAP_FROM_COMMAND) ||
                        dragHint == (ushort)(GameOptions.ESelectionHint.DISCARD_TRAP_IMMEDIATELY))
                {
                    //avoid play read out
                    if (GameOptions.SelectOptionByInstanceIDAndHint(dragSelectionId, dragHint))
                    {
                        dragSoundEffect = SoundEffects.TakeAction;

                        dragObject.ClearReturnToParent();

                        //clear out the popup 
                        m_TS.m_PopupManager.SetPopup(EPopups.NONE);

                        m_TS.m_musicHandler.PlaySoundEffect(dragSoundEffect);
                        return;
                    }
                }
                else
                {
                    if (GameOptions.SelectOptionByInstanceIDAndHint(dragSelectionId, dragHint))
                    {
                        dragSoundEffect = SoundEffects.TakeAction;

                        dragObject.ClearReturnToParent();

                        //animate to discard
                        AnimateObject animateObject = GetComponent<AnimateObject>();
                        if (animateObject != null)
                        {
                            AnimationManager animationManager = animateObject.GetAnimationManager();
                            if (animationManager != null)
                            {
                                animationManager.StartAnimation(animateObject, (int)EAnimationLocator.EVENTEFFECT, 0, (int)EAnimationLocator.EVENTEFFECT, 0, 0, 0f);
                            }
                        }

                        m_TS.m_musicHandler.PlaySoundEffect(dragSoundEffect);
                        return;
                    }
                }
            }
            else
            {
                //assume we dropped in nothing but the same place, so assume the tutorial wants to be backed up
                if (GameOptions.SelectOptionByHint((ushort)(GameOptions.ESelectionHint.INDIVIDUAL_TUTORIAL_BACKUP)))
                {
                    m_TS.BackupTutorial();
                }
            }
        }
        else
        {
            //no place to drop, assume the tutorial wants to be backed up
            if (GameOptions.SelectOptionByHint((ushort)(GameOptions.ESelectionHint.INDIVIDUAL_TUTORIAL_BACKUP)))
            {
                m_TS.BackupTutorial();
            }
        }

        m_TS.m_musicHandler.PlaySoundEffect(dragSoundEffect);
    }

    // Interaction
    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
        {
            //only allow if glow icon, to be consistent
            if (m_bGlowIconActive && m_TS.m_PopupManager != null)
            {
                if (!m_TS.m_PopupManager.HasActiveOrHiddenPopup())
                {
                    TwilightCardInPlay cardInPlay = base.gameObject.GetComponentInParent<TwilightCardInPlay>();
                    if (cardInPlay != null)
                    {
                        ActionPopup_YesNo yesNoPopup = m_TS.m_PopupManager.GetPopup(EPopups.YES_NO) as ActionPopup_YesNo;
                        if (yesNoPopup != null)
                        {
                            yesNoPopup.UpdateDisplayUseAbility(cardInPlay);
                            m_TS.m_PopupManager.SetPopup(EPopups.YES_NO);
                        }
                    }
                }
            }
        }
        else
        {
            //allow toggling magnify
            if (m_bMagnifying)
                return;

            if (m_bMagnified)
                Unmagnify(false);
            else
                Magnify(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
        {
            OnHover(true);
        }
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
        {
            OnHover(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
    // Has a separate method to not be tied to the interface.
    public void OnHover(bool isOver)
    {
        if (!m_FullCard.activeSelf && !m_HalfCard.activeSelf 
            && (m_DoubleHalfHeight == null || !m_DoubleHalfHeight.activeSelf))
        {
            if (isOver && !m_bMagnified)
                MagnifyFromIcon();
        }
        else if (!isOver && m_bMagnified)
            UnmagnifyFromIcon();
    }



    public void SetTargetScale (float target_scale)
    {
        AnimateObject targetObject = GetComponent<AnimateObject>();

        if (targetObject != null)
            targetObject.SetTargetScale(target_scale);
    }

    private ETwilightCardDragType m_DragType = ETwilightCardDragType.Always;


    // UI Elements
    [SerializeField]
    GameObject m_FacedownLabel;
    [SerializeField]
    GameObject m_UnplayableIcon;
    [SerializeField]
    GameObject m_UnplayableEarlyWarIcon;

    int m_DefinitionIndex;

    GameObject m_Icon;
    GameObject m_HalfCard;
    GameObject m_FullCard;
    GameObject m_DoubleHalfHeight;
    GameObject m_CardBackFullCard;  //a full card version of the card back to use if necessary
    GameObject m_CardBackHalfCard;  //a half card version of the card back to use if necessary
    GameObject m_CardGlowFull;   //the card glow rect for full cards
    GameObject m_CardGlowHalf;   //the card glow rect for half cards
    [SerializeField]
    GameObject m_CardGlowIcon;   //the card glow rect for icons
    [SerializeField]
    GameObject[] m_CrisisCardResultSections;

    ETwilightCardDisplayState m_ActiveDisplayState;

    bool m_bShowingCardBack = false;
    bool m_bGlowActive = false;
    bool m_bGlowIconActive = false;

    GameObject m_ActiveCardDisplay;
    GameObject m_ActiveGlowDisplay;

    // Magnify variables
    private Transform m_iconMagnifyTarget;
    private Transform m_iconUnmagnifyTarget;

    private bool m_bMagnified = false;
    private bool m_bMagnifying = false;
    private bool m_bMagnifyAllowCancel = true;

    private float m_MagnifiedFromTargetScale = 1f;
    private float m_MagnifiedFromIconStartScale;
    private EPlayer m_iconPlayer = EPlayer.NONE;

    private bool m_bCurrentlyDragging = false;

    [HideInInspector]
    public TwilightStruggle m_TS;

    private Transform m_magnifyPlaceholderParent;
    private int m_magnifyPlaceholderSiblingIndex;
    private Vector3 m_magnifyPlaceholderPosition;
    private Vector3 m_magnifyPlaceholderLocalScale;

    //*****  CARD DISPLAY  *****//
    private GameObject GetCardDisplay(ETwilightCardDisplayState displayState, bool bCardBackEnabled)
    {
        switch (displayState)
        {
            case ETwilightCardDisplayState.DISPLAY_FULL:
                return bCardBackEnabled ? m_CardBackFullCard : m_FullCard;
            case ETwilightCardDisplayState.DISPLAY_DOUBLEHALF:
                return m_DoubleHalfHeight;
            case ETwilightCardDisplayState.DISPLAY_HALF:
                return bCardBackEnabled ? m_CardBackHalfCard : m_HalfCard;
            case ETwilightCardDisplayState.DISPLAY_ICON:
                return m_Icon;
        }

        return null;
    }

    private void SetActiveDisplay(GameObject card_display, GameObject glow_display, float setCurrentScale = -1f)
    {
        AnimateObject animateObject = GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            if (setCurrentScale >= 0f)
            {
                animateObject.SetCurrentScale(setCurrentScale);
                animateObject.SetTargetScale(setCurrentScale);
            }
            else if (m_ActiveCardDisplay != null && m_ActiveCardDisplay != card_display)
            {
                //keep the displayed width when switching to another display
                RectTransform curDisplayRectTransform = m_ActiveCardDisplay.GetComponent<RectTransform>();
                if (curDisplayRectTransform != null)
                {
                    float curDisplayWidth = curDisplayRectTransform.rect.width * animateObject.GetCurrentScale();
                    if (card_display != null)
                    {
                        RectTransform newDisplayRectTransform = card_display.GetComponent<RectTransform>();
                        if (newDisplayRectTransform != null)
                        {
                            float newDisplayRectWidth = newDisplayRectTransform.rect.width;
                            float new_scale = curDisplayWidth / newDisplayRectWidth;
                            animateObject.SetCurrentScale(new_scale);
                            animateObject.SetTargetScale(new_scale);
                        }
                    }
                }
            }
        }

        if (m_ActiveGlowDisplay != null && m_ActiveGlowDisplay != glow_display)
            m_ActiveGlowDisplay.SetActive(false);

        if (m_ActiveCardDisplay != null && m_ActiveCardDisplay != card_display)
            m_ActiveCardDisplay.SetActive(false);

        m_ActiveGlowDisplay = glow_display;
        if (m_ActiveGlowDisplay != null)
            m_ActiveGlowDisplay.SetActive(m_bGlowActive);

        m_ActiveCardDisplay = card_display;
        if (m_ActiveCardDisplay != null)
            m_ActiveCardDisplay.SetActive(true);
    }

    public void ShowFullCard(float setCurrentScale = -1f)
    {
        GameObject new_display;
        GameObject new_glow;
        if (m_bShowingCardBack && m_CardBackFullCard != null)
        {
            new_display = m_CardBackFullCard;
        }
        else
        {
            new_display = m_FullCard;
        }

        new_glow = m_CardGlowFull;
        SetActiveDisplay(new_display, new_glow, setCurrentScale);

        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_FULL;
    }
    public void ShowHalfCard(float setCurrentScale = -1f)
    {
        GameObject new_display;
        GameObject new_glow;
        if (m_bShowingCardBack && m_CardBackHalfCard != null)
        {
            new_display = m_CardBackHalfCard;
        }
        else
        {
            new_display = m_HalfCard;
        }

        new_glow = m_CardGlowHalf;
        SetActiveDisplay(new_display, new_glow, setCurrentScale);

        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_HALF;
    }

    public void ShowDoubleHalfCard(float setCurrentScale = -1f)
    {
        if (m_DoubleHalfHeight == null || m_bShowingCardBack)
        {
            ShowHalfCard(setCurrentScale);
            return;
        }

        GameObject new_display;
        GameObject new_glow;
        new_display = m_DoubleHalfHeight;
        new_glow = null;

        SetActiveDisplay(new_display, new_glow, setCurrentScale);

        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_DOUBLEHALF;
    }

    public void ShowIcon(float setCurrentScale = -1f)
    {
        GameObject new_display;
        GameObject new_glow;
        new_display = m_Icon;
        new_glow = null;

        SetActiveDisplay(new_display, new_glow, setCurrentScale);

        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_ICON;
        SetDragType(ETwilightCardDragType.Never);

        if (m_CardGlowIcon != null)
        {
            m_CardGlowIcon.SetActive(m_bGlowIconActive);
        }
    }

    private void SetCardDisplayState(ETwilightCardDisplayState displayState, float setCurrentScale = -1f)
    {
        if (m_ActiveDisplayState != displayState)
        {
            switch (displayState)
            {
                case ETwilightCardDisplayState.DISPLAY_FULL:
                    ShowFullCard(setCurrentScale);
                    break;
                case ETwilightCardDisplayState.DISPLAY_DOUBLEHALF:
                    ShowDoubleHalfCard(setCurrentScale);
                    break;
                case ETwilightCardDisplayState.DISPLAY_HALF:
                    ShowHalfCard(setCurrentScale);
                    break;
                case ETwilightCardDisplayState.DISPLAY_ICON:
                    ShowIcon(setCurrentScale);
                    break;
            }
        }
        else
        {
            if (setCurrentScale >= 0f)
            {
                //sweet spot for setting animation locator scale... only in case where the display state has resolved the same (or if there is no state resolution)
                AnimateObject animateObject = this.GetComponent<AnimateObject>();
                if (animateObject != null)
                {
                    animateObject.SetCurrentScale(setCurrentScale);
                    animateObject.SetTargetScale(setCurrentScale);
                }
            }
        }
    }

    public void DisplayCardBack(bool bCardBackEnabled)
    {
        if (m_bShowingCardBack != bCardBackEnabled)
        {
            m_bShowingCardBack = bCardBackEnabled;

            switch (m_ActiveDisplayState)
            {
                case ETwilightCardDisplayState.DISPLAY_FULL:
                    ShowFullCard();
                    break;
                case ETwilightCardDisplayState.DISPLAY_DOUBLEHALF:
                    ShowDoubleHalfCard();
                    break;
                case ETwilightCardDisplayState.DISPLAY_HALF:
                    ShowHalfCard();
                    break;
                case ETwilightCardDisplayState.DISPLAY_ICON:
                    ShowIcon();
                    break;
            }

            // If this card is no longer selectable, return to normal size.
            if (m_bShowingCardBack)
            {
                DragObject drag = GetComponent<DragObject>();
                if (drag != null)
                    drag.SetIsDraggable(false);
            }
            else
            {
                DragObject drag = GetComponent<DragObject>();
                if (drag != null)
                    drag.SetIsDraggable(m_DragType == ETwilightCardDragType.Always || (m_DragType == ETwilightCardDragType.Selectable && m_bGlowActive));
            }
        }
    }

    //*****  MAGNIFICATION  *****//
    public bool IsMagnified()
    {
        return m_bMagnified;
    }

    public bool IsMagnifying()
    {
        return m_bMagnifying;
    }

    public void FinishMagnify()
    {
        m_bMagnifying = false;

        m_TS.ActivateTutorialElementsMagnify();
    }

    public void Magnify(bool bTutorialMagnify)
    {
        if (m_bShowingCardBack)
            return;

        // Play sound.
        
        m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.MagnifyCard);

        m_bMagnified = true;

        if (!m_bMagnifying)
        {
            m_magnifyPlaceholderParent = this.transform.parent;
            m_magnifyPlaceholderSiblingIndex = this.transform.GetSiblingIndex();
            m_magnifyPlaceholderPosition = this.transform.position;
            m_magnifyPlaceholderLocalScale = this.transform.localScale;
        }

        m_TS.SetMagnifiedCard(this, bTutorialMagnify);

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            m_MagnifiedFromTargetScale = dragObject.GetTargetScale();

            GameObject returnPlaceholder = dragObject.GetReturnPlaceholder();
#if UNITY_5_5_OR_NEWER
            returnPlaceholder.transform.SetParent(m_magnifyPlaceholderParent);
#else
            returnPlaceholder.transform.parent = m_magnifyPlaceholderParent;
#endif
            returnPlaceholder.transform.SetSiblingIndex(m_magnifyPlaceholderSiblingIndex);
            returnPlaceholder.transform.position = m_magnifyPlaceholderPosition;
            returnPlaceholder.transform.localScale = m_magnifyPlaceholderLocalScale;
        }
        else
        {
            m_MagnifiedFromTargetScale = 1f;
        }

        AnimationLocator magnifyCardLocator = bTutorialMagnify ? m_TS.m_TutorialMagnifyCardLocator : m_TS.m_MagnifyCardLocator;
        if (magnifyCardLocator != null)
        {
            AnimateObject animateObject = GetComponent<AnimateObject>();
            if (animateObject != null)
            {
                AnimationManager animationManager = animateObject.GetAnimationManager();
                if (animationManager != null && animationManager.StartAnimationToLocator(animateObject, magnifyCardLocator, 0, null, 0f))
                {
                    m_bMagnifying = true;
                }
            }
        }
    }

    public void FinishUnmagnify()
    {
        m_bMagnifying = false;

        m_FullCard.transform.parent = this.transform;
    }

    public void SetAllowCancelOnUnmagnify(bool bAllowCancel)
    {
        m_bMagnifyAllowCancel = bAllowCancel;
    }

    public void Unmagnify(bool bTutorialUnmagnify, bool bAllowCancelOption = true)
    {
        if (m_TS.m_MagnifiedForTutorial && !bTutorialUnmagnify)
            return;

        m_bMagnifying = true;
        m_bMagnified = false;

        // Play sound.
        
        m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.MagnifyCard);

        m_TS.RemoveMagnifiedCard(this, bAllowCancelOption && m_bMagnifyAllowCancel);

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.AnimateToReturnPlaceholder();

            AnimationManager animationManager = dragObject.GetAnimationManager();
            if (animationManager != null)
            {
                animationManager.RemoveFromAnimationList(dragObject, true);

                GameObject defaultAnimationLayer = animationManager.GetDefaultAnimationLayer();
                if (defaultAnimationLayer != null)
                    dragObject.transform.SetParent(defaultAnimationLayer.transform);
            }
        }

        m_MagnifiedFromTargetScale = 1f;
    }
    

    public void MagnifyFromIcon()
    {
        m_bMagnifying = true;
        m_bMagnified = true;

        GameObject cardDisplay = m_FullCard;

        m_MagnifiedFromIconStartScale = m_FullCard.transform.localScale.x;

        LayoutElement newLayoutElement = cardDisplay.AddComponent<LayoutElement>();
        newLayoutElement.minWidth = this.GetComponent<LayoutElement>().minWidth;
        newLayoutElement.minHeight = this.GetComponent<LayoutElement>().minHeight;
        newLayoutElement.preferredWidth = this.GetComponent<LayoutElement>().preferredWidth;
        newLayoutElement.preferredHeight = this.GetComponent<LayoutElement>().preferredHeight;
        newLayoutElement.flexibleWidth = 0;
        newLayoutElement.flexibleHeight = 0;
        newLayoutElement.enabled = false;

        DragObject dragObject = cardDisplay.AddComponent<DragObject>();
        dragObject.SetIsDraggable(false);

        if (dragObject != null)
        {
            m_MagnifiedFromTargetScale = dragObject.GetTargetScale();

            GameObject returnPlaceholder = dragObject.GetReturnPlaceholder();
#if UNITY_5_5_OR_NEWER
            returnPlaceholder.transform.SetParent(this.transform.parent);
#else
            returnPlaceholder.transform.parent = this.transform.parent;
#endif
            returnPlaceholder.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
            returnPlaceholder.transform.position = this.transform.position;
        }
        else
        {
            m_MagnifiedFromTargetScale = 1f;
        }
        m_MagnifiedFromTargetScale = 0.1f;
        
        AnimationLocator magnifyCardLocator;
        if (m_iconPlayer == EPlayer.USSR)
            magnifyCardLocator = m_TS.m_MagnifyCardIconLocatorUSSR;
        else
            magnifyCardLocator = m_TS.m_MagnifyCardIconLocatorUSA;

        if (magnifyCardLocator != null)
        {
            m_FullCard.SetActive(true);
            AnimateObject animateObject = cardDisplay.GetComponent<AnimateObject>();
            if (animateObject != null)
            {
                animateObject.AddOnEndAnimationCallback(EndAnimationCallback);
                animateObject.SetCurrentScale(0.1f);
                animateObject.SetTargetScale(0.5f);
                
                AnimationManager animationManager = animateObject.GetAnimationManager();
                if (animationManager == null)
                {
                    animateObject.SetAnimationManager(this.GetComponent<AnimateObject>().GetAnimationManager());
                    animationManager = animateObject.GetAnimationManager();
                }
                if (animationManager != null && animationManager.StartAnimationToLocator(animateObject, magnifyCardLocator, 0, null, 0f))
                {
                    m_bMagnifying = true;
                }
            }
        }
    }

    public void UnmagnifyFromIcon()
    {
        m_bMagnifying = true;
        m_bMagnified = false;

        SetCardDisplayState(ETwilightCardDisplayState.DISPLAY_ICON);

        DragObject dragObject = m_FullCard.GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.AnimateToReturnPlaceholder();

            AnimationManager animationManager = dragObject.GetAnimationManager();
            if (animationManager == null)
            {
                dragObject.SetAnimationManager(this.m_FullCard.GetComponent<AnimateObject>().GetAnimationManager());
                animationManager = dragObject.GetAnimationManager();
            }

            if (animationManager != null)
            {
                GameObject defaultAnimationLayer = animationManager.GetDefaultAnimationLayer();
                if (defaultAnimationLayer != null)
                    dragObject.transform.SetParent(defaultAnimationLayer.transform);
            }

            dragObject.SetTargetScale(m_MagnifiedFromTargetScale);
        }

        m_MagnifiedFromTargetScale = 1f;
    }

    public void FinishUnmagnifyFromIcon()
    {
        m_bMagnifying = false;

        GameObject cardDisplay = m_FullCard;

        cardDisplay.transform.localScale = new Vector3(m_MagnifiedFromIconStartScale, m_MagnifiedFromIconStartScale, 1);

        DragObject dragObject = m_FullCard.GetComponent<DragObject>();
        if (dragObject != null)
            Destroy(dragObject);

        LayoutElement layoutElement = m_FullCard.GetComponent<LayoutElement>();
        if (layoutElement != null)
            Destroy(layoutElement);

        cardDisplay.transform.SetParent(this.transform);
        cardDisplay.SetActive(false);
    }
}
