/*
 * Drives the offline "create game" screen: it restores saved choices from PlayerPrefs when the
 * menu opens, keeps the labels, popups, avatars and player-type icons in step as toggles, the
 * slider and the seat buttons change, and saves the choices when the menu closes or a game starts.
 * CreateGame turns the current state into a GameParameters value and two AppPlayerData entries,
 * rejects content that the purchase wrapper does not report as available, and hands everything to
 * TwilightLib.StartGame. The seat types, the two seat profiles and the sides method are shared by
 * the handlers and read back by CreateGame. Start must run before the first RetreiveSettings,
 * because that method assigns the AI profile that Start creates.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UI_OfflineCreateGame : MonoBehaviour
{
    /// <summary>
    /// Indicator objects for one seat. UpdateSidesLabel shows one of the four avatar nodes for
    /// sides methods 0 to 2, and UpdatePlayerTypeIcons shows one of the three type nodes for seat
    /// types 0 to 2.
    /// </summary>
    [Serializable]
    public struct PlayerNodes
    {
        public GameObject avatarUS;
        public GameObject avatarUSSR;
        public GameObject avatarBid;
        public GameObject avatarRandom;
        public GameObject playerTypeHuman;
        public GameObject playerTypeAI_Easy;
        public GameObject playerTypeAI_Hard;
    }

    public Toggle m_optionalCards;
    public Toggle m_debugLateWar;
    public Toggle m_chineseCivilWar;
    public Toggle m_turnZero;
    public Toggle m_StandardGame;
    public Toggle m_promoPackOne;
    public Toggle m_promoPackTwo;
    public Toggle m_alternateSpaceRace;

    public TMP_Text m_GameTypeText;
    public TMP_Text m_GameTypePopupText;
    public GameObject m_gameTypePopup;

    public Toggle m_sidesStandard;
    public Toggle m_sidesRandom;
    public TMP_Text m_SidesLabel;
    public TMP_Text m_SidesLabelPopup;
    public GameObject m_sidesPopup;
    /// <summary>
    /// Sides method: 0 is standard sides, 1 is random sides, and 2 shows the bid nodes and zeroes
    /// the influence display. CreateGame passes it on as 1 + this value, so 2 becomes 3.
    /// </summary>
    int m_ChooseSidesMethod;

    /// <summary>
    /// The value is truncated to an int. A positive value is extra influence for the USA and a
    /// negative value is extra influence for the USSR.
    /// </summary>
    public Slider m_AdditionalInfluence;
    public TMP_Text m_AdditionalInfluenceLabelUSA;
    public TMP_Text m_AdditionalInfluenceLabelUSSR;

    public TMP_Text m_Player1Name;
    public TMP_Text m_Player2Name;

    public Avatar_UI        m_Player1Avatar;
    public Avatar_UI        m_Player2Avatar;
    public Button           m_Player1AvatarButton;
    public Button           m_Player2AvatarButton;

    public GameObject m_Player1AvatarButtonText;
    public GameObject m_Player2AvatarButtonText;

    public PlayerNodes m_player1Nodes;
    public PlayerNodes m_player2Nodes;

    public GameObject m_additionalInfluenceBaseUSA;
    public GameObject m_additionalInfluenceBaseUSSR;
    public GameObject m_additionalInfluenceSliderBase;

    public GameObject m_promoPackOneLock;
    public GameObject m_promoPackTwoLock;
    public GameObject m_alternateSpaceRaceLock;
    public GameObject m_turnZeroLock;

    public UI_AvatarSelect m_avatarSelectScreen;

    ProfileManager          m_offlineProfileManager;
    /// <summary>
    /// Seat type: 0 is human, 1 is easy AI and 2 is hard AI, matching the playerType and
    /// aiDifficultyLevel mapping in CreateGame. The seat buttons only cycle between 0 and 1, so 2
    /// can only come from stored prefs.
    /// </summary>
    int                     m_PlayerLType;
    /// <summary>
    /// Starts at 1 so the right seat is an AI until saved settings are loaded.
    /// </summary>
    int                     m_PlayerRType = 1;
	/// <summary>
	/// Set when the avatar picker opens. The next OnEnterMenu then only refreshes names and avatars
	/// instead of reloading prefs, which would overwrite the current seats and options.
	/// </summary>
	bool                    m_bIgnoreRetrieveSettings;

    /// <summary>
    /// Shared instances that OnPlayerLPressed and OnPlayerRPressed compare by reference, so they
    /// must be the same objects that were assigned to the seats.
    /// </summary>
    ProfileManager.OfflineProfileEntry m_AIprofile;
    ProfileManager.OfflineProfileEntry m_GenericProfile;

    /// <summary>
    /// Each seat profile is one of the two shared instances above or the profile manager's current
    /// profile, and both seats can refer to the same object.
    /// </summary>
    ProfileManager.OfflineProfileEntry m_profile1;
    ProfileManager.OfflineProfileEntry m_profile2;

    InAppPurchaseWrapper m_InAppPurchase;

    /// <summary>
    /// If no "/InAppPurchase Manager" object is found, m_InAppPurchase stays null and every
    /// purchase check in this class is skipped.
    /// </summary>
    void Start ()
    {
        if(m_InAppPurchase == null)
        {
            GameObject iap = GameObject.Find("/InAppPurchase Manager");
            if(iap != null)
            {
                m_InAppPurchase = iap.GetComponent<InAppPurchaseWrapper>();
            }
        }
        
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        // The AI and generic profiles both use avatar 1 for the USSR and avatar 2 for the USA.
        m_AIprofile = new ProfileManager.OfflineProfileEntry();
        m_AIprofile.name = "AI Player";
        m_AIprofile.avatarIndex_USSR = 1;
        m_AIprofile.avatarIndex_USA = 2;
        m_GenericProfile = new ProfileManager.OfflineProfileEntry();
        m_GenericProfile.name = "Player";
        m_GenericProfile.avatarIndex_USSR = 1;
        m_GenericProfile.avatarIndex_USA = 2;
    }

    /// <summary>
    /// The steps run in this order: look up the profile manager, load or refresh the settings,
    /// clear the flag, apply the sides choice, update the icons, then lock unpurchased content.
    /// </summary>
    public void OnEnterMenu()
    {
        if(m_offlineProfileManager == null)
        {
            // The lookup runs only once. The found component is cached for later calls.
            GameObject ScreenManager = GameObject.Find("/ScreenManager");
            m_offlineProfileManager = ScreenManager.GetComponent<ProfileManager>();
        }

        if(!m_bIgnoreRetrieveSettings)
        {          
            RetreiveSettings();
        }
        else
        {
            SetNames();
        }
	    // The flag is cleared here, so skipping the reload only applies to the first menu entry
	    // after the avatar picker.
	    m_bIgnoreRetrieveSettings = false;
        
        OnChooseSide();
        UpdatePlayerTypeIcons();

        m_gameTypePopup.SetActive(false);

        if(m_InAppPurchase != null)
        {
            // Bit 8 of the scenario flags is the same bit CreateGame tests for Turn Zero (1 << 3).
            // A toggle that is not interactable shows its lock object. Note that each lock object
            // is accessed whenever its toggle exists.
            uint flags = m_InAppPurchase.GetAvailableScenarioFlags();
            if (m_turnZero != null)
            {
                m_turnZero.interactable = ((flags & 8u) != 0);
                m_turnZeroLock.SetActive(!m_turnZero.interactable);
            }

            // The card bits 2, 4 and 8 match the bits CreateGame sets for promo pack one, promo
            // pack two and the alternate space race.
            flags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if (m_promoPackOne != null)
            {
                m_promoPackOne.interactable = ((flags & 2u) != 0);
                m_promoPackOneLock.SetActive(!m_promoPackOne.interactable);
            }
            if (m_promoPackTwo != null)
            {
                m_promoPackTwo.interactable = ((flags & 4u) != 0);
                m_promoPackTwoLock.SetActive(!m_promoPackTwo.interactable);
            }
            if (m_alternateSpaceRace != null)
            {
                m_alternateSpaceRace.interactable = ((flags & 8u) != 0);
                m_alternateSpaceRaceLock.SetActive(!m_alternateSpaceRace.interactable);
            }
        }
    }

    /// <summary>
    /// Settings are stored whatever the value of bUnderPopup.
    /// </summary>
    public void OnExitMenu(bool bUnderPopup)
    {
        StoreSettings();
    }

    /// <summary>
    /// A sides method outside 0 to 2 leaves every node as it was. The influence labels are
    /// refreshed in all cases, because method 2 forces both to zero.
    /// </summary>
    void UpdateSidesLabel ()
    {
        switch(m_ChooseSidesMethod)
        {
            case 0:
            {
                m_player1Nodes.avatarUS.SetActive(true);
                m_player1Nodes.avatarUSSR.SetActive(false);
                m_player1Nodes.avatarBid.SetActive(false);
                m_player1Nodes.avatarRandom.SetActive(false);

                m_player2Nodes.avatarUS.SetActive(false);
                m_player2Nodes.avatarUSSR.SetActive(true);
                m_player2Nodes.avatarBid.SetActive(false);
                m_player2Nodes.avatarRandom.SetActive(false);

                m_additionalInfluenceSliderBase.SetActive(true);
            }
            break;

            case 1:
            {
                m_player1Nodes.avatarUS.SetActive(false);
                m_player1Nodes.avatarUSSR.SetActive(false);
                m_player1Nodes.avatarBid.SetActive(false);
                m_player1Nodes.avatarRandom.SetActive(true);

                m_player2Nodes.avatarUS.SetActive(false);
                m_player2Nodes.avatarUSSR.SetActive(false);
                m_player2Nodes.avatarBid.SetActive(false);
                m_player2Nodes.avatarRandom.SetActive(true);

                m_additionalInfluenceSliderBase.SetActive(true);
            }
            break;

            case 2:
            {
                m_player1Nodes.avatarUS.SetActive(false);
                m_player1Nodes.avatarUSSR.SetActive(false);
                m_player1Nodes.avatarBid.SetActive(true);
                m_player1Nodes.avatarRandom.SetActive(false);

                m_player2Nodes.avatarUS.SetActive(false);
                m_player2Nodes.avatarUSSR.SetActive(false);
                m_player2Nodes.avatarBid.SetActive(true);
                m_player2Nodes.avatarRandom.SetActive(false);

                m_additionalInfluenceSliderBase.SetActive(false);
            }
            break;
        }

        OnAdditionalInfluenceChanged();
    }

    /// <summary>
    /// When both toggles are on, random wins because it is checked second, and the popup stays
    /// open. When neither is on, the label and method keep their previous values and the popup also
    /// stays open.
    /// </summary>
    public void OnChooseSide()
    {
        int numSelected = 0;
        if (m_sidesStandard.isOn)
        {
            m_SidesLabel.text = "Choose Sides";
            m_ChooseSidesMethod = 0;
            numSelected++;
        }
        if (m_sidesRandom.isOn)
        {
            m_SidesLabel.text = "Random Sides";
            m_ChooseSidesMethod = 1;
            numSelected++;
        }
        m_SidesLabelPopup.text = m_SidesLabel.text;

        // The popup closes only when exactly one sides option is selected.
        if(numSelected == 1)
        {
            m_sidesPopup.SetActive(false);
        }

        UpdateSidesLabel();
    }

    /// <summary>
    /// The label takes the last selected toggle in checking order. So Standard overrides Turn Zero,
    /// which overrides Late War, which overrides Chinese Civil War. With nothing selected, the
    /// previous text stays and the popup remains open.
    /// </summary>
    public void OnGameTypeChanged()
    {
        int numSelected = 0;
        if (m_chineseCivilWar != null)
        {
            if(m_chineseCivilWar.isOn)
            {
				m_GameTypeText.text = "Chinese Civil War";
                numSelected ++;
            }
        }
        if (m_debugLateWar != null)
        {
            if(m_debugLateWar.isOn)
            {
                m_GameTypeText.text = "Late War";
                numSelected ++;
            }
        }
        if (m_turnZero != null)
        {
            if(m_turnZero.isOn)
            {
                m_GameTypeText.text = "Turn Zero";
                numSelected ++;
            }
        }
        if (m_StandardGame != null)
        {
            if(m_StandardGame.isOn)
            {
                m_GameTypeText.text = "Standard Game";
                numSelected ++;
            }
        }
        m_GameTypePopupText.text = m_GameTypeText.text;

        if(numSelected == 1)
        {
            m_gameTypePopup.SetActive(false);
        }
    }

    /// <summary>
    /// Each icon is shown only when the seat type equals its value. A type outside 0 to 2 hides all
    /// three icons.
    /// </summary>
    void UpdatePlayerTypeIcons ()
    {
        m_player1Nodes.playerTypeHuman.SetActive(m_PlayerLType == 0);
        m_player1Nodes.playerTypeAI_Easy.SetActive(m_PlayerLType == 1);
        m_player1Nodes.playerTypeAI_Hard.SetActive(m_PlayerLType == 2);

        m_player2Nodes.playerTypeHuman.SetActive(m_PlayerRType == 0);
        m_player2Nodes.playerTypeAI_Easy.SetActive(m_PlayerRType == 1);
        m_player2Nodes.playerTypeAI_Hard.SetActive(m_PlayerRType == 2);
    }

    public void OnAvatarSelectPressed(bool bIsRightPlayer)
    {
        // Passes the profile shown on the chosen seat to the picker. That may be one of the shared
        // AI or generic instances.
        m_avatarSelectScreen.SetProfile(bIsRightPlayer ? m_profile2 : m_profile1);

		m_bIgnoreRetrieveSettings = true;
    }

    /// <summary>
    /// The left type cycles 0 → 1 → 0, and a stored 2 becomes 1 because (2 + 1) % 2 is 1. For
    /// example, with L=0 and R=1, pressing gives L=1, so both are AI: R is set to 0 and the
    /// profiles are swapped. The human's profile moves to the right seat and the AI profile to the
    /// left.
    /// </summary>
    public void OnPlayerLPressed ()
    {
        m_PlayerLType = (m_PlayerLType + 1) % 2;

        if(m_PlayerLType != 0 && m_PlayerRType != 0)
        {      
            m_PlayerRType = 0;
            SwapNames();
        }
        else
        {
            // Left turns AI while right is human: if the right seat only has the generic profile,
            // it takes over the left seat's profile before the left gets the AI profile. Left
            // turns human: it gets the generic profile.
            if(m_PlayerLType != 0)
            {                
                if(m_profile2 == m_GenericProfile)
                {
                    m_profile2 = m_profile1;
                }
                m_profile1 = m_AIprofile;
            }
            else
            {
                m_profile1 = m_GenericProfile;
            }
            SetNames();
        }

        UpdatePlayerTypeIcons();
    }

    /// <summary>
    /// Mirror of OnPlayerLPressed for the right seat. If both seats end up as AI, the left is
    /// forced back to human and the profiles are swapped.
    /// </summary>
    public void OnPlayerRPressed ()
    {
        m_PlayerRType = (m_PlayerRType + 1) % 2;

        if(m_PlayerLType != 0 && m_PlayerRType != 0)
        {
            m_PlayerLType = 0;
            SwapNames();
        }
        else
        {
            if(m_PlayerRType != 0)
            {
                if(m_profile1 == m_GenericProfile)
                {
                    m_profile1 = m_profile2;
                }
                m_profile2 = m_AIprofile;
            }
            else
            {
                m_profile2 = m_GenericProfile;
            }
            SetNames();
        }
        UpdatePlayerTypeIcons();
    }

    /// <summary>
    /// Swaps only the profile references and refreshes the display. The seat types are changed by
    /// the caller.
    /// </summary>
    void SwapNames()
    {
        ProfileManager.OfflineProfileEntry temp = m_profile1;
        m_profile1 = m_profile2;
        m_profile2 = temp;

        SetNames();
    }


    /// <summary>
    /// The left seat always shows its USA avatar and the right seat its USSR avatar, whatever the
    /// sides method.
    /// </summary>
    void SetNames()
    {
        m_Player1Name.text = m_profile1.name;
        m_Player2Name.text = m_profile2.name;

        m_Player1Avatar.SetAvatar((int)m_profile1.avatarIndex_USA);
        m_Player2Avatar.SetAvatar((int)m_profile2.avatarIndex_USSR);
    }

    public void OnAdditionalInfluenceChanged ()
    {
        // Example: a slider at -3 gives USA "+0" and USSR "+3", and only the USSR base is shown.
        // At +2 the USA shows "+2". Method 2 gives "+0" on both sides and hides both bases.
        int influenceUSA = (int)m_AdditionalInfluence.value;
        int influenceUSSR = -influenceUSA;
        if(m_ChooseSidesMethod == 2)
        {
            influenceUSA = 0;
            influenceUSSR = 0;
        }

        m_AdditionalInfluenceLabelUSA.text = "+" + Math.Max(influenceUSA, 0).ToString();
        m_AdditionalInfluenceLabelUSSR.text = "+" + Math.Max(influenceUSSR, 0).ToString();

        m_additionalInfluenceBaseUSA.SetActive((influenceUSA > 0));
        m_additionalInfluenceBaseUSSR.SetActive((influenceUSSR > 0));
    }

    /// <summary>
    /// Without an empty save slot, the method returns without starting a game or storing settings.
    /// </summary>
    public void CreateGame ()
    {
        int emptySlot = UIC_OfflineGameList.GetEmptySlot();
        if(emptySlot < 0)
        {
            return;
        }

        GameParameters gameParams = new GameParameters();
        gameParams.additionalCardFlags = 0u;
        // Each selected card toggle ORs in its own bit: optional cards 1, promo pack one 2, promo
        // pack two 4, alternate space race 8.
        if(m_optionalCards != null && m_optionalCards.isOn) 
        { 
            gameParams.additionalCardFlags |= 1u; 

        }
        if(m_promoPackOne != null && m_promoPackOne.isOn) 
        { 
            gameParams.additionalCardFlags |= 2u; 
        }
        if(m_promoPackTwo != null && m_promoPackTwo.isOn) 
        { 
            gameParams.additionalCardFlags |= 4u; 
        }
        if(m_alternateSpaceRace != null && m_alternateSpaceRace.isOn) 
        { 
            gameParams.additionalCardFlags |= 8u; 
        }

        // Scenario precedence is Chinese Civil War (1), then Late War (2), then Turn Zero (3).
        // Anything else, including Standard, gives 0, so the Standard toggle itself is never read
        // here.
        if(m_chineseCivilWar != null && m_chineseCivilWar.isOn) 
        { 
            gameParams.scenario = 1;
        }
        else if(m_debugLateWar != null && m_debugLateWar.isOn) 
        { 
            gameParams.scenario = 2;
        }
        else if(m_turnZero != null && m_turnZero.isOn) 
        { 
            gameParams.scenario = 3;
        }
        else 
        { 
            gameParams.scenario = 0;
        }

        // The sides method is shifted to 1..3 for the game. For method 3, the extra influence is
        // forced to 0.
        gameParams.chooseSidesMethod = 1 + m_ChooseSidesMethod;
        gameParams.additionalInfluence = (gameParams.chooseSidesMethod == 3)? 0: (int)m_AdditionalInfluence.value;
        Debug.Log("Additional Influence set to " + gameParams.additionalInfluence.ToString());

        // Prevent starting games if we have not purchased the specified content
        if(m_InAppPurchase != null)
        {
            // The scenario is allowed only if its bit is available. For example, Turn Zero gives 1
            // << 3 = 8, and Standard needs bit 1. Both early returns happen before any settings
            // are stored.
            uint flag = (1u << gameParams.scenario);
            if((flag & m_InAppPurchase.GetAvailableScenarioFlags()) != flag) 
            { 
                return; 
            }

            // Every selected card bit must be available. For example, selected 0b0110 with
            // available 0b0010 gives 0b0010, which is not 0b0110, so the game is not started. The
            // optional cards bit is checked the same way.
            if((gameParams.additionalCardFlags & m_InAppPurchase.GetAvailableAdditionalCardFlags()) != gameParams.additionalCardFlags)
            {
                return;
            }
        }

        // The two elements are filled in place: index 0 is the left seat and index 1 is the right
        // seat.
        AppPlayerData[] playerData = new AppPlayerData[2];

        int leftIndex = 0;
        int rightIndex = 1;

        playerData[leftIndex].userAvatars = new ushort[2];
        playerData[leftIndex].userRatings = new ushort[2];
        playerData[leftIndex].name        = m_profile1.name;
        playerData[leftIndex].id          = 123;

        // In userAvatars, index 0 holds the USSR avatar and index 1 the USA avatar, taken from
        // each seat's profile.
        playerData[leftIndex].userAvatars[0] = (ushort)m_profile1.avatarIndex_USSR;
        playerData[leftIndex].userAvatars[1] = (ushort)m_profile1.avatarIndex_USA;
        playerData[leftIndex].userRatings[0] = 0;
        playerData[leftIndex].userRatings[1] = 0;

        // Seat type 0 maps to playerType 0. Type 1 maps to AI with difficulty 0. Any other value
        // maps to AI with difficulty 2.
        if (m_PlayerLType == 0)
        {
            playerData[leftIndex].playerType = 0;       // PLAYER_TYPE_LOCAL
            playerData[leftIndex].aiDifficultyLevel = 0;
        }
        else if(m_PlayerLType == 1)
        {
            playerData[leftIndex].playerType = 2;       // PLAYER_TYPE_AI
            playerData[leftIndex].aiDifficultyLevel = 0;
        }
		else
		{
            playerData[leftIndex].playerType = 2;       // PLAYER_TYPE_AI
            playerData[leftIndex].aiDifficultyLevel = 2;
        }

        playerData[leftIndex].networkPlayerState = 0;
        playerData[leftIndex].networkPlayerTimer = 0;


        playerData[rightIndex].userAvatars = new ushort[2];
        playerData[rightIndex].userRatings = new ushort[2];
        playerData[rightIndex].name        = m_profile2.name;
        playerData[rightIndex].id          = 456;

        playerData[rightIndex].userAvatars[0] = (ushort)m_profile2.avatarIndex_USSR;
        playerData[rightIndex].userAvatars[1] = (ushort)m_profile2.avatarIndex_USA;
        playerData[rightIndex].userRatings[0] = 0;
        playerData[rightIndex].userRatings[1] = 0;

        // When both seats are human, the left seat's playerType is rewritten from 0 to 1 and the
        // right seat keeps 0.
        if (m_PlayerRType == 0)
        {
            if (m_PlayerLType == 0)
            {
                playerData[leftIndex].playerType = 1; 
            }
            playerData[rightIndex].playerType = 0;       // PLAYER_TYPE_LOCAL
            playerData[rightIndex].aiDifficultyLevel = 0;
        }
        else if(m_PlayerRType == 1)
        {
            playerData[rightIndex].playerType = 2;       // PLAYER_TYPE_AI
            playerData[rightIndex].aiDifficultyLevel = 0;
        }
		else
		{
            playerData[rightIndex].playerType = 2;       // PLAYER_TYPE_AI
            playerData[rightIndex].aiDifficultyLevel = 2;
        }

        playerData[rightIndex].networkPlayerState = 0;
        playerData[rightIndex].networkPlayerTimer = 0;

        System.Random rand = new System.Random();

        // The save file names for the chosen slot are published in static fields before the game
        // is started.
        ScreenTransitions.s_shortFilename = UIC_OfflineGameList.GetShortFileName(emptySlot);
        ScreenTransitions.s_fullFilename = UIC_OfflineGameList.GetFullFileName(emptySlot);
        // Random.Next returns a non-negative int, so the cast to uint keeps its value.
        uint matchSeed = (uint)rand.Next();

        // Pinning gives StartGame a fixed address for gameParams. The handle is freed right after
        // the call, so that address is only valid during the call.
        GCHandle handle = GCHandle.Alloc(gameParams, GCHandleType.Pinned);
        TwilightLib.StartGame( handle.AddrOfPinnedObject(), 2, playerData, matchSeed );
        handle.Free();

        // Settings are stored only after a game has been started, and before the game screen
        // loads.
        StoreSettings();
        ScreenManager.instance.LoadIntoGameScreen();
    }

    /// <summary>
    /// Each value is read with a default of 0, except Standard game and standard sides, which
    /// default to 1, so a first run selects them.
    /// </summary>
    void RetreiveSettings()
    {
        int intVal = PlayerPrefs.GetInt("OfflineCreateGame_OptCards", 0);
        bool boolVal = intVal != 0;
        Debug.Log("Value from OfflineCreateGame_OptCards = " +intVal); 
        if (m_optionalCards != null)
        {
            m_optionalCards.isOn = boolVal;
        }

        intVal = PlayerPrefs.GetInt("OfflineCreateGame_PromoPackOne", 0);
        boolVal = intVal != 0;
        Debug.Log("Value from OfflineCreateGame_PromoPackOne = " +intVal); 
        if (m_promoPackOne != null)
        {
            m_promoPackOne.isOn = boolVal;
        }

        intVal = PlayerPrefs.GetInt("OfflineCreateGame_PromoPackTwo", 0);
        boolVal = intVal != 0;
        Debug.Log("Value from OfflineCreateGame_PromoPackTwo = " +intVal); 
        if (m_promoPackTwo != null)
        {
            m_promoPackTwo.isOn = boolVal;
        }

        intVal = PlayerPrefs.GetInt("OfflineCreateGame_AlternateSpaceRace", 0);
        boolVal = intVal != 0;
        Debug.Log("Value from OfflineCreateGame_AlternateSpaceRace = " +intVal); 
        if (m_alternateSpaceRace != null)
        {
            m_alternateSpaceRace.isOn = boolVal;
        }

        if (m_debugLateWar != null)
        {
            intVal = PlayerPrefs.GetInt("OfflineCreateGame_LateWar", 0);
            boolVal = intVal != 0;
            Debug.Log("Value from OfflineCreateGame_LateWar = " +intVal); 
            m_debugLateWar.isOn = boolVal;
        }

        if (m_chineseCivilWar != null)
        {
            intVal = PlayerPrefs.GetInt("OfflineCreateGame_ChineseCivilWar", 0);
            boolVal = intVal != 0;
            Debug.Log("Value from OfflineCreateGame_ChineseCivilWar = " +intVal); 
            m_chineseCivilWar.isOn = boolVal;
        }

        if (m_turnZero != null)
        {
            intVal = PlayerPrefs.GetInt("OfflineCreateGame_TurnZero", 0);
            boolVal = intVal != 0;
            Debug.Log("Value from OfflineCreateGame_TurnZero = " +intVal); 
            m_turnZero.isOn = boolVal;
        }

        if (m_StandardGame != null)
        {
            intVal = PlayerPrefs.GetInt("OfflineCreateGame_Standard", 1);
            boolVal = intVal != 0;
            Debug.Log("Value from OfflineCreateGame_Standard = " +intVal); 
            m_StandardGame.isOn = boolVal;
        }

        // Saved selections for content that is not available are switched off. When Turn Zero is
        // removed, Standard is switched on so a scenario is still selected.
        if(m_InAppPurchase != null)
        {
            uint flags = m_InAppPurchase.GetAvailableScenarioFlags();
            if (m_turnZero != null && m_turnZero.isOn && ((flags & 8u) == 0))
            {
                if(m_StandardGame != null)
                {
                    m_StandardGame.isOn = true;
                }
                m_turnZero.isOn = false;
            }


            flags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if (m_promoPackOne != null && m_promoPackOne.isOn && ((flags & 2u) == 0)) 
            { 
                m_promoPackOne.isOn = false;
            }

            if (m_promoPackTwo != null && m_promoPackTwo.isOn && ((flags & 4u) == 0)) 
            { 
                m_promoPackTwo.isOn = false;
            }

            if (m_alternateSpaceRace != null && m_alternateSpaceRace.isOn && ((flags & 8u) == 0)) 
            { 
                m_alternateSpaceRace.isOn = false;
            }
        }
        // Refreshes the game-type label after the toggles have been changed directly.
        OnGameTypeChanged();

        intVal = PlayerPrefs.GetInt("OfflineCreateGame_AdditionalInfluence", 0);
        Debug.Log("Value from OfflineCreateGame_AdditionalInfluence = " +intVal); 
        m_AdditionalInfluence.value = intVal;
        // Called explicitly so the labels match the restored slider value, even though the sides
        // method is only applied later by OnChooseSide.
        OnAdditionalInfluenceChanged();

        intVal = PlayerPrefs.GetInt("OfflineCreateGame_SidesStandard", 1);
        boolVal = intVal != 0;
        Debug.Log("Value from OfflineCreateGame_SidesStandard = " +intVal); 
        m_sidesStandard.isOn = boolVal;

        intVal = PlayerPrefs.GetInt("OfflineCreateGame_SidesRandom", 0);
        boolVal = intVal != 0;
        Debug.Log("Value from OfflineCreateGame_SidesRandom = " +intVal); 
        m_sidesRandom.isOn = boolVal;

        m_PlayerLType = PlayerPrefs.GetInt( "OfflineCreateGame_PlayerLType", 0 );
        m_PlayerRType = PlayerPrefs.GetInt( "OfflineCreateGame_PlayerRType", 0 );

        // Two saved human seats are not restored as they were: the right seat is made an AI.
        if(m_PlayerLType == 0 && m_PlayerRType == 0)
        {
            m_PlayerRType = 1;
        }

        // A human seat gets the profile manager's current profile and an active avatar button. An
        // AI seat gets the shared AI profile. The buttons are only ever enabled here, never
        // disabled.
        if(m_PlayerLType == 0)
        {
            m_profile1 = m_offlineProfileManager.GetCurrentProfile();
            m_Player1AvatarButtonText.SetActive(true);
            m_Player1AvatarButton.interactable = true;
        }
        else
        {
            m_profile1 = m_AIprofile;
        }

        if(m_PlayerRType == 0)
        {
            m_profile2 = m_offlineProfileManager.GetCurrentProfile();
            m_Player2AvatarButtonText.SetActive(true);
            m_Player2AvatarButton.interactable = true;
        }
        else
        {
            m_profile2 = m_AIprofile;
        }

        SetNames();
    }

    /// <summary>
    /// Writes the same keys RetreiveSettings reads. A toggle that is missing skips its key, so its
    /// previously stored value stays in PlayerPrefs.
    /// </summary>
    void StoreSettings()
    {
        if (m_optionalCards != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_OptCards", 
                m_optionalCards.isOn? 1 : 0);
        }
        if (m_promoPackOne != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_PromoPackOne", 
                m_promoPackOne.isOn? 1 : 0);
        }
        if (m_promoPackTwo != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_PromoPackTwo", 
                m_promoPackTwo.isOn? 1 : 0);
        }
        if (m_alternateSpaceRace != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_AlternateSpaceRace", 
                m_alternateSpaceRace.isOn? 1 : 0);
        }
        if (m_chineseCivilWar != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_ChineseCivilWar", 
                m_chineseCivilWar.isOn? 1 : 0);
        }
        if (m_debugLateWar != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_LateWar", 
                m_debugLateWar.isOn? 1 : 0);
        }
        if (m_turnZero != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_TurnZero", 
                m_turnZero.isOn? 1 : 0);
        }
        if (m_StandardGame != null)
        {
            PlayerPrefs.SetInt("OfflineCreateGame_Standard", 
                m_StandardGame.isOn? 1 : 0);
        }
        PlayerPrefs.SetInt("OfflineCreateGame_SidesStandard", m_sidesStandard.isOn? 1 : 0);
        PlayerPrefs.SetInt("OfflineCreateGame_SidesRandom", m_sidesRandom.isOn? 1 : 0);
        PlayerPrefs.SetInt("OfflineCreateGame_PlayerLType", m_PlayerLType);
        PlayerPrefs.SetInt("OfflineCreateGame_PlayerRType", m_PlayerRType);
        PlayerPrefs.SetInt("OfflineCreateGame_AdditionalInfluence", (int) m_AdditionalInfluence.value);
    }
}
