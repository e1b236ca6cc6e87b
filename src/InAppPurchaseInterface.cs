/*
 * A store that sells the game's paid content. This base knows no package and owns nothing;
 * InAppPurchase_Steam answers from its package table. No payment can be made on this machine: a
 * purchase is refused as unpaid, and the refusal is what GetPurchaseProgressFlag reports until it
 * is reset.
 */
using UnityEngine;

public class InAppPurchaseInterface : MonoBehaviour
{
	public enum EPurchaseProgress
	{
		NONE,
		REFUSED,
	}

	private EPurchaseProgress m_PurchaseProgress = EPurchaseProgress.NONE;

	// true when ownership was just refreshed
	public virtual bool UpdateOwnership()
	{
		return false;
	}

	public virtual EUnlockedContent IsUnlockedContent(string contentID)
	{
		return EUnlockedContent.NOT_AVAILABLE;
	}

	public virtual bool IsUnlockedPackage(string iap_package_id)
	{
		return false;
	}

	public virtual string GetPackageLocalizedName(string iap_package_id)
	{
		return "";
	}

	public virtual string GetPackageLocalizedDescription(string iap_package_id)
	{
		return "";
	}

	public virtual string[] GetPackageContentList(string iap_package_id)
	{
		return null;
	}

	// prices are only shown by the store itself
	public string GetPackageLocalizedPrice(string iap_package_id)
	{
		return "";
	}

	public float GetPackageLocalizedPriceFloat(string iap_package_id)
	{
		return 0.0f;
	}

	public string GetPackageLocalizedCurrency(string iap_package_id)
	{
		return "";
	}

	public void PurchaseItem(string purchase_name)
	{
		Debug.Log("Purchase of " + purchase_name + " refused: no payment can be made here");
		m_PurchaseProgress = EPurchaseProgress.REFUSED;
	}

	// owned packages are found again by asking for their ownership
	public void RestorePurchases()
	{
		UpdateOwnership();
	}

	// no purchase can be completed
	public uint GetNumberOfPurchasesMadeThisSession()
	{
		return 0;
	}

	public int GetPurchaseProgressFlag()
	{
		return (int)m_PurchaseProgress;
	}

	public void ResetPurchaseProgressFlag()
	{
		m_PurchaseProgress = EPurchaseProgress.NONE;
	}
}
