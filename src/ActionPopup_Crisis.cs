/*
 * Drives the crisis-card resolution popup: it shows the crisis card, each side's statecraft card,
 * per-side modifiers and the final die result. UpdateAnimationLocators wires this popup's locators
 * and statecraft drag zone into the shared animation and drag managers, keyed by whether the local
 * player is US or USSR. RebuildPopup reads the current resolution state from TwilightLib through a
 * pinned buffer, then places the cards and sets opponent visibility. Opening, closing and hiding
 * go through animator parameters, and LateUpdate deactivates the object once the closing animation
 * has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using TMPro;

public class ActionPopup_Crisis : Popup_Base
{
	/// <summary>
	/// Byte size of the pinned buffer that RebuildPopup hands to TwilightLib; the marshaled
	/// CrisisCardResolutionState has to fit inside it.
	/// </summary>
	public const int					k_maxDataSize = 256;

    [SerializeField]
    private DragTargetZone              m_StatecraftTargetUSSR;
	[SerializeField]
	private AnimationLocator			m_StatecraftLocatorUSSR;
	[SerializeField]
	private AnimationLocator			m_DiscardLocatorUSSR;

	[SerializeField]
	private DragTargetZone				m_StatecraftTargetUS;
	[SerializeField]
	private AnimationLocator			m_StatecraftLocatorUS;
	[SerializeField]
	private AnimationLocator			m_DiscardLocatorUS;

	[SerializeField]
	private AnimationLocator			m_CrisisCardLocator;
	
	[SerializeField]
	private GameObject					m_ModifierDisplayUSSR = null;
	[SerializeField]
	private TextMeshProUGUI				m_ModifierTextUSSR = null;

	[SerializeField]
	private GameObject					m_ModifierDisplayUS = null;
	[SerializeField]
	private TextMeshProUGUI				m_ModifierTextUS = null;

	[SerializeField]
	private GameObject					m_ResultDisplay = null;
	[SerializeField]
	private Image						m_ResultDie = null;
	[SerializeField]
	private TextMeshProUGUI				m_ResultValue = null;

    public TextMeshProUGUI				m_titleText;
    public Sprite[]						m_dieSprites;
    [SerializeField]
    private GameObject					m_ActionButton_Check;
    [SerializeField]
    private GameObject					m_buttonSpacer;
    public Animator						m_animator;

    /// <summary>
    /// Card currently shown in the crisis slot; SetResolveCrisisCard deactivates it before taking a
    /// new one, and DisplayCrisisCardResult forwards results to it.
    /// </summary>
    private TwilightCard				m_CurrentCrisisCard = null;
	/// <summary>
	/// Mirrors the animator's IsHidden value so GetIsHidden can answer without querying the
	/// animator.
	/// </summary>
	private bool						m_bIsHidden = false;

    //-------------------------------
    // Popup_Base
    //-------------------------------

    void UpdateAnimationLocators()
    {
		// Called from both ActivatePopup and RebuildPopup so the bindings always match the current
		// local superpower. The local side's locators are registered under the local player
		// instance ID, and the other side's under the opponent ID. Colorize receives true only for
		// a US local player.
		TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		
		Colorize(GameWorld.m_LocalPlayerSuperpower == EPlayer.US);

		AnimationManager animation_manager = ts.GetAnimationManager();
		DragManager drag_manager = ts.GetDragManager();

		if (m_CrisisCardLocator != null)
		{
			// The crisis card locator is registered under 15 with ID 0, so it is shared rather
			// than per player.
			animation_manager.SetAnimationLocator(15, 0, m_CrisisCardLocator);
		}

		if (GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR)
		{
			// Only the local side's statecraft zone becomes the drop target; DismissPopup clears
			// it again.
			if (drag_manager != null)
				drag_manager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT] = m_StatecraftTargetUSSR;

			if (m_StatecraftLocatorUSSR != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					// The local player always sees their own statecraft card, while the opponent's
					// locator below starts hidden until SetHiddenStatecraftCards reveals it.
					la.SetVisibleToLocalPlayer(true);
					animation_manager.SetAnimationLocator(13, ts.GetLocalPlayerInstanceID(), la);
				}
			}
			if (m_DiscardLocatorUSSR != null)
			{
				TwilightAnimationLocator la = m_DiscardLocatorUSSR.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					animation_manager.SetAnimationLocator(14, ts.GetLocalPlayerInstanceID(), la);
				}
			}
			if (m_StatecraftLocatorUS != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(false);
					animation_manager.SetAnimationLocator(13, ts.GetLocalOpponentInstanceID(), la);
				}
			}
			if (m_DiscardLocatorUS != null)
			{
				TwilightAnimationLocator la = m_DiscardLocatorUS.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					animation_manager.SetAnimationLocator(14, ts.GetLocalOpponentInstanceID(), la);
				}
			}
		}
		else if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
		{
			if (drag_manager != null)
				drag_manager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT] = m_StatecraftTargetUS;

			if (m_StatecraftLocatorUS != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(true);
					animation_manager.SetAnimationLocator(13, ts.GetLocalPlayerInstanceID(), la);
				}
			}
			if (m_DiscardLocatorUS != null)
			{
				TwilightAnimationLocator la = m_DiscardLocatorUS.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					animation_manager.SetAnimationLocator(14, ts.GetLocalPlayerInstanceID(), la);
				}
			}
			if (m_StatecraftLocatorUSSR != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(false);
					animation_manager.SetAnimationLocator(13, ts.GetLocalOpponentInstanceID(), la);
				}
			}
			if (m_DiscardLocatorUSSR != null)
			{
				TwilightAnimationLocator la = m_DiscardLocatorUSSR.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					animation_manager.SetAnimationLocator(14, ts.GetLocalOpponentInstanceID(), la);
				}
			}
		}
	}

    public override void ActivatePopup()
    {
		// Locators are bound first so that the opponent-hiding step below acts on the current
		// sides; modifiers and the result are cleared before the popup opens.
		UpdateAnimationLocators();
		SetHiddenStatecraftCards(true);

		if (m_ModifierDisplayUSSR != null)
			m_ModifierDisplayUSSR.SetActive(false);
		
		if (m_ModifierDisplayUS != null)
			m_ModifierDisplayUS.SetActive(false);

		if (m_ResultDisplay != null)
			m_ResultDisplay.SetActive(false);

		SetActive(true);
    }

    public override void DismissPopup()
    {
		// Clearing the statecraft drag zone stops cards from being dropped onto a closed popup.
		DragManager drag_manager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().GetDragManager();
		if (drag_manager != null)
			drag_manager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT] = null;

		HidePopupButtons();
        SetActive(false);
    }
    
    //-------------------------------
    // ActionPopup_Crisis
    //-------------------------------

    public void SetActive( bool bActive )
    {
		// Showing and closing both unhide the popup first; closing also runs Reset.
		HidePopup(false);

        if ( !bActive )
        {
            Reset();
        }

        // The object stays active even when closing so the close animation can play; LateUpdate
        // deactivates it afterwards.
        gameObject.SetActive( true );
        m_animator.SetBool("IsOpen", bActive);
        m_animator.SetTrigger("InTrans");

        if (m_buttonSpacer != null && !bActive)
        {
            m_buttonSpacer.SetActive(false);
        }
    }

    private void HidePopup(bool bIsHidden)
    {
        // The button spacer is visible exactly while the popup is hidden.
        m_animator.SetBool("IsHidden", bIsHidden);
        m_bIsHidden = bIsHidden;

        if (m_buttonSpacer != null)
        {
            m_buttonSpacer.SetActive(bIsHidden);
        }
    }

    public void SetHideValue( bool bIsHidden )
    {
        // Local hidden state changes only when the popup manager accepts the hide or restore; if
        // it refuses, the method returns and nothing changes.
        if (bIsHidden)
        {
            if (!m_PopupManager.HideActivePopup(this))
            {
                return;
            }
        }
        else
        {
            if (!m_PopupManager.RestoreHiddenPopup(this))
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

    public override void RebuildPopup()
    {
		UpdateAnimationLocators();

		// The buffer is pinned so native code can write through a raw pointer, and it is freed on
		// both the early return and the normal exit.
		GCHandle pinned_array = GCHandle.Alloc(new byte[k_maxDataSize], GCHandleType.Pinned);
		System.IntPtr pointer = pinned_array.AddrOfPinnedObject();

		// A zero return means there is no state to show, so everything except the locator bindings
		// is left as it was.
		if (TwilightLib.GetCrisisCardResolutionState(pointer, k_maxDataSize) == 0)
		{
			pinned_array.Free();
			return;
		}

		GameData.CrisisCardResolutionState state = (GameData.CrisisCardResolutionState)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, typeof(GameData.CrisisCardResolutionState));

		TwilightCardManager card_manager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().GetComponent<TwilightCardManager>();
		TwilightCard crisis_card = null;

		// Instance ID 0 means no card; crisis_card then stays null and SetResolveCrisisCard only
		// clears the current card.
		if (state.crisis_card_instance_id != 0)
		{
			GameObject card = card_manager.GetCardFromInstanceID(state.crisis_card_instance_id, false);

			if (card != null)
			{
				crisis_card = card.GetComponent<TwilightCard>();
			}
		}
		SetResolveCrisisCard(crisis_card);

		// A statecraft card is activated and placed only when both the card and its side's locator
		// exist.
		if (state.statecraft_card_ussr != 0)
		{
			GameObject card = card_manager.GetCardFromInstanceID(state.statecraft_card_ussr, false);

			if (card != null)
			{
				if (m_StatecraftLocatorUSSR != null)
				{
					card.SetActive(true);
					m_StatecraftLocatorUSSR.PlaceAnimateObject(card.GetComponent<AnimateObject>(), true, false, false);
				}
			}
		}
		if (state.statecraft_card_usa != 0)
		{
			GameObject card = card_manager.GetCardFromInstanceID(state.statecraft_card_usa, false);

			if (card != null)
			{
				if (m_StatecraftLocatorUS != null)
				{
					card.SetActive(true);
					m_StatecraftLocatorUS.PlaceAnimateObject(card.GetComponent<AnimateObject>(), true, false, false);
				}
			}
		}

		// Opponent statecraft cards stay hidden while statecraft_cards_revealed is 0.
		SetHiddenStatecraftCards(state.statecraft_cards_revealed == 0);

		pinned_array.Free();
    }

	public override bool BlockGameUpdate()
	{
		// Game updates are held back while the check button is visible in the hierarchy, that is,
		// while a result awaits confirmation.
		if (m_ActionButton_Check != null && m_ActionButton_Check.activeInHierarchy)
		{
			return true;
		}

		return false;
	}

	public override void HandleTutorialFlags( uint tutorialFlags )
	{
	}

    public void HidePopupButtons()
    {
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}
    }

    public void ShowPopupButtons()
    {
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(true);
		}
    }

    public override void OnActionButtonCheck()
    {
		// Confirming hides the result panel and then the check button, but the popup itself stays
		// open.
		CleanupCrisisCardResult();

		HidePopupButtons();
    }

    public void LateUpdate()
    {
        // Deactivates the object only after close: IsOpen and InTrans both read false and layer
        // 0's current state has played past its end (normalizedTime above 1).
        if (!m_animator.GetBool("IsOpen") && !m_animator.GetBool("InTrans"))
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetResolveCrisisCard(TwilightCard crisis_card)
    {
        // The previous card is deactivated and released even when the new card is null, so passing
        // null empties the slot.
        if (m_CurrentCrisisCard != null)
        {
			m_CurrentCrisisCard.gameObject.SetActive(false);
			m_CurrentCrisisCard = null;
        }

        if (crisis_card == null)
		{
			return;
		}

		m_CurrentCrisisCard = crisis_card;

		// reset the card to default state
		crisis_card.SetActiveCrisisCardResult(0);

        // A card already active in the hierarchy is left where it is; others are activated and
        // placed only if the crisis locator exists.
        if (!m_CurrentCrisisCard.gameObject.activeInHierarchy)
        {
			if (m_CrisisCardLocator != null)
			{
				m_CurrentCrisisCard.gameObject.SetActive(true);
				m_CrisisCardLocator.PlaceAnimateObject(crisis_card.GetComponent<AnimateObject>(), true, false, false);
			}
        }

		// Any earlier result panel is hidden so a new card never shows a stale result.
		if (m_ResultDisplay != null)
		{
			m_ResultDisplay.SetActive(false);
		}
	}

	public void SetHiddenStatecraftCards(bool bHideOpponent)
	{
		// The local side's card is always visible, and the opponent's is visible only when
		// bHideOpponent is false; other superpower values change nothing.
		if (GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR)
		{
			if (m_StatecraftLocatorUSSR != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(true);
				}
			}
			if (m_StatecraftLocatorUS != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(!bHideOpponent);
				}
			}
		}
		else if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
		{
			if (m_StatecraftLocatorUS != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(true);
				}
			}
			if (m_StatecraftLocatorUSSR != null)
			{
				TwilightAnimationLocator la = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
				if (la != null)
				{
					la.SetVisibleToLocalPlayer(!bHideOpponent);
				}
			}
		}
	}

	public void DisplayModifierUSSR(bool bDisplay, int modifier)
	{
		// The text is updated even when bDisplay is false, so it is already current the next time
		// the display is shown.
		if (m_ModifierDisplayUSSR != null)
			m_ModifierDisplayUSSR.SetActive(bDisplay);

		if (m_ModifierTextUSSR != null)
			m_ModifierTextUSSR.text = modifier.ToString();
	}

	public void DisplayModifierUS(bool bDisplay, int modifier)
	{
		if (m_ModifierDisplayUS != null)
			m_ModifierDisplayUS.SetActive(bDisplay);

		if (m_ModifierTextUS != null)
			m_ModifierTextUS.text = modifier.ToString();
	}

	public void DisplayCrisisCardResult(int die_roll, int final_result)
	{
		if (m_ResultDie != null)
		{
			// Rolls 1 to 6 map to sprite indices 0 to 5, so a roll of 4 shows m_dieSprites[3]; any
			// other value hides the die image and shows only the final value.
			if (die_roll >= 1 && die_roll <= 6)
			{
				m_ResultDie.sprite = m_dieSprites[die_roll - 1];
				m_ResultDie.gameObject.SetActive(true);
			}
			else
			{
				m_ResultDie.gameObject.SetActive(false);
			}
		}

		if (m_ResultValue != null)
		{
			m_ResultValue.text = final_result.ToString();
			m_ResultValue.gameObject.SetActive(true);
		}

		if (m_ResultDisplay != null)
			m_ResultDisplay.SetActive(true);

		// The card receives the final result, replacing the 0 that SetResolveCrisisCard set.
		if (m_CurrentCrisisCard != null)
			m_CurrentCrisisCard.SetActiveCrisisCardResult(final_result);

        // The check button appears only once the splash-screen load sequence reports complete;
        // otherwise it is hidden.
        if (m_ActionButton_Check != null)
            m_ActionButton_Check.SetActive(LoadLevelSplashScreen.instance.IsLoadSequenceComplete());
	}

	public void CleanupCrisisCardResult()
	{
		if (m_ResultDisplay != null)
		{
			m_ResultDisplay.SetActive(false);
		}
	}

	public void Reset()
	{
		ReturnCard();
	}

	public void DisplaySingle(int dieResult, bool bIsUSA, string message)
	{
	}

	public void DisplayDouble(int dieResultUS, int dieResultUSSR, string message)
	{
	}

	public void UpdateDisplay(int currentPlayerID, int countryDefIndex, int rollResult)
	{
	}

	public void ReturnCard()
	{
	}
}
