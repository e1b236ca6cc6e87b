/*
 * Drives one entry in a list of saved or networked games. SetData takes a ShortSaveStruct and a
 * slot type, resets every widget, then places each player on the US panel (index 0) or the USSR
 * panel (index 1) and fills in names, ratings, option icons, timers and a status label.
 * OnPressSlot and OnPressDelete turn presses into a ClickEventType and hand it to the listener set
 * with SetClickListener; the event depends on the slot type, the network game state, and the
 * owner, ready and invited flags that SetData derived. For an online slot to queue an
 * online-status request, InitializeNetwork must run before SetData; NetworkEventCallback later
 * fills in that player's indicator. Each frame, Update refreshes the local player's clock or the
 * matchmaking expiry text while the slot overlaps the screen's height, and a coroutine counts the
 * expiry down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// UIPackage popup used to show the save games information
public class UIP_GameSlot : MonoBehaviour
{
    // The game has a couple of enums that are transmitted to the network library. For convenience,
    // I recreate them here with names that are readable to me
    public enum ENetworkGameState
    {
        /// <summary>
        /// SetData casts these values directly from save_struct.gameState, so the numbers must
        /// match the values the save data carries.
        /// </summary>
        E_GAMESTATE_OFFLINE = 0,
        E_GAMESTATE_STAGING = 1,
        E_GAMESTATE_PLAYING = 2,
        E_GAMESTATE_COMPLETED = 3,
        E_GAMESTATE_ARCHIVED = 4,
    };

    // The game has a couple of enums that are transmitted to the network library. For convenience,
    // I recreate them here with names that are readable to me
    public enum ENetworkUserState
    {
        /// <summary>
        /// Compared against player1State and player2State for online slots. Offline slots reuse
        /// those same fields as plain numbers in SetData, with 1 meaning human and 2 meaning hard
        /// AI.
        /// </summary>
        E_USERSTATE_OFFLINE = 0,
        E_USERSTATE_READY = 1,			// user has selected ready & begin game button
        E_USERSTATE_INVITED = 2,
        E_USERSTATE_PLAYING = 3,
        E_USERSTATE_FORFEIT = 4,		// user has forfeited the game
        E_USERSTATE_FINISHED = 5,		// user is no longer in the game
    };

    // Which type of slot is requested
    public enum ESlotType
    {
        /// <summary>
        /// Chosen by the caller of SetData and kept in m_type. It decides which click events,
        /// labels and timers the slot offers.
        /// </summary>
        Active_Offline = 0,
        Active_Online = 1,
        Available = 2,
        Matchmaking = 3,
    };

    // Which avatar is on which side of the game
    public enum PlayerSide
    {
        /// <summary>
        /// Cast from player1Side and player2Side. GetPlayerGameObjectIndex maps US to panel 0, USSR
        /// to panel 1, and anything else to -1.
        /// </summary>
        E_PLAYERSIDE_UNKNOWN = 0,
        E_PLAYERSIDE_USSR = 1,
        E_PLAYERSIDE_US = 2,
    };

    // Categories of click events
    public enum ClickEventType
    {
        /// <summary>
        /// Unknown is still passed to the listener whenever no action fits the slot's type and
        /// state.
        /// </summary>
        Evt_Click_Unknown = 0,
        Evt_Click_LoadOfflineGame,
        Evt_Click_DeleteOfflineGame,
        Evt_Click_NetworkLaunchGame,
        Evt_Click_NetworkAcceptInvite,
        Evt_Click_NetworkResumeGame,
        Evt_Click_NetworkJoinGame,
        Evt_Click_NetworkDeleteGame,
        Evt_Click_NetworkForfeitGame,
        Evt_Click_NetworkWithdrawFromGame,
        Evt_Click_NetworkDeleteMatchmakingGame,
    };

    /// <summary>
    /// One set of widgets per side. SetData indexes elements 0 and 1 directly, with 0 used for the
    /// US side and 1 for the USSR side, so the inspector array needs at least two entries.
    /// </summary>
    [System.Serializable]
    public struct PlayerInfoGameObjects
    {
        public TMP_Text m_playerText;
        public TMP_Text m_playerRating;

        public GameObject m_activePlayerObject;
        public GameObject m_playerStatusIndicatorRoot;
        public GameObject m_playerStatusOffline;
        public GameObject m_playerStatusOnline;
        public GameObject m_playerStatusUnknown;

        public GameObject m_playerBidAvatar;
        public GameObject m_playerUnknownAvatar;

        public GameObject m_playerTypeIconBase;
        public GameObject m_playerHumanIcon;
        public GameObject m_playerAIEasyIcon;
        public GameObject m_playerAIHardIcon;


        public Image m_playerBannerImage;
        /// <summary>
        /// The normal banner tint is used once sides are fixed. The Blank tint replaces it while a
        /// bid or random side choice is still open.
        /// </summary>
        public Color m_playerBannerColor;
        public Color m_playerBannerColorBlank;


    }

    // The GameObjects in the base prefab that will be configured for this gameslot instance
    public PlayerInfoGameObjects[] m_playerInfoGameObjects;
    public TMP_Text m_gameIDText;
    public TMP_Text m_turnText;
    /// <summary>
    /// Shows the save's updateTime for staging, available and matchmaking slots, or the local
    /// player's remaining clock while an online game is being played.
    /// </summary>
    public TMP_Text m_timer;
    public TMP_Text m_roundText;
    public TMP_Text m_mainText;


    // the color in which to tint player names and ratings in the case where the user forfeited
    public Color m_forfeitTextColor;

    /// <summary>
    /// SetData turns these off first, then switches them on from the useOptionalCards bits and the
    /// scenario number. Any of them may be left unassigned, so each use is null-checked.
    /// </summary>
    public GameObject m_optionalCardsIcon;
    public GameObject m_lateWarIcon;
    public GameObject m_chineseCivilWarIcon;
    public GameObject m_turnZeroIcon;
    public GameObject m_promoPackOneIcon;
    public GameObject m_promoPackTwoIcon;
    public GameObject m_alternateSpaceRaceIcon;

    public GameObject m_deleteOverlay;
    public GameObject m_selectedOverlay;

    public GameObject m_newChatIcon;
    public GameObject m_USSR_Influence;
    public GameObject m_USA_Influence;
    public TMP_Text m_InfluenceText_USA;
    public TMP_Text m_InfluenceText_USSR;

    public Button m_deleteButton;

    // A rectTransform for this widget, used for visibility calcs
    public RectTransform m_RectTransform;

    /// <summary>
    /// SetData shows these when the scenario or the optional card set is not covered by the flags
    /// the in-app purchase component reports.
    /// </summary>
    public GameObject m_avatarUSA_Lock;
    public GameObject m_avatarUSSR_Lock;

    // The networking interface, when this is an online game
    Network m_network;
    /// <summary>
    /// Separate from m_deleteButton: SetDeleteButtonVisible shows or hides this object, while
    /// m_deleteButton is only made non-interactable for available games.
    /// </summary>
    public GameObject m_deleteButtonObj;

    // The callback to notify when someone clicks this item
    public delegate void ClickCallback(UIP_GameSlot slot, ClickEventType evt);
    /// <summary>
    /// Stays null until SetClickListener runs; presses before that reach no listener.
    /// </summary>
    ClickCallback m_callback = null;

    // Coroutines
    Coroutine m_matchmakingTimerCoroutine = null;

    // The data struct loaded from the short save file for this game
    ShortSaveStruct m_save_struct;

    // Various things about this game slot that may effect UI
    ESlotType m_type = ESlotType.Active_Offline;
    /// <summary>
    /// Only Active_Online slots take a value from the save. Every other type keeps
    /// E_GAMESTATE_OFFLINE, which decides how offline turn text and clicks are handled.
    /// </summary>
    ENetworkGameState m_state;
    /// <summary>
    /// Cached in Awake from this object's own component and used by Update. IsVisible uses the
    /// inspector-assigned m_RectTransform instead.
    /// </summary>
    RectTransform m_rectTransform;
    string m_savePathShort;
    string m_savePathFull;
    /// <summary>
    /// Copied from save_struct.gameID and used in labels, timer lookups and chat queries.
    /// </summary>
    uint m_GameID;
    int m_gameSlotIndex = -1;
    int m_saveDataSize = 0;
    int m_worldDataVersion = 0;
    /// <summary>
    /// Player IDs as read from the save. For a matchmaking slot, player 1 is forced to the local
    /// user; -1 means not yet set.
    /// </summary>
    int m_player1ID = -1;
    int m_player2ID = -1;
    /// <summary>
    /// Index into m_playerInfoGameObjects for each player's panel, or -1 when the player's side is
    /// unknown and no fallback applied.
    /// </summary>
    int m_player1GameObjectsIndex = -1;
    int m_player2GameObjectsIndex = -1;
    /// <summary>
    /// Panel used to show the matchmaking rating range and expiry. Any value of 0 or more makes
    /// Update refresh it on each visible frame.
    /// </summary>
    int m_matchmakingOpponentGameObjectIndex = -1;
    int m_matchmakingRatingDifference = -1;
    /// <summary>
    /// The expire time is the starting number of seconds; ProcessMatchmakingExpireTimer counts the
    /// Remaining copy down.
    /// </summary>
    uint m_matchmakingExpireTime;
    uint m_matchmakingExpireTimeRemaining;
    uint m_localPlayerID;
    /// <summary>
    /// 0 or 1 selects which player's online status is pending, and -1 means no request. It works
    /// together with m_bNeedsOnlineStatusUpdate.
    /// </summary>
    int m_requestOnlineStatusUserIndex = -1;
    int m_numHumans = 0;

    // Various things about this game slot that may effect UI
    bool m_bDeleteMode = false;
    bool m_bOwner = false;
    bool m_bReadyToStart = false;
    bool m_bInvited = false;
    bool m_bDisplayPlayerTimers = false;
    bool m_bNeedsOnlineStatusUpdate = false;
    bool m_bNetworkInitialized = false;


    // Accessors for this slot
    public bool GetIsOwner() { return m_bOwner; }
    public bool GetIsInvited() { return m_bInvited; }

    public bool NeedsOnlineStatusUpdate() { return m_bNeedsOnlineStatusUpdate; }

    /// <summary>
    /// Returns the ID of the player whose online status is pending, or 0 when the request index is
    /// neither 0 nor 1. SetData sets the index, and NetworkEventCallback clears the flag once the
    /// matching update arrives.
    /// </summary>
    public uint GetOnlineStatusUpdateUserId()
	{
        if (m_requestOnlineStatusUserIndex == 0)
        {
            return (uint)m_player1ID;
        }
        else if(m_requestOnlineStatusUserIndex == 1)
		{
            return (uint)m_player2ID;
        }

        return 0;
	}

    public string GetShortSavePath() { return m_savePathShort; }
    public void SetShortSavePath(string s) { m_savePathShort = s; }
    public string GetFullSavePath() { return m_savePathFull; }
    public void SetFullSavePath(string s) { m_savePathFull = s; }

    public int GetSlotIndex() { return m_gameSlotIndex; }
    public void SetSlotIndex(int i) { m_gameSlotIndex = i; }

    public int GetDataSize() { return m_saveDataSize; }
    public int GetDataVersion() { return m_worldDataVersion; }

    public uint GetNetworkGameID() { return m_GameID; }

    public int GetNumHumanPlayers() { return m_numHumans; }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Returns true when at least one of the four world corners lies inside the screen rectangle,
    /// treating world positions as screen pixels. A slot taller than the screen, with every corner
    /// off-screen, returns false even though Update's height test would treat it as shown.
    /// </summary>
    public bool IsVisible()
    {
        Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);

        Vector3[] worldCorners = new Vector3[4];
        m_RectTransform.GetWorldCorners(worldCorners);

        for (int i = 0; i < 4; i++)
            if (screenRect.Contains(worldCorners[i]))
                return true;

        return false;
    }

    /// <summary>
    /// Subscribes NetworkEventCallback once and keeps the first network passed; a second call only
    /// logs an error. It must run before SetData, because SetData queues online-status requests
    /// only when this flag is set.
    /// </summary>
    public void InitializeNetwork(Network network)
    {
        if (!m_bNetworkInitialized)
        {
            m_network = network;
            m_requestOnlineStatusUserIndex = -1;
            m_bNeedsOnlineStatusUpdate = false;
            network.AddNetworkEventHandler(NetworkEventCallback);
            m_bNetworkInitialized = true;
        }
        else
        {
            Debug.LogError("ERROR: Trying to call UIP_GameSlot::InitializeNetwork multiple times");
        }
    }

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        m_rectTransform = GetComponent<RectTransform>();
        // Read once here. SetData compares it against the save's player IDs to pick the owner, the
        // invited state, the active-player marker and which remote player to query.
        m_localPlayerID = Network.NetworkGetLocalID();
    }

    private void OnDestroy()
    {
        // Unsubscribes so the network stops invoking the callback on this destroyed object, and
        // clears the flag to match.
        if(m_bNetworkInitialized)
        {
            m_network.RemoveNetworkEventHandler(NetworkEventCallback);
            m_bNetworkInitialized = false;
		}

        // Stops any running matchmaking countdown so it does not continue after the slot goes
        // away.
        if(m_matchmakingTimerCoroutine != null)
        {
            StopCoroutine(m_matchmakingTimerCoroutine);
            m_matchmakingTimerCoroutine = null;
        }

    }

    // The network returned an event that we need to deal with
    private void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
     {
        // this event returns callbacks for the really long data retrieval methods, and is used
        // here to set the online state of a player attached to this gameslot
        if (eventType == NetworkEvent.EventType.Event_UpdatedOnlineStatus)
        {
            // The event data is the user ID whose status arrived. It is applied only when it
            // matches the player this slot asked about and that player has a panel; any other ID
            // leaves the request pending.
            int player = eventData;
            if (m_requestOnlineStatusUserIndex == 0 &&
                m_player1ID == player &&
                m_player1GameObjectsIndex >= 0)
            {
                PlayerOnlineStatus status = (PlayerOnlineStatus)Network.GetUserOnlineStatus((uint)player);
                OnlineStatusIndicatorsSetActive(m_player1GameObjectsIndex, true);
                UpdatePlayerOnlineStatus(m_player1GameObjectsIndex, status);
                // Clearing the flag ends the pending request, while the request index keeps its
                // value.
                m_bNeedsOnlineStatusUpdate = false;
            }
            else if (m_requestOnlineStatusUserIndex == 1 &&
                m_player2ID == player &&
                m_player2GameObjectsIndex >= 0)
            {
                PlayerOnlineStatus status = (PlayerOnlineStatus)Network.GetUserOnlineStatus((uint)player);
                OnlineStatusIndicatorsSetActive(m_player2GameObjectsIndex, true);
                UpdatePlayerOnlineStatus(m_player2GameObjectsIndex, status);
                m_bNeedsOnlineStatusUpdate = false;
            }
        }
    }
    
    // Sets the callback function where someone has submitted this game slot to be clicked
    public void SetClickListener(ClickCallback cb)
    {
        // Replaces any earlier listener; only one callback is kept.
        m_callback = cb;
    }

    // This is called when you click on the game slot
    public void OnPressSlot()
    {
        // Offline slots always load and available slots join. For an online staging game, the
        // owner launches once ready, an invited user accepts, and anyone else gets Unknown.
        // Playing or completed games resume, and matchmaking slots produce Unknown.
        ClickEventType clickEvt = ClickEventType.Evt_Click_Unknown;

        switch (m_type)
        {
            case ESlotType.Active_Offline:
                clickEvt = ClickEventType.Evt_Click_LoadOfflineGame;
                break;

            case ESlotType.Active_Online:
                if(m_state == ENetworkGameState.E_GAMESTATE_STAGING)
                {
                    // Launch wins over accept when both apply, because the invited check is only
                    // reached when launch does not apply.
                    if (m_bReadyToStart && m_bOwner)
                    {
                        clickEvt = ClickEventType.Evt_Click_NetworkLaunchGame;
                    }
                    else if(m_bInvited)
					{
                        clickEvt = ClickEventType.Evt_Click_NetworkAcceptInvite;
                    }
                }
                else if(m_state == ENetworkGameState.E_GAMESTATE_PLAYING ||
                    m_state == ENetworkGameState.E_GAMESTATE_COMPLETED)
				{
                    clickEvt = ClickEventType.Evt_Click_NetworkResumeGame;
                }
                break;

            case ESlotType.Available:
                clickEvt = ClickEventType.Evt_Click_NetworkJoinGame;
                break;
        }

        if (m_callback != null)
        {
            m_callback(this, clickEvt);
        }

    }


    public void OnPressDelete()
    {
        // Offline saves request deletion. For staging games, the owner deletes and other players
        // withdraw; games in any other state except completed are forfeited, and matchmaking
        // requests are cancelled. Completed games and available slots send Unknown. These choices
        // line up with the delete-mode labels built in UpdateStatusText.
        ClickEventType clickEvt = ClickEventType.Evt_Click_Unknown;

        switch (m_type)
        {
            case ESlotType.Active_Offline:
                clickEvt = ClickEventType.Evt_Click_DeleteOfflineGame;
                break;

            case ESlotType.Active_Online:
                if (m_state == ENetworkGameState.E_GAMESTATE_STAGING)
                {
                    if (m_bOwner)
                    {
                        clickEvt = ClickEventType.Evt_Click_NetworkDeleteGame;
                    }
                    else
                    {
                        clickEvt = ClickEventType.Evt_Click_NetworkWithdrawFromGame;
                    }
                }
                else if( m_state != ENetworkGameState.E_GAMESTATE_COMPLETED)
				{
                    clickEvt = ClickEventType.Evt_Click_NetworkForfeitGame;
                }
                break;

            case ESlotType.Matchmaking:
                clickEvt = ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame;
                break;
        }

        if (m_callback != null)
        {
            m_callback(this, clickEvt);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Only online games in the playing state set this flag, so other slots never query
        // per-player timers.
        if(m_bDisplayPlayerTimers)
        {
            Vector3[] corners = new Vector3[4];
            m_rectTransform.GetWorldCorners(corners);

            // Visibility is judged on the vertical extent only: the slot counts as shown when its
            // corner heights overlap the range 0 to Screen.height. Slots scrolled out of view
            // therefore skip the timer text update.
            float maxHeight = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
            float minHeight = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);

            // Determine if the element is in the view
            if (maxHeight >= 0.0f && minHeight <= Screen.height)
            {
                UpdatePlayerTimers();
            }


        }

        // A matchmaking slot refreshes its rating and expiry text under the same vertical-overlap
        // test. The countdown itself keeps running in the coroutine whether or not the slot is
        // visible.
        if (m_matchmakingOpponentGameObjectIndex >= 0)
        {
            Vector3[] corners = new Vector3[4];
            m_rectTransform.GetWorldCorners(corners);

            float maxHeight = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
            float minHeight = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);

            // Determine if the element is in the view
            if (maxHeight >= 0.0f && minHeight <= Screen.height)
            {
                UpdateMatchmakingTimer();
            }

        }


    }


    // Returns the ShortSaveStruct associated with this widget
    public ShortSaveStruct GetGameSlotData()
    {
        return m_save_struct;
    }

    /// <summary>
    /// Null-checked because the delete button object may be left unassigned on the prefab.
    /// </summary>
    public void SetDeleteButtonVisible(bool bVisible)
	{
        if (m_deleteButtonObj != null)
        {
            m_deleteButtonObj.SetActive(bVisible);
        }
    }

    // Sets the data for this game slot (AI, Human, Replay)
    public void SetData(ShortSaveStruct save_struct, ESlotType slotType)
    {
        // Clear out data from previous sets
        m_matchmakingOpponentGameObjectIndex = -1;
        // The same slot object can be filled again with different data, so flags and widgets are
        // reset before the new save is applied.
        m_bDeleteMode = false;
        m_bOwner = false;
        m_bReadyToStart = false;
        m_bInvited = false;
        m_bDisplayPlayerTimers = false;

        m_gameIDText.enabled = false;
        m_turnText.enabled = false;
        m_timer.enabled = false;
        m_roundText.enabled = false;
        m_mainText.enabled = false;

        if (m_optionalCardsIcon != null)
        {
            m_optionalCardsIcon.SetActive(false);
        }
        if (m_lateWarIcon != null)
        {
            m_lateWarIcon.SetActive(false);
        }
        if (m_chineseCivilWarIcon != null)
        {
            m_chineseCivilWarIcon.SetActive(false);
        }
        if (m_turnZeroIcon != null)
        {
            m_turnZeroIcon.SetActive(false);
        }
        if (m_promoPackOneIcon != null)
        {
            m_promoPackOneIcon.SetActive(false);
        }
        if (m_promoPackTwoIcon != null)
        {
            m_promoPackTwoIcon.SetActive(false);
        }
        if (m_alternateSpaceRaceIcon != null)
        {
            m_alternateSpaceRaceIcon.SetActive(false);
        }



        // Hides the name, rating, active marker and online indicators on every panel. Only the
        // panels a player is mapped to are re-enabled below.
        for (int i = 0; i < m_playerInfoGameObjects.Length; i++)
        {
            m_playerInfoGameObjects[i].m_playerText.enabled = false;
            m_playerInfoGameObjects[i].m_playerRating.enabled = false;

            m_playerInfoGameObjects[i].m_activePlayerObject.SetActive(false);
            m_playerInfoGameObjects[i].m_playerStatusIndicatorRoot.SetActive(false);
        }



        m_save_struct = save_struct;

        // Starts at one human; only an offline save with both players marked human raises it to
        // two.
        m_numHumans = 1;	// low ball it

        // Set the color for the influence indicator and value
        if (save_struct.additionalInfluence > 0)
        {
            m_USA_Influence.SetActive(true);
            m_USSR_Influence.SetActive(false);
            m_InfluenceText_USA.text = "+" + save_struct.additionalInfluence.ToString();
        }
        else if (save_struct.additionalInfluence < 0)
        {
            m_USSR_Influence.SetActive(true);
            m_USA_Influence.SetActive(false);
            m_InfluenceText_USSR.text = "+" + (-save_struct.additionalInfluence).ToString();
        }
        else
        {
            m_USSR_Influence.SetActive(false);
            m_USA_Influence.SetActive(false);
        }

        m_type = slotType;
        m_state = ENetworkGameState.E_GAMESTATE_OFFLINE;
        m_GameID = (uint)save_struct.gameID;

        // If this is a matchmaking request, assign the local player ID so that I don't show an
        // incorrect value here. The matchmaking code will show the user otherwise
        if (slotType != ESlotType.Matchmaking)
        {
            m_player1ID = save_struct.player1ID;
            m_player2ID = save_struct.player2ID;
        }
        else
        {
            m_player1ID = (int)m_localPlayerID;
            m_player2ID = save_struct.player2ID;
        }

        // Since players can be on any side, index into the appropriate Game Objects based on who
        // is allied to one side
        m_player1GameObjectsIndex = GetPlayerGameObjectIndex((PlayerSide)save_struct.player1Side);
        m_player2GameObjectsIndex = GetPlayerGameObjectIndex((PlayerSide)save_struct.player2Side);

        // If the choose up method is host only, then stretch the Side assignment to cover the
        // user who is hosting.
        EChooseSidesMethod chooseMethod = (EChooseSidesMethod)save_struct.chooseSidesMethod;
        if (m_player1GameObjectsIndex < 0)
        {
            // Example: with CREATORUS and an unknown player 1 side, player 1 takes panel 0 and
            // player 2 takes panel 1. Player 2 is placed only when it has a nonzero ID or the save
            // is offline; CREATORUSSR mirrors this.
            if(chooseMethod == EChooseSidesMethod.CREATORUS)
			{
                m_player1GameObjectsIndex = 0;
                if (m_player2ID != 0 || m_type == ESlotType.Active_Offline)
                {
                    m_player2GameObjectsIndex = 1;
                }
            }
            else if(chooseMethod == EChooseSidesMethod.CREATORUSSR)
			{
                m_player1GameObjectsIndex = 1;
                if (m_player2ID != 0 || m_type == ESlotType.Active_Offline)
                {
                    m_player2GameObjectsIndex = 0;
                }
            }
        }

        // If both players sides are unknown, assume left for the default host player (winner of bid, player 1, etc)
        // and get both sides back there
        if (chooseMethod == EChooseSidesMethod.BID ||
            chooseMethod == EChooseSidesMethod.RANDOM)
        {
            if (m_player1GameObjectsIndex < 0 && m_player2GameObjectsIndex < 0)
            {
                m_player1GameObjectsIndex = 0;
                m_player2GameObjectsIndex = 1;

                // Both panels get the blank banner tint and either the bid avatar or the unknown
                // avatar, depending on whether sides will be settled by bidding or at random.
                for (int i = 0; i < m_playerInfoGameObjects.Length; i++)
                {
                    m_playerInfoGameObjects[i].m_playerBannerImage.color =
                        m_playerInfoGameObjects[i].m_playerBannerColorBlank;
                    if (chooseMethod == EChooseSidesMethod.BID)
                    {
                        m_playerInfoGameObjects[i].m_playerBidAvatar.SetActive(true);
                    }
                    else
                    {
                        m_playerInfoGameObjects[i].m_playerUnknownAvatar.SetActive(true);
                    }
                }
            }
        }
        else
        {
            // For any choose-sides method other than bid or random, the side banners get their
            // normal tint.
            for (int i = 0; i < m_playerInfoGameObjects.Length; i++)
            {
                m_playerInfoGameObjects[i].m_playerBannerImage.color =
                    m_playerInfoGameObjects[i].m_playerBannerColor;
            }
        }


        // Set the AI level for both players
        if (slotType == ESlotType.Active_Offline)
        {
            // Offline player states: 0 hides the type icon, 1 shows the human icon and 2 shows the
            // hard AI icon, while the easy AI icon is always hidden here. The base icons use fixed
            // panels 0 and 1; the specific icons use the mapped panels.
            m_playerInfoGameObjects[0].m_playerTypeIconBase.SetActive(save_struct.player1State != 0);
            m_playerInfoGameObjects[1].m_playerTypeIconBase.SetActive(save_struct.player2State != 0);

            m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerHumanIcon.SetActive(save_struct.player1State == 1);
            m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerAIEasyIcon.SetActive(false);
            m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerAIHardIcon.SetActive(save_struct.player1State == 2);

            m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerHumanIcon.SetActive(save_struct.player2State == 1);
            m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerAIEasyIcon.SetActive(false);
            m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerAIHardIcon.SetActive(save_struct.player2State == 2);
            m_numHumans = (save_struct.player1State == 1 && save_struct.player2State == 1) ? 2 : 1;
        }
        else
        {
            m_playerInfoGameObjects[0].m_playerTypeIconBase.SetActive(false);
            m_playerInfoGameObjects[1].m_playerTypeIconBase.SetActive(false);

            // Only one remote player gets a status request: player 1 if it has a positive ID that
            // is not the local user, otherwise player 2 under the same test.
            if (m_bNetworkInitialized)
            {
                // if either player 1 or player 2 are not the local player, trigger an online status check
                if (m_player1ID > 0 && m_player1ID != m_localPlayerID)
                {
                    m_requestOnlineStatusUserIndex = 0;
                    m_bNeedsOnlineStatusUpdate = true;
                }
                else if (m_player2ID > 0 && m_player2ID != m_localPlayerID)
                {
                    m_requestOnlineStatusUserIndex = 1;
                    m_bNeedsOnlineStatusUpdate = true;
                }
            }
        }

        // Set the data for player 1
        if (m_player1GameObjectsIndex >= 0)
        {
            // Offline slots show names only. Online-style slots also show the rating, cleared when
            // it is 0 or the name is empty, and tint a forfeited player with m_forfeitTextColor.
            m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerText.enabled = true;
            m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerText.text = save_struct.player1Name;
            if (slotType != ESlotType.Active_Offline)
            {
                m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.enabled = true;
                m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.text = save_struct.player1Rating.ToString();
                if (save_struct.player1Rating == 0 || save_struct.player1Name == string.Empty)
                {
                    m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.text = string.Empty;
                }

                if (save_struct.player1State == (int)ENetworkUserState.E_USERSTATE_FORFEIT)
                {
                    m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerText.color = m_forfeitTextColor;
                    m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.color = m_forfeitTextColor;
                }
            }

            // Bit 0 of decisionPlayerFlags marks player 1 as the one to act. The active marker
            // appears only when that player is the local user.
            if ((save_struct.decisionPlayerFlags & 1) == 1)
            {
                if (m_player1ID == m_localPlayerID)
                {
                    m_playerInfoGameObjects[m_player1GameObjectsIndex].m_activePlayerObject.SetActive(true);
                }
            }
        }
        else
        {
            // With no panel for player 1, a matchmaking slot places its opponent placeholder on
            // panel 0 when player 2 sits on panel 1, otherwise on panel 1. currentTurnPlayerIndex
            // is read as the rating range and player1Timer as the expiry in seconds, and then the
            // countdown starts.
            if(slotType == ESlotType.Matchmaking)
			{
                m_matchmakingOpponentGameObjectIndex = (m_player2GameObjectsIndex > 0)? 0 : 1;
                m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerText.enabled = true;
                m_matchmakingRatingDifference = save_struct.currentTurnPlayerIndex;
                m_matchmakingExpireTime = m_matchmakingExpireTimeRemaining = save_struct.player1Timer;
                m_matchmakingTimerCoroutine = StartCoroutine(ProcessMatchmakingExpireTimer());
            }

        }

        // Set the data for player 2
        if (m_player2GameObjectsIndex >= 0)
        {
            m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerText.enabled = true;
            m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerText.text = save_struct.player2Name;
            if (slotType != ESlotType.Active_Offline)
            {
                m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.enabled = true;
                m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.text = save_struct.player2Rating.ToString();
                if (save_struct.player2Rating == 0 || save_struct.player2Name == string.Empty)
                {
                    m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.text = string.Empty;
                }

                if (save_struct.player2State == (int)ENetworkUserState.E_USERSTATE_FORFEIT)
                {
                    m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerText.color = m_forfeitTextColor;
                    m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.color = m_forfeitTextColor;
                }
            }

            // Bit 1 (value 2) plays the same role for player 2.
            if ((save_struct.decisionPlayerFlags & 2) == 2)
            {
                if (m_player2ID == m_localPlayerID)
                {
                    m_playerInfoGameObjects[m_player2GameObjectsIndex].m_activePlayerObject.SetActive(true);
                }
            }

        }

        // When player 1 did get a panel, the placeholder goes on the other one: player 1 on panel
        // 1 puts it on panel 0, and anything else puts it on panel 1. This runs only if the branch
        // above did not set an index.
        if (slotType == ESlotType.Matchmaking && m_matchmakingOpponentGameObjectIndex < 0)
        {
            m_matchmakingOpponentGameObjectIndex = (m_player1GameObjectsIndex > 0) ? 0 : 1;
            m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerText.enabled = true;
            m_matchmakingRatingDifference = save_struct.currentTurnPlayerIndex;
            m_matchmakingExpireTime = m_matchmakingExpireTimeRemaining = save_struct.player1Timer;
            m_matchmakingTimerCoroutine = StartCoroutine(ProcessMatchmakingExpireTimer());
        }


        // useOptionalCards bits 1, 2, 4 and 8 switch the optional cards, first promo pack, second
        // promo pack and alternate space race icons. Scenarios 1, 2 and 3 each select one scenario
        // icon.
        if (m_optionalCardsIcon != null)
        {
            m_optionalCardsIcon.SetActive((save_struct.useOptionalCards & 1) != 0);
        }
        if (m_chineseCivilWarIcon != null)
        {
            m_chineseCivilWarIcon.SetActive(save_struct.scenario == 1);
        }
        if (m_lateWarIcon != null)
        {
            m_lateWarIcon.SetActive(save_struct.scenario == 2);
        }
        if (m_turnZeroIcon != null)
        {
            m_turnZeroIcon.SetActive(save_struct.scenario == 3);
        }
        if (m_promoPackOneIcon != null)
        {
            m_promoPackOneIcon.SetActive((save_struct.useOptionalCards & 2) != 0);
        }
        if (m_promoPackTwoIcon != null)
        {
            m_promoPackTwoIcon.SetActive((save_struct.useOptionalCards & 4) != 0);
        }
        if (m_alternateSpaceRaceIcon != null)
        {
            m_alternateSpaceRaceIcon.SetActive((save_struct.useOptionalCards & 8) != 0);
        }

        InAppPurchaseWrapper iap = null;
        // The purchase component is found by its root object path; when that object is absent, no
        // lock check is done.
        GameObject iapGO =  GameObject.Find("/InAppPurchase Manager");
		if (iapGO != null)
		{
            iap = iapGO.GetComponent<InAppPurchaseWrapper>();
        }


        if (iap != null)
		{
            // Scenario n maps to bit 1 << n, and the locks show when that bit or any used card bit
            // is missing from the available flags. Example: scenario 2 gives 4, and with available
            // scenario flags 3, 4 & 3 is 0, so both locks show.
            uint cs = 1u << save_struct.scenario;

            if (((cs & iap.GetAvailableScenarioFlags()) != cs) ||
                ((save_struct.useOptionalCards & iap.GetAvailableAdditionalCardFlags()) != save_struct.useOptionalCards))
            {
                m_avatarUSA_Lock.SetActive(true);
                m_avatarUSSR_Lock.SetActive(true);
            }

        }

        if (slotType == ESlotType.Active_Offline)
        {
            // Only offline saves record size and version, which are read back through GetDataSize
            // and GetDataVersion.
            m_saveDataSize = save_struct.savedDataSize;
            m_worldDataVersion = save_struct.worldDataVersion;
        }
        else if(slotType == ESlotType.Available)
        {
            // Available games cannot be deleted from this slot. Player 1's indicator shows online
            // when player1Timer is nonzero, without any network query.
            m_deleteButton.interactable = false;
            m_timer.enabled = true;
            m_timer.text = PlayerTimers.GetTimeStringFromSeconds(save_struct.updateTime);

            PlayerOnlineStatus status = (save_struct.player1Timer == 0) 
                ? PlayerOnlineStatus.STATUS_OFFLINE 
                : PlayerOnlineStatus.STATUS_ONLINE;

            OnlineStatusIndicatorsSetActive(m_player1GameObjectsIndex, true);
            UpdatePlayerOnlineStatus(m_player1GameObjectsIndex, status);

        }
        else if (slotType == ESlotType.Matchmaking)
        {
            m_timer.enabled = true;
            m_timer.text = PlayerTimers.GetTimeStringFromSeconds(save_struct.updateTime);
        }
        else if (slotType == ESlotType.Active_Online)
        {
            // The owner is whoever is player 1 in the save, compared against the local ID.
            m_state = (ENetworkGameState)save_struct.gameState;
            m_bOwner = (save_struct.player1ID == m_localPlayerID);

            if (m_state == ENetworkGameState.E_GAMESTATE_STAGING)
            {
                // packedPlayerCount holds the joined players in its low 16 bits and the required
                // players in its high 16 bits. Example: 0x00020001 gives 1 joined of 2 required,
                // so the game is not ready.
                uint joinedPlayers = save_struct.packedPlayerCount & 0x0000FFFF;
                uint requiredPlayers = (save_struct.packedPlayerCount & 0xFFFF0000) >> 16;
                m_bReadyToStart = joinedPlayers >= requiredPlayers;

                // Readiness is then revoked when either seat has ID 0 or a player is still only
                // invited. Player 1's invite is checked before player 2's, and the invited flag is
                // set only when the invited player is the local user.
                if(save_struct.player1ID == 0 || save_struct.player2ID == 0)
				{
                    m_bReadyToStart = false;
                }
                else if (save_struct.player1State == (int)ENetworkUserState.E_USERSTATE_INVITED)
				{
                    m_bReadyToStart = false;
                    if (save_struct.player1ID == m_localPlayerID)
                    {
                        m_bInvited = true;
                    }
                }
                else if (save_struct.player2State == (int)ENetworkUserState.E_USERSTATE_INVITED)
                {
                    m_bReadyToStart = false;
                    if (save_struct.player2ID == m_localPlayerID)
                    {
                        m_bInvited = true;
                    }
				}
                
                // Staging games show the save's updateTime in the timer.
                m_timer.enabled = true;
                m_timer.text = PlayerTimers.GetTimeStringFromSeconds(save_struct.updateTime);
            }
            else if (m_state == ENetworkGameState.E_GAMESTATE_PLAYING)
            {

                // Playing games show the local player's clock, updated from Update, instead of
                // updateTime.
                m_bDisplayPlayerTimers = true;
            }
        }

        if (m_type == ESlotType.Active_Online || m_type == ESlotType.Active_Offline)
        {
            // For online games the turn sits in bits 4 to 7 of roundNumber, so 0x35 gives turn 3.
            // Offline slots always have the OFFLINE state and take the raw roundNumber; online
            // games not in the playing state show no turn text.
            if (m_state == ENetworkGameState.E_GAMESTATE_PLAYING)
            {
                int turn = ((save_struct.roundNumber >> 4) & 0xF);
                UpdateTurnText(turn);
            }
            else if (m_type == ESlotType.Active_Offline)
            {
                int turn = save_struct.roundNumber;
                UpdateTurnText(turn);
            }
        }

        // Runs after m_type, m_state and the flags are final, because the label is built from
        // them.
        UpdateStatusText();

        // The chat icon appears for online games whose read position is behind the last message
        // index.
        m_newChatIcon.SetActive(slotType == ESlotType.Active_Online &&
            TwilightLib.NetworkGetChatPosition(m_GameID) <
            TwilightLib.NetworkGetLastChatMessageIndex(m_GameID));
    }

    // When the game slot is in delete mode, show the overlay
    public void TurnOnDeleteMode(bool bDeleteModeOn)
    {
        // Redraws the label, because delete mode replaces it with the action the delete button
        // would send.
        m_bDeleteMode = bDeleteModeOn;
        UpdateStatusText();
        if (m_deleteOverlay != null)
        {
            m_deleteOverlay.SetActive(bDeleteModeOn);
        }
    }

    // When the game slot in selected mode, show the overlay
    public void TurnOnSelectedMode(bool bSelectModeOn)
    {
        // Null-checked because the selected overlay may be left unassigned.
        if (m_selectedOverlay != null)
        {
            m_selectedOverlay.SetActive(bSelectModeOn);
        }
    }

    // Updates the game state text for this game
    void UpdateTurnText(int turnNumber)
    {
        m_turnText.enabled = true;
        // Turns 0 and 15 both read as Setup; any other value shows as Turn N.
        m_turnText.text = (turnNumber == 15 || turnNumber == 0) ? "Setup" : "Turn " + turnNumber.ToString();
    }

    // Updates the round text for this game
    void UpdateRoundText(int turnNumber, int roundNumber, int currentTurnPlayerIndex)
    {
        m_roundText.enabled = true;
        // Turn 15 shows only the side to act. Otherwise the low 4 bits of roundNumber are the
        // action round, so 0x23 gives AR3 and 0 shows Headline. A currentTurnPlayerIndex of 1
        // means USSR; any other value means US.
        if (turnNumber != 15)
        {
            int actionRound = roundNumber & 0xF;

            // AR 0 is the headline phase, turn them in the review phase indicator
            if (actionRound > 0)
            {
                m_roundText.text = "AR" + actionRound.ToString() + ": " + ((currentTurnPlayerIndex == 1) ? "USSR" : "US");
            }
            else
            {
                m_roundText.text = "Headline";
            }
        }
        else
        {
            m_roundText.text = ((currentTurnPlayerIndex == 1) ? "USSR" : "US");
        }
    }

    // Fills in the main body of the text line for this game
    void UpdateStatusText()
    {
        // The label comes from slot type, delete mode, game state and the owner, ready and invited
        // flags. For online staging games, an invite overrides the ready texts. An online game
        // that matches no inner branch keeps the initial MATCHMAKING label.
        m_gameIDText.enabled = true;
        if (m_type == ESlotType.Available)
        {
            m_gameIDText.text = "(#" + m_GameID.ToString() + ") - JOIN GAME";
        }
        else if(m_type == ESlotType.Matchmaking)
		{
            if(m_bDeleteMode)
			{
                m_gameIDText.text = "(#" + m_GameID.ToString() + ") - DELETE MATCHMAKING";
            }
            else
			{
                m_gameIDText.text = "QUICK MATCH REQUEST";
            }
        }
        else if (m_type == ESlotType.Active_Online)
        {
            m_gameIDText.text = "(#" + m_GameID.ToString() + ") - MATCHMAKING";
            if (m_bDeleteMode)
            {
                if (m_state == ENetworkGameState.E_GAMESTATE_STAGING)
                {
                    if (m_bOwner)
                    {
                        m_gameIDText.text = "(#" + m_GameID.ToString() + ") - DELETE";
                    }
                    else
                    {
                        m_gameIDText.text = "(#" + m_GameID.ToString() + ") - WITHDRAW";
                    }
                }
                else if (m_state != ENetworkGameState.E_GAMESTATE_COMPLETED)
                {
                    m_gameIDText.text = "(#" + m_GameID.ToString() + ") - FORFEIT";
                }
            }
            else
            {
                if (m_state == ENetworkGameState.E_GAMESTATE_STAGING)
                {
                    m_gameIDText.text = "(#" + m_GameID.ToString() + ") - WAITING FOR PLAYER";
                    if (m_bReadyToStart)
                    {
                        if (m_bOwner)
                        {
                            m_gameIDText.text = "(#" + m_GameID.ToString() + ") - LAUNCH GAME!";
                        }
                        else
                        {
                            m_gameIDText.text = "(#" + m_GameID.ToString() + ") - WAITING FOR HOST";
                        }
                    }
                    if(m_bInvited)
					{
                        m_gameIDText.text = "(#" + m_GameID.ToString() + ") - ACCEPT INVITE";
                    }
                }
                else if (m_state == ENetworkGameState.E_GAMESTATE_PLAYING)
                {
                    m_gameIDText.text = "(#" + m_GameID.ToString() + ")";
                }
                else if (m_state == ENetworkGameState.E_GAMESTATE_COMPLETED)
                {
                    m_gameIDText.text = "(#" + m_GameID.ToString() + ") - GAME COMPLETED";
                }
            }
        }
        else if (m_type == ESlotType.Active_Offline)
        {
            m_gameIDText.text = "";
        }
		else
		{
            // Reached only when m_type holds a value outside the four named slot types.
            m_gameIDText.text = "Have a nice day.";
        }
    }

    // Given an integer with a flag value of a player side, return the member of the gameObject array of that side
    int GetPlayerGameObjectIndex(PlayerSide side)
    {
        // Any side other than US or USSR, including unknown, returns -1 so callers can tell the
        // side is unassigned.
        int index = -1;
        switch(side)
        {
            case PlayerSide.E_PLAYERSIDE_USSR:
                index = 1;
                break;
            case PlayerSide.E_PLAYERSIDE_US:
                index = 0;
                break;
        }

        return index;
    }

    void OnlineStatusIndicatorsSetActive(int playerGameObjectIndex, bool bActive)
    {
        // Shows or hides the whole online indicator group for one panel; UpdatePlayerOnlineStatus
        // picks which indicator inside it is active.
        m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusIndicatorRoot.SetActive(bActive);
    }

    void UpdatePlayerOnlineStatus(int playerGameObjectIndex, PlayerOnlineStatus status)
    {

        // Exactly one of the three indicators is left active, and away counts as online. Any other
        // status value leaves the indicators as they were.
        switch(status)
        {
            case PlayerOnlineStatus.STATUS_OFFLINE:
                {
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOffline.SetActive(true);
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOnline.SetActive(false);
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusUnknown.SetActive(false);
                }
                break;

            case PlayerOnlineStatus.STATUS_AWAY:
            case PlayerOnlineStatus.STATUS_ONLINE:
                {
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOffline.SetActive(false);
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOnline.SetActive(true);
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusUnknown.SetActive(false);
                }
                break;
            case PlayerOnlineStatus.STATUS_UNKNOWN:
                {
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOffline.SetActive(false);
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOnline.SetActive(false);
                    m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusUnknown.SetActive(true);
                }
                break;
        }
    }

    // Load the latest copy of player timer data (if you have it) and show the local player's clock
    // for the current game
    void UpdatePlayerTimers()
    {
        // Only the local user's entry among the game's timers is used. At 24 hours or more it
        // shows days and hours, so 50 hours reads 2d 2h; below that it shows zero-padded HH:MM:SS.
        // With no matching entry, the timer text stays unchanged.
        GamePlayerTimer[] timers = Network.GetGamePlayerTimers(m_GameID);
        foreach (GamePlayerTimer t in timers)
        {
            if (t.userID == m_localPlayerID)
            {
                if(t.timerHours >= 24)
				{
                    int days = t.timerHours / 24;
                    int hours = t.timerHours - (days * 24);

                    m_timer.text = days.ToString() + "d " + hours.ToString() + "h";
                }
				else
				{
                    m_timer.text = t.timerHours.ToString().PadLeft(2, '0') + ":"
                        + t.timerMinutes.ToString().PadLeft(2, '0') + ":"
                        + t.timerSeconds.ToString().PadLeft(2, '0');
                }
                m_timer.enabled = true;
            }
        }
    }

    /// <summary>
    /// A rating difference of 0 or less reads as Any. The expiry string is written into the rating
    /// field of the opponent panel, and that field is enabled here.
    /// </summary>
    void UpdateMatchmakingTimer()
    {
        // update the player match ratings
        string ratingText = "Rating: " + ((m_matchmakingRatingDifference > 0) ? "+/-" + m_matchmakingRatingDifference.ToString() : "Any");
        string timeText = "Expires: " + GetTimeStringFromSeconds(m_matchmakingExpireTimeRemaining);

        m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerText.text = ratingText;
        m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerRating.enabled = true;
        m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerRating.text = timeText;
    }

    IEnumerator ProcessMatchmakingExpireTimer()
    {
        // Sums Time.time deltas frame by frame and truncates the total to whole seconds; for
        // example, expire 300 after 12.7 s elapsed gives 288 remaining. The loop ends once the
        // elapsed seconds reach the expire value. The final line sets the remaining time to 0
        // however the loop ends, including when it starts at 0.
        float accumulatedTime = 0;
        float previousTime = Time.time;
        while(m_matchmakingExpireTimeRemaining > 0)
        {
            float currentTime = Time.time;
            accumulatedTime += currentTime - previousTime;
            previousTime = currentTime;

            m_matchmakingExpireTimeRemaining = m_matchmakingExpireTime - (uint)accumulatedTime;
            if((uint)accumulatedTime >= m_matchmakingExpireTime)
			{
                // done
                break;
            }

            // Waits for the end of the frame, so the remaining time changes at most once per
            // rendered frame.
            yield return new WaitForEndOfFrame();
        }

        m_matchmakingExpireTimeRemaining = 0;
    }

    string GetTimeStringFromSeconds(uint timeInSeconds)
    {
        // Splits the total into hours, minutes and seconds. Example: 3725 gives 01:02:05, while
        // 90000 is 25 hours and shows as 1d 1h, dropping minutes and seconds.
        uint seconds = timeInSeconds % 60;
        uint minutes = timeInSeconds / 60;

        uint hours = minutes / 60;
        minutes %= 60;

        string timeString; 
        // HACK to shove days into this
        if (hours >= 24)
        {
            uint days = hours / 24;
            uint hoursInner = hours - (days * 24);

            timeString = days.ToString() + "d " + hoursInner.ToString() + "h";
        }
        else
        {
            timeString = hours.ToString().PadLeft(2, '0') + ":"
                + minutes.ToString().PadLeft(2, '0') + ":"
                + seconds.ToString().PadLeft(2, '0');
        }

        return timeString;
    }

}
