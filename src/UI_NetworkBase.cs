/*
 * Base of the online screens. While a screen lives it hears the network's events
 * (NetworkEventCallback; subclasses call the base first) and keeps the local player's profile
 * (m_localPlayerProfile, shared by all screens) up to date: an update of the local user's profile
 * is read into it, and RequestLocalPlayerProfile asks the server for a fresh one and calls back
 * when it has come. Subclasses do their own set up and clean up in NetworkStart and
 * NetworkOnDestroy.
 */
using System;
using UnityEngine;

public class UI_NetworkBase : MonoBehaviour
{
	public static NetworkPlayerProfileInfo m_localPlayerProfile = new NetworkPlayerProfileInfo();
	public static uint m_localUserID;

	private Action m_OnLocalPlayerProfile;

	void Awake()
	{
		if (Network.m_Network != null)
		{
			m_localUserID = Network.NetworkGetLocalID();
			Network.m_Network.AddNetworkEventHandler(NetworkEventCallback);
		}
		NetworkStart();
	}

	void OnDestroy()
	{
		if (Network.m_Network != null)
		{
			Network.m_Network.RemoveNetworkEventHandler(NetworkEventCallback);
		}
		NetworkOnDestroy();
	}

	protected virtual void NetworkStart()
	{
	}

	protected virtual void NetworkOnDestroy()
	{
	}

	protected virtual void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile && (uint)eventData == m_localUserID)
		{
			Network.GetRemotePlayerProfileInfo(eventData, out m_localPlayerProfile);

			Action onLocalPlayerProfile = m_OnLocalPlayerProfile;
			m_OnLocalPlayerProfile = null;
			if (onLocalPlayerProfile != null)
			{
				onLocalPlayerProfile();
			}
		}
	}

	public void RequestLocalPlayerProfile(Action callback)
	{
		m_OnLocalPlayerProfile = callback;
		Network.RequestNetworkPlayerProfile(m_localUserID);
	}
}
