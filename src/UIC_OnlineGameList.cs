/*
 * The online lobby's game list. OnEnterMenu shows one game slot per online game of the local
 * user (waiting, invited to, being played, finished and not yet closed) and one per waiting quick
 * match request, and builds them again when the server replies that a game was made, joined or
 * matched. A slot's click launches its game, accepts an invitation on the game details screen,
 * opens the game on the game screen, or deletes, withdraws from or forfeits the game or drops the
 * quick match request. The lobby's buttons open the create-game, find-game and quick match
 * screens over the lobby, so that they come back to it. Each frame the visible slots that want the
 * other player's online status are asked for it once, in one request; the slots show the answer.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class UIC_OnlineGameList : UI_NetworkBase
{
	public GameObject m_gameSlotPrefab;
	public Transform m_contentContainer;
	public UI_OnlineJoinViewGame m_joinGameScreen;

	private List<UIP_GameSlot> m_gameSlots = new List<UIP_GameSlot>();
	private HashSet<UIP_GameSlot> m_onlineStatusRequested = new HashSet<UIP_GameSlot>();
	private List<uint> m_onlineStatusUserIds = new List<uint>();

	public void OnEnterMenu()
	{
		BuildGameList();
	}

	public void OnExitMenu(bool bUnderPopup)
	{
		ClearGameList();
	}

	void Update()
	{
		m_onlineStatusUserIds.Clear();
		foreach (UIP_GameSlot slot in m_gameSlots)
		{
			if (slot.NeedsOnlineStatusUpdate() && slot.IsVisible() && m_onlineStatusRequested.Add(slot))
			{
				m_onlineStatusUserIds.Add(slot.GetOnlineStatusUpdateUserId());
			}
		}
		if (m_onlineStatusUserIds.Count > 0)
		{
			GCHandle ids = GCHandle.Alloc(m_onlineStatusUserIds.ToArray(), GCHandleType.Pinned);
			TwilightLib.NetworkRequestUsersOnlineStatus(ids.AddrOfPinnedObject(), m_onlineStatusUserIds.Count);
			ids.Free();
		}
	}

	public void OnCreateGamePressed()
	{
		ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.OnlineCreateGame, "Lobby_CreateGame");
	}

	public void OnFindGamePressed()
	{
		ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.OnlineFindGame, "Lobby_FindGame");
	}

	public void OnQuickMatchPressed()
	{
		ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.QuickMatch, "Lobby_QuickMatch");
	}

	protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		base.NetworkEventCallback(eventType, eventData);

		if (eventType == NetworkEvent.EventType.Event_CreateGameReply || eventType == NetworkEvent.EventType.Event_JoinGameReply ||
			eventType == NetworkEvent.EventType.Event_MatchmakingReply)
		{
			BuildGameList();
		}
	}

	private void BuildGameList()
	{
		ClearGameList();
		foreach (ShortSaveStruct game in Network.GetActiveGameList())
		{
			AddSlot(game, UIP_GameSlot.ESlotType.Active_Online);
		}
		foreach (ShortSaveStruct request in Network.GetMatchmakingGameList())
		{
			AddSlot(request, UIP_GameSlot.ESlotType.Matchmaking);
		}
	}

	private void AddSlot(ShortSaveStruct data, UIP_GameSlot.ESlotType slotType)
	{
		GameObject newGameSlot = Instantiate(m_gameSlotPrefab);
		UIP_GameSlot gameSlotScript = newGameSlot.GetComponent<UIP_GameSlot>();
		gameSlotScript.InitializeNetwork(Network.m_Network);
		gameSlotScript.SetData(data, slotType);
		gameSlotScript.SetClickListener(HandleClickOnSlot);
		newGameSlot.transform.SetParent(m_contentContainer, false);

		m_gameSlots.Add(gameSlotScript);
	}

	private void ClearGameList()
	{
		foreach (UIP_GameSlot slot in m_gameSlots)
		{
			Destroy(slot.gameObject);
		}
		m_gameSlots.Clear();
		m_onlineStatusRequested.Clear();
	}

	private void HandleClickOnSlot(UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt)
	{
		uint gameID = slot.GetNetworkGameID();
		switch (evt)
		{
			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkAcceptInvite:
				m_joinGameScreen.SetGameData(slot.GetGameSlotData(), true);
				ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ViewAndJoinGame, "Lobby_AcceptInvite");
				return;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkResumeGame:
				TwilightLib.NetworkResumeGame((int)gameID);
				// online games are kept by the server, not saved here
				ScreenTransitions.s_shortFilename = string.Empty;
				ScreenTransitions.s_fullFilename = string.Empty;
				ScreenManager.instance.LoadIntoGameScreen();
				return;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkLaunchGame:
				TwilightLib.NetworkLaunchGame(gameID);
				break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteGame:
				TwilightLib.NetworkDeleteGame(gameID);
				break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkWithdrawFromGame:
				TwilightLib.NetworkWithdrawFromGame(gameID);
				break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGame:
				TwilightLib.NetworkForfeitGame(gameID, false);
				break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame:
				TwilightLib.NetworkDeleteMatchmakingGame(gameID);
				break;

			default:
				return;
		}
		BuildGameList();
	}
}
