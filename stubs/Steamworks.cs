/*
 * Stand-in for Steamworks.NET (namespace Steamworks, and its global SteamManager script): Steam is
 * up, and this account owns no app and no DLC. Only test code may mark an app id owned, through
 * the private set below.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return true; }
	}
}

namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public static class SteamApps
	{
		static readonly HashSet<uint> s_ownedAppIds = new HashSet<uint>();

		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return s_ownedAppIds.Contains(appID.m_AppId);
		}

		public static bool BIsSubscribedApp(AppId_t appID)
		{
			return s_ownedAppIds.Contains(appID.m_AppId);
		}
	}
}
