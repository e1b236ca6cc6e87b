/*
 * Knows what is being dragged on the game screen and its drop zones. m_DragTargetZones holds the
 * zones by slot (1 generic play, 2 play event, 3 influence, 4 realignment, 5 coup, 6 space race,
 * 7 opponent event, 9 headline, 10 discard, 11 scoring card, 12 statecraft), filled by the action
 * banners and the crisis popup for the local side. While an object is dragged, only the zones that
 * offer an option for it take drops. The enabled manager is the one drag objects report to.
 */
using UnityEngine;

public class DragManager : MonoBehaviour
{
	internal static DragManager s_ActiveDragManager;

	public DragTargetZone[] m_DragTargetZones = new DragTargetZone[13];

	private DragObject m_DraggedObject;

	void OnEnable()
	{
		s_ActiveDragManager = this;
	}

	void OnDisable()
	{
		if (s_ActiveDragManager == this)
		{
			s_ActiveDragManager = null;
		}
	}

	public bool IsDraggingObject()
	{
		return m_DraggedObject != null;
	}

	// Lets the zones that offer an option for the selection id take a drop, and no others.
	public void SetDragTargetZones(ushort selectionID)
	{
		foreach (DragTargetZone zone in m_DragTargetZones)
		{
			if (zone != null)
			{
				zone.enabled = zone.GetDropSelectionHint(selectionID) != 0;
			}
		}
	}

	internal void BeginDrag(DragObject dragObject)
	{
		m_DraggedObject = dragObject;
		SetDragTargetZones(dragObject.GetDragSelectionID());
	}

	internal void EndDrag()
	{
		m_DraggedObject = null;
	}
}
