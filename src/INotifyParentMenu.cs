/*
 * A menu that hears from its popups: RegisterPopup calls Notified on the nearest menu above it
 * when it opens or closes, with the popup's name.
 */
public interface INotifyParentMenu
{
	void Notified(PopupNotificationType type, string childPopupName, object data = null);
}
