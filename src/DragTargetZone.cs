/*
 * A place to drop a dragged card: an action banner, the statecraft slot. The DragManager holds the
 * zones by their drag target type (InterfaceSelectionHints.EDragTargetType); a drop on a zone
 * selects the dragged card's option whose hint InterfaceSelectionHints maps to a type the zone
 * stands for. The DragManager enables the zone while the dragged card has such an option.
 */
using UnityEngine;

public class DragTargetZone : MonoBehaviour
{
}
