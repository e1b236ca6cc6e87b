/*
 * Fills one player's HUD panel with the name, avatar, hand size, China card icon, online status,
 * and either an AI-thinking gauge or a turn timer. All per-player data comes from TwilightLib
 * calls that write into one pinned 256-byte buffer, which is then marshalled into the matching
 * struct. Until the game world supplies a valid player ID, Update retries Initialize on every
 * frame and, if m_playerIDOverride is set, shows that player's name, timer, status and hand
 * instead. SetIsUSADisplay clears the initialized flag, so the next frame rereads the player and
 * sets the avatar side again.
 */
using System;
using System.Runtime.InteropServices;
using TMPro;
using VoxelBusters.CoreLibrary;
using VoxelBusters.EssentialKit;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

public class HUD_PlayerDisplay : MonoBehaviour
{
    /// <summary>
    /// Capacity passed to every native call that writes into m_dataBuffer; each result struct is
    /// read back from that buffer.
    /// </summary>
    public const int    k_maxDataSize = 256;

    public TwilightStruggle            m_twilightStruggle;
    /// <summary>
    /// Index into the world's player ID table, and also cast to EPlayer to decide whether this
    /// panel belongs to the local player.
    /// </summary>
    public int                         m_PlayerIndex;

    public Color                       m_OnlineStatusColor;
    public Color                       m_OfflineStatusColor;
    public Color                       m_AwayStatusColor;
    public Color                       m_UnknownStatusColor;
    public Color                       m_ChinaCardFacedownColor;
    /// <summary>
    /// -1 means no override; any other ID is shown only while the panel is uninitialized.
    /// </summary>
    public int                         m_playerIDOverride = -1;

    public TMP_Text m_PlayerNameText;
    public TMP_Text m_HandSizeText;
    public TMP_Text m_TimerText;

    public UnityEngine.UI.Image m_OnlineIndicator;
    public UnityEngine.UI.Image m_ChinaCardIcon;
    public UnityEngine.UI.Image m_banner;
    public UnityEngine.UI.Image m_AI_WaitIcon;

    public Avatar_UI m_avatar;
    public UIP_ProfilePopup m_profilePopup;

    /// <summary>
    /// One shared buffer is reused for every native query, so each result has to be marshalled
    /// before the next call writes over it.
    /// </summary>
    private byte[]    m_dataBuffer;
    private GCHandle  m_hDataBuffer;
    private IntPtr    m_bufPtr;  // used for native memory marshalling

    private int       m_playerId;
    private bool      m_bIsOnlineGame;
    private bool      m_bInitialized;
    private bool      m_bIsLocalPlayer;
    private bool      m_bIsUSA;

    void Awake()
    {
        m_dataBuffer = new byte[k_maxDataSize];

        // Pinning keeps the array at a fixed address so m_bufPtr stays valid while native code
        // writes into it; the handle is released in OnDestroy.
        m_hDataBuffer = GCHandle.Alloc(m_dataBuffer, GCHandleType.Pinned);

        m_bufPtr = m_hDataBuffer.AddrOfPinnedObject();
    }

    void OnDestroy()
    {
        m_hDataBuffer.Free();
    }

    // Start is called before the first frame update
    void Start()
    {
        m_bInitialized = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bInitialized == false)
        {
            Initialize();
            if (m_bInitialized == false)
            {
                // Fallback display while no real player ID is available: the override ID drives
                // name, timer, status and hand, and the avatar is not touched.
                if (m_playerIDOverride != -1)
                {
                    SetPlayerNameOverride();
                    if (m_bIsOnlineGame == true)
                    {
                        UpdatePlayerOnlineTimerOverride();
                        if ( m_bIsLocalPlayer == false )
                        {
                            UpdatePlayerOnlineStatusOverride();
                        }
                        UpdateHandDisplay(m_playerIDOverride);
                    }
                }
            }
        }

        // Set on every frame, so it overrides the banner.enabled = true that Initialize sets.
        m_banner.enabled = !m_twilightStruggle.m_bHideSuperpowerBanners;

        if (m_bInitialized)
        {
            if (m_bIsOnlineGame == false)
            {
                UpdatePlayerAIState();
            }
            else
            {
                UpdatePlayerOnlineTimer();
                if (m_bIsLocalPlayer == false)
                {
                    UpdatePlayerOnlineStatus();
                }
            }

            UpdateHandDisplay(m_playerId);
        }
    }

    public void SetIsUSADisplay(bool bIsUSA)
    {
        m_bIsUSA = bIsUSA;
        m_bInitialized = false;
    }

    /// <summary>
    /// Opens the profile popup only for an initialized online game; it is ignored in offline games.
    /// </summary>
    public void OnAvatarPressed()
    {
        if ( m_bInitialized == true )
        {
            if (m_bIsOnlineGame == true)
            {
                m_profilePopup.gameObject.SetActive(true);
                m_profilePopup.DisplayPlayerProfile((UInt32)m_playerId);
            }
        }
    }

    void Initialize()
    {
        if ( m_twilightStruggle.m_GameWorld != null )
        {
            // A world can exist before seats are filled; an ID of -1 returns early and leaves
            // m_bInitialized false so the next frame tries again.
            m_playerId = m_twilightStruggle.m_GameWorld.m_PlayerID[m_PlayerIndex];
            m_bIsOnlineGame = TwilightLib.GetIsOnlineGame();
            if (m_playerId == -1)
            {
                return;
            }

            m_banner.enabled = true;

            m_bIsLocalPlayer = (GameWorld.m_LocalPlayerSuperpower == (EPlayer)m_PlayerIndex);
            // The status dot is shown only for the remote player in an online game.
            if(m_bIsOnlineGame == false || m_bIsLocalPlayer == true)
            {
                m_OnlineIndicator.enabled = false;
            }
            else
            {
                m_OnlineIndicator.enabled = true;
            }

            // Set before SetPlayerInfo so Update's per-frame branches run from the next frame on.
            m_bInitialized = true;
            SetPlayerInfo();
        }
    }

    void SetPlayerInfo()
    {
        TwilightLib.GetGamePlayerInfo(m_playerId, m_bufPtr, k_maxDataSize);
        GamePlayerInfo playerInfo = (GamePlayerInfo)Marshal.PtrToStructure(m_bufPtr, typeof(GamePlayerInfo));

        m_PlayerNameText.text = playerInfo.displayName;
        // The US display takes avatarIndex1 and the USSR display takes avatarIndex0 from the same
        // player record.
        m_avatar.SetAvatar(m_bIsUSA ? playerInfo.avatarIndex1 : playerInfo.avatarIndex0);
        // A nonzero forfeit value turns the name red; otherwise it is white.
        if (playerInfo.forfeit == 0)
        {
            m_PlayerNameText.color = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            m_PlayerNameText.color = new Color(1.0f, 0.0f, 0.0f);
        }
    }
    
    /// <summary>
    /// Unlike SetPlayerInfo, this sets only the name and colour for the override ID and leaves the
    /// avatar unchanged.
    /// </summary>
    public void SetPlayerNameOverride()
    {
        TwilightLib.GetGamePlayerInfo(m_playerIDOverride, m_bufPtr, k_maxDataSize);
        GamePlayerInfo playerInfo = (GamePlayerInfo)Marshal.PtrToStructure(m_bufPtr, typeof(GamePlayerInfo));

        m_PlayerNameText.text = playerInfo.displayName;
        if (playerInfo.forfeit == 0)
        {
            m_PlayerNameText.color = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            m_PlayerNameText.color = new Color(1.0f, 0.0f, 0.0f);
        }
    }

    void UpdatePlayerAIState()
    {
        TwilightLib.GetGamePlayerAIState(m_playerId, m_bufPtr, k_maxDataSize);
        GamePlayerAIState aiState = (GamePlayerAIState)Marshal.PtrToStructure(m_bufPtr, typeof(GamePlayerAIState));
        if (aiState.isAIThinking == 1)
        {
            m_AI_WaitIcon.gameObject.SetActive(true);
            // The gauge empties as thinking progresses: 25 percent gives a fill of 0.75 and 100
            // percent gives 0.
            m_AI_WaitIcon.fillAmount = 1.0f - aiState.aiThinkingPercentage / 100.0f;
            m_TimerText.text = "";
        }
        else
        {
            m_AI_WaitIcon.gameObject.SetActive(false);
            m_TimerText.text = "";
        }
    }

    void UpdatePlayerOnlineTimer()
    {
        TwilightLib.GetGamePlayerTimer(m_playerId, m_bufPtr, k_maxDataSize);
        GamePlayerTimer gameTimer = (GamePlayerTimer)Marshal.PtrToStructure(m_bufPtr, typeof(GamePlayerTimer));

        m_AI_WaitIcon.gameObject.SetActive(false);
        // From 24 hours up the timer shows days and hours and drops minutes and seconds; for
        // example, 50 hours gives "2d 2h".
        if (gameTimer.timerHours >= 24)
        {
            int iDays = gameTimer.timerHours / 24;
            int iRemainingHours = gameTimer.timerHours - (iDays * 24);
            m_TimerText.text = iDays.ToString() + "d " + iRemainingHours.ToString() + "h";
        }
        else
        {
            // Under a day, each field is zero-padded to two digits; for example, 5 h 7 m 3 s gives
            // "05:07:03".
            m_TimerText.text = gameTimer.timerHours.ToString().PadLeft(2, '0') + ":" + gameTimer.timerMinutes.ToString().PadLeft(2, '0') + ":" + gameTimer.timerSeconds.ToString().PadLeft(2, '0');
        }
    }
    /// <summary>
    /// Same formatting as UpdatePlayerOnlineTimer for the override ID, but it does not hide the AI
    /// wait icon.
    /// </summary>
    public void UpdatePlayerOnlineTimerOverride()
    {
        TwilightLib.GetGamePlayerTimer(m_playerIDOverride, m_bufPtr, k_maxDataSize);
        GamePlayerTimer gameTimer = (GamePlayerTimer)Marshal.PtrToStructure(m_bufPtr, typeof(GamePlayerTimer));
        if (gameTimer.timerHours >= 24)
        {
            int iDays = gameTimer.timerHours / 24;
            int iRemainingHours = gameTimer.timerHours - (iDays * 24);
            m_TimerText.text = iDays.ToString() + "d " + iRemainingHours.ToString() + "h";
        }
        else
        {
            m_TimerText.text = gameTimer.timerHours.ToString().PadLeft(2, '0') + ":" + gameTimer.timerMinutes.ToString().PadLeft(2, '0') + ":" + gameTimer.timerSeconds.ToString().PadLeft(2, '0');
        }
    }

    public void UpdatePlayerOnlineStatus()
    {
        eNetworkUsersPlayerOnlineStatus iStatus = (eNetworkUsersPlayerOnlineStatus)TwilightLib.NetworkGetUserOnlineStatus((uint)m_playerId);

        // A status value that matches none of the four cases keeps the previous indicator colour.
        if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_UNKNOWN)
        {
            m_OnlineIndicator.color = m_UnknownStatusColor;
        }
        else if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_OFFLINE)
        {
            m_OnlineIndicator.color = m_OfflineStatusColor;
        }
        else if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_AWAY)
        {
            m_OnlineIndicator.color = m_AwayStatusColor;
        }
        else if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_ACTIVE)
        {
            m_OnlineIndicator.color = m_OnlineStatusColor;
        }
    }

    public void UpdatePlayerOnlineStatusOverride()
    {
        eNetworkUsersPlayerOnlineStatus iStatus = (eNetworkUsersPlayerOnlineStatus)TwilightLib.NetworkGetUserOnlineStatus((uint)m_playerIDOverride);

        if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_UNKNOWN)
        {
            m_OnlineIndicator.color = m_UnknownStatusColor;
        }
        else if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_OFFLINE)
        {
            m_OnlineIndicator.color = m_OfflineStatusColor;
        }
        else if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_AWAY)
        {
            m_OnlineIndicator.color = m_AwayStatusColor;
        }
        else if (iStatus == eNetworkUsersPlayerOnlineStatus.E_NETWORKUSERSPLAYERONLINESTATUS_ACTIVE)
        {
            m_OnlineIndicator.color = m_OnlineStatusColor;
        }
    }

    void UpdateHandDisplay(int playerId)
    {
        TwilightLib.GetGamePlayerHandState(playerId, m_bufPtr, k_maxDataSize);
        GamePlayerHandState handState = (GamePlayerHandState)Marshal.PtrToStructure(m_bufPtr, typeof(GamePlayerHandState));
     
        m_HandSizeText.text = handState.handCardCount.ToString();

        // Face-up takes precedence over face-down: it shows the icon in white, face-down uses the
        // configured tint, and neither hides the icon.
        if (handState.chinaCardFaceUp == 1)
        {
            m_ChinaCardIcon.enabled = true;
            m_ChinaCardIcon.color = Color.white;
        }
        else if (handState.chinaCardFaceDown == 1)
        {
            m_ChinaCardIcon.enabled = true;
            m_ChinaCardIcon.color = m_ChinaCardFacedownColor;
        }
        else 
        {
            m_ChinaCardIcon.enabled = false;
        }
    }
}
