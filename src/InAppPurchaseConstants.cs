/*
 * Purchase states compared with the EUnlockedContent that the in-app purchase wrapper reports.
 */
public class InAppPurchaseConstants
{
	public enum Purchased
	{
		NON_PURCHASED	= (int)EUnlockedContent.NOT_AVAILABLE,
	}
}
