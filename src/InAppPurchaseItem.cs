/*
 * One piece of paid content: its display name, the id the stores and packages know it by, its
 * icon, and the unlock flags it opens when owned.
 */
public class InAppPurchaseItem
{
	private string m_Name;
	private string m_InAppPurchaseID;
	private int m_IconIndex;
	private EUnlockFlagType m_UnlockFlagType;
	private uint m_UnlockFlags;

	public InAppPurchaseItem(string name, string inAppPurchaseID, int iconIndex, EUnlockFlagType unlockFlagType, uint unlockFlags)
	{
		m_Name = name;
		m_InAppPurchaseID = inAppPurchaseID;
		m_IconIndex = iconIndex;
		m_UnlockFlagType = unlockFlagType;
		m_UnlockFlags = unlockFlags;
	}

	public string GetInAppPurchaseName()
	{
		return m_Name;
	}

	public string GetInAppPurchaseID()
	{
		return m_InAppPurchaseID;
	}

	public int GetIconIndex()
	{
		return m_IconIndex;
	}

	public EUnlockFlagType GetUnlockFlagType()
	{
		return m_UnlockFlagType;
	}

	public uint GetUnlockFlags()
	{
		return m_UnlockFlags;
	}

	// NOT_AVAILABLE while the content is neither owned nor a reward
	public EUnlockedContent UpdateOwnership(InAppPurchaseWrapper wrapper)
	{
		return wrapper.IsUnlockedContent(m_InAppPurchaseID);
	}
}
