/*
 * Shows at most one card-state indicator object at a time.
 */
using UnityEngine;

public class TwilightCardStateIndicator : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_CardStateIndicators;

	public void SetCardState(int stateIndex)
	{
		if (m_CardStateIndicators == null)
		{
			return;
		}

		for (int i = 0; (i < m_CardStateIndicators.Length); ++i)
		{
			if (m_CardStateIndicators[i] != null)
			{
				// stateIndex is 1-based: 2 activates element 1 only; 0 or out-of-range turns all
				// off.
				m_CardStateIndicators[i].SetActive(i == (stateIndex - 1));
			}
		}
	}
}
