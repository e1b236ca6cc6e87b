/*
 * Declares the table that maps each selection hint to the kind of drop zone a dragged card
 * targets, along with a shortcut number and a highlight color for each entry.
 */
using UnityEngine;

/// <summary>
/// Plain data record for one table row. Its fields are public and writable, so a change made
/// through any reference alters the shared table.
/// </summary>
public class DragSelectionHintDefinition
{
	public DragSelectionHintDefinition(int selectionHint, int dragTargetZoneIndex, int dragTargetZoneShortcut, Color highlightColor)
	{
		m_SelectionHint = selectionHint;
		m_DragTargetZoneIndex = dragTargetZoneIndex;
		m_DragTargetZoneShortcut = dragTargetZoneShortcut;
		m_HighlightColor = highlightColor;
	}
	/// <summary>
	/// Value from SelectionHint naming the prompt this row applies to.
	/// </summary>
	public int m_SelectionHint;
	/// <summary>
	/// Drop zone kind, stored as the int value of EDragTargetType.
	/// </summary>
	public int m_DragTargetZoneIndex;
	/// <summary>
	/// Every row in the table sets this to 0.
	/// </summary>
	public int m_DragTargetZoneShortcut;
	/// <summary>
	/// Every row in the table uses opaque white.
	/// </summary>
	public Color m_HighlightColor;
};

/// <summary>
/// MonoBehaviour that holds only the drop zone enum and the static mapping table.
/// </summary>
public class InterfaceSelectionHints : MonoBehaviour
{
	/// <summary>
	/// Values start at 1, so 0 matches no drop zone kind; every kind appears in at least one table
	/// row.
	/// </summary>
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

	/// <summary>
	/// Static, so all instances share one array, and it exists without any component. It has 19
	/// rows. Several hints share a target: three go to GENERIC, three to DISCARD and three to TRAP,
	/// while the other ten each have their own kind. Nothing here checks for a hint listed twice.
	/// </summary>
	public static DragSelectionHintDefinition[] m_DragSelectionHintMapping = new DragSelectionHintDefinition[] {
		new DragSelectionHintDefinition(SelectionHint.PLAY_SCORING_CARD	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SCORING			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_HEADLINE_EVENT	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_HEADLINE			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_PLAY_EVENT	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYEVENT			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPPONENTEVENT		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_OPERATIONS_INFLUENCE	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_INFLUENCE		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_OPERATIONS_REALIGNMENT	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_REALIGNMENT		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_OPERATIONS_COUP	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_COUP			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_SPACE_RACE	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SPACERACE			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_CARD_TO_GIVE	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.COPY_EFFECT	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.PUT_DISCARD_IN_HAND	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.DISCARD_CARD_FROM_HAND	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.DISCARD_CARD_FROM_OPP_HAND	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.DISCARD_CARD_FROM_DRAW_PILE	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD			, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.DISCARD_CARD_FOR_TRAP	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP				, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.DISCARD_CARD_FOR_TRAP_NEW	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP				, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.PLAY_SCORING_CARD_FOR_TRAP	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP				, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.SELECT_STATECRAFT_CARD	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT		, 0		, new Color32(255,255,255,255)	),
		new DragSelectionHintDefinition(SelectionHint.ADD_CARD_TO_HAND	, (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYERHAND		, 0		, new Color32(255,255,255,255)	)
	};
}
