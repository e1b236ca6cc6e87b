using UnityEngine;

public class DragSelectionHintDefinition
{
	public DragSelectionHintDefinition(int selectionHint, int dragTargetZoneIndex, int dragTargetZoneShortcut, Color highlightColor)
	{
		m_SelectionHint = selectionHint;
		m_DragTargetZoneIndex = dragTargetZoneIndex;
		m_DragTargetZoneShortcut = dragTargetZoneShortcut;
		m_HighlightColor = highlightColor;
	}
	public int m_SelectionHint;
	public int m_DragTargetZoneIndex;
	public int m_DragTargetZoneShortcut;
	public Color m_HighlightColor;
};

public class InterfaceSelectionHints : MonoBehaviour
{
	public enum EDragTargetType
	{
		E_DRAGTARGET_GENERIC = 1,
        E_DRAGTARGET_PLAYEVENT = 2,
        E_DRAGTARGET_OPS_INFLUENCE = 3,
        E_DRAGTARGET_OPS_REALIGNMENT = 4,
        E_DRAGTARGET_OPS_COUP = 5,
        E_DRAGTARGET_SPACERACE = 6,
        E_DRAGTARGET_OPPONENTEVENT = 7,
        E_DRAGTARGET_TRAP = 8,
        E_DRAGTARGET_HEADLINE = 9,
        E_DRAGTARGET_DISCARD = 10,
        E_DRAGTARGET_SCORING = 11,
        E_DRAGTARGET_STATECRAFT = 12,
        E_DRAGTARGET_PLAYERHAND = 13
	};

	public static DragSelectionHintDefinition[] m_DragSelectionHintMapping = new DragSelectionHintDefinition[] {
		new DragSelectionHintDefinition(40977	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SCORING			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(40992	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_HEADLINE			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(40993	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYEVENT			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(40994	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPPONENTEVENT		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41008	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_INFLUENCE		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41024	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_REALIGNMENT		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41040	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_COUP			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41056	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SPACERACE			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(40995	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41121	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41104	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41105	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41106	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41107	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41108	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP				, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41114	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP				, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41115	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP				, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(41138	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(40996	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYERHAND		, 0		, new Color32(255,255,255,255)	)
	};
}
