/*
 * Pairs a tutorial callout's type with its index.
 */
using UnityEngine;

public class TutorialCallout
{
	public int m_CalloutType;

	public int m_CalloutIndex;

	public TutorialCallout(int calloutType, int calloutIndex)
	{
		m_CalloutType = calloutType;
		m_CalloutIndex = calloutIndex;
	}
}
