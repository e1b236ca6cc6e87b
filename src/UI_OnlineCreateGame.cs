/*
 * Runs the screen where the local player sets up an online match, turns those choices into a game
 * request, and shows the server's answer. On entry, the saved choices are loaded from PlayerPrefs,
 * and options the purchase wrapper does not report as owned are locked or switched off. Toggle,
 * slider and timer handlers keep the labels, side markers and influence badges in line with the
 * current choices. A friend dropped onto the opponent slot becomes the invite target. Create opens
 * a wait popup, starts a minimum display timer and sends the request. A reply that arrives before
 * the timer ends is held until it finishes, and the choices are saved again on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class UI_OnlineCreateGame : UI_NetworkBase, INotifyParentMenu
{
	/// <summary>
	/// Marker objects for one player slot, one per side mode. UpdateSidesLabel shows exactly one of
	/// the four per slot.
	/// </summary>
	[System.Serializable]
	public struct PlayerNodes
	{
		public GameObject avatarUS;
		public GameObject avatarUSSR;
		public GameObject avatarBid;
		public GameObject avatarRandom;
	}

	public UIC_FriendsList  m_friendsList				= null;
	public Toggle			m_optionalCards				= null;
	public Toggle			m_chineseCivilWar			= null;
	public Toggle			m_debugLateWar				= null;
	public Toggle			m_turnZero					= null;
	public Toggle			m_StandardGame				= null;
	public Toggle			m_promoPackOne				= null;
	public Toggle			m_promoPackTwo				= null;
	public Toggle			m_alternateSpaceRace		= null;
	public TMP_Text			m_timerValueText			= null;
	public Toggle			m_sidesStandard				= null;
	public Toggle			m_sidesRandom				= null;
	public Toggle			m_sidesBid					= null;
	public TMP_Text			m_SidesLabel				= null;
	public TMP_Text			m_SidesLabelPopup			= null;
	public GameObject		m_sidesPopup				= null;
	public TMP_Text			m_player1Name				= null;
	public TMP_Text			m_player2Name				= null;
	public Avatar_UI		m_player1Avatar				= null;
	public Avatar_UI		m_player2Avatar				= null;
	public PlayerNodes		m_player1Nodes;
	public PlayerNodes		m_player2Nodes;
	public GameObject		m_messagePopup				= null;
	public GameObject		m_messagePopupCancelButton	= null;
	public GameObject		m_gameTypePopup				= null;
    public TMP_Text         m_messagePopupTitle			= null;
    public TMP_Text         m_messagePopupText			= null;
    public float            m_minDialogDisplayTime		= 0f;
	public Slider			m_AdditionalInfluence		= null;
	public TMP_Text			m_AdditionalInfluenceLabelUSA	= null;
	public TMP_Text			m_AdditionalInfluenceLabelUSSR	= null;
	public GameObject		m_inviteButton				= null;
	public GameObject		m_clearInviteButton			= null;
	public TMP_Text			m_GameTypeText				= null;
	public TMP_Text			m_GameTypePopupText			= null;
	public GameObject		m_additionalInfluenceBaseUSA	= null;
	public GameObject		m_additionalInfluenceBaseUSSR	= null;
	public GameObject		m_additionalInfluenceSliderBase	= null;
	public TMP_Text			m_userNameLabel				= null;
	public TMP_Text			m_userRatingLabel			= null;
	public GameObject		m_promoPackOneLock			= null;
	public GameObject		m_promoPackTwoLock			= null;
	public GameObject		m_alternateSpaceRaceLock	= null;
	public GameObject		m_turnZeroLock				= null;
	
	/// <summary>
	/// Minimum-display-time coroutine. It is stopped on exit and on cancel, so a reply held back
	/// for it is not shown after leaving.
	/// </summary>
	private Coroutine		m_delayCoroutine			= null;
	/// <summary>
	/// User ID of the invited friend. The screen uses 0 for an open seat: clearing the invite sets
	/// it to 0 and the slot shows "(Open)".
	/// </summary>
	private uint			m_inviteID					= 0;
	/// <summary>
	/// Avatar indices of the invited friend. Slot 1 always displays the *1 index of whoever sits
	/// there and slot 2 the *0 index, so both are kept to redraw after a swap.
	/// </summary>
	private int				m_inviteAvatarIndex0		= 0;
	private int				m_inviteAvatarIndex1		= 0;
	/// <summary>
	/// Index into PlayerTimers.s_playerTimerOptions and s_playerTimerText. The code keeps it in
	/// range before every array read.
	/// </summary>
	private int				m_gameTimeIndex				= 0;
	/// <summary>
	/// 0 = choose sides, 1 = random, 2 = bid. CreateGame sends this value plus one, with a swap
	/// exception.
	/// </summary>
	private int				m_ChooseSidesMethod			= 0;

	/// <summary>
	/// Reply code saved when the server answers before the minimum display time has passed.
	/// </summary>
	private int				m_createGameReplyData		= 0;
    private bool			m_bMinDialogDisplayTimeReached = false;
	/// <summary>
	/// True while a reply is waiting for ProcessDelayTime to show it. Success and cancel clear it.
	/// </summary>
	private bool			m_bProcessCreateGameReply	= false;
	/// <summary>
	/// True when the local player sits in slot 2 and the invite target sits in slot 1.
	/// </summary>
	private bool			m_bPlayerSlotsSwapped		= false;
	private bool			m_bFriendListInit			= false;
	private bool			m_bProcessFriendList		= false;

	private InAppPurchaseWrapper	m_InAppPurchase = null;

	/// <summary>
	/// If no object exists at that scene path, the wrapper stays null, and every purchase check in
	/// OnEnterMenu, RetreiveSettings and CreateGame is skipped.
	/// </summary>
	private void Start()
	{
		if (m_InAppPurchase == null)
		{
			GameObject obj = GameObject.Find("/InAppPurchase Manager");
			if (obj != null)
			{
				m_InAppPurchase = obj.GetComponent<InAppPurchaseWrapper>();
			}
		}
	}
	public void OnEnterMenu()
	{
		// Loads the saved choices before the UI reset below, so the toggles are set before their
		// labels and locks are refreshed.
		RetreiveSettings();

		// These change from time to time
		UpdateTimerLabel();
		OnChooseSideButtonPressed();

        // The friend list is not built here. It is built on demand by InitFriendList, so the flag
        // starts false on every entry.
        m_bFriendListInit       = false;
        m_bProcessFriendList    = false;

		// Init UI
		m_player1Name.text		= m_localPlayerProfile.displayName;
        m_player2Name.text      = "(Open)";
        m_player1Avatar.SetAvatar(m_localPlayerProfile.userAvatar1);
        m_player2Avatar.SetAvatar(0);
		m_inviteAvatarIndex0	= 0;
		m_inviteAvatarIndex1	= 0;
		// The handle is only cleared here, not stopped. OnExitMenu is what stops a running
		// coroutine.
		m_delayCoroutine		= null;
		m_inviteID              = 0;
		m_bMinDialogDisplayTimeReached	= false;
		m_bProcessCreateGameReply		= false;
		m_gameTypePopup.SetActive(false);
		m_inviteButton.SetActive(true);
		m_clearInviteButton.SetActive(false);
		m_bPlayerSlotsSwapped = false;

		m_userNameLabel.text = m_localPlayerProfile.displayName;
		m_userRatingLabel.text = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();

		// Only the interactable state and lock icons change here. RetreiveSettings has already
		// switched off any saved choice that is no longer owned. Scenario bit 8u matches Turn Zero
		// (scenario 3, and 1 << 3 = 8 in CreateGame), and card bits 2u, 4u and 8u match the flags
		// CreateGame sets for the same toggles.
		if (m_InAppPurchase != null)
		{
			uint scenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();
			if (m_turnZero != null)
			{
				m_turnZero.interactable = ((scenarioFlags & 8u) != 0);
				m_turnZeroLock.SetActive(!m_turnZero.interactable);
			}
			uint cardFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
			if (m_promoPackOne != null)
			{
				m_promoPackOne.interactable = ((cardFlags & 2u) != 0);
				m_promoPackOneLock.SetActive(!m_promoPackOne.interactable);
			}
			if (m_promoPackTwo != null)
			{
				m_promoPackTwo.interactable = ((cardFlags & 4u) != 0);
				m_promoPackTwoLock.SetActive(!m_promoPackTwo.interactable);
			}
			if (m_alternateSpaceRace != null)
			{
				m_alternateSpaceRace.interactable = ((cardFlags & 8u) != 0);
				m_alternateSpaceRaceLock.SetActive(!m_alternateSpaceRace.interactable);
			}
		}
	}
	public void OnExitMenu(bool bUnderPopup)
	{
		// Destroy is called only if InitFriendList actually built the list, and the flag is reset
		// so the next visit can build it again.
		if(m_bFriendListInit)
		{
			m_bFriendListInit   = false;
			m_friendsList.Destroy();
		}

		if(m_friendsList.m_friendListBase != null && m_friendsList.m_friendListBase.activeSelf == true )
		{
			m_friendsList.m_friendListBase.SetActive(false);
		}

		// Saving on exit is what makes the choices persist to the next visit.
		StoreSettings();

		if(m_delayCoroutine != null )
		{
			StopCoroutine(m_delayCoroutine);
			m_delayCoroutine = null;
		}
	}
	/// <summary>
	/// Idempotent: later calls do nothing until OnExitMenu resets the flag. HandleClickOnSlot and
	/// this menu are passed to the list as its click callback and parent.
	/// </summary>
	public void InitFriendList()
	{
		if(m_bFriendListInit == false )
		{
			m_friendsList.Initialize(Network.m_Network, HandleClickOnSlot, this );
			m_bFriendListInit = true;
		}
	}

	public void SetPlayerSlotsSwapped(bool bSwapped)
	{
		// Does nothing when the state is unchanged, so calling it twice with the same value cannot
		// swap the slots back. The names are swapped as text, which carries "(Open)" along too.
		if (bSwapped != m_bPlayerSlotsSwapped)
		{
			m_bPlayerSlotsSwapped = bSwapped;

			string strTemp = m_player1Name.text;
			m_player1Name.text = m_player2Name.text;
			m_player2Name.text = strTemp;

			// The avatars are redrawn rather than swapped, because slot 1 shows the *1 index and
			// slot 2 the *0 index of its occupant. Once swapped, slot 1 shows the friend's
			// m_inviteAvatarIndex1 and slot 2 the local userAvatar0.
			if (m_bPlayerSlotsSwapped)
			{
				m_player1Avatar.SetAvatar(m_inviteAvatarIndex1);
				m_player2Avatar.SetAvatar(m_localPlayerProfile.userAvatar0);
			}
			else
			{
				m_player1Avatar.SetAvatar(m_localPlayerProfile.userAvatar1);
				m_player2Avatar.SetAvatar(m_inviteAvatarIndex0);
			}
		}
		
	}

	public void OnGameTypeChanged()
	{
		// If several scenario toggles are on, the label shows the last one checked here.
		// CreateGame picks the first in its own order: Chinese Civil War, then Late War, then Turn
		// Zero.
		int typeCount = 0;

		if (m_StandardGame != null && m_StandardGame.isOn)
		{
			m_GameTypeText.text = "Standard Game";
			++typeCount;
		}
		if (m_chineseCivilWar != null && m_chineseCivilWar.isOn)
		{
			m_GameTypeText.text = "Chinese Civil War";
			++typeCount;
		}
		if (m_debugLateWar != null && m_debugLateWar.isOn)
		{
			m_GameTypeText.text = "Late War";
			++typeCount;
		}
		if (m_turnZero != null && m_turnZero.isOn)
		{
			m_GameTypeText.text = "Turn Zero";
			++typeCount;
		}
		m_GameTypePopupText.text = m_GameTypeText.text;

		// The picker popup closes only when exactly one scenario is on. With zero or several on,
		// it stays open.
		if (typeCount == 1)
		{
			m_gameTypePopup.SetActive(false);
		}
	}

	public void OnAdditionalInfluenceChanged()
	{
		// A single signed slider feeds both sides. Positive values go to USA, and the negated
		// value goes to USSR. For example, a value of -3 gives USA -3 and USSR 3, so the labels
		// read "+0" and "+3" and only the USSR badge shows.
		int additionalInfluenceAmountUSA = (int)m_AdditionalInfluence.value;
		int additionalInfluenceAmountUSSR = additionalInfluenceAmountUSA * -1;
		// Bid mode (2) zeroes both amounts. The labels read "+0" and both badges hide, matching
		// CreateGame sending 0 for bid.
		if (m_ChooseSidesMethod == 2)
		{
			additionalInfluenceAmountUSA = 0;
			additionalInfluenceAmountUSSR = 0;
		}
		m_AdditionalInfluenceLabelUSA.text = "+" + Mathf.Max(additionalInfluenceAmountUSA, 0).ToString();
		m_AdditionalInfluenceLabelUSSR.text = "+" + Mathf.Max(additionalInfluenceAmountUSSR, 0).ToString();
		m_additionalInfluenceBaseUSA.SetActive(additionalInfluenceAmountUSA > 0);
		m_additionalInfluenceBaseUSSR.SetActive(additionalInfluenceAmountUSSR > 0);
	}

	public void FriendInviteDropped(UI_DragSource src, UI_DropTarget target )
	{
        if( src != null )
        {
            UIP_FriendSlot      fSlot = src.gameObject.GetComponent<UIP_FriendSlot>();
            if( fSlot != null )
            {
                m_inviteID = fSlot.GetUserID();
				// The friend goes into whichever slot is not the local player's: slot 1 when
				// swapped, slot 2 otherwise. Both avatar indices are stored so a later swap can
				// redraw the friend.
				if (m_bPlayerSlotsSwapped )
				{
					m_player1Name.text = fSlot.GetDisplayName();
					m_inviteAvatarIndex0 = fSlot.GetFriendInfo().userAvatar0;
					m_inviteAvatarIndex1 = fSlot.GetFriendInfo().userAvatar1;
					m_player1Avatar.SetAvatar(m_inviteAvatarIndex1);
				}
				else
				{
					m_player2Name.text		= fSlot.GetDisplayName();
					m_inviteAvatarIndex0	= fSlot.GetFriendInfo().userAvatar0;
					m_inviteAvatarIndex1	= fSlot.GetFriendInfo().userAvatar1;
					m_player2Avatar.SetAvatar(m_inviteAvatarIndex0);
				}
				m_inviteButton.SetActive(false);
				m_clearInviteButton.SetActive(true);
				// Tells the friends list that the drop was accepted.
				m_friendsList.m_bWasDragSuccessful = true;
			}
		}
	}

	public void Notified(PopupNotificationType type, string childPopupName, object data = null)
	{
	   switch (type)
	   {
		  case PopupNotificationType.PopupOpened :
						break;
		  case PopupNotificationType.PopupData:
						break;
		  case PopupNotificationType.PopupClosedConfirm:
						break;
		  case PopupNotificationType.PopupClosedCancel:
						break;
	   }
	}

	public void OnClearInviteButtonPressed()
	{
		m_inviteID = 0;
		// Frees the opponent's slot, which is slot 1 when swapped, and resets both stored indices
		// so the slot shows avatar 0.
		if (m_bPlayerSlotsSwapped)
		{
			m_player1Name.text = "(Open)";
			m_inviteAvatarIndex0 = 0;
			m_inviteAvatarIndex1 = 0;
			m_player1Avatar.SetAvatar(m_inviteAvatarIndex1);
		}
		else
		{
			m_player2Name.text = "(Open)";
			m_inviteAvatarIndex0 = 0;
			m_inviteAvatarIndex1 = 0;
			m_player2Avatar.SetAvatar(m_inviteAvatarIndex0);
		}
		m_inviteButton.SetActive(true);
		m_clearInviteButton.SetActive(false);
	}

	public void OnTimerButtonPressed()
	{
		// Cycles forward and wraps to 0 after the last option. The lower-bound check also repairs
		// an index that is negative for any reason.
		m_gameTimeIndex++;
		if (m_gameTimeIndex < 0 || m_gameTimeIndex >= PlayerTimers.s_playerTimerOptions.Length)
		{
			m_gameTimeIndex = 0;
		}
		UpdateTimerLabel();
	}

	public void OnChooseSideButtonPressed()
	{
		// There may only be one of these bools true, but reset the labels just in case
		int typeCount = 0;
		if (m_sidesStandard.isOn)
		{
			m_SidesLabel.text = "Choose Sides";
			m_ChooseSidesMethod = 0;
			++typeCount;
		}
		if (m_sidesRandom.isOn)
		{
			m_SidesLabel.text = "Random Sides";
			m_ChooseSidesMethod = 1;
			++typeCount;
		}
		if (m_sidesBid.isOn)
		{
			m_SidesLabel.text = "Bid for Sides";
			m_ChooseSidesMethod = 2;
			++typeCount;
		}
		m_SidesLabelPopup.text = m_SidesLabel.text;

		if (typeCount == 1)
		{
			m_sidesPopup.SetActive(false);
		}

		// Refreshes the slot markers and influence labels, since the side mode decides both.
		UpdateSidesLabel();
	}

	public void OnCreateGameButtonPressed()
	{
		m_messagePopupTitle.text = "Please Wait";
		m_messagePopupText.text = "Creating game...";
		m_messagePopup.SetActive(true);
		m_messagePopupCancelButton.SetActive(false);
		// Unity runs the coroutine up to its first yield inside StartCoroutine, so the
		// display-time flag is already false when CreateGame sends. With a delay of 0, the flag is
		// set true right away and any reply is shown at once. The cancel button stays hidden until
		// a reply arrives.
		m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));

		CreateGame();
	}

	public void HandleCreateCanceled()
	{
		// After cancelling, a late reply is only stored, not shown, because the display-time flag
		// is false and no coroutine is running to pick it up.
		if(m_delayCoroutine != null )
		{
			StopCoroutine(m_delayCoroutine);
			m_delayCoroutine = null;
		}
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessCreateGameReply = false;
	}

	protected override void NetworkStart()
    {
    }

    protected override void NetworkOnDestroy()
    {
    }

    protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
    {
        // The base class handles the event first. Only the create-game reply is handled here.
        base.NetworkEventCallback(eventType, eventData);
        if (eventType == NetworkEvent.EventType.Event_CreateGameReply)
        {
			// Once the minimum wait has passed, the reply is shown right away. Otherwise its code
			// is stored, and ProcessDelayTime shows it when the wait ends.
			if (m_bMinDialogDisplayTimeReached)
			{
				ProcessCreateGameReply(eventData);
			}
			else
			{
				m_createGameReplyData		= eventData;
				m_bProcessCreateGameReply	= true;
			}
        }
    }
	
	private void HandleClickOnSlot(UIP_FriendSlot slot, UIP_FriendSlot.ClickEventType evt )
	{
		
	}

	private void UpdateSidesLabel()
	{
		// Mode 0 shows slot 1 as US and slot 2 as USSR, mode 1 shows random markers, and mode 2
		// shows bid markers and hides the influence slider. A value outside 0 to 2 leaves the
		// markers as they were.
		switch (m_ChooseSidesMethod)
		{
			case 0:
				m_player1Nodes.avatarUS.SetActive(true);
				m_player1Nodes.avatarUSSR.SetActive(false);
				m_player1Nodes.avatarBid.SetActive(false);
				m_player1Nodes.avatarRandom.SetActive(false);
				m_player2Nodes.avatarUS.SetActive(false);
				m_player2Nodes.avatarUSSR.SetActive(true);
				m_player2Nodes.avatarBid.SetActive(false);
				m_player2Nodes.avatarRandom.SetActive(false);
				m_additionalInfluenceSliderBase.SetActive(true);
				break;
			case 1:
				m_player1Nodes.avatarUS.SetActive(false);
				m_player1Nodes.avatarUSSR.SetActive(false);
				m_player1Nodes.avatarBid.SetActive(false);
				m_player1Nodes.avatarRandom.SetActive(true);
				m_player2Nodes.avatarUS.SetActive(false);
				m_player2Nodes.avatarUSSR.SetActive(false);
				m_player2Nodes.avatarBid.SetActive(false);
				m_player2Nodes.avatarRandom.SetActive(true);
				m_additionalInfluenceSliderBase.SetActive(true);
				break;
			case 2:
				m_player1Nodes.avatarUS.SetActive(false);
				m_player1Nodes.avatarUSSR.SetActive(false);
				m_player1Nodes.avatarBid.SetActive(true);
				m_player1Nodes.avatarRandom.SetActive(false);
				m_player2Nodes.avatarUS.SetActive(false);
				m_player2Nodes.avatarUSSR.SetActive(false);
				m_player2Nodes.avatarBid.SetActive(true);
				m_player2Nodes.avatarRandom.SetActive(false);
				m_additionalInfluenceSliderBase.SetActive(false);
				break;
		}
		// Called after the markers so the influence labels follow the mode. Switching to bid
		// forces both to "+0".
		OnAdditionalInfluenceChanged();
	}

	private void UpdateTimerLabel()
	{
		m_timerValueText.text = PlayerTimers.s_playerTimerText[m_gameTimeIndex];
	}

	private void ProcessCreateGameReply(int eventData)
	{

		// Codes not listed here leave the popup as it is.
		switch( (ECreateGameError)eventData )
		{
			// Pending and both errors show the cancel button, which was hidden while waiting, so
			// the player can dismiss the popup.
			case ECreateGameError.NETMSG_CREATE_GAME_PENDING:			// pending from the client to the user
			{
				m_messagePopupTitle.text = "Please Wait";
				m_messagePopupText.text = "Creating game...";
				m_messagePopupCancelButton.SetActive(true);
				m_messagePopup.SetActive(true);
			}
			break;
			
			case ECreateGameError.NETMSG_CREATE_GAME_SUCCESS:
			{
				// Only success clears the held-reply flag here, before leaving the screen.
				m_bProcessCreateGameReply = false;
				m_messagePopup.SetActive(false);
				ScreenManager.instance.PopScene("OnlineCreateGame_CreateSuccess");
			}
			break;

			case ECreateGameError.NETMSG_CREATE_GAME_FAILED:			
			{
				m_messagePopupTitle.text = "ERROR";
				m_messagePopupText.text = "Creating this game failed.";
				m_messagePopupCancelButton.SetActive(true);
				m_messagePopup.SetActive(true);
			}
			break;

			case ECreateGameError.NETMSG_CREATE_TOO_MANY_OPEN:
			{
				m_messagePopupTitle.text = "ERROR";
				m_messagePopupText.text = "Creating this game failed.\nToo many games open.";
				m_messagePopupCancelButton.SetActive(true);
				m_messagePopup.SetActive(true);
			}
			break;
		}

	}

	private void CreateGame()
	{
		GameParameters gameParams = new GameParameters();
		// Card bits: optional cards 1, promo pack one 2, promo pack two 4, alternate space race 8.
		// For example, optional cards plus promo pack two give 1 | 4 = 5.
		gameParams.additionalCardFlags = 0;
		if (m_optionalCards != null && m_optionalCards.isOn )
		{
			gameParams.additionalCardFlags |= 1u;
		}
		if (m_promoPackOne != null && m_promoPackOne.isOn)
		{
			gameParams.additionalCardFlags |= 2u;
		}
		if (m_promoPackTwo != null && m_promoPackTwo.isOn)
		{
			gameParams.additionalCardFlags |= 4u;
		}
		if (m_alternateSpaceRace != null && m_alternateSpaceRace.isOn)
		{
			gameParams.additionalCardFlags |= 8u;
		}
		if (m_chineseCivilWar != null && m_chineseCivilWar.isOn )
		{
			gameParams.scenario = 1;
		}
		else if (m_debugLateWar != null && m_debugLateWar.isOn)
		{
			gameParams.scenario = 2;
		}
		else if (m_turnZero != null && m_turnZero.isOn)
		{
			gameParams.scenario = 3;
		}
		else
		{
			gameParams.scenario = 0;
		}
		// Both checks require every selected bit to be owned. For example, with cards 5 and owned
		// cards 1, the test 5 & 1 = 1 is not 5, so the method returns without sending anything.
		// The standard scenario 0 needs bit 1 << 0 = 1 among the owned scenario flags.
		if (m_InAppPurchase != null)
		{
			uint scenarioFlag = (uint)(1 << gameParams.scenario);
			if ((scenarioFlag & m_InAppPurchase.GetAvailableScenarioFlags()) != scenarioFlag)
			{
				return;
			}
			if ((gameParams.additionalCardFlags & m_InAppPurchase.GetAvailableAdditionalCardFlags()) != gameParams.additionalCardFlags)
			{
				return;
			}
		}
		// Mapping that is sent: choose sides unswapped becomes 1, choose sides swapped becomes 0,
		// random becomes 2, and bid becomes 3. Only choose sides depends on the seat swap.
		int chooseSidesMethod = m_ChooseSidesMethod + 1;
		if (chooseSidesMethod == 1 && m_bPlayerSlotsSwapped)
		{
			chooseSidesMethod = 0;
		}
		gameParams.chooseSidesMethod = chooseSidesMethod;
		// Bid (3) always sends 0 influence. Every other mode sends the signed slider value
		// truncated to an int.
		gameParams.additionalInfluence = gameParams.chooseSidesMethod == 3 ? 0 : (int)m_AdditionalInfluence.value;
		// The invite target goes first and the second entry is 0. The timer is sent as the option
		// value, not its index.
		uint[] players = new uint[] {m_inviteID, 0};
		Network.CreateGame(2, players, (uint)PlayerTimers.s_playerTimerOptions[m_gameTimeIndex], gameParams);
	}

	private IEnumerator ProcessDelayTime(float totalDelayTime )
	{
		// Time is summed from per-frame Time.time deltas, so the wait is measured in scaled game
		// time. Each pass waits until the end of the frame.
		float accumulatedTime   = 0.0f;
		float previousTime      = Time.time;

		m_bMinDialogDisplayTimeReached = false;
		while( accumulatedTime < totalDelayTime )
		{
			accumulatedTime += Time.time - previousTime;
			previousTime = Time.time;
			yield return new WaitForEndOfFrame();
		}
		m_bMinDialogDisplayTimeReached = true;

		// Shows a reply that arrived during the wait, using the code that NetworkEventCallback
		// stored.
		if(m_bProcessCreateGameReply == true )
		{
			ProcessCreateGameReply(m_createGameReplyData );
		}
	}

	private void RetreiveSettings()
	{
		// Each saved flag defaults to off when never stored, except the standard scenario and the
		// standard side mode, which default to on.
		int nValue = PlayerPrefs.GetInt("OnlineCreateGame_OptCards", 0);
		bool bValue = (nValue != 0);
		if (m_optionalCards != null)
		{
			m_optionalCards.isOn = bValue;
		}
		nValue = PlayerPrefs.GetInt("OnlineCreateGame_PromoPackOne", 0);
		bValue = (nValue != 0);
		if (m_promoPackOne != null)
		{
			m_promoPackOne.isOn = bValue;
		}
		nValue = PlayerPrefs.GetInt("OnlineCreateGame_PromoPackTwo", 0);
		bValue = (nValue != 0);
		if (m_promoPackTwo != null)
		{
			m_promoPackTwo.isOn = bValue;
		}
		nValue = PlayerPrefs.GetInt("OnlineCreateGame_AlternateSpaceRace", 0);
		bValue = (nValue != 0);
		if (m_alternateSpaceRace != null)
		{
			m_alternateSpaceRace.isOn = bValue;
		}
		if (m_StandardGame != null)
		{
			nValue = PlayerPrefs.GetInt("OnlineCreateGame_Standard", 1);
			bValue = (nValue != 0);
			m_StandardGame.isOn = bValue;
		}
		if (m_chineseCivilWar != null)
		{
			nValue = PlayerPrefs.GetInt("OnlineCreateGame_ChineseCivilWar", 0);
			bValue = (nValue != 0);
			m_chineseCivilWar.isOn = bValue;
		}
		if (m_debugLateWar != null)
		{
			nValue = PlayerPrefs.GetInt("OnlineCreateGame_DebugLateWar", 0);
			bValue = (nValue != 0);
			m_debugLateWar.isOn = bValue;
		}
		if (m_turnZero != null)
		{
			nValue = PlayerPrefs.GetInt("OnlineCreateGame_TurnZero", 0);
			bValue = (nValue != 0);
			m_turnZero.isOn = bValue;
		}

		// Turns off saved choices the player no longer owns. If Turn Zero is dropped, Standard is
		// switched on so that a scenario remains selected.
		if (m_InAppPurchase != null)
		{
			uint scenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();
			if (m_turnZero != null && m_turnZero.isOn && ((scenarioFlags & 8u) == 0))
			{
				if (m_StandardGame != null)
				{
					m_StandardGame.isOn = true;
				}
				m_turnZero.isOn = false;
			}
			uint optionFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
			if (m_promoPackOne != null && m_promoPackOne.isOn && ((optionFlags & 2u) == 0))
			{
				m_promoPackOne.isOn = false;
			}
			if (m_promoPackTwo != null && m_promoPackTwo.isOn && ((optionFlags & 4u) == 0))
			{
				m_promoPackTwo.isOn = false;
			}
			if (m_alternateSpaceRace != null && m_alternateSpaceRace.isOn && ((optionFlags & 8u) == 0))
			{
				m_alternateSpaceRace.isOn = false;
			}
		}
		// Refreshes the scenario label and popup only after the purchase checks, so a dropped
		// choice is not shown.
		OnGameTypeChanged();

		// The timer is stored as a value. GetClosestValue turns it back into an index. The default
		// is the value at option 2, and an out-of-range result also falls back to index 2.
		int nGameTimeValue		= PlayerPrefs.GetInt("OnlineCreateGame_Timer", PlayerTimers.s_playerTimerOptions[2]);
        m_gameTimeIndex         = PlayerTimers.GetClosestValue(nGameTimeValue, PlayerTimers.s_playerTimerOptions);
		if (m_gameTimeIndex < 0 || m_gameTimeIndex >= PlayerTimers.s_playerTimerOptions.Length)
		{
			m_gameTimeIndex = 2;
		}
		nValue = PlayerPrefs.GetInt("OnlineCreateGame_SidesStandard", 1);
		bValue = (nValue != 0);
		Debug.Log("Value from OnlineCreateGame_SidesStandard = " + nValue);
		m_sidesStandard.isOn	= bValue;
		nValue = PlayerPrefs.GetInt("OnlineCreateGame_SidesRandom", 0);
		bValue = (nValue != 0);
		Debug.Log("Value from OnlineCreateGame_SidesRandom = " + nValue);
		m_sidesRandom.isOn		= bValue;
		nValue = PlayerPrefs.GetInt("OnlineCreateGame_SidesBid", 0);
		bValue = (nValue != 0);
		Debug.Log("Value from OnlineCreateGame_SidesBid = " + nValue);
		m_sidesBid.isOn			= bValue;
		// Recomputes m_ChooseSidesMethod and the slot markers from the loaded side toggles. It
		// runs before the slider is restored.
		OnChooseSideButtonPressed();

		nValue = PlayerPrefs.GetInt("OnlineCreateGame_AdditionalInfluence", 0);
		Debug.Log("Value from OnlineCreateGame_AdditionalInfluence = " + nValue);
		m_AdditionalInfluence.value = (float)nValue;
		// The slider is set first and the labels are then refreshed, so bid mode still shows "+0".
		OnAdditionalInfluenceChanged();
	}


	/// <summary>
	/// Every toggle is written as 1 or 0, and a missing toggle is saved as 0. The timer and
	/// influence are saved as their values, and RetreiveSettings reads them back.
	/// </summary>
	private void StoreSettings()
	{
		PlayerPrefs.SetInt("OnlineCreateGame_OptCards",		(m_optionalCards != null && m_optionalCards.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_PromoPackOne", (m_promoPackOne != null && m_promoPackOne.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_PromoPackTwo", (m_promoPackTwo != null && m_promoPackTwo.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_AlternateSpaceRace", (m_alternateSpaceRace != null && m_alternateSpaceRace.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_Standard",				(m_StandardGame != null && m_StandardGame.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_ChineseCivilWar",		(m_chineseCivilWar != null && m_chineseCivilWar.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_DebugLateWar",			(m_debugLateWar != null && m_debugLateWar.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_TurnZero",				(m_turnZero != null && m_turnZero.isOn) ? 1 : 0);

		PlayerPrefs.SetInt("OnlineCreateGame_Timer",		PlayerTimers.s_playerTimerOptions[m_gameTimeIndex] );
		PlayerPrefs.SetInt("OnlineCreateGame_SidesStandard", (m_sidesStandard != null && m_sidesStandard.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_SidesRandom",	(m_sidesRandom != null && m_sidesRandom.isOn) ? 1 : 0);
		PlayerPrefs.SetInt("OnlineCreateGame_SidesBid",		(m_sidesBid != null && m_sidesBid.isOn) ? 1 : 0);

		PlayerPrefs.SetInt("OnlineCreateGame_AdditionalInfluence", (int)(m_AdditionalInfluence.value));
	}
}
