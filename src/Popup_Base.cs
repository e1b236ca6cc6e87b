/*
 * Base of the game screen's popups (ActionPopup_*, AnnouncePopup_*, DetailsPopup_*). The
 * PopupManager shows one at a time: ActivatePopup when it becomes the current popup, DismissPopup
 * when it stops being it. The buttons of a popup call the OnActionButton* handlers; a popup that
 * does not handle a button itself closes on it. Announcements are timed by their animator's state
 * machine (UISM_AnnounceIntro starts the timer, UISM_AnnounceOutro ends the announcement).
 */
using UnityEngine;

public class Popup_Base : MonoBehaviour
{
	public PopupManager m_PopupManager;

	public virtual void ActivatePopup()
	{
		gameObject.SetActive(true);
	}

	public virtual void DismissPopup()
	{
		gameObject.SetActive(false);
	}

	// After the game state was reloaded (undo, resume): the popup shows its contents again if it is
	// the open one.
	public virtual void RebuildPopup()
	{
		if (m_PopupManager.GetPopup(m_PopupManager.GetActivePopup()) == this)
		{
			ActivatePopup();
		}
	}

	// While the current popup is on screen, the game waits for it before it runs on.
	public virtual bool BlockGameUpdate()
	{
		return gameObject.activeSelf;
	}

	public virtual bool GetIsHidden()
	{
		return m_PopupManager.GetPopup(m_PopupManager.GetHiddenPopup()) == this;
	}

	// Tutorial steps show or hide popup buttons with SCENARIO_TUTORIAL flags; popups with such
	// buttons override this, the others have none to change.
	public virtual void HandleTutorialFlags(uint tutorialFlags)
	{
	}

	// Called when the intro animation of an announcement is over; announcements that close on
	// their own start their timer here, others wait for their button.
	public virtual void StartTimer()
	{
	}

	public virtual void EndAnnounce()
	{
		ClosePopup();
	}

	public virtual void OnActionButtonCancel()
	{
		ClosePopup();
	}

	public virtual void OnActionButtonCheck()
	{
		ClosePopup();
	}

	public virtual void OnActionButtonCommit()
	{
		ClosePopup();
	}

	public virtual void OnActionButtonGeneric()
	{
		ClosePopup();
	}

	public virtual void OnActionButtonRoll()
	{
		ClosePopup();
	}

	// Gives the popup the colours of a side (true: the USA) through its ColorBySuperPower parts.
	public void Colorize(bool bIsUSA)
	{
		foreach (ColorBySuperPower colorizer in GetComponentsInChildren<ColorBySuperPower>())
		{
			colorizer.Colorize(bIsUSA);
		}
	}

	void ClosePopup()
	{
		if (m_PopupManager.GetPopup(m_PopupManager.GetActivePopup()) == this)
		{
			m_PopupManager.SetPopup(EPopups.NONE);
		}
	}
}
