/*
 * One slot of the Turn Zero results panel (CrisisCardResultPanel): which crisis card was resolved
 * with which result, and the parts that show it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct CrisisCardResultDisplay
{
	public int m_CrisisCardNumber;
	public int m_CrisisCardResult;
	public GameObject m_ResultBase;
	public Image m_ResultBaseImage;
	public Image m_CardIconImage;
	public TMP_Text m_ResultValue;
	public AnimationLocator m_CrisisCardResultLocator;
}
