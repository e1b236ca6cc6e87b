/*
 * Shows one player's profile and adds or removes that player as a friend. DisplayPlayerProfile
 * resets the friend state, sends a profile request and checks the local friend list.
 * NetworkEventCallback then fills the labels when the matching profile update arrives. For a
 * friend change, a "Please Wait" popup stays up for at least m_minDialogDisplayTime.
 * ProcessDelayTime and NetworkEventCallback share two flags, so the server reply is shown only
 * after both the reply and that minimum time have arrived, whichever comes last.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIP_ProfilePopup : UI_NetworkBase
{
	public GameObject m_addRemoveFriendButton;

	public GameObject m_messagePopup;

	public GameObject m_messagePopupCancelButton;

	public TMP_Text m_messagePopupTitle;

	public TMP_Text m_messagePopupText;

	public float m_minDialogDisplayTime;

	public TMP_Text m_confirmMessagePopup;

	public TMP_Text m_displayNameLabel;

	public TMP_Text m_ratingNumLabel;

	public TMP_Text m_winsVSNumLabel;

	public TMP_Text m_stdRatingNumLabel;

	public TMP_Text m_stdGamesCompletedNumLabel;

	public TMP_Text m_stdForfeitsNumLabel;

	public TMP_Text m_stdUSWinsNumLabel;

	public TMP_Text m_stdUSSRWinsNumLabel;

	public TMP_Text m_stdUSLossesNumLabel;

	public TMP_Text m_stdUSSRLossesNumLabel;

	public TMP_Text m_altRatingNumLabel;

	public TMP_Text m_altGamesCompletedNumLabel;

	public TMP_Text m_altForfeitsNumLabel;

	public TMP_Text m_altUSWinsNumLabel;

	public TMP_Text m_altUSSRWinsNumLabel;

	public TMP_Text m_altUSLossesNumLabel;

	public TMP_Text m_altUSSRLossesNumLabel;

	public Avatar_UI m_avatar;

	public AutoTypeTMP m_addRemoveFriendButtonText;

	/// <summary>
	/// True when the shown profile is the local user's own, which hides the add/remove friend
	/// button.
	/// </summary>
	private bool m_bDisplayingLocal;

	/// <summary>
	/// Set from the friend list when the profile opens and flipped only by a successful add or
	/// remove reply; it picks the button label and which action a click performs.
	/// </summary>
	private bool m_bDisplayingFriend;

	/// <summary>
	/// Profile update events for any other user are ignored. Zero makes a friend button click do
	/// nothing.
	/// </summary>
	private uint m_requestedFriendId;

	/// <summary>
	/// Holds a reply that came in before the minimum popup time ran out; it is valid only while
	/// m_bProcessFriendRequestReply is true.
	/// </summary>
	private int m_processFriendRequestReplyData;

	/// <summary>
	/// Cleared when a profile opens and when a delay starts, and set when the delay ends; until
	/// then, incoming replies are held back.
	/// </summary>
	private bool m_bMinDialogDisplayTimeReached;

	private bool m_bProcessFriendRequestReply;

	private Coroutine m_delayCoroutine;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Must be called each time the popup opens. When not connected it closes the popup and changes
	/// no state. The labels are filled later, only when the profile update event for this user
	/// arrives.
	/// </summary>
	public void DisplayPlayerProfile(uint userID)
	{
		if (!Network.m_Network.m_bConnectedToServer)
		{
			base.gameObject.SetActive(value: false);
			return;
		}
		m_delayCoroutine = null;
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessFriendRequestReply = false;
		m_bDisplayingLocal = userID == UI_NetworkBase.m_localUserID;
		m_addRemoveFriendButton.SetActive(!m_bDisplayingLocal);
		Network.RequestNetworkPlayerProfile(userID);
		m_requestedFriendId = userID;
		m_bDisplayingFriend = false;
		// Linear scan. A user already in the list starts in "remove" mode.
		List<FriendInfo> friendsList = Network.GetFriendsList();
		for (int i = 0; i < friendsList.Count; i++)
		{
			if (friendsList[i].userID == userID)
			{
				m_bDisplayingFriend = true;
				break;
			}
		}
	}

	/// <summary>
	/// Stops a running delay so that a held reply is not shown after the popup closes.
	/// </summary>
	public void OnExit()
	{
		if (m_delayCoroutine != null)
		{
			StopCoroutine(m_delayCoroutine);
			m_delayCoroutine = null;
		}
	}

	public bool GetIsFriend()
	{
		return m_bDisplayingFriend;
	}

	/// <summary>
	/// Removing always waits for the server reply. Adding first calls AddFriendFromUsername with
	/// the shown display name, which must already be filled by DisplayProfileInfo.
	/// </summary>
	public void FriendButtonClicked()
	{
		if (m_bDisplayingFriend)
		{
			if (m_requestedFriendId != 0)
			{
				m_messagePopupTitle.text = "Please Wait";
				m_messagePopupText.text = "Removing \"" + m_displayNameLabel.text + "\" as a friend.";
				m_messagePopup.SetActive(value: true);
				m_messagePopupCancelButton.SetActive(value: false);
				m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
				Network.RemoveFriendWithUserId(m_requestedFriendId);
			}
		}
		else if (m_requestedFriendId != 0)
		{
			int reply = Network.AddFriendFromUsername(m_displayNameLabel.text);
			// Zero means the request is pending and a reply event will follow; any other value is
			// treated as a reply code and shown at once with no minimum delay.
			if (reply == 0)
			{
				m_messagePopupTitle.text = "Please Wait";
				m_messagePopupText.text = "Adding \"" + m_displayNameLabel.text + "\" as a friend.";
				m_messagePopup.SetActive(value: true);
				m_messagePopupCancelButton.SetActive(value: false);
				m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
			}
			else
			{
				ProcessFriendRequestReply(reply);
			}
		}
	}

	private void ProcessFriendRequestReply(int eventData)
	{
		// Cleared first, so the delay coroutine will not show the same reply a second time.
		m_bProcessFriendRequestReply = false;
		// Only the ADDED and REMOVED replies change the friend state and the button text; error
		// replies just show a closable message. Codes not listed change nothing.
		switch ((EUpdateFriendReply)eventData)
		{
		case EUpdateFriendReply.E_UPDATE_FRIEND_ADDED:
			m_messagePopupTitle.text = "SUCCESS";
			m_messagePopupText.text = "Successfully added \"" + m_displayNameLabel.text + "\" as a friend.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			m_bDisplayingFriend = true;
			m_addRemoveFriendButtonText.SetMessage(m_bDisplayingFriend ? "REMOVE FRIEND" : "ADD FRIEND");
			if (m_confirmMessagePopup != null)
			{
				m_confirmMessagePopup.text = (m_bDisplayingFriend ? "Are you sure you want to remove this friend?" : "Add this player to your friend list?");
			}
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_REMOVED:
			m_messagePopupTitle.text = "SUCCESS";
			m_messagePopupText.text = "Successfully removed friend.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			m_bDisplayingFriend = false;
			m_addRemoveFriendButtonText.SetMessage(m_bDisplayingFriend ? "REMOVE FRIEND" : "ADD FRIEND");
			if (m_confirmMessagePopup != null)
			{
				m_confirmMessagePopup.text = (m_bDisplayingFriend ? "Are you sure you want to remove this friend?" : "Add this player to your friend list?");
			}
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_NOT_FOUND:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "User \"" + m_displayNameLabel.text + "\" not found.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_DUPLICATE:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "\"" + m_displayNameLabel.text + "\" is already your friend.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_FAILED:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "Adding friend\"" + m_displayNameLabel.text + "\" failed.";
			m_messagePopupCancelButton.SetActive(value: true);
			m_messagePopup.SetActive(value: true);
			break;
		}
	}

	/// <summary>
	/// Fills every label from one profile snapshot. The optional per-mode labels are null-checked,
	/// so a layout can leave any of them unassigned.
	/// </summary>
	private void DisplayProfileInfo(NetworkPlayerProfileInfo profileInfo)
	{
		m_addRemoveFriendButtonText.SetMessage(m_bDisplayingFriend ? "REMOVE FRIEND" : "ADD FRIEND");
		if (m_confirmMessagePopup != null)
		{
			m_confirmMessagePopup.text = (m_bDisplayingFriend ? "Are you sure you want to remove this friend?" : "Add this player to your friend list?");
		}
		m_avatar.SetAvatar(profileInfo.userAvatar0);
		Debug.Log("Displaying user: " + profileInfo.displayName);
		m_displayNameLabel.text = profileInfo.displayName;
		m_ratingNumLabel.text = profileInfo.userGameTypeStats_std.userRating.ToString();
		// Shown as "wins-losses", e.g. 12 wins and 5 losses give "12-5".
		m_winsVSNumLabel.text = profileInfo.wins_vs + "-" + profileInfo.losses_vs;
		if (m_stdRatingNumLabel != null)
		{
			m_stdRatingNumLabel.text = profileInfo.userGameTypeStats_std.userRating.ToString();
		}
		if (m_stdGamesCompletedNumLabel != null)
		{
			m_stdGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_std.completedGames.ToString();
		}
		if (m_stdForfeitsNumLabel != null)
		{
			m_stdForfeitsNumLabel.text = profileInfo.userGameTypeStats_std.forfeits.ToString();
		}
		if (m_stdUSWinsNumLabel != null)
		{
			// These "Wins" labels get a wins-losses pair, while the matching "Losses" labels below
			// get the loss count alone.
			m_stdUSWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_us + "-" + profileInfo.userGameTypeStats_std.losses_us;
		}
		if (m_stdUSSRWinsNumLabel != null)
		{
			m_stdUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_ussr + "-" + profileInfo.userGameTypeStats_std.losses_ussr;
		}
		if (m_stdUSLossesNumLabel != null)
		{
			m_stdUSLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_us.ToString();
		}
		if (m_stdUSSRLossesNumLabel != null)
		{
			m_stdUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_ussr.ToString();
		}
		if (m_altRatingNumLabel != null)
		{
			m_altRatingNumLabel.text = profileInfo.userGameTypeStats_alt.userRating.ToString();
		}
		if (m_altGamesCompletedNumLabel != null)
		{
			m_altGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_alt.completedGames.ToString();
		}
		if (m_altForfeitsNumLabel != null)
		{
			m_altForfeitsNumLabel.text = profileInfo.userGameTypeStats_alt.forfeits.ToString();
		}
		if (m_altUSWinsNumLabel != null)
		{
			m_altUSWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_us + "-" + profileInfo.userGameTypeStats_alt.losses_us;
		}
		if (m_altUSSRWinsNumLabel != null)
		{
			m_altUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_ussr + "-" + profileInfo.userGameTypeStats_alt.losses_ussr;
		}
		if (m_altUSLossesNumLabel != null)
		{
			m_altUSLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_us.ToString();
		}
		if (m_altUSSRLossesNumLabel != null)
		{
			m_altUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_ussr.ToString();
		}
	}

	protected override void NetworkStart()
	{
	}

	protected override void NetworkOnDestroy()
	{
	}

	protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		base.NetworkEventCallback(eventType, eventData);
		// The event data carries the updated user's ID. Only an update for the requested user
		// refreshes the screen.
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile)
		{
			uint userID = (uint)eventData;
			if (m_requestedFriendId == userID)
			{
				Network.GetRemotePlayerProfileInfo((int)m_requestedFriendId, out var profileInfo);
				DisplayProfileInfo(profileInfo);
			}
		}
		else if (eventType == NetworkEvent.EventType.Event_FriendRequestReply)
		{
			// If the minimum display time has already passed, the reply is shown at once.
			// Otherwise it is stored for ProcessDelayTime to show when the delay ends.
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
	/// Adds up the Time.time change between frames until the total reaches totalDelayTime. For
	/// example, with 1.5, a reply at 0.4 s waits until the total reaches 1.5, while a reply at 2 s
	/// is shown as soon as it arrives. With a delay of zero the loop is skipped, and the flag is
	/// set while StartCoroutine is still running.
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
}
