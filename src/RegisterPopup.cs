/*
 * A front end popup (resolution list, confirmations, add friend...). Opening and closing it shows
 * and hides its object and tells the nearest menu above it (an INotifyParentMenu), which tells its
 * popups apart by their object names.
 */
using UnityEngine;

public class RegisterPopup : MonoBehaviour
{
	public void OpenPopup()
	{
		gameObject.SetActive(true);
		NotifyParentMenu(PopupNotificationType.PopupOpened);
	}

	public void ClosePopupConfirm()
	{
		gameObject.SetActive(false);
		NotifyParentMenu(PopupNotificationType.PopupClosedConfirm);
	}

	public void ClosePopupCancel()
	{
		gameObject.SetActive(false);
		NotifyParentMenu(PopupNotificationType.PopupClosedCancel);
	}

	void NotifyParentMenu(PopupNotificationType type)
	{
		INotifyParentMenu parentMenu = (transform.parent != null) ? transform.parent.gameObject.GetComponentInParent<INotifyParentMenu>() : null;
		if (parentMenu != null)
		{
			parentMenu.Notified(type, name);
		}
	}
}
