/*
 * A place to drop a dragged card (an action banner, the statecraft slot). It stands for the game
 * options with its selection hints; one without hints takes the dragged card's first option.
 * The DragManager enables it while it has an option for what is dragged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragTargetZone : MonoBehaviour
{
	public ushort[] m_SelectionHints = new ushort[0];

	// The hint of the option a drop here selects for the selection id, or 0 if it has none.
	public ushort GetDropSelectionHint(ushort selectionID)
	{
		List<ushort> hints = GameOptions.GetSelectionHints(selectionID);
		foreach (ushort hint in hints)
		{
			if (m_SelectionHints.Length == 0 || Array.IndexOf(m_SelectionHints, hint) >= 0)
			{
				return hint;
			}
		}
		return 0;
	}
}
