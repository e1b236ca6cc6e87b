/*
 * Shows the game screen's popups one at a time. m_Popups holds each popup at the slot of its
 * EPopups value; Awake hands every popup this manager. SetPopup dismisses the current popup,
 * activates the new one (NONE closes) and tells the listeners (new popup, old popup). The popup
 * layer m_base is on while a popup is open. A popup can be hidden to look at the board and be
 * restored; it stays the current popup meanwhile (GetHiddenPopup instead of GetActivePopup) and
 * keeps holding up the game. The current tutorial step's flags are passed to each popup shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
	public GameObject m_base;
	public Popup_Base[] m_Popups = new Popup_Base[0];

	private EPopups m_CurrentPopup = EPopups.NONE;
	private bool m_bHidden;
	private uint m_TutorialFlags;
	private List<Action<EPopups, EPopups>> m_OnCurrentPopupChanged = new List<Action<EPopups, EPopups>>();

	void Awake()
	{
		foreach (Popup_Base popup in m_Popups)
		{
			if (popup != null)
			{
				popup.m_PopupManager = this;
			}
		}
	}

	public void AddOnCurrentPopupChangedCallback(Action<EPopups, EPopups> onCurrentPopupChanged)
	{
		m_OnCurrentPopupChanged.Add(onCurrentPopupChanged);
	}

	public Popup_Base GetPopup(EPopups popup)
	{
		return ((int)popup < m_Popups.Length) ? m_Popups[(int)popup] : null;
	}

	public void SetPopup(EPopups popup)
	{
		Popup_Base newPopup = GetPopup(popup);
		if (newPopup == null)
		{
			popup = EPopups.NONE;
		}
		if (popup == m_CurrentPopup)
		{
			return;
		}

		EPopups oldPopup = m_CurrentPopup;
		m_CurrentPopup = popup;
		m_bHidden = false;

		Popup_Base previous = GetPopup(oldPopup);
		if (previous != null)
		{
			previous.DismissPopup();
		}

		m_base.SetActive(newPopup != null);
		if (newPopup != null)
		{
			newPopup.ActivatePopup();
			newPopup.HandleTutorialFlags(m_TutorialFlags);
		}

		foreach (Action<EPopups, EPopups> callback in m_OnCurrentPopupChanged.ToArray())
		{
			callback(popup, oldPopup);
		}
	}

	public EPopups GetActivePopup()
	{
		return m_bHidden ? EPopups.NONE : m_CurrentPopup;
	}

	public EPopups GetHiddenPopup()
	{
		return m_bHidden ? m_CurrentPopup : EPopups.NONE;
	}

	public bool HasActivePopup()
	{
		return GetActivePopup() != EPopups.NONE;
	}

	public bool HasActiveOrHiddenPopup()
	{
		return m_CurrentPopup != EPopups.NONE;
	}

	// The popup asks to be hidden; only the shown current popup can be.
	public bool HideActivePopup(Popup_Base popup)
	{
		if (m_bHidden || GetPopup(m_CurrentPopup) != popup)
		{
			return false;
		}

		m_bHidden = true;
		return true;
	}

	public bool RestoreHiddenPopup(Popup_Base popup)
	{
		if (!m_bHidden || GetPopup(m_CurrentPopup) != popup)
		{
			return false;
		}

		m_bHidden = false;
		return true;
	}

	public bool BlockGameUpdate()
	{
		Popup_Base popup = GetPopup(m_CurrentPopup);
		return popup != null && popup.BlockGameUpdate();
	}

	public void HandleTutorialFlags(uint stepFlags)
	{
		m_TutorialFlags = stepFlags;

		Popup_Base popup = GetPopup(m_CurrentPopup);
		if (popup != null)
		{
			popup.HandleTutorialFlags(stepFlags);
		}
	}

	public void RebuildPopups()
	{
		foreach (Popup_Base popup in m_Popups)
		{
			if (popup != null)
			{
				popup.RebuildPopup();
			}
		}
	}
}
