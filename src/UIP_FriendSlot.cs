/*
 * One entry of a UIC_FriendsList: an online friend (FriendInfo) or, when playing offline, an
 * offline profile. It shows the name, rating and avatar, and reports a click to the list's owner.
 * The create-game screen takes it as what is dragged onto the opponent's seat.
 */
using System;
using TMPro;
using UnityEngine;

public class UIP_FriendSlot : MonoBehaviour
{
	public enum ClickEventType
	{
		Evt_Click_Select = 0,
	}

	public TMP_Text m_nameText;
	public TMP_Text m_ratingText;
	public Avatar_UI m_avatar;

	private FriendInfo m_friendInfo = null;
	private ProfileManager.OfflineProfileEntry m_offlineProfile = null;
	private Action<UIP_FriendSlot, ClickEventType> m_clickCallback = null;

	public void SetFriendInfo(FriendInfo friendInfo, Action<UIP_FriendSlot, ClickEventType> clickCallback)
	{
		m_friendInfo = friendInfo;
		m_offlineProfile = null;
		m_clickCallback = clickCallback;
		m_nameText.text = friendInfo.displayName;
		m_ratingText.text = friendInfo.userRating.ToString();
		m_avatar.SetAvatar(friendInfo.userAvatar0);
	}

	public void SetOfflineProfile(ProfileManager.OfflineProfileEntry profile, Action<UIP_FriendSlot, ClickEventType> clickCallback)
	{
		m_friendInfo = null;
		m_offlineProfile = profile;
		m_clickCallback = clickCallback;
		m_nameText.text = profile.name;
		m_ratingText.text = string.Empty;
		m_avatar.SetAvatar((int)profile.avatarIndex_USSR);
	}

	public void OnPressSlot()
	{
		if (m_clickCallback != null)
		{
			m_clickCallback(this, ClickEventType.Evt_Click_Select);
		}
	}

	public string GetDisplayName()
	{
		return (m_friendInfo != null) ? m_friendInfo.displayName : m_offlineProfile.name;
	}

	public FriendInfo GetFriendInfo()
	{
		return m_friendInfo;
	}

	public ProfileManager.OfflineProfileEntry GetOfflineProfile()
	{
		return m_offlineProfile;
	}

	public uint GetUserID()
	{
		return (m_friendInfo != null) ? m_friendInfo.userID : 0;
	}
}
