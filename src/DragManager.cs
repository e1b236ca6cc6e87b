/*
 * Knows what is being dragged on the game screen and its drop zones. m_DragTargetZones holds the
 * zones at their drag target type (InterfaceSelectionHints.EDragTargetType: 1 generic play, 2 play
 * event, 3 influence, 4 realignment, 5 coup, 6 space race, 7 opponent event, 8 trap, 9 headline,
 * 10 discard, 11 scoring card, 12 statecraft, 13 the player's hand), filled by the scene (the trap
 * popup's zone), the action banners and the crisis popup for the local side; one zone may stand for
 * several types. An option's hint goes to the zone of the type InterfaceSelectionHints maps it to.
 * While an object is dragged, only the zones with an option for it take drops. The enabled manager
 * is the one drag objects report to.
 */
using UnityEngine;

public class DragManager : MonoBehaviour
{
	internal static DragManager s_ActiveDragManager;

	public DragTargetZone[] m_DragTargetZones = new DragTargetZone[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYERHAND + 1];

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
				zone.enabled = GetDropSelectionHint(zone, selectionID) != 0;
			}
		}
	}

	// The hint of the selection id's option that a drop on the zone selects, or 0 if it has none.
	public ushort GetDropSelectionHint(DragTargetZone zone, ushort selectionID)
	{
		foreach (ushort hint in GameOptions.GetSelectionHints(selectionID))
		{
			foreach (DragSelectionHintDefinition definition in InterfaceSelectionHints.m_DragSelectionHintMapping)
			{
				if (definition.m_SelectionHint == hint && m_DragTargetZones[definition.m_DragTargetZoneIndex] == zone)
				{
					return hint;
				}
			}
		}
		return 0;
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
