/*
 * Drives a menu that shows a friends list with profile stats when connected to the server, and a
 * list of local profiles when offline. OnEnterMenu picks the mode from
 * Network.m_Network.m_bConnectedToServer, fills the local player's labels and wires slot clicks to
 * HandleClickOnSlot. Add and remove requests show a "Please Wait" popup and start
 * ProcessDelayTime. The server's Event_FriendRequestReply reaches ProcessFriendRequestReply either
 * at once or after that minimum display time, through the shared m_bMinDialogDisplayTimeReached,
 * m_bProcessFriendRequestReply and m_processFriendRequestReplyData fields. Friend profile stats
 * arrive asynchronously: RequestFriendProfile records m_requestedFriendId, and
 * NetworkEventCallback displays the profile when an Event_UpdatedPlayerProfile with that id
 * arrives.
 */
using System.Collections;
using UnityEngine;

public class UI_FriendsList : UI_NetworkBase, INotifyParentMenu
{
	/// <summary>
	/// Index into the offline ProfileManager of the profile being shown. It stays -1 until
	/// SetOfflineStats runs, and SaveOfflineProfile and the offline delete path read it.
	/// </summary>
	private int m_selectedProfile = -1;

	public GameObject m_confirmPopup;

	public TMPro.TMP_Text m_confirmPopupText;

	public TMPro.TMP_Text m_confirmPopupTitleText;

	public TMPro.TMP_Text m_addFriendPopupText;

	public TMPro.TMP_Text m_friendListTitleText;

	public TMPro.TMP_Text m_localPlayerNameText;

	public Avatar_UI m_localPlayerAvatar;

	public GameObject m_rightSideProfile;

	public GameObject m_rightSideProfilePopup;

	public GameObject m_nonGameFriend;

	public TMPro.TMP_Text m_nonGameFriendText;

	public GameObject m_messagePopup;

	public GameObject m_messagePopupCancelButton;

	public TMPro.TMP_Text m_messagePopupTitle;

	public TMPro.TMP_Text m_messagePopupText;

	/// <summary>
	/// Minimum number of seconds the "Please Wait" popup stays up before a friend request reply may
	/// replace it.
	/// </summary>
	public float m_minDialogDisplayTime;

	public UIC_FriendsList m_friendsList;

	public GameObject m_friendInfoDisplayRoot;

	public GameObject m_friendInfoProfileSubRoot;

	public TMPro.TMP_Text m_localPlayerName;

	public TMPro.TMP_Text m_localPlayerRating;

	public TMPro.TMP_Text m_displayNameLabel;

	public TMPro.TMP_Text m_ratingTextLabel;

	public TMPro.TMP_Text m_ratingNumLabel;

	public TMPro.TMP_Text m_WLDLabel;

	public TMPro.TMP_Text m_inProgressNumLabel;

	public TMPro.TMP_Text m_winsVSTextLabel;

	public TMPro.TMP_Text m_winsVSLocalTextLabel;

	public TMPro.TMP_Text m_winsVSNumLabel;

	public TMPro.TMP_Text m_lossesVSTextLabel;

	public TMPro.TMP_Text m_lossesVSTextLocalLabel;

	public TMPro.TMP_Text m_lossesVSNumLabel;

	public TMPro.TMP_Text m_stdRatingNumLabel;

	public TMPro.TMP_Text m_stdGamesCompletedNumLabel;

	public TMPro.TMP_Text m_stdForfeitsNumLabel;

	public TMPro.TMP_Text m_stdUSWinsNumLabel;

	public TMPro.TMP_Text m_stdUSSRWinsNumLabel;

	public TMPro.TMP_Text m_stdUSLossesNumLabel;

	public TMPro.TMP_Text m_stdUSSRLossesNumLabel;

	public TMPro.TMP_Text m_altRatingNumLabel;

	public TMPro.TMP_Text m_altGamesCompletedNumLabel;

	public TMPro.TMP_Text m_altForfeitsNumLabel;

	public TMPro.TMP_Text m_altUSWinsNumLabel;

	public TMPro.TMP_Text m_altUSSRWinsNumLabel;

	public TMPro.TMP_Text m_altUSLossesNumLabel;

	public TMPro.TMP_Text m_altUSSRLossesNumLabel;

	public TMPro.TMP_InputField m_addFriendUserName;

	public UIP_ProfilePopup m_ProfilePopup;

	public GameObject[] m_OfflineOnlyObjects;

	public GameObject[] m_OnlineOnlyObjects;

	/// <summary>
	/// Running ProcessDelayTime coroutine, kept so OnExitMenu can stop it.
	/// </summary>
	private Coroutine m_delayCoroutine;

	private string m_currentFriendDisplayName;

	/// <summary>
	/// User id of the friend on the right-hand panel. 0 means the local player is shown, which
	/// disables removal and lets HandleUpdatedLocalPlayerProfile redraw.
	/// </summary>
	private uint m_currentFriendDisplayedID;

	/// <summary>
	/// User id whose network profile has been requested and not yet shown. 0 means nothing is
	/// pending.
	/// </summary>
	private uint m_requestedFriendId;

	/// <summary>
	/// Reply code held back while the minimum dialog time has not passed. It is read only when
	/// m_bProcessFriendRequestReply is set.
	/// </summary>
	private int m_processFriendRequestReplyData;

	private bool m_bMinDialogDisplayTimeReached;

	private bool m_bProcessFriendRequestReply;

	/// <summary>
	/// Found lazily in OnEnterMenu. All offline-mode methods need OnEnterMenu to have run first.
	/// </summary>
	private ProfileManager m_offlineProfileManager;

	private void Start()
	{
		if (m_friendInfoDisplayRoot != null)
		{
			m_friendInfoDisplayRoot.SetActive(value: false);
		}
	}

	/// <summary>
	/// Called when the menu opens. It resets the reply and delay state before the list is
	/// initialized, so a reply left over from an earlier visit is not replayed. It then shows the
	/// cached local profile at once and asks the network for a fresh copy, which arrives in
	/// HandleUpdatedLocalPlayerProfile.
	/// </summary>
	public void OnEnterMenu()
	{
		if (m_offlineProfileManager == null)
		{
			// Looked up by scene path only once. Later entries reuse the cached component.
			m_offlineProfileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
		}
		m_nonGameFriend.SetActive(value: false);
		m_localPlayerName.text = UI_NetworkBase.m_localPlayerProfile.displayName;
		m_localPlayerRating.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
		m_delayCoroutine = null;
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessFriendRequestReply = false;
		m_friendsList.Initialize(Network.m_Network, HandleClickOnSlot, this);
		DisplayLocalPlayerProfile();
		RequestLocalPlayerProfile(HandleUpdatedLocalPlayerProfile);
		OnProfileButtonPressed();
		if (m_friendInfoDisplayRoot != null)
		{
			m_friendInfoDisplayRoot.SetActive(value: false);
		}
		// Each object in the online and offline groups is toggled so exactly one group is visible.
		// The popup and title texts switch between friend and profile wording.
		if (Network.m_Network.m_bConnectedToServer)
		{
			foreach (GameObject obj in m_OfflineOnlyObjects)
			{
				obj.SetActive(value: false);
			}
			foreach (GameObject obj in m_OnlineOnlyObjects)
			{
				obj.SetActive(value: true);
			}
			m_addFriendPopupText.text = "ADD FRIEND";
			m_friendListTitleText.text = "FRIENDS LIST";
			m_localPlayerNameText.text = UI_NetworkBase.m_localPlayerProfile.displayName;
			m_localPlayerAvatar.SetAvatar(UI_NetworkBase.m_localPlayerProfile.userAvatar0);
		}
		else
		{
			foreach (GameObject obj in m_OfflineOnlyObjects)
			{
				obj.SetActive(value: true);
			}
			foreach (GameObject obj in m_OnlineOnlyObjects)
			{
				obj.SetActive(value: false);
			}
			// -1 makes SetOfflineStats show the profile ProfileManager marks as current.
			SetOfflineStats(-1);
			m_addFriendPopupText.text = "CREATE PROFILE";
			m_friendListTitleText.text = "PROFILES LIST";
		}
	}

	/// <summary>
	/// Fills the stat labels from an offline profile entry and records it as m_selectedProfile.
	/// Passing -1 selects the manager's current profile. Win labels show "wins-losses", so 3 USA
	/// wins and 2 USA losses give "3-2". The online-only name and rating labels are cleared.
	/// </summary>
	public void SetOfflineStats(int index)
	{
		if (index == -1)
		{
			index = m_offlineProfileManager.GetIndex(m_offlineProfileManager.GetCurrentProfile());
		}
		m_selectedProfile = index;
		ProfileManager.OfflineProfileEntry offlineProfileEntry = m_offlineProfileManager.Get(index);
		m_localPlayerAvatar.SetAvatar((int)offlineProfileEntry.avatarIndex_USSR);
		m_localPlayerNameText.text = offlineProfileEntry.name;
		m_stdGamesCompletedNumLabel.text = offlineProfileEntry.completed.ToString();
		m_stdForfeitsNumLabel.text = offlineProfileEntry.forfeits.ToString();
		m_stdUSWinsNumLabel.text = offlineProfileEntry.USA_wins + "-" + offlineProfileEntry.USA_losses;
		m_stdUSSRWinsNumLabel.text = offlineProfileEntry.USSR_wins + "-" + offlineProfileEntry.USSR_losses;
		m_stdUSLossesNumLabel.text = offlineProfileEntry.USA_losses.ToString();
		m_stdUSSRLossesNumLabel.text = offlineProfileEntry.USSR_losses.ToString();
		m_altGamesCompletedNumLabel.text = offlineProfileEntry.completed_var.ToString();
		m_altForfeitsNumLabel.text = offlineProfileEntry.forfeits_var.ToString();
		m_altUSWinsNumLabel.text = offlineProfileEntry.USA_wins_var + "-" + offlineProfileEntry.USA_losses_var;
		m_altUSSRWinsNumLabel.text = offlineProfileEntry.USSR_wins_var + "-" + offlineProfileEntry.USSR_losses_var;
		m_altUSLossesNumLabel.text = offlineProfileEntry.USA_losses_var.ToString();
		m_altUSSRLossesNumLabel.text = offlineProfileEntry.USSR_losses_var.ToString();
		m_localPlayerName.text = "";
		m_localPlayerRating.text = "";
	}

	public void ResetLocalProfile()
	{
	}

	/// <summary>
	/// Stops any pending delay coroutine so it cannot process a reply after the menu has closed. It
	/// also tears down the list slots.
	/// </summary>
	public void OnExitMenu(bool bUnderPopup)
	{
		if (m_delayCoroutine != null)
		{
			StopCoroutine(m_delayCoroutine);
			m_delayCoroutine = null;
		}
		m_friendsList.Destroy();
		if (m_friendInfoDisplayRoot != null)
		{
			m_friendInfoDisplayRoot.SetActive(value: false);
		}
	}

	/// <summary>
	/// Online this does nothing. Offline it makes the selected profile the manager's current one
	/// and persists it.
	/// </summary>
	public void SaveOfflineProfile()
	{
		if (!Network.m_Network.m_bConnectedToServer)
		{
			ProfileManager.OfflineProfileEntry offlineProfileEntry = m_offlineProfileManager.Get(m_selectedProfile);
			Debug.Log("Setting current Profile: " + offlineProfileEntry.name);
			m_offlineProfileManager.SetCurrentProfile(m_offlineProfileManager.Get(m_selectedProfile));
			m_offlineProfileManager.Save();
		}
	}

	/// <summary>
	/// Opens the confirm popup; the deletion itself happens in RemoveFriend. Online it needs a
	/// friend on display, because id 0 is the local player. Offline it opens only while more than
	/// one profile exists, so the last profile cannot be offered for deletion.
	/// </summary>
	public void AskToRemoveFriend()
	{
		if (Network.m_Network.m_bConnectedToServer)
		{
			if (m_currentFriendDisplayedID != 0)
			{
				m_confirmPopupTitleText.text = "DELETE THIS FRIEND?";
				m_confirmPopupText.text = "Are you sure you want to remove \"" + m_currentFriendDisplayName + "\" as a friend?";
				m_confirmPopup.SetActive(value: true);
			}
		}
		else if (m_offlineProfileManager.Count() > 1)
		{
			m_confirmPopupTitleText.text = "DELETE THIS PROFILE?";
			m_confirmPopupText.text = "Are you sure you want to delete the profile \"" + m_offlineProfileManager.Get(m_selectedProfile).name + "\"?";
			m_confirmPopup.SetActive(value: true);
		}
	}

	/// <summary>
	/// Online this shows a wait dialog and sends the removal; the list changes later, when
	/// E_UPDATE_FRIEND_REMOVED arrives. Offline the profile is deleted at once, the list is rebuilt
	/// and index 0 is selected.
	/// </summary>
	public void RemoveFriend()
	{
		if (Network.m_Network.m_bConnectedToServer)
		{
			if (m_currentFriendDisplayedID != 0)
			{
				m_messagePopupTitle.text = "Please Wait";
				m_messagePopupText.text = "Removing \"" + m_currentFriendDisplayName + "\" as a friend.";
				m_messagePopup.SetActive(value: true);
				m_messagePopupCancelButton.SetActive(value: false);
				// Started before the network call, so m_bMinDialogDisplayTimeReached is already
				// false when the reply event can arrive.
				m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
				Network.RemoveFriendWithUserId(m_currentFriendDisplayedID);
			}
		}
		else
		{
			m_offlineProfileManager.Delete(m_selectedProfile);
			m_friendsList.RebuildOfflineList();
			SetOfflineStats(0);
		}
	}

	/// <summary>
	/// Restores the profile panels after the popup closes. If the popup says the shown user is no
	/// longer a friend, the slot is removed and the panel falls back to the local player.
	/// </summary>
	public void OnProfilePopupClose()
	{
		m_rightSideProfile.SetActive(value: true);
		m_rightSideProfilePopup.SetActive(value: true);
		m_nonGameFriend.SetActive(value: false);
		if (!m_ProfilePopup.GetIsFriend())
		{
			m_friendsList.Remove(m_currentFriendDisplayedID);
			DisplayLocalPlayerProfile();
		}
	}

	public void OnProfileButtonPressed()
	{
	}

	public void OnFriendListButtonPressed()
	{
	}

	/// <summary>
	/// Acts only when the "Add Friend" popup closes with confirm and a non-empty name. Other popups
	/// and other notification types are ignored.
	/// </summary>
	public void Notified(PopupNotificationType type, string childPopupName, object data = null)
	{
		switch (type)
		{
		case PopupNotificationType.PopupClosedConfirm:
			if (!childPopupName.Equals("Add Friend") || string.IsNullOrEmpty(m_addFriendUserName.text))
			{
				break;
			}
			if (Network.m_Network.m_bConnectedToServer)
			{
				// A reply of 0 means the request went out and the result will come as an event.
				// Any other value is treated as an immediate EUpdateFriendReply code.
				int reply = Network.AddFriendFromUsername(m_addFriendUserName.text);
				if (reply == 0)
				{
					m_messagePopupTitle.text = "Please Wait";
					m_messagePopupText.text = "Adding \"" + m_addFriendUserName.text + "\" as a friend.";
					m_messagePopup.SetActive(value: true);
					m_messagePopupCancelButton.SetActive(value: false);
					m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
				}
				else
				{
					ProcessFriendRequestReply(reply);
				}
			}
			else if (m_offlineProfileManager.Create(m_addFriendUserName.text))
			{
				m_friendsList.RebuildOfflineList();
				// Selects the last index. With 4 profiles, Count() - 1 gives 3.
				SetOfflineStats(m_offlineProfileManager.Count() - 1);
			}
			else
			{
				m_messagePopupTitle.text = "WARNING";
				m_messagePopupText.text = "A profile with that name already exists.";
				m_messagePopup.SetActive(value: true);
				m_messagePopupCancelButton.SetActive(value: true);
			}
			break;
		case PopupNotificationType.PopupOpened:
			break;
		}
	}

	protected override void NetworkStart()
	{
	}

	protected override void NetworkOnDestroy()
	{
	}

	/// <summary>
	/// The base handler runs first. Then two events are handled: a profile update for the friend
	/// whose stats were requested, and a friend request reply.
	/// </summary>
	protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		base.NetworkEventCallback(eventType, eventData);
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile)
		{
			// The event carries the user id as an int, so it is cast to uint to compare with
			// m_requestedFriendId.
			uint userID = (uint)eventData;
			if (m_requestedFriendId == userID)
			{
				Network.GetRemotePlayerProfileInfo((int)m_requestedFriendId, out var info);
				DisplayFriendProfileInfo(info);
				// Cleared so later profile updates for the same id do not redraw, and so
				// HandleUpdatedLocalPlayerProfile may again show the local player.
				m_requestedFriendId = 0u;
			}
		}
		else if (eventType == NetworkEvent.EventType.Event_FriendRequestReply)
		{
			// The reply is processed at once only when the wait dialog has been up long enough.
			// Otherwise it is stored for ProcessDelayTime, and a second early reply overwrites the
			// first.
			if (m_bMinDialogDisplayTimeReached)
			{
				ProcessFriendRequestReply(eventData);
				return;
			}
			m_processFriendRequestReplyData = eventData;
			m_bProcessFriendRequestReply = true;
		}
	}

	/// <summary>
	/// Adds up frame-to-frame Time.time deltas until totalDelayTime passes, then releases any
	/// stored reply. The first pass adds 0 because previousTime was just read. At 60 frames per
	/// second a delay of 1.5 takes about 90 frames. A delay of 0 or less finishes without yielding.
	/// </summary>
	private IEnumerator ProcessDelayTime(float totalDelayTime)
	{
		float accumulatedTime = 0f;
		float previousTime = Time.time;
		m_bMinDialogDisplayTimeReached = false;
		while (accumulatedTime < totalDelayTime)
		{
			accumulatedTime += Time.time - previousTime;
			previousTime = Time.time;
			yield return new WaitForEndOfFrame();
		}
		m_bMinDialogDisplayTimeReached = true;
		if (m_bProcessFriendRequestReply)
		{
			ProcessFriendRequestReply(m_processFriendRequestReplyData);
		}
	}

	/// <summary>
	/// Online, a friend with a rating above 0 gets the full profile popup. A friend with rating 0
	/// gets the non-game panel with avatar 0. Either way the clicked friend becomes the current
	/// one, so removal targets it. Offline the clicked slot's profile is looked up by index and its
	/// stats are shown.
	/// </summary>
	private void HandleClickOnSlot(UIP_FriendSlot slot, UIP_FriendSlot.ClickEventType evt)
	{
		if (!(slot != null))
		{
			return;
		}
		if (Network.m_Network.m_bConnectedToServer)
		{
			if (slot.GetFriendInfo().userRating > 0)
			{
				m_ProfilePopup.gameObject.SetActive(value: true);
				m_rightSideProfile.SetActive(value: true);
				m_rightSideProfilePopup.SetActive(value: true);
				m_nonGameFriend.SetActive(value: false);
				m_ProfilePopup.DisplayPlayerProfile(slot.GetFriendInfo().userID);
				m_currentFriendDisplayName = slot.GetFriendInfo().displayName;
				m_currentFriendDisplayedID = slot.GetFriendInfo().userID;
				return;
			}
			if (m_ProfilePopup.m_avatar != null)
			{
				m_ProfilePopup.m_avatar.SetAvatar(0);
			}
			m_ProfilePopup.gameObject.SetActive(value: true);
			m_rightSideProfile.SetActive(value: false);
			m_rightSideProfilePopup.SetActive(value: false);
			m_nonGameFriend.SetActive(value: true);
			m_nonGameFriendText.text = "\"" + slot.GetFriendInfo().displayName + "\" has not logged into the Twilight Struggle servers.";
			m_currentFriendDisplayName = slot.GetFriendInfo().displayName;
			m_currentFriendDisplayedID = slot.GetFriendInfo().userID;
		}
		else
		{
			m_nonGameFriend.SetActive(value: false);
			int index = m_offlineProfileManager.GetIndex(slot.GetOfflineProfile());
			SetOfflineStats(index);
		}
	}

	/// <summary>
	/// Does nothing if this friend is already shown. A friend with an avatar and a nonzero rating
	/// gets the header now and a network profile request. Its stats appear when
	/// NetworkEventCallback sees the matching update. Anyone else gets "No user profile found." and
	/// the stats block is hidden.
	/// </summary>
	private void RequestFriendProfile(FriendInfo friendInfo)
	{
		if (m_currentFriendDisplayedID != friendInfo.userID)
		{
			m_currentFriendDisplayName = friendInfo.displayName;
			m_currentFriendDisplayedID = friendInfo.userID;
			if (friendInfo.userAvatar0 > 0 && friendInfo.userRating != 0)
			{
				DisplayTopUserInfo(friendInfo.displayName, friendInfo.userRating, "");
				Network.RequestNetworkPlayerProfile(friendInfo.userID);
				m_requestedFriendId = friendInfo.userID;
			}
			else
			{
				DisplayTopUserInfo(friendInfo.displayName, 0, "No user profile found.");
				m_friendInfoProfileSubRoot.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// A rating of 0 hides both rating labels. A nonzero rating shows them and activates
	/// m_friendInfoDisplayRoot, which this method never deactivates. altString fills the
	/// win/loss/draw label, and an empty string clears it.
	/// </summary>
	private void DisplayTopUserInfo(string name, ushort rating, string altString)
	{
		m_displayNameLabel.text = name;
		if (rating != 0)
		{
			m_ratingTextLabel.enabled = true;
			m_ratingNumLabel.enabled = true;
			m_ratingNumLabel.text = rating.ToString();
			if (m_friendInfoDisplayRoot != null)
			{
				m_friendInfoDisplayRoot.SetActive(value: true);
			}
		}
		else
		{
			m_ratingTextLabel.enabled = false;
			m_ratingNumLabel.enabled = false;
		}
		m_WLDLabel.text = altString;
	}

	public void HandleClickOnLocalPlayer()
	{
		DisplayLocalPlayerProfile();
	}

	/// <summary>
	/// Always refreshes the name and rating labels. The full panel is redrawn only when no friend
	/// is shown or pending, so a fresh local profile does not overwrite a friend's stats.
	/// </summary>
	private void HandleUpdatedLocalPlayerProfile()
	{
		m_localPlayerName.text = UI_NetworkBase.m_localPlayerProfile.displayName;
		m_localPlayerRating.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
		if (m_currentFriendDisplayedID == 0 && m_requestedFriendId == 0)
		{
			DisplayLocalPlayerProfile();
		}
	}

	/// <summary>
	/// Resets all friend-tracking state to 0, so removal is disabled and pending friend profile
	/// updates are ignored. It shows the local-only "vs" labels and hides the friend ones. Win
	/// labels use "wins-losses" text as in SetOfflineStats.
	/// </summary>
	private void DisplayLocalPlayerProfile()
	{
		m_rightSideProfile.SetActive(value: true);
		m_rightSideProfilePopup.SetActive(value: true);
		m_nonGameFriend.SetActive(value: false);
		m_currentFriendDisplayName = "";
		m_currentFriendDisplayedID = 0u;
		m_requestedFriendId = 0u;
		DisplayTopUserInfo(UI_NetworkBase.m_localPlayerProfile.displayName, UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating, "");
		m_friendInfoProfileSubRoot.SetActive(value: true);
		m_inProgressNumLabel.text = UI_NetworkBase.m_localPlayerProfile.inProgressGames.ToString();
		m_winsVSLocalTextLabel.gameObject.SetActive(value: true);
		m_lossesVSTextLocalLabel.gameObject.SetActive(value: true);
		m_winsVSTextLabel.enabled = false;
		m_winsVSNumLabel.enabled = false;
		m_lossesVSTextLabel.enabled = false;
		m_lossesVSNumLabel.enabled = false;
		m_stdRatingNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
		m_stdGamesCompletedNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.completedGames.ToString();
		m_stdForfeitsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.forfeits.ToString();
		m_stdUSWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.wins_us + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_us;
		m_stdUSSRWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.wins_ussr + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_ussr;
		m_stdUSLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_us.ToString();
		m_stdUSSRLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_ussr.ToString();
		m_altRatingNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.userRating.ToString();
		m_altGamesCompletedNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.completedGames.ToString();
		m_altForfeitsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.forfeits.ToString();
		m_altUSWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.wins_us + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_us;
		m_altUSSRWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.wins_ussr + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_ussr;
		m_altUSLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_us.ToString();
		m_altUSSRLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_ussr.ToString();
	}

	/// <summary>
	/// Counterpart of DisplayLocalPlayerProfile for a friend. It shows head-to-head wins and losses
	/// and hides the local-only labels. Win labels here show the win count alone, without the
	/// "-losses" part.
	/// </summary>
	private void DisplayFriendProfileInfo(NetworkPlayerProfileInfo profileInfo)
	{
		m_friendInfoProfileSubRoot.SetActive(value: true);
		m_inProgressNumLabel.text = profileInfo.inProgressGames.ToString();
		m_winsVSLocalTextLabel.gameObject.SetActive(value: false);
		m_lossesVSTextLocalLabel.gameObject.SetActive(value: false);
		m_winsVSTextLabel.enabled = true;
		m_winsVSNumLabel.enabled = true;
		m_lossesVSTextLabel.enabled = true;
		m_lossesVSNumLabel.enabled = true;
		m_winsVSNumLabel.text = profileInfo.wins_vs.ToString();
		m_lossesVSNumLabel.text = profileInfo.losses_vs.ToString();
		m_stdRatingNumLabel.text = profileInfo.userGameTypeStats_std.userRating.ToString();
		m_stdGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_std.completedGames.ToString();
		m_stdForfeitsNumLabel.text = profileInfo.userGameTypeStats_std.forfeits.ToString();
		m_stdUSWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_us.ToString();
		m_stdUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_ussr.ToString();
		m_stdUSLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_us.ToString();
		m_stdUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_ussr.ToString();
		m_altRatingNumLabel.text = profileInfo.userGameTypeStats_alt.userRating.ToString();
		m_altGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_alt.completedGames.ToString();
		m_altForfeitsNumLabel.text = profileInfo.userGameTypeStats_alt.forfeits.ToString();
		m_altUSWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_us.ToString();
		m_altUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_ussr.ToString();
		m_altUSLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_us.ToString();
		m_altUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_ussr.ToString();
	}

	/// <summary>
	/// The pending flag is cleared first, so ProcessDelayTime will not replay this reply. Messages
	/// quote m_addFriendUserName.text, so they name whatever is still typed in the add field.
	/// Unlisted reply codes change nothing but the flag.
	/// </summary>
	private void ProcessFriendRequestReply(int eventData)
	{
		m_bProcessFriendRequestReply = false;
		switch ((EUpdateFriendReply)eventData)
		{
		case EUpdateFriendReply.E_UPDATE_FRIEND_FAILED:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "Adding friend\"" + m_addFriendUserName.text + "\" failed.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_ADDED:
		{
			m_messagePopupTitle.text = "SUCCESS";
			m_messagePopupText.text = "Successfully added \"" + m_addFriendUserName.text + "\" as a friend.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			// The new friend's slot is found by the typed name. If a slot is found, its profile is
			// requested so the panel switches to it.
			UIP_FriendSlot friendSlotByDisplayName = m_friendsList.GetFriendSlotByDisplayName(m_addFriendUserName.text);
			if (friendSlotByDisplayName != null)
			{
				RequestFriendProfile(friendSlotByDisplayName.GetFriendInfo());
			}
			break;
		}
		case EUpdateFriendReply.E_UPDATE_FRIEND_REMOVED:
			// Must run before DisplayLocalPlayerProfile, which resets m_currentFriendDisplayedID
			// to 0 and would lose the id of the removed friend.
			m_friendsList.Remove(m_currentFriendDisplayedID);
			DisplayLocalPlayerProfile();
			m_messagePopupTitle.text = "SUCCESS";
			m_messagePopupText.text = "Successfully removed friend.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_NOT_FOUND:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "User \"" + m_addFriendUserName.text + "\" not found.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_DUPLICATE:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "\"" + m_addFriendUserName.text + "\" is already your friend.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		}
	}
}
