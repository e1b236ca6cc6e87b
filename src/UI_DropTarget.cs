/*
 * A place in the front end that takes a dragged UI_DragSource. Its screen listens through
 * m_OnDropped (source, target), e.g. UI_OnlineCreateGame.FriendInviteDropped.
 */
using System;
using UnityEngine;

public class UI_DropTarget : MonoBehaviour
{
	public Action<UI_DragSource, UI_DropTarget> m_OnDropped;

	public void Drop(UI_DragSource source)
	{
		if (m_OnDropped != null)
		{
			m_OnDropped(source, this);
		}
	}
}
