using System;
using System.Collections.Generic;
using UnityEngine;

public class TwilightCardInPlay : CardInPlay
{
	private List<int> m_AbilityInstanceList;
	private int m_OwnerPlayerIndex;
	private int m_Duration;

	public int GetOwnerPlayerIndex()
	{
		return m_OwnerPlayerIndex;
	}

	public void SetOwnerPlayerIndex(int ownerPlayerIndex)
	{
		m_OwnerPlayerIndex = ownerPlayerIndex;
	}

	public int GetDuration()
	{
		return m_Duration;
	}

	public void SetDuration(int duration)
	{
		m_Duration = duration;
	}

	public void AddAbilityInstance(int abilityInstanceID)
	{
		if (m_AbilityInstanceList == null)
		{
			m_AbilityInstanceList = new List<int>();
		}

		if (m_AbilityInstanceList.Contains(abilityInstanceID) == false)
		{
			m_AbilityInstanceList.Add(abilityInstanceID);
		}
	}

	public bool IsAbilityInstance(int abilityInstanceID)
	{
		return m_AbilityInstanceList != null && m_AbilityInstanceList.Contains(abilityInstanceID);
	}

	// Update 'Selectable' state depending on if  automatic ability has valid targets.
	public override void UpdateSelectionState()
	{
		// Turn on 'selectable' state in the TwilightCard component, if one the automatic abilities has at least one valid target.
		bool isSelectable = false;
		if (m_AbilityInstanceList != null)
		{
			foreach (int instanceID in m_AbilityInstanceList)
			{
				if (GameOptions.IsSelectableInstanceID((ushort)instanceID) == true)
				{
					isSelectable = true;
					break;
				}
			}
		}

		TwilightCard source_card = m_SourceCard as TwilightCard;
		if (source_card != null)
		{
			source_card.SetGlowIcon(isSelectable);
		}
	}
}
