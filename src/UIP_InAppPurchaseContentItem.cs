/*
 * Fills one row of a purchasable-content list with a name, an optional icon that is hidden when no
 * sprite is given, and an owned badge whose sprite is picked by using the unlock state as an index
 * into m_UnlockSprites and which is hidden while the state is Locked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIP_InAppPurchaseContentItem : MonoBehaviour
{
	[SerializeField]
	private TMP_Text m_ContentName;

	[SerializeField]
	private Image m_ContentIcon;

	[SerializeField]
	private Image m_OwnedIcon;

	[SerializeField]
	public Sprite[] m_UnlockSprites;

	public void SetContentItem(string content_name, Sprite content_icon, EUnlockedContent unlocked)
	{
		if (m_ContentName != null)
		{
			m_ContentName.text = content_name;
		}
		if (m_ContentIcon != null)
		{
			m_ContentIcon.sprite = content_icon;
			m_ContentIcon.gameObject.SetActive(content_icon != null);
		}
		if (m_OwnedIcon != null)
		{
			Sprite sprite = null;
			// An unlock value outside the array gives a null badge sprite instead of an index
			// error.
			if (m_UnlockSprites != null && unlocked >= EUnlockedContent.Locked && unlocked < (EUnlockedContent)m_UnlockSprites.Length)
			{
				sprite = m_UnlockSprites[(int)unlocked];
			}
			m_OwnedIcon.sprite = sprite;
			m_OwnedIcon.gameObject.SetActive(unlocked != EUnlockedContent.Locked);
		}
	}
}
