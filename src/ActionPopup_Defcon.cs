/*
 * Shows a played card next to five selectable option buttons, each carrying a hint value where 0
 * means unavailable. UpdateDisplay creates a temporary copy of the played card, picks the US or
 * USSR display and decides whether this is a choice or only a result. Pressing an enabled button
 * selects it and shows the check button; confirming submits that button's hint through GameOptions
 * unless a result is being shown, then clears the active popup. Opening, closing and hiding follow
 * the same animator pattern as the other action popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ActionPopup_Defcon : Popup_Base
{
    /// <summary>
    /// Base is coloured active or inactive by SetDefconButtonHint; Selected marks the chosen
    /// button.
    /// </summary>
    [Serializable]
    public struct DefconButton
    {
        public Image Base;
        public GameObject Selected;
        public ushort hint;
    };

    public AnimationLocator             m_cardLocator;
    public GameObject                   m_USSR_Display;
    public GameObject                   m_USA_Display;
    public Animator                     m_animator;
    public DefconButton[]               m_defconButtons;
    public Color                        m_colorActive;
    public Color                        m_colorInactive;

    /// <summary>
    /// -1 means no button is chosen, and OnActionButtonCheck then submits nothing.
    /// </summary>
    private int                         m_selectedIndex = -1;
    [SerializeField]
    private GameObject                  m_ActionButton_Check;
    [SerializeField]
    private GameObject                  m_ActionButton_Hide;
    [SerializeField]
    private GameObject                  m_ButtonSpacer;

    /// <summary>
    /// Temporary card made by UpdateDisplay and destroyed by ReturnCard.
    /// </summary>
    private GameObject                  m_playedCard;
    /// <summary>
    /// True when UpdateDisplay received a result other than -1; confirming then only closes the
    /// popup.
    /// </summary>
    private bool                        m_bDisplayingResult = false;
	private bool						m_bIsHidden = false;

    //-------------------------------
    // Popup_Base
    //-------------------------------

    public override void ActivatePopup()
    {
        SetActive(true);
    }

    public override void DismissPopup()
    {
		HidePopupButtons();
        Reset();
        SetActive(false);
    }
    
    //-------------------------------
    // ActionPopup_Defcon
    //-------------------------------

    public void HidePopupButtons()
    {
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}
        if (m_ActionButton_Hide != null)
        {
            m_ActionButton_Hide.SetActive(false);
        }
    }

    public void ShowPopupButtons(bool bIsResult)
    {
        if (m_ActionButton_Check != null)
        {
            // In choice mode the check button stays hidden until DefconButtonPressed shows it.
            m_ActionButton_Check.SetActive(bIsResult);
        }
        if (m_ActionButton_Hide != null)
        {
            m_ActionButton_Hide.SetActive(true);
        }
    }

    public override void OnActionButtonCheck()
    {
		if (!m_bDisplayingResult && m_selectedIndex != -1)
		{
			GameOptions.SelectOptionByHint(m_defconButtons[m_selectedIndex].hint);
		}
        
        // Every confirmation ends by clearing the manager's active popup, whether or not a hint
        // was submitted.
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    public void LateUpdate()
    {
        if (!m_animator.GetBool("IsOpen") && !m_animator.GetBool("InTrans"))
        {
            // Same close rule as the other popups: deactivate once the animator is not open or
            // transitioning and layer 0 has played past its end.
            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetActive( bool bActive )
    {
		HidePopup(false);

        if ( !bActive )
        {
            Reset();
        }

        gameObject.SetActive( true );
        m_animator.SetBool("IsOpen", bActive);
        m_animator.SetTrigger("InTrans");

        if (m_ButtonSpacer != null && !bActive)
        {
            m_ButtonSpacer.SetActive(false);
        }
    }

    public void Reset()
    {
		// The loop assumes m_defconButtons has at least five entries. Every hint drops to 0, so
		// all buttons turn inactive and presses are ignored until new hints are set.
		m_selectedIndex = -1;
		for (int i = 0; i < 5; i++)
		{
			SetDefconButtonHint(i, 0);
			m_defconButtons[i].Selected.SetActive(false);
		}
		ReturnCard();
    }

    private void HidePopup(bool bIsHidden)
    {
        m_animator.SetBool("IsHidden", bIsHidden);
        m_bIsHidden = bIsHidden;

        if (m_ButtonSpacer != null)
        {
            m_ButtonSpacer.SetActive(bIsHidden);
        }
    }

    public void SetHideValue( bool bIsHidden )
    {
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

	public void SetDefconButtonHint(int index, ushort hint)
	{
		m_defconButtons[index].hint = hint;
		// Any nonzero hint enables the button, so for example hint 3 shows m_colorActive.
		m_defconButtons[index].Base.color = (hint != 0) ? m_colorActive : m_colorInactive;
	}

	public void DefconButtonPressed(int index)
	{
		// Presses on a button whose hint is 0 are ignored; pressing index 2 with hint 7 sets
		// m_selectedIndex to 2 and shows Selected only on button 2.
		if (m_defconButtons[index].hint != 0)
		{
			m_selectedIndex = index;
			for (int i = 0; i < 5; i++)
			{
				m_defconButtons[i].Selected.SetActive(i == index);
			}

			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}
		}
	}

	public void UpdateDisplay(int playedCardID, int result, TwilightStruggle ts)
	{
		// The local player's superpower decides which side display is shown.
		bool bIsUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(ts.GetLocalPlayerIndex()) == EPlayer.US;

		if (m_USSR_Display != null)
			m_USSR_Display.SetActive(!bIsUSA);

		if (m_USA_Display != null)
			m_USA_Display.SetActive(bIsUSA);

		ts.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

		// A result of -1 means choice mode; the selection is cleared either way.
		m_bDisplayingResult = (result != -1);
		m_selectedIndex = -1;

		ShowPopupButtons(m_bDisplayingResult);

        if (m_ButtonSpacer != null)
        {
            m_ButtonSpacer.SetActive(false);
        }
        
		TwilightCardManager cardMgr = ts.gameObject.GetComponent<TwilightCardManager>();

		// The temporary card is looked up by playedCardID plus the game-object instance ID offset.
		m_playedCard = cardMgr.CreateTemporaryCard(GameOptions.k_gameObjectInstanceIDOffset + playedCardID);
		m_playedCard.GetComponent<TwilightCard>().MakeFacedown(false);
		
		if (m_cardLocator != null)
		{
			m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
		}
		m_playedCard.SetActive(true);
	}

	public void ReturnCard()
	{
		if (m_playedCard != null)
		{
			DestroyImmediate(m_playedCard);
			m_playedCard = null;
		}
	}
}
