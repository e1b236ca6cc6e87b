/*
 * An animated object the player can drag (a card). Beginning a drag leaves a return placeholder in
 * the object's place, lifts the object into the animation layer and lets the DragManager light the
 * drop zones that take it; the object follows the pointer. Ending the drag over a drop zone gives
 * the selection id (the card's instance id) and the hint of that zone's option, then the drag
 * callbacks run; unless one of them took the object (ClearReturnToParent), it animates back to its
 * placeholder. A drag that starts sideways can be left to the scroll rect the object sits in.
 * The host's event system calls OnBeginDrag, OnDrag and OnEndDrag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragObject : AnimateObject
{
	private bool m_bDraggable = true;
	private bool m_bDragging;
	private bool m_bReturnToParent;
	private bool m_bSendHorizontalDragToParentScrollRect;
	private ScrollRect m_ScrollingRect;
	private GameObject m_ReturnPlaceholder;
	private DragManager m_DragManager;
	private ushort m_DragSelectionID;
	private ushort m_DragSelectionHint;

	private List<Action<DragObject, PointerEventData>> m_OnBeginDrag = new List<Action<DragObject, PointerEventData>>();
	private List<Action<DragObject, PointerEventData>> m_OnEndDrag = new List<Action<DragObject, PointerEventData>>();

	public void AddOnBeginDragCallback(Action<DragObject, PointerEventData> beginDragCallback)
	{
		m_OnBeginDrag.Add(beginDragCallback);
	}

	public void AddOnEndDragCallback(Action<DragObject, PointerEventData> endDragCallback)
	{
		m_OnEndDrag.Add(endDragCallback);
	}

	public void SetIsDraggable(bool bDraggable)
	{
		m_bDraggable = bDraggable;
	}

	public void SetSendHorizontalDragToParentScrollRect(bool bSendHorizontalDrag)
	{
		m_bSendHorizontalDragToParentScrollRect = bSendHorizontalDrag;
	}

	public DragManager GetDragManager()
	{
		if (m_DragManager == null)
		{
			m_DragManager = DragManager.s_ActiveDragManager;
		}
		return m_DragManager;
	}

	public ushort GetDragSelectionID()
	{
		return m_DragSelectionID;
	}

	public ushort GetDragSelectionHint()
	{
		return m_DragSelectionHint;
	}

	public GameObject GetReturnPlaceholder()
	{
		if (m_ReturnPlaceholder == null)
		{
			m_ReturnPlaceholder = CreatePlaceholder("Return: ");
		}
		return m_ReturnPlaceholder;
	}

	// The object has been taken elsewhere: it will not go back, and its place is given up.
	public void ClearReturnToParent()
	{
		m_bReturnToParent = false;
		DestroyImmediate(m_ReturnPlaceholder);
	}

	public void AnimateToReturnPlaceholder()
	{
		GetAnimationManager().StartAnimationToPlaceholder(this, GetReturnPlaceholder(), 0, 0);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!m_bDraggable || !enabled)
		{
			return;
		}

		if (m_bSendHorizontalDragToParentScrollRect && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
		{
			m_ScrollingRect = gameObject.GetComponentInParent<ScrollRect>();
			return;
		}

		m_bDragging = true;
		m_bReturnToParent = true;

		GameObject placeholder = GetReturnPlaceholder();
		placeholder.transform.SetParent(transform.parent, false);
		placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
		placeholder.transform.position = transform.position;
		placeholder.transform.localScale = transform.localScale;
		GetAnimationManager().RemoveFromAnimationList(this);
		transform.SetParent(GetAnimationManager().GetDefaultAnimationLayer().transform, true);

		CardObject card = GetComponent<CardObject>();
		m_DragSelectionID = (card != null) ? (ushort)card.GetCardInstanceID() : (ushort)0;
		m_DragSelectionHint = 0;
		GetDragManager().BeginDrag(this);

		foreach (Action<DragObject, PointerEventData> callback in m_OnBeginDrag.ToArray())
		{
			callback(this, eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (m_ScrollingRect != null)
		{
			float width = ((RectTransform)m_ScrollingRect.transform).rect.width;
			m_ScrollingRect.horizontalNormalizedPosition = Mathf.Clamp(m_ScrollingRect.horizontalNormalizedPosition - eventData.delta.x / width, 0f, 1f);
		}
		else if (m_bDragging)
		{
			transform.position = transform.position + eventData.delta;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_ScrollingRect = null;
		if (!m_bDragging)
		{
			return;
		}
		m_bDragging = false;

		DragTargetZone zone = (eventData.pointerEnter != null) ? eventData.pointerEnter.GetComponentInParent<DragTargetZone>() : null;
		m_DragSelectionHint = (zone != null && zone.enabled) ? GetDragManager().GetDropSelectionHint(zone, m_DragSelectionID) : (ushort)0;
		GetDragManager().EndDrag();

		foreach (Action<DragObject, PointerEventData> callback in m_OnEndDrag.ToArray())
		{
			callback(this, eventData);
		}

		if (m_bReturnToParent)
		{
			AnimateToReturnPlaceholder();
		}
	}
}
