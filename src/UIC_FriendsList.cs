/*
 * The list of friend slots of the friends screen and of the create-game screen. Online it lists
 * the local user's friends on the server, and is rebuilt when a friend request is answered;
 * offline it lists the offline profiles. A click on a slot goes to the owner's callback. When a
 * slot has been dragged onto the invite seat (the owner sets m_bWasDragSuccessful), the list
 * closes and tells its owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIC_FriendsList : MonoBehaviour
{
	public GameObject m_friendSlotPrefab;
	public Transform m_contentContainer;
	public GameObject m_friendListBase;
	public bool m_bWasDragSuccessful = false;

	private Network m_network = null;
	private Action<UIP_FriendSlot, UIP_FriendSlot.ClickEventType> m_clickCallback = null;
	private INotifyParentMenu m_parent = null;
	private List<UIP_FriendSlot> m_slots = new List<UIP_FriendSlot>();

	public void Initialize(Network network, Action<UIP_FriendSlot, UIP_FriendSlot.ClickEventType> clickCallback, INotifyParentMenu parent)
	{
		m_clickCallback = clickCallback;
		m_parent = parent;
		m_bWasDragSuccessful = false;
		if (network.m_bConnectedToServer)
		{
			m_network = network;
			m_network.AddNetworkEventHandler(NetworkEventCallback);
			RebuildOnlineList();
		}
		else
		{
			RebuildOfflineList();
		}
	}

	void Update()
	{
		if (m_bWasDragSuccessful)
		{
			m_bWasDragSuccessful = false;
			m_friendListBase.SetActive(false);
			m_parent.Notified(PopupNotificationType.PopupClosedConfirm, "Friends List", null);
		}
	}

	// Empties the list and stops following the server.
	public void Destroy()
	{
		if (m_network != null)
		{
			m_network.RemoveNetworkEventHandler(NetworkEventCallback);
			m_network = null;
		}
		Clear();
	}

	// The slot of the friend with that name (any case). A friend just added may not be listed yet
	// when the screen asks, so the list is read again once before giving up.
	public UIP_FriendSlot GetFriendSlotByDisplayName(string displayName)
	{
		UIP_FriendSlot slot = FindSlot(displayName);
		if (slot == null && m_network != null)
		{
			RebuildOnlineList();
			slot = FindSlot(displayName);
		}
		return slot;
	}

	public void Remove(uint userID)
	{
		UIP_FriendSlot slot = m_slots.Find(s => s.GetUserID() == userID);
		if (slot != null)
		{
			m_slots.Remove(slot);
			UnityEngine.Object.Destroy(slot.gameObject);
		}
	}

	public void RebuildOfflineList()
	{
		Clear();
		ProfileManager profileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
		for (int i = 0; i < profileManager.Count(); ++i)
		{
			AddSlot().SetOfflineProfile(profileManager.Get(i), m_clickCallback);
		}
	}

	private void RebuildOnlineList()
	{
		Clear();
		foreach (FriendInfo friend in Network.GetFriendsList())
		{
			AddSlot().SetFriendInfo(friend, m_clickCallback);
		}
	}

	private void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if (eventType == NetworkEvent.EventType.Event_FriendRequestReply)
		{
			RebuildOnlineList();
		}
	}

	private UIP_FriendSlot FindSlot(string displayName)
	{
		return m_slots.Find(s => string.Equals(s.GetDisplayName(), displayName, StringComparison.OrdinalIgnoreCase));
	}

	private UIP_FriendSlot AddSlot()
	{
		GameObject slotObject = Instantiate(m_friendSlotPrefab);
		slotObject.transform.SetParent(m_contentContainer);
		slotObject.transform.localScale = Vector3.one;
		UIP_FriendSlot slot = slotObject.GetComponent<UIP_FriendSlot>();
		m_slots.Add(slot);
		return slot;
	}

	private void Clear()
	{
		foreach (UIP_FriendSlot slot in m_slots)
		{
			UnityEngine.Object.Destroy(slot.gameObject);
		}
		m_slots.Clear();
	}
}
