/*
 * What a front end popup (RegisterPopup) tells the menu it belongs to (INotifyParentMenu).
 */
public enum PopupNotificationType
{
	PopupOpened,
	PopupData,
	PopupClosedConfirm,
	PopupClosedCancel
}
