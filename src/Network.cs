/*
 * The online client. One instance (m_Network) sits on a front-end object that lives while the
 * game runs. SetLogin logs in to the server behind TwilightLib's Network* functions; every frame
 * Update collects the server's NetworkEvents with NetworkUpdate and hands each one to the handlers
 * added with AddNetworkEventHandler. On login it records the local user for the online screens and
 * leaves the connecting screen (which the login screen opens) for the online lobby, or goes back
 * when the login is refused. The static members are the requests the online screens make.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class Network : MonoBehaviour
{
	// Why a login, or a new account (TwilightLib.NetworkCreateAccount), was refused (data of
	// Event_ConnectFailed).
	public enum EConnectError
	{
		E_CONNECT_BAD_LOGIN = 1,		// no account with that e-mail, or a wrong password
		E_CONNECT_EMAIL_IN_USE = 2,
		E_CONNECT_NAME_IN_USE = 3,
		E_CONNECT_INVALID = 4,			// an empty e-mail, password or user name
	}

	public const int k_maxEventsPerFrame = 32;
	public const int k_maxFriends = 200;
	public const int k_maxGames = 100;

	public static Network m_Network = null;
	// Set when the application was paused while logged in (the login screen then logs in again).
	public static bool m_bPausedDuringNetworkSession = false;

	public bool m_bConnectedToServer = false;

	private List<Action<NetworkEvent.EventType, int>> m_eventHandlers = new List<Action<NetworkEvent.EventType, int>>();

	void Awake()
	{
		m_Network = this;
		TwilightLib.NetworkCreate();
	}

	void OnDestroy()
	{
		if (m_Network == this)
		{
			TwilightLib.NetworkDestroy();
			m_Network = null;
		}
	}

	void OnApplicationPause(bool bPaused)
	{
		if (bPaused && m_bConnectedToServer)
		{
			m_bPausedDuringNetworkSession = true;
			Disconnect();
		}
	}

	void Update()
	{
		List<NetworkEvent> events = ReadList<NetworkEvent>(TwilightLib.NetworkUpdate, k_maxEventsPerFrame);
		foreach (NetworkEvent evt in events)
		{
			HandleConnectionEvent(evt);

			// Handlers may add or remove handlers (a screen building or dropping its slots).
			foreach (Action<NetworkEvent.EventType, int> handler in m_eventHandlers.ToArray())
			{
				if (m_eventHandlers.Contains(handler))
				{
					handler(evt.eventType, evt.eventData);
				}
			}
		}
	}

	private void HandleConnectionEvent(NetworkEvent evt)
	{
		if (evt.eventType == NetworkEvent.EventType.Event_Connected)
		{
			m_bConnectedToServer = true;
			UI_NetworkBase.m_localUserID = (uint)evt.eventData;
			GetLocalPlayerProfileInfo(out UI_NetworkBase.m_localPlayerProfile);
			Debug.Log("Network: logged in as " + UI_NetworkBase.m_localPlayerProfile.displayName);
			ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.OnlineLobby, "Connecting_LoggedIn");
		}
		else if (evt.eventType == NetworkEvent.EventType.Event_ConnectFailed)
		{
			m_bConnectedToServer = false;
			Debug.Log("Network: login refused (" + (EConnectError)evt.eventData + ")");
			ScreenManager.instance.PopScene("Connecting_Refused");
		}
	}

	public void AddNetworkEventHandler(Action<NetworkEvent.EventType, int> networkEventCallback)
	{
		m_eventHandlers.Add(networkEventCallback);
	}

	public void RemoveNetworkEventHandler(Action<NetworkEvent.EventType, int> networkEventCallback)
	{
		m_eventHandlers.Remove(networkEventCallback);
	}

	//---------------------------------------------------------
	// Session

	// Logs in with an account's e-mail and password; Event_Connected or Event_ConnectFailed follows.
	public static void SetLogin(string email, string password)
	{
		TwilightLib.NetworkLogin(email, password, string.Empty);
	}

	public static void Disconnect()
	{
		TwilightLib.NetworkDisconnect();
		if (m_Network != null)
		{
			m_Network.m_bConnectedToServer = false;
		}
	}

	public static uint NetworkGetLocalID()
	{
		return TwilightLib.NetworkGetLocalID();
	}

	public static void SendLocalAvatarIndex(uint avatarIndexUSSR, uint avatarIndexUSA)
	{
		TwilightLib.NetworkSendLocalAvatarIndex(avatarIndexUSSR, avatarIndexUSA);
	}

	//---------------------------------------------------------
	// Friends, online status, profiles

	public static List<FriendInfo> GetFriendsList()
	{
		return ReadList<FriendInfo>(TwilightLib.NetworkGetFriendsList, k_maxFriends);
	}

	// 0: the reply follows as Event_FriendRequestReply; else the EUpdateFriendReply itself.
	public static int AddFriendFromUsername(string userName)
	{
		return TwilightLib.NetworkAddFriendFromUsername(userName);
	}

	// Event_FriendRequestReply follows.
	public static void RemoveFriendWithUserId(uint userID)
	{
		TwilightLib.NetworkRemoveFriendWithUserId(userID);
	}

	// A PlayerOnlineStatus value.
	public static int GetUserOnlineStatus(uint userID)
	{
		return TwilightLib.NetworkGetUserOnlineStatus(userID);
	}

	// Event_UpdatedPlayerProfile follows; then GetRemotePlayerProfileInfo reads the profile.
	public static void RequestNetworkPlayerProfile(uint userID)
	{
		TwilightLib.NetworkRequestPlayerProfile(userID);
	}

	public static void GetRemotePlayerProfileInfo(int userID, out NetworkPlayerProfileInfo info)
	{
		info = ReadStruct<NetworkPlayerProfileInfo>(p => TwilightLib.NetworkRemotePlayerProfile(userID, p));
	}

	public static void GetLocalPlayerProfileInfo(out NetworkPlayerProfileInfo info)
	{
		info = ReadStruct<NetworkPlayerProfileInfo>(TwilightLib.NetworkLocalPlayerProfile);
	}

	//---------------------------------------------------------
	// Games

	// invitationIds: the invited user (0 for an open game); Event_CreateGameReply follows.
	public static void CreateGame(int maxPlayerCount, uint[] invitationIds, uint secondsPerPlayer, GameParameters gameParams)
	{
		GCHandle ids = GCHandle.Alloc(invitationIds, GCHandleType.Pinned);
		GCHandle parameters = GCHandle.Alloc(gameParams, GCHandleType.Pinned);
		TwilightLib.NetworkCreateGame((uint)maxPlayerCount, ids.AddrOfPinnedObject(), secondsPerPlayer, parameters.AddrOfPinnedObject(), Marshal.SizeOf(typeof(GameParameters)));
		parameters.Free();
		ids.Free();
	}

	// Event_AvailableGamesRefreshed follows; then GetAvailableGameList has the games.
	public static void RefreshAvailableGames()
	{
		TwilightLib.NetworkRefreshAvailableGames();
	}

	public static List<ShortSaveStruct> GetAvailableGameList()
	{
		return ReadList<ShortSaveStruct>(TwilightLib.NetworkGetAvailableGames, k_maxGames);
	}

	// The local user's online games, from waiting to finished and not yet closed.
	public static List<ShortSaveStruct> GetActiveGameList()
	{
		return ReadList<ShortSaveStruct>(TwilightLib.NetworkGetActiveGames, k_maxGames);
	}

	// The local user's waiting quick match requests.
	public static List<ShortSaveStruct> GetMatchmakingGameList()
	{
		return ReadList<ShortSaveStruct>(TwilightLib.NetworkGetMatchmakingGames, k_maxGames);
	}

	// Event_MatchmakingReply follows.
	public static void RequestMatchmaking(uint secondsPerPlayer, uint maxRatingRange, uint maxWaitTime, GameParameters gameParameter)
	{
		GCHandle parameters = GCHandle.Alloc(gameParameter, GCHandleType.Pinned);
		TwilightLib.NetworkRequestMatchmaking(secondsPerPlayer, maxRatingRange, maxWaitTime, parameters.AddrOfPinnedObject(), (uint)Marshal.SizeOf(typeof(GameParameters)));
		parameters.Free();
	}

	public static GamePlayerTimer[] GetGamePlayerTimers(uint gameID)
	{
		int count = 0;
		PlayerTimers playerTimers = ReadStruct<PlayerTimers>(p => count = TwilightLib.NetworkGetGamePlayerTimers(gameID, p));
		GamePlayerTimer[] timers = new GamePlayerTimer[count];
		Array.Copy(playerTimers.timers, timers, count);
		return timers;
	}

	//---------------------------------------------------------

	// Reads the records a TwilightLib list call writes back to back into a buffer of max of them.
	private static List<T> ReadList<T>(Func<IntPtr, int, int> fetch, int max)
	{
		int size = Marshal.SizeOf(typeof(T));
		IntPtr buffer = Marshal.AllocHGlobal(size * max);
		int count = fetch(buffer, max);
		List<T> list = new List<T>(count);
		for (int i = 0; i < count; ++i)
		{
			list.Add((T)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(T)));
		}
		Marshal.FreeHGlobal(buffer);
		return list;
	}

	// Reads the one record a TwilightLib call writes into a buffer.
	private static T ReadStruct<T>(Action<IntPtr> fetch)
	{
		IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
		fetch(buffer);
		T value = (T)Marshal.PtrToStructure(buffer, typeof(T));
		Marshal.FreeHGlobal(buffer);
		return value;
	}
}
