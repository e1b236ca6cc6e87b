/*
 * Runs an in-app purchase shop screen. Start looks up a purchase wrapper on a named scene object,
 * and each tab button passes a package ID to PopulateInfoPanel. That method records the selection
 * and its owned state, then rebuilds the title, description, content icon list and bottom status
 * bar. Update polls the wrapper every frame and repopulates when the live owned state differs from
 * the cached one, so a purchase or restore that finishes later refreshes the panel. OnEnterMenu
 * depends on the wrapper found in Start; it records session start values and builds a session
 * string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using SmartLocalization;
using TMPro;


public class UI_InAppPurchaseMenu : MonoBehaviour
{
	/// <summary>
	/// Start sets this. Update, OnEnterMenu, OnExitMenu and the first lines of PopulateInfoPanel
	/// call it without checking, so the scene must contain the manager object.
	/// </summary>
	private InAppPurchaseWrapper m_InAppPurchase = null;

	[SerializeField]
	private GameObject m_RestorePurchasesButton = null;

	[SerializeField]
	private TMP_Text m_InfoPanelTitleText = null;
	[SerializeField]
	private TMP_Text m_InfoPanelDescriptionText = null;
	
	[SerializeField]
	private GameObject m_InfoPanelContentNode = null;
	[SerializeField]
	private GameObject m_InfoPanelContentList = null;
	[SerializeField]
	private GameObject m_InfoPanelContentItemPrefab = null;
	/// <summary>
	/// Indexed by the wrapper's GetContentIconIndex. An index below zero or past the end leaves the
	/// item without an icon instead of failing.
	/// </summary>
	[SerializeField]
	public Sprite[] m_InfoPanelContentSprites;

	[SerializeField]
	private GameObject m_InfoPanelBottomNode = null;
	[SerializeField]
	private GameObject m_InfoPanelBottomSteam = null;
	[SerializeField]
	private TMP_Text m_InfoPanelBottomSteamText = null;
	[SerializeField]
	private GameObject m_InfoPanelBottomOwned = null;
	[SerializeField]
	private TMP_Text m_InfoPanelBottomOwnedText = null;
	[SerializeField]
	private GameObject m_InfoPanelBottomPurchase = null;
	[SerializeField]
	private TMP_Text m_InfoPanelBottomPurchaseText = null;
	[SerializeField]
	private TMP_Text m_InfoPanelBottomPurchasePrice = null;
	
	/// <summary>
	/// Update polls this ID, together with the owned flag below; PopulateInfoPanel rewrites both on
	/// every call.
	/// </summary>
	private string m_SelectedPackageID = null;
	/// <summary>
	/// The owned state as of the last populate; Update compares the live state against it.
	/// </summary>
	private bool m_SelectedPackageOwned = false;

	// Session Time;
	private string sessionID = String.Empty;
	/// <summary>
	/// Uses unscaled time, so a timeScale change during the visit does not distort it.
	/// </summary>
	private float m_startTime;
	private uint m_numPurchases;
	private bool m_bFocusSent = false;

	void Start()
	{
		// Get In-App Purchase Manager Component
		GameObject iapManagerObject = GameObject.Find("/InAppPurchase Manager");
		m_InAppPurchase = (iapManagerObject != null ? iapManagerObject.GetComponent<InAppPurchaseWrapper>() : null);

		if (m_RestorePurchasesButton != null)
		{
			m_RestorePurchasesButton.SetActive(false); // only eanble if the platform requires restoring
		}
		
		// The default tab. It must be non-null because Update reads its Length.
		m_SelectedPackageID = "twilight.turnzeroandpromos"; // will change when changing tabs
		m_SelectedPackageOwned = false;
		m_bFocusSent = false;
	}

	void Update()
	{
		// An empty ID turns off polling.
		if (m_SelectedPackageID.Length > 0)
		{
			bool bOwned = m_InAppPurchase.IsUnlockedPackage(m_SelectedPackageID);
			// Rebuilding only on a change avoids destroying and re-instantiating the content items
			// every frame.
			if (m_SelectedPackageOwned != bOwned) // state change
			{
				PopulateInfoPanel(m_SelectedPackageID);
			}
		}
	}

	public void OnEnterMenu()
	{
		m_startTime = UnityEngine.Time.unscaledTime;
		m_numPurchases = m_InAppPurchase.GetNumberOfPurchasesMadeThisSession();

		// With no stored device ID, the string starts with "_shop_". Otherwise it is the ID, then
		// "_shop_", then the UTC time in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), formatted
		// culture-independently.
		string tempSessionID = UnityEngine.PlayerPrefs.GetString("Amplitude_DeviceID", String.Empty);
		sessionID = tempSessionID + "_shop_" + System.DateTime.UtcNow.ToString("s", System.Globalization.CultureInfo.InvariantCulture);

		if (m_RestorePurchasesButton != null)
		{
			// The restore button is shown only when running on the iPhone player; every other
			// platform hides it.
			m_RestorePurchasesButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
		}

		m_InAppPurchase.ResetPurchaseProgressFlag();

		PopulateInfoPanel(m_SelectedPackageID);
	}

	public void OnExitMenu(bool bUnderPopup)
	{
		uint uiNumPurchases = m_InAppPurchase.GetNumberOfPurchasesMadeThisSession();
	}

	public void OnTurnZeroPressed()
	{
		PopulateInfoPanel("twilight.turnzeroandpromos");
	}

	public void OnRewardsPressed()
	{
		// "reward" is a pseudo-package. PopulateInfoPanel special-cases it: a fixed text when not
		// owned, and no bottom bar.
		PopulateInfoPanel("reward");
	}


	public void OnPurchaseButtonPressed()
	{
		// The button does nothing for a package that is already unlocked.
		if (m_InAppPurchase != null && !m_InAppPurchase.IsUnlockedPackage(m_SelectedPackageID))
		{
			m_InAppPurchase.PurchaseItem(m_SelectedPackageID);
		}
	}

	public void OnRestorePurchasesPressed()
	{
		if (m_InAppPurchase != null)
		{
			m_InAppPurchase.RestorePurchases();
		}
	}


	private void PopulateInfoPanel(string iap_package_id)
	{
		bool bIsReward = iap_package_id == "reward" ? true : false;
		bool bIsOwned = m_InAppPurchase.IsUnlockedPackage(iap_package_id);
		// The content loop sets this when any item is pending unlock, and the bottom bar reads it.
		// It stays false when the list is not built, such as for an unowned reward.
		bool bIsContentPending = false;

		// Stored before anything else so Update's next comparison uses this call's state.
		m_SelectedPackageID = iap_package_id;
		m_SelectedPackageOwned = bIsOwned;

		// TITLE
		if (m_InfoPanelTitleText != null)
		{
			if (m_InAppPurchase != null)
			{
				string strDisplayName = m_InAppPurchase.GetPackageLocalizedName(iap_package_id);
				// Cuts the name at its first " (", so for example "Pack (Extra)" is shown as
				// "Pack".
				int iParen = strDisplayName.IndexOf(" (");
				if (iParen != -1)
				{
					strDisplayName = strDisplayName.Remove(iParen);
				}
				m_InfoPanelTitleText.text = strDisplayName;
			}
			else
			{
				m_InfoPanelTitleText.text = iap_package_id;
			}
		}

		// DESCRIPTION
		if (m_InfoPanelDescriptionText != null)
		{
			if (bIsReward && !bIsOwned) // require play to continue with purchase to assure rewards are associated
			{
				m_InfoPanelDescriptionText.text = "If you backed the Twilight Struggle Digital Edition Kickstarter, your reward content is associated with your Bellevo account.\nEmail support@gamestudio.example if your rewards do not appear here.";
			}
			else if (m_InAppPurchase != null)
			{
				m_InfoPanelDescriptionText.text = m_InAppPurchase.GetPackageLocalizedDescription(iap_package_id);
			}
			else
			{
				m_InfoPanelDescriptionText.text = iap_package_id;
			}
		}

		// CONTENT ICON LIST
		if (m_InfoPanelContentList != null)
		{
			// destroy all previous content item instances
			for (int i = 0; i < m_InfoPanelContentList.transform.childCount; ++i)
			{
				// Destroy takes effect at the end of the frame, so the children keep their indices
				// while this loop runs.
				GameObject.Destroy(m_InfoPanelContentList.transform.GetChild(i).gameObject);
			}
			// Detaching empties the list immediately, so the items added below are its only
			// children this frame.
			m_InfoPanelContentList.transform.DetachChildren();

			if (bIsReward && !bIsOwned) // require play to continue with purchase to assure rewards are associated
			{
				if (m_InfoPanelContentNode != null)
				{
					m_InfoPanelContentNode.SetActive(false);
				}
			}
			else
			{
				if (m_InAppPurchase != null && m_InfoPanelContentItemPrefab != null)
				{
					if (m_InfoPanelContentNode != null)
					{
						m_InfoPanelContentNode.SetActive(true);
					}

					// One item is instantiated per content name, each showing its own name, icon
					// and unlock state.
					string[] ContentNames = m_InAppPurchase.GetPackageContentList(iap_package_id);
					foreach (string ittContentName in ContentNames)
					{
						String strFinalDisplayName = m_InAppPurchase.GetContentLocalizedName(ittContentName);
						EUnlockedContent uiUnlockedState = m_InAppPurchase.IsUnlockedContent(ittContentName);
						if (uiUnlockedState == EUnlockedContent.PENDINGUNLOCK) // not ready to use yet
						{
							bIsContentPending = true;
						}
						int uiIconIndex = m_InAppPurchase.GetContentIconIndex(ittContentName);
						Sprite iconSprite = null;
						if (m_InfoPanelContentSprites != null && 
							uiIconIndex >= 0 && uiIconIndex < m_InfoPanelContentSprites.Length)
						{
							iconSprite = m_InfoPanelContentSprites[uiIconIndex];
						}

						GameObject goItem = UnityEngine.Object.Instantiate(m_InfoPanelContentItemPrefab) as GameObject;
						if (goItem != null)
						{
							// SetParent keeps world position by default, so the local position and
							// scale are reset to fit the item into the list layout.
							goItem.transform.SetParent(m_InfoPanelContentList.transform);
							goItem.transform.localPosition = Vector3.zero;
							goItem.transform.localScale = Vector3.one;

							UIP_InAppPurchaseContentItem itemScript = goItem.GetComponent<UIP_InAppPurchaseContentItem>();
							if (itemScript != null)
							{
								itemScript.SetContentItem(strFinalDisplayName, iconSprite, uiUnlockedState);
							}
						}
					}
				}
				else if (m_InfoPanelContentNode != null)
				{
					// With no wrapper or no prefab, the whole content area is hidden instead of
					// showing an empty list.
					m_InfoPanelContentNode.SetActive(false);
				}
			}
		}

		// BOTTOM INFO BAR
		if (bIsReward)
		{
			if (m_InfoPanelBottomNode != null)
			{
				m_InfoPanelBottomNode.SetActive(false);
			}
		}
		else
		{
			if (m_InfoPanelBottomNode != null)
			{
				m_InfoPanelBottomNode.SetActive(true);
			}

			if (m_InfoPanelBottomPurchase != null) // disable until have UI needed for it
			{
				m_InfoPanelBottomPurchase.SetActive(false);
			}

			// Three outcomes: an owned package shows "Owned"; an unowned one with no pending
			// content shows "Content Unlocked" in the same area; otherwise the store-client notice
			// is shown.
			if (bIsOwned) // OWNED (for now
			{
				if (m_InfoPanelBottomSteam != null)
				{
					m_InfoPanelBottomSteam.SetActive(false);
				}

				if (m_InfoPanelBottomOwned != null)
				{
					m_InfoPanelBottomOwned.SetActive(true);
				}
				if (m_InfoPanelBottomOwnedText != null)
				{
					m_InfoPanelBottomOwnedText.text = "Owned";
				}
			}
			else if (!bIsContentPending) // not fully unlocked, but content is active
			{
				// mimic price tag area
				if (m_InfoPanelBottomSteam != null)
				{
					m_InfoPanelBottomSteam.SetActive(false);
				}

				if (m_InfoPanelBottomOwned != null)
				{
					m_InfoPanelBottomOwned.SetActive(true);
				}
				if (m_InfoPanelBottomOwnedText != null)
				{
					m_InfoPanelBottomOwnedText.text = "Content Unlocked";
				}
			}
			else // bIsContentPending
			{
				if (m_InfoPanelBottomOwned != null)
				{
					m_InfoPanelBottomOwned.SetActive(false);
				}
				if (m_InfoPanelBottomSteam != null)
				{
					m_InfoPanelBottomSteam.SetActive(true);
					var toggle = m_InfoPanelBottomSteam.GetComponent<Toggle>();
					// Made non-interactive so the notice only displays and cannot be toggled.
					if (toggle != null) toggle.interactable = false;
				}

				if (m_InfoPanelBottomSteamText != null)
				{
					m_InfoPanelBottomSteamText.text = "Purchase in Steam Client";
				}
			}
		}

	}
}
