/*
 * Something the player drags onto a UI_DropTarget in the front end (a friend slot onto a game's
 * player slot). The host's event system calls OnEndDrag; a drop over a target is handed to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_DragSource : MonoBehaviour
{
	public void OnEndDrag(PointerEventData eventData)
	{
		UI_DropTarget target = (eventData.pointerEnter != null) ? eventData.pointerEnter.GetComponentInParent<UI_DropTarget>() : null;
		if (target != null)
		{
			target.Drop(this);
		}
	}
}
