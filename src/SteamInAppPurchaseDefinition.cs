/*
 * One downloadable-content package of the desktop store: its package id, name, store app id,
 * description and the content ids it holds. UpdateOwnership asks Steam whether the package is
 * owned; its content is AVAILABLE only then.
 */
using System;
using Steamworks;

public class SteamInAppPurchaseDefinition
{
	private string m_PackageID;
	private string m_DisplayName;
	private AppId_t m_AppID;
	private string m_Description;
	private string[] m_ContentList;
	private bool m_bOwned;

	public SteamInAppPurchaseDefinition(string packageID, string displayName, AppId_t appID, string description, string[] contentList)
	{
		m_PackageID = packageID;
		m_DisplayName = displayName;
		m_AppID = appID;
		m_Description = description;
		m_ContentList = contentList;
	}

	public string GetPackageID()
	{
		return m_PackageID;
	}

	public string GetPackageDisplayName()
	{
		return m_DisplayName;
	}

	public string GetPackageDescription()
	{
		return m_Description;
	}

	public string[] GetPackageContentList()
	{
		return m_ContentList;
	}

	public bool GetPackageOwned()
	{
		return m_bOwned;
	}

	public void UpdateOwnership()
	{
		m_bOwned = SteamApps.BIsDlcInstalled(m_AppID);
	}

	public EUnlockedContent IsUnlockedContent(string contentID)
	{
		if (Array.IndexOf(m_ContentList, contentID) < 0)
		{
			return EUnlockedContent.NOT_AVAILABLE;
		}
		return m_bOwned ? EUnlockedContent.AVAILABLE : EUnlockedContent.PENDINGUNLOCK;
	}
}
