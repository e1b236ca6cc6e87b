/*
 * Works out which paid and reward content is available by combining fixed default bit flags, a
 * locally stored reward code, and per-item ownership reported through the active purchase manager.
 * Awake picks m_Steam as the manager when it is assigned and computes the flags once. Start then
 * reads the stored reward code, turns it into reward flags and computes them again. Update
 * recomputes whenever the manager reports an ownership change, and SetRewardUnlockCode stores a
 * new code and recomputes too. Purchase and package queries go to the manager, with fixed
 * fallbacks when none is set and a "reward" package answered locally.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class InAppPurchaseWrapper : MonoBehaviour
{
	// Components
	[SerializeField]
	private InAppPurchase_Unity m_Unity = null;
	[SerializeField]
	private InAppPurchase_Steam m_Steam = null;
	/// <summary>
	/// Stays null when m_Steam is unassigned; every wrapper method below then returns its fallback
	/// value instead of calling a manager.
	/// </summary>
	private InAppPurchaseInterface m_ActiveManager = null;

	// statics
	private static InAppPurchaseItem[] m_InAppPurchaseItems =
	{
		new InAppPurchaseItem("Turn Zero Scenario",			"twilight.turnzero",					1, EUnlockFlagType.SCENARIO,         0x8u),
		new InAppPurchaseItem("Promo Pack One (4 Cards)",		"twilight.promopack1",					2, EUnlockFlagType.ADDITIONAL_CARDS, 0x2u),
		new InAppPurchaseItem("Promo Pack Two (4 Cards)",		"twilight.promopack2",					3, EUnlockFlagType.ADDITIONAL_CARDS, 0x4u),
		new InAppPurchaseItem("Alternate Space Race Track",		"twilight.alternatespacerace",			4, EUnlockFlagType.ADDITIONAL_CARDS, 0x8u),
		new InAppPurchaseItem("Collector's Edition Card Art",	"twilight.collectorcardart",			5, EUnlockFlagType.CONTENT,          0x1u),
		new InAppPurchaseItem("Kickstarter Exclusive Map",		"twilight.map_kickstarter",				7, EUnlockFlagType.CONTENT,          0x2u),
		new InAppPurchaseItem("Kickstarter Exclusive Avatar",	"twilight.avatar_kickstarter",			6, EUnlockFlagType.AVATAR,           0x1u), // not IAP, only rewards
	};

	// flags of currently available unlocks
	// initialized to constant values, assume scenario one etc. enabled by default
	// updated based on menu options, save file, and iap packages
	private static uint m_UnlockedScenarioFlags = 0x7u;
	/// <summary>
	/// These static defaults are shared by all instances, and nothing in this class writes them
	/// after initialization; they are ORed into the available flags on every recompute.
	/// </summary>
	private static uint m_UnlockedAdditionalCardFlags = 0x1u;
	private static uint m_UnlockedContentFlags = 0x0u;
	private static uint m_UnlockedAvatarFlags = 0x0u;

	// flags of currently available unlocks, as stored in save data
	private uint m_AvailableScenarioFlags = 0x0u;
	/// <summary>
	/// Recomputed from scratch by UpdateAvailableFlags, so they are only as current as its last
	/// call.
	/// </summary>
	private uint m_AvailableAdditionalCardFlags = 0x0u;
	private uint m_AvailableContentFlags = 0x0u;
	private uint m_AvailableAvatarFlags = 0x0u;

	// used for kickstarter rewards codes
	private int m_RewardUnlockCode = 0;
	/// <summary>
	/// Filled only by UpdateRewardUnlockCode from m_RewardUnlockCode; all zero unless that code is
	/// 1.
	/// </summary>
	private uint m_RewardScenarioFlags = 0x0u;
	private uint m_RewardAdditionalCardFlags = 0x0u;
	private uint m_RewardContentFlags = 0x0u;
	private uint m_RewardAvatarFlags = 0x0u;

	// initialization

	void Awake()
	{
		if (m_Unity != null)
		{
			m_Unity.enabled = false;
		}

		if (m_Steam != null)
		{
			m_Steam.enabled = true;
			m_ActiveManager = m_Steam;
		}
		// This runs before Start has loaded the reward code, so this first pass sees zero reward
		// flags.
		UpdateAvailableFlags();

		// Keeps this object and its unlock state alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		m_RewardUnlockCode = 0;

		string machine_id = SystemInfo.deviceUniqueIdentifier;
		string reward_unlock_id = machine_id + "_unlock";
		// The key and value are built the same way in SetRewardUnlockCode, so both methods must
		// change together.
		string reward_unlock_key = "reward_" + ObfuscateIAPName.CreateHashString(reward_unlock_id);

		if (PlayerPrefs.HasKey(reward_unlock_key) == true)
		{
			// parse and obfuscate identifiers
			string unlock_code_key = ObfuscateIAPName.CreateHashString("unlock_" + machine_id);
			string stored_unlock_code = PlayerPrefs.GetString(reward_unlock_key);
			// The stored value has the form "<hash>::<number>"; the split is at the first "::".
			int stored_unlock_index = stored_unlock_code.IndexOf("::");
			if (stored_unlock_index != -1)
			{
				string fetched_unlock_code = stored_unlock_code.Remove(stored_unlock_index);
				// The prefix must equal the hash of "unlock_" plus this device's identifier, so a
				// value saved on another device is ignored and the code stays 0.
				if (fetched_unlock_code == unlock_code_key)
				{
					string fetched_unlock_value = stored_unlock_code.Remove(0, stored_unlock_index + 2);
					try
					{
						// For example, "...::1" yields 1; text that is not a number or does not
						// fit in an int falls back to 0 below.
						m_RewardUnlockCode = System.Convert.ToInt32(fetched_unlock_value);
					}
					catch (FormatException)
					{
						m_RewardUnlockCode = 0;
					}
					catch (OverflowException)
					{
						m_RewardUnlockCode = 0;
					}
				}
			}
		}

		UpdateRewardUnlockCode();
		UpdateAvailableFlags();
	}

	// start/end gameplay

	public void ResetPurchaseProgressFlag()
	{
		if (m_ActiveManager != null)
		{
			m_ActiveManager.ResetPurchaseProgressFlag();
		}
	}

	public int GetPurchaseProgressFlag()
	{
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPurchaseProgressFlag();
		}
		return 0;
	}

	void Update()
	{
		// UpdateOwnership returns true only when the manager reports a change, so the flags are
		// not rebuilt every frame.
		if (UpdateOwnership() == true)
		{
			UpdateRewardUnlockCode();
			UpdateAvailableFlags();
		}
	}


	// ownership - query underlying platform functions and watches for state changes

	public bool UpdateOwnership()
	{
		// all managers are expected to handle these calls without mistake
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.UpdateOwnership();
		}
		return false;
	}

	public EUnlockedContent IsUnlockedContent(string contentID)
	{
		// grab rewards first
		if (m_InAppPurchaseItems != null)
		{
			for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
			{
				// Items are matched by ID in table order; a match without its reward bit set does
				// not return, so the search falls through to the manager.
				if (m_InAppPurchaseItems[i].GetInAppPurchaseID() == contentID)
				{
					// unlocked as a reward
					switch(m_InAppPurchaseItems[i].GetUnlockFlagType())
					{
					case EUnlockFlagType.SCENARIO:
						{
							if ((m_RewardScenarioFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
							{
								// Reward unlocks take priority, so content that is both owned and
								// rewarded reports AVAILABLE_REWARD.
								return EUnlockedContent.AVAILABLE_REWARD;
							}
						}
						break;
					case EUnlockFlagType.ADDITIONAL_CARDS:
						{
							if ((m_RewardAdditionalCardFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
							{
								return EUnlockedContent.AVAILABLE_REWARD;
							}
						}
						break;
					case EUnlockFlagType.CONTENT:
						{
							if ((m_RewardContentFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
							{
								return EUnlockedContent.AVAILABLE_REWARD;
							}
						}
						break;
					case EUnlockFlagType.AVATAR:
						{
							if ((m_RewardAvatarFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
							{
								return EUnlockedContent.AVAILABLE_REWARD;
							}
						}
						break;
					}
				}
			}
		}

		// check for ownership after
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.IsUnlockedContent(contentID);
		}
		return EUnlockedContent.NOT_AVAILABLE;
	}

	public bool UpdateAvailableFlags()
	{
		// Each category starts as default OR reward bits; with reward code 1, scenarios become 0x7
		// | 0x8 = 0xF.
		m_AvailableScenarioFlags = m_UnlockedScenarioFlags | m_RewardScenarioFlags;
		m_AvailableAdditionalCardFlags = m_UnlockedAdditionalCardFlags | m_RewardAdditionalCardFlags;
		m_AvailableContentFlags = m_UnlockedContentFlags | m_RewardContentFlags;
		m_AvailableAvatarFlags = m_UnlockedAvatarFlags | m_RewardAvatarFlags;

		if (m_InAppPurchaseItems != null)
		{
			for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
			{
				// Each item's UpdateOwnership is called with this wrapper, and any result other
				// than NOT_AVAILABLE ORs that item's bits into its category.
				if (m_InAppPurchaseItems[i].UpdateOwnership(this) != EUnlockedContent.NOT_AVAILABLE)
				{

					switch(m_InAppPurchaseItems[i].GetUnlockFlagType())
					{
					case EUnlockFlagType.SCENARIO:
						{
							m_AvailableScenarioFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
						}
						break;
					case EUnlockFlagType.ADDITIONAL_CARDS:
						{
							m_AvailableAdditionalCardFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
						}
						break;
					case EUnlockFlagType.CONTENT:
						{
							m_AvailableContentFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
						}
						break;
					case EUnlockFlagType.AVATAR:
						{
							m_AvailableAvatarFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
						}
						break;
					default:
						{
							// no-op
						}
						break;
					}
				}
			}
		}

		string pkgstr = "";
		bool bHasPreviousPackage = false;

		if ((m_AvailableScenarioFlags & 0x8u) != 0)
		{
			pkgstr += (bHasPreviousPackage ? "," : "") + "Turn_Zero";
			bHasPreviousPackage = true;
		}

		if (pkgstr == string.Empty)
		{
			pkgstr = "null";
		}
		
		// Returns true on every path.
		return true;
	}

	// usage - query tutorial flags on game side to determine availability

	// Want call when entering scenario selection prompt
	public uint GetAvailableScenarioFlags()
	{
		return m_AvailableScenarioFlags;
	}
	// Want call when entering additional cards prompt
	public uint GetAvailableAdditionalCardFlags()
	{
		return m_AvailableAdditionalCardFlags;
	}

	// rewards code - backer/kickstarter rewards and press codes

	public void SetRewardUnlockCode(int unlock)
	{
		// An unchanged code returns early, so nothing is written to PlayerPrefs and nothing is
		// recomputed.
		if (m_RewardUnlockCode == unlock)
		{
			return;
		}
		m_RewardUnlockCode = unlock;

		string machine_id = SystemInfo.deviceUniqueIdentifier;
		string reward_unlock_id = machine_id + "_unlock";
		string reward_unlock_key = "reward_" + ObfuscateIAPName.CreateHashString(reward_unlock_id);

		string reward_unlock_value = ObfuscateIAPName.CreateHashString("unlock_" + machine_id);
		reward_unlock_value += "::";
		reward_unlock_value += unlock.ToString();

		PlayerPrefs.SetString(reward_unlock_key, reward_unlock_value);
		// Saving at once means the code survives a restart, where Start reads it back.
		PlayerPrefs.Save();

		// Both updates are needed in this order: reward flags first, then the available flags
		// built from them.
		UpdateRewardUnlockCode();
		UpdateAvailableFlags();
	}

	private void UpdateRewardUnlockCode()
	{
		// prepopulated reward scenario codes
		if (m_RewardUnlockCode == 1)
		{
			m_RewardScenarioFlags = 0x8u;
			m_RewardAdditionalCardFlags = 0x2u | 0x4u | 0x8u;
			m_RewardContentFlags = 0x1u | 0x2u;
			m_RewardAvatarFlags = 0x1u;

		}

		// all other cases are invalid, reset all
		else
		{
			// Any other code, including 0, clears every reward flag.
			m_RewardScenarioFlags = 0x0u;
			m_RewardAdditionalCardFlags = 0x0u;
			m_RewardContentFlags = 0x0u;
			m_RewardAvatarFlags = 0x0u;
		}
	}


	// interface wrappers

	public void PurchaseItem(string purchase_name)
	{
		if (m_ActiveManager != null)
		{
			m_ActiveManager.PurchaseItem(purchase_name);
		}
	}

	public void RestorePurchases()
	{
		if (m_ActiveManager != null)
		{
			m_ActiveManager.RestorePurchases();
		}
	}

	public uint GetNumberOfPurchasesMadeThisSession()
	{
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetNumberOfPurchasesMadeThisSession();
		}
		return 0;
	}

	public bool IsUnlockedPackage(string iap_package_id)
	{
		// kickstarter reward codes
		if (iap_package_id == "reward")
		{
			// Any nonzero code counts as unlocked here, even one that UpdateRewardUnlockCode maps
			// to no flags, for example 2.
			return (m_RewardUnlockCode != 0);
		}

		if (m_ActiveManager != null)
		{
			return m_ActiveManager.IsUnlockedPackage(iap_package_id);
		}
		return false;
	}

	public string GetPackageLocalizedName(string iap_package_id)
	{
		// kickstarter reward codes
		if (iap_package_id == "reward")
		{
			return "Kickstarter Rewards";
		}

		// package was not found, or inapp manager was not updated
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPackageLocalizedName(iap_package_id);
		}
		return "";
	}

	public string GetPackageLocalizedPrice(string iap_package_id)
	{
		// package was not found, or inapp manager was not updated
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPackageLocalizedPrice(iap_package_id);
		}
		// With no manager, fixed placeholder price values are returned for any package ID.
		return "$0.99";
	}

	public float GetPackageLocalizedPriceFloat(string iap_package_id)
	{
		// package was not found, or inapp manager was not updated
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPackageLocalizedPriceFloat(iap_package_id);
		}
		return 0.99f;
	}

	public string GetPackageLocalizedCurrency(string iap_package_id)
	{
		// package was not found, or inapp manager was not updated
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPackageLocalizedCurrency(iap_package_id);
		}
		return "USD";
	}

	public string GetPackageLocalizedDescription(string iap_package_id)
	{
		// kickstarter reward codes
		if (iap_package_id == "reward")
		{
			return "";
		}

		// package was not found, or inapp manager was not updated
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPackageLocalizedDescription(iap_package_id);
		}
		return "";
	}

	public virtual string[] GetPackageContentList(string iap_package_id)
	{
		// kickstarter reward codes
		if (iap_package_id == "reward")
		{
			// A fixed list of item IDs from the table, returned without checking whether a reward
			// code is set.
			return new string[]{
				"twilight.turnzero",
				"twilight.promopack1",
				"twilight.promopack2",
				"twilight.alternatespacerace",
				"twilight.collectorcardart",
				"twilight.avatar_kickstarter"
			};
		}

		// package was not found, or inapp manager was not updated
		if (m_ActiveManager != null)
		{
			return m_ActiveManager.GetPackageContentList(iap_package_id);
		}
		// Returns null for any non-reward package when no manager exists, so callers must check
		// for it.
		return null;
	}

	// Utility functions

	public string GetContentLocalizedName(string contentID)
	{
		if (m_InAppPurchaseItems != null)
		{
			for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
			{
				if (m_InAppPurchaseItems[i].GetInAppPurchaseID() == contentID)
				{
					// The first table entry with a matching ID wins; an unknown ID gives an empty
					// string.
					return m_InAppPurchaseItems[i].GetInAppPurchaseName();
				}
			}
		}
		return "";
	}

	public int GetContentIconIndex(string contentID)
	{
		if (m_InAppPurchaseItems != null)
		{
			for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
			{
				if (m_InAppPurchaseItems[i].GetInAppPurchaseID() == contentID)
				{
					return m_InAppPurchaseItems[i].GetIconIndex();
				}
			}
		}
		// 0 is returned for unknown IDs, so it cannot be told apart from an item whose icon index
		// is 0.
		return 0;
	}
}
