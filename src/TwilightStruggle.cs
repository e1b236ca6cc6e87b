/*
 * Drives the in-game screen, linking the native rules engine behind TwilightLib to the scene's UI.
 * Each Update asks TwilightLib.UpdateGame for a batch of binary events in a pinned buffer and
 * hands them one by one to HandleEvent, which updates GameWorld, HUD tracks, popups and
 * animations. The loop pauses whenever a popup, an animation wait, a pending Commit or Continue, a
 * hotseat handoff or a tutorial step needs the player. Input flows back through GameOptions, and
 * Undo and Commit revert or commit the native temporary move buffer. A static callback writes save
 * files when the native side hands over save data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// PopupManager must sit on the same GameObject: Awake fetches it with GetComponent, and nearly
/// every handler here goes through m_PopupManager without a null check.
/// </summary>
[RequireComponent(typeof(PopupManager))]
public class TwilightStruggle : MonoBehaviour
{
    /// <summary>
    /// Byte capacity of the scratch buffers pinned for structs the native library writes back
    /// (player info, final score state, region score state, crisis state); the same value is passed
    /// as the size argument so the native side knows how much room it has.
    /// </summary>
    public const int k_maxDataSize = 512;
    [HideInInspector]
    public GameWorld m_GameWorld;
    [SerializeField]
    public TwilightCardManager m_CardManager;
    [SerializeField]
    private DragManager m_DragManager;
    [SerializeField]
    private AnimationManager m_AnimationManager;

    public GameObject m_Prefab_LogItem;

    public GameObject m_PauseScreen;
    public GameObject m_PauseForfeitConfirm;
    public Text m_pauseForfeitConfirmText;

    public AnimationLocator m_CardLimbo;
    public AnimationLocator m_LocalPlayerHandTray;
    public AnimationLocator m_DiscardedCardsTray;
    public AnimationLocator m_DiscardedCardsLocator;
    public AnimationLocator m_RemovedCardsTray;
    public AnimationLocator m_RemovedCardsLocator;
    public AnimationLocator m_ResolvingCardsTray;
    public AnimationLocator m_RevealedCardsTray;
    [SerializeField]
    private AnimationLocator m_DrawPileLocator;
    public AnimationLocator m_HeadlineLocatorUSSR;
    [SerializeField]
    private AnimationLocator m_OpponentHandLocatorUSSR;
    public GameObject m_CardsInPlayDisplayUSSR;
    public GameObject m_CardsInPlayTurnDisplayUSSR;
    [SerializeField]
    private AnimationLocator m_CardsInPlayAnnounceLocatorUSSR;
    [SerializeField]
    private AnimationLocator m_CardsInPlayDiscardLocatorUSSR;
    public AnimationLocator m_HeadlineLocatorUS;
    [SerializeField]
    private AnimationLocator m_OpponentHandLocatorUS;
    public GameObject m_CardsInPlayDisplayUS;
    public GameObject m_CardsInPlayTurnDisplayUS;
    [SerializeField]
    private AnimationLocator m_CardsInPlayAnnounceLocatorUS;
    [SerializeField]
    private AnimationLocator m_CardsInPlayDiscardLocatorUS;
    [SerializeField]
    private AnimationLocator m_AnnouncementCardLocator;
    [SerializeField]
    private GameObject m_AnnouncementCardStatePrefab;
    [SerializeField]
    private GameObject m_AnimateInfluenceMarkerPrefab;
    [SerializeField]
    private GameObject m_AnimateTargetCountryPrefab;
    [SerializeField]
    public GameObject m_AnimateVictoryPointsPrefab;
    [SerializeField]
    public GameObject m_MarkerAnimationLayer;
    /// <summary>
    /// Markers currently flying to a country on the map. LateUpdate recomputes each entry's
    /// placeholder position every frame, and EndMapAnimationCallback removes the entry when its
    /// animation ends; the add-influence and target-country handlers fill it.
    /// </summary>
    private List<MapAnimation> m_MapAnimationList = new List<MapAnimation>();
    [HideInInspector]
    public int m_RevealCardPlayerIndex = -1;
    [SerializeField]
    private CrisisCardResultPanel m_CrisisCardResultPanel;

    /// <summary>
    /// Cursor into the pinned m_Buffer while a batch of events is being consumed; HandleEvent's
    /// return value advances it one event at a time. IntPtr.Zero means the buffer is not pinned,
    /// and every place that resets it to zero frees m_hGameEvents first.
    /// </summary>
    private IntPtr m_EventBuffer = System.IntPtr.Zero;
    /// <summary>
    /// Static, and looked up by scene path in Initialize; if the log tray is missing it stays null,
    /// and most uses check for that.
    /// </summary>
    private static GameLog m_GameLog;

    public GameObject m_OptionPromptBar;
    public GameObject m_ActionConfirmButton_None;
    public Text m_ActionConfirmButton_None_Text;
    public GameObject m_ActionConfirmButton_Continue;
    public Text m_ActionConfirmButton_Continue_Text;
    public GameObject m_ActionConfirmButton_Undo;
    public GameObject m_ActionConfirmButton_Commit;
    public GameObject m_ActionConfirmButton_DefconWarning;
    public GameObject m_ActionConfirmButton_VictoryUSSR;
    public GameObject m_ActionConfirmButton_VictoryUSA;

    public GameObject m_TutorialPanelText;
    public Text m_TutorialPanelText_Label;
    public GameObject m_TutorialPanelText_ButtonConfirm;
    public GameObject m_TutorialPanelControl;
    public GameObject m_TutorialPanelControl_ButtonConfirm;
    public GameObject m_TutorialPanelBattleground;
    public GameObject m_TutorialPanelBattleground_ButtonConfirm;
    public GameObject m_Tutorial_Display_USSR;
    public GameObject m_Tutorial_Display_USA;
    public AnimationLocator m_TutorialMagnifyCardLocator;
    public GameObject m_TutorialMagnifyCardPanel;
    public GameObject m_TutorialCalloutCountryPrefab;
    public GameObject[] m_TutorialInterfaceCallouts;

    public GameObject m_Popup_Chat;
    public GameObject m_Popup_ProfileView;
    public MusicHandler_Twilight m_musicHandler;
    public GameObject m_HelpCCW;
    public GameObject m_HelpLateWar;
    public GameObject m_HelpTurnZero;
    public GameObject m_HelpStandard;
    public HotseatOverlay m_HotseatScreen;
    [SerializeField]
    private HUD_Lower m_lowerHUD;
    [SerializeField]
    private ColorBySuperPower[] m_colorizers;
    public bool m_bHideSuperpowerBanners;
    [HideInInspector]
    public AchievementManagerWrapper m_achievementManager;

    [SerializeField]
    private GameObject m_MagnifyCardPanel;
    public AnimationLocator m_MagnifyCardLocator;
    public AnimationLocator m_MagnifyCardIconLocatorUSSR;
    public AnimationLocator m_MagnifyCardIconLocatorUSA;
    [SerializeField]
    private GameObject m_MagnifiedCardButtonLeft;
    [SerializeField]
    private GameObject m_MagnifiedCardButtonRight;
    [SerializeField]
    private GameObject m_MagnifiedCardActionButtonPanel;
    [SerializeField]
    private GameObject[] m_MagnifiedCardActionButtons;
    private TwilightCard m_MagnifiedCard;
    [HideInInspector]
    public bool m_MagnifiedForTutorial;
    private TwilightCard m_MagnifiedCardNeighborLeft;
    private TwilightCard m_MagnifiedCardNeighborRight;

    public Help_Popups m_HelpPopups;

    private Tutorial m_Tutorial;
    private bool m_bAdvanceTutorial;
    /// <summary>
    /// Set when a tutorial starts and not cleared when the tutorial finishes, so the Undo test in
    /// Update keeps Undo hidden for the rest of a tutorial game even after m_Tutorial has been set
    /// to null.
    /// </summary>
    private bool m_bIsTutorial;
    /// <summary>
    /// Three lists of tutorial UI: elements shown for the current step (hidden on clear), interface
    /// callouts held back until a magnified card is shown, and objects instantiated for the step,
    /// which are destroyed on clear. All three exist only once StartTutorial has run.
    /// </summary>
    private List<GameObject> m_TutorialElementsActive;
    private List<GameObject> m_TutorialElementsMagnify;
    private List<GameObject> m_TutorialElementsCreated;
    private DateTime m_TutorialStepTimeStart = DateTime.Now;

    /// <summary>
    /// Highest victory-point lead seen for each side, taken from VPTrack events (a positive track
    /// value counts for the USA, a negative one for the USSR); the game-over handler uses them for
    /// the 18 VP comeback achievement.
    /// </summary>
    private int m_Stats_MaxVpUSSR;
    private int m_Stats_MaxVpUSA;
    /// <summary>
    /// Counts only space race rolls made by the local player; a win with this still at zero earns
    /// the no-attempt achievement.
    /// </summary>
    private int m_Stats_SpaceRaceAttemps;
    private bool m_Stats_bPlayedChinaCard;

    [HideInInspector]
    public PopupManager m_PopupManager;
    /// <summary>
    /// Local seat and its opponent as the native library reports them. Initialize fills all four,
    /// and Update refreshes them when the native local player index changes, as in a hotseat
    /// handoff.
    /// </summary>
    private int m_LocalPlayerIndex;
    private int m_LocalPlayerInstanceID;
    private int m_LocalOpponentPlayerIndex;
    private int m_LocalOpponentInstanceID;
    [HideInInspector]
    public bool m_RevealedHeadlineCardUSSR;
    [HideInInspector]
    public bool m_RevealedHeadlineCardUS;
    /// <summary>
    /// True while the hotseat overlay is waiting for the next player; Update skips the simulation
    /// step until OnHotseatScreenPressed clears it.
    /// </summary>
    private bool m_bWaitingAfterTurn;
    /// <summary>
    /// Set at load completion when the incoming hotseat player has no side yet; the AssignSides
    /// event then shows the hotseat overlay in its place.
    /// </summary>
    private bool m_bShowHoteatAfterSidesAssigned;

    /// <summary>
    /// Managed storage that TwilightLib.UpdateGame writes events into; it stays pinned through
    /// m_hGameEvents for as long as a batch is still being consumed across frames.
    /// </summary>
    private byte[] m_Buffer;
    /// <summary>
    /// Capacity in bytes passed to UpdateGame together with the pinned buffer address.
    /// </summary>
    private const int m_EventBufferLength = 16384;
    private GCHandle m_hGameEvents;
    /// <summary>
    /// Events from the last UpdateGame call that HandleEvent has not yet consumed. A batch may span
    /// several frames; Update asks for a new batch only once this reaches zero, and Undo drops
    /// whatever is left.
    /// </summary>
    private int m_EventsRemainingToProcess;
    /// <summary>
    /// Set by HandleEvent for events that must be shown before anything else runs (target country,
    /// victory points, commit decision); Update clears it before each pass and stops consuming for
    /// this frame when it is set.
    /// </summary>
    private bool m_bBreakFromEventLoop;
    private bool m_bPaused;
    private bool m_bInitialized;
    /// <summary>
    /// Announcement setting from PlayerPrefs. ANN_None suppresses the turn, round, headline,
    /// DEFCON, end-turn and reshuffle announcement popups; a value of 0 is passed on as
    /// SetDisplayAutomatic(true).
    /// </summary>
    private int m_announcementType;
    /// <summary>
    /// One ScorePanel per region, filled in Initialize in the order of the names listed there and
    /// refreshed each frame from the native final score state.
    /// </summary>
    private ScorePanel[] m_scoringPanels;
    /// <summary>
    /// Per-region score state last read in Update, -1 until the first read. The last region's slot
    /// holds region victory points instead of a score state.
    /// </summary>
    private int[] m_lastScoreStateUSA;
    private int[] m_lastScoreStateUSSR;
    /// <summary>
    /// Header of the most recent save. After OnSaveData stores it, savedDataSize is overwritten
    /// with the current game score, so in this cached copy that field holds the score rather than
    /// the data length written to disk.
    /// </summary>
    private static ShortSaveStruct m_lastSavedState;
    public static TwilightLib.SaveWorldDataDelegate m_SaveDataDelegate = OnSaveData;     // kept referenced: the native library holds it
    [HideInInspector]
    public bool m_bFinalScoring;

    public Tutorial GetTutorial()
    {
        return m_Tutorial;
    }

    public AnimationManager GetAnimationManager()
    {
        return m_AnimationManager;
    }

    public DragManager GetDragManager()
    {
        return m_DragManager;
    }

    public int GetLocalPlayerIndex()
    {
        return m_LocalPlayerIndex;
    }

    public int GetLocalPlayerInstanceID()
    {
        return m_LocalPlayerInstanceID;
    }

    public int GetLocalOpponentPlayerIndex()
    {
        return m_LocalOpponentPlayerIndex;
    }

    public int GetLocalOpponentInstanceID()
    {
        return m_LocalOpponentInstanceID;
    }

    public bool GetIsPaused()
    {
        return m_bPaused;
    }

    public static ShortSaveStruct GetLastSavedState()
    {
        return m_lastSavedState;
    }

    /// <summary>
    /// Reset whenever a tutorial step is set up and when the tutorial completes.
    /// </summary>
    public DateTime GetTutorialStepStartTime()
    {
        return m_TutorialStepTimeStart;
    }

    /// <summary>
    /// Called by the native library with a save blob and a header struct. Both ScreenTransitions
    /// file names must be non-empty or nothing is written. The blob goes unchanged to the full
    /// file, a rebuilt header serialized with BinaryFormatter goes to the short file, and the
    /// header is cached in m_lastSavedState. It is static and marked MonoPInvokeCallback so native
    /// code can call it through the delegate registered in Initialize.
    /// </summary>
    [MonoPInvokeCallback(typeof(TwilightLib.SaveWorldDataDelegate))]
    public static void OnSaveData(IntPtr pSaveData, int size, IntPtr pShortSaveStruct)
    {
        // Set again here, as in Initialize, so the variable is in place before this callback uses
        // BinaryFormatter.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        // Empty names mean there is no save target; returning here also leaves m_lastSavedState
        // untouched.
        if ((ScreenTransitions.s_shortFilename == string.Empty) || (ScreenTransitions.s_fullFilename == string.Empty))
        {
            return;
        }

        // size comes from the native caller and sets both the copy length and the savedDataSize
        // stored in the header.
        byte[] data = new byte[size];
        Marshal.Copy(pSaveData, data, 0, size);

        // The native header is unmarshalled and then copied field by field into a new struct that
        // carries its own header and footer markers and version 1, so only the fields listed below
        // reach the file.
        ShortSaveStruct shortSave = (ShortSaveStruct)Marshal.PtrToStructure(pShortSaveStruct, typeof(ShortSaveStruct));
        ShortSaveStruct sss = new ShortSaveStruct();
        sss.bellevoHeader = "BELLEVO";
        sss.saveFileVersionNumber = 1;
        sss.player1Name = shortSave.player1Name;
        sss.player2Name = shortSave.player2Name;
        sss.player1Side = shortSave.player1Side;
        sss.player2Side = shortSave.player2Side;
        sss.player1State = shortSave.player1State;
        sss.player2State = shortSave.player2State;
        sss.gameID = shortSave.gameID;
        sss.useOptionalCards = shortSave.useOptionalCards;
        sss.scenario = shortSave.scenario;
        sss.chooseSidesMethod = shortSave.chooseSidesMethod;
        sss.additionalInfluence = shortSave.additionalInfluence;
        sss.roundNumber = shortSave.roundNumber;
        sss.decisionPlayerFlags = shortSave.decisionPlayerFlags;
        sss.currentTurnPlayerIndex = shortSave.currentTurnPlayerIndex;
        sss.worldDataVersion = shortSave.worldDataVersion;
        sss.savedDataSize = size;
        sss.bellevoFooter = "BELLEVO";

        // The short header file is created (or truncated) before the full data file is written; an
        // exception from either write leaves the callback before m_lastSavedState is updated.
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream dataWriter = File.Create(ScreenTransitions.s_shortFilename);
        formatter.Serialize(dataWriter, sss);
        dataWriter.Close();
        File.WriteAllBytes(ScreenTransitions.s_fullFilename, data);

        m_lastSavedState = sss;
        m_lastSavedState.savedDataSize = TwilightLib.GetGameCurrentScore();
    }

    /// <summary>
    /// Wires this object to its sibling managers before Initialize runs: popup-change and animation
    /// begin/end callbacks, per-region score caches filled with -1, the announcement preference,
    /// and the achievement manager, which stays disabled until Initialize decides whether
    /// achievements apply.
    /// </summary>
    void Awake()
    {
        m_bInitialized = false;

        m_PopupManager = GetComponent<PopupManager>();
        if (m_PopupManager != null)
        {
            m_PopupManager.AddOnCurrentPopupChangedCallback(OnCurrentPopupChanged);
        }

        if (m_AnimationManager != null)
        {
            m_AnimationManager.AddOnBeginAnimationCallback(OnBeginAnimationCallback);
            m_AnimationManager.AddOnEndAnimationCallback(OnEndAnimationCallback);
        }

        m_lastScoreStateUSA = new int[(int)ERegion.NUM_REGIONS];
        m_lastScoreStateUSSR = new int[(int)ERegion.NUM_REGIONS];
        for (int region_index = 0; region_index < (int)ERegion.NUM_REGIONS; ++region_index)
        {
            m_lastScoreStateUSA[region_index] = -1;
            m_lastScoreStateUSSR[region_index] = -1;
        }

        // Defaults to ANN_Pause when the preference has never been saved.
        m_announcementType = PlayerPrefs.GetInt("Option_Announcements", (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_Pause);

        // Achievements are switched off here; Initialize and the load-complete event turn them
        // back on only for games that are not hotseat.
        m_achievementManager = GameObject.Find("/ScreenManager").GetComponent<AchievementManagerWrapper>();
        if (m_achievementManager != null)
        {
            m_achievementManager.SetEnabled(false);
        }
    }

    /// <summary>
    /// Builds the screen for the current native game and must run before Update does anything,
    /// since Update returns until m_bInitialized is set. Order matters: GameOptions and the save
    /// callback come first, then the event buffer and GameWorld with its map, then the local player
    /// IDs, which SwitchToPlayer needs together with m_GameLog when it rebuilds the world, popups
    /// and log.
    /// </summary>
    public void Initialize()
    {
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        GameOptions.Initialize();
        // Registered before anything else talks to the native game, so a save triggered at any
        // later point reaches OnSaveData.
        TwilightLib.SetSaveDataFunc(m_SaveDataDelegate);

        m_Buffer = new byte[m_EventBufferLength];
        m_GameWorld = new GameWorld(this);

        m_bPaused = false;
        m_Popup_ProfileView.SetActive(false);

        // Build world map
        m_GameWorld.CreateMap();

        uint gameID = TwilightLib.GetCurrentGameID();

        m_LocalPlayerIndex = TwilightLib.GetLocalPlayerIndex();
        m_LocalPlayerInstanceID = TwilightLib.GetLocalPlayerInstanceID();
        m_LocalOpponentPlayerIndex = TwilightLib.GetLocalOpponentPlayerIndex(1);
        m_LocalOpponentInstanceID = TwilightLib.GetLocalOpponentInstanceID(1);

        // The discard tray and the removed tray both sort their children with
        // CustomSortDiscardedCards, so both trays show cards in the same order.
        if (m_DiscardedCardsTray != null)
        {
            TwilightAnimationLocatorSorted locator_sorted = m_DiscardedCardsTray.GetComponent<TwilightAnimationLocatorSorted>();
            if (locator_sorted != null)
            {
                locator_sorted.SetSortCompateFunction(CustomSortDiscardedCards);
            }
        }

        if (m_RemovedCardsTray != null)
        {
            TwilightAnimationLocatorSorted locator_sorted = m_RemovedCardsTray.GetComponent<TwilightAnimationLocatorSorted>();
            if (locator_sorted != null)
            {
                locator_sorted.SetSortCompateFunction(CustomSortDiscardedCards);
            }
        }

        //add map score panel active button
        m_scoringPanels = new ScorePanel[(int)ERegion.NUM_REGIONS];
        // Names must follow ERegion order, since slot i of m_scoringPanels is treated as region i
        // in Update. The loop assumes NUM_REGIONS is at most seven and that every Scoring_ object
        // exists in the scene. Each panel gets the one-based index i + 1.
        string[] scorePanelNames = new string[] { "Europe", "Asia", "MiddleEast", "Africa", "CentralAmerica", "SouthAmerica", "SouthEastAsia" };
        for (int i = 0; i < (int)ERegion.NUM_REGIONS; i++)
        {
            GameObject scoringPanelObject = GameObject.Find("/MapCanvas/Map/GameMap/RegionScoring/Scoring_" + scorePanelNames[i]);
            m_scoringPanels[i] = scoringPanelObject.GetComponent<ScorePanel>();
            m_scoringPanels[i].m_index = i + 1;
        }
        m_bFinalScoring = false;

        // Commit starts hidden because Update stops running the simulation while it is active in
        // the hierarchy; the other confirm buttons are optional and checked for null.
        m_ActionConfirmButton_Undo.SetActive(false);
        m_ActionConfirmButton_Commit.SetActive(false);
        if (m_ActionConfirmButton_DefconWarning != null)
        {
            m_ActionConfirmButton_DefconWarning.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSSR != null)
        {
            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSA != null)
        {
            m_ActionConfirmButton_VictoryUSA.SetActive(false);
        }

        DetailsPopup_TurnTrack turntrackPopup = m_PopupManager.GetPopup(EPopups.DETAILS_TURN_TRACK) as DetailsPopup_TurnTrack;
        if (turntrackPopup != null)
        {
            turntrackPopup.Setup(this);
        }

        GameObject logTray = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Lower/LogTray");
        if (logTray != null)
        {
            m_GameLog = logTray.GetComponent<GameLog>();
        }

        // Rebuilds the world, appearance, crisis state, popups and log for the local player and
        // asks the native side to resend the option list; it relies on m_GameLog having been
        // looked up just above.
        SwitchToPlayer(m_LocalPlayerIndex);

        if (m_achievementManager != null)
        {
            // Achievements count only in games that are not hotseat.
            m_achievementManager.SetEnabled(!TwilightLib.GetIsHotseatGame());
        }

        // Set here so the next Update starts pulling events; the chat and tutorial setup below
        // does not depend on the frame loop.
        m_bInitialized = true;

        if (m_Popup_Chat)
        {
            if (TwilightLib.GetIsOnlineGame())
            {
                m_Popup_Chat.GetComponent<Popup_Chat>().UpdateDisplay(gameID);
                m_Popup_Chat.SetActive(true);
            }
            else
            {
                m_Popup_Chat.SetActive(false);
            }
        }

        if (m_TutorialPanelText != null)
        {
            m_TutorialPanelText.SetActive(false);
        }

        if (m_TutorialPanelControl != null)
        {
            m_TutorialPanelControl.SetActive(false);
        }

        if (m_TutorialPanelBattleground != null)
        {
            m_TutorialPanelBattleground.SetActive(false);
        }
        // play the tutorial
        if (TwilightLib.GetIsTutorialGame())
        {
            StartTutorial();

            // A tutorial overrides a saved ANN_None with 0 so its announcements appear; only the
            // in-memory value changes, and ResumeButtonPressed reloads the saved preference.
            if (m_announcementType == (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None)
                m_announcementType = 0;
        }
    }

    /// <summary>
    /// Creates the tutorial element lists and the Tutorial, records the step start time and shows
    /// the first step. It is reached only from Initialize in tutorial games.
    /// </summary>
    private void StartTutorial()
    {
        m_TutorialElementsActive = new List<GameObject>();
        m_TutorialElementsMagnify = new List<GameObject>();
        m_TutorialElementsCreated = new List<GameObject>();

        m_bIsTutorial = true;
        m_Tutorial = new Tutorial();
        m_Tutorial.Start();
        m_TutorialStepTimeStart = DateTime.Now;

        SetupTutorialStep();
    }

    /// <summary>
    /// Lets Update hold the native simulation while the player reads a tutorial step: true on any
    /// magnify step, and on a text popup step unless that step carries CAN_LEAVE. Outside a
    /// tutorial it returns false.
    /// </summary>
    private bool PauseSimulationForTutorial()
    {
        if (m_Tutorial == null)
            return false;

        TutorialStep current_step = m_Tutorial.GetCurrentStep();

        if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY) != 0)
        {   // pause for tutorial cards magnifying
            return true;
        }

        if (current_step.m_StepType == TutorialStepType.TextPopup)
        {   // pause until the tutorial player hits the confirm button on it
            if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__CAN_LEAVE) == 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Hides everything shown for the previous step and destroys what that step instantiated, then
    /// empties all three lists. Null lists are skipped, so it can run before any tutorial has
    /// started.
    /// </summary>
    private void ClearActiveTutorialElements()
    {
        if (m_TutorialElementsActive != null)
        {
            foreach (GameObject tutorial_element in m_TutorialElementsActive)
            {
                tutorial_element.SetActive(false);
            }
            m_TutorialElementsActive.Clear();
        }

        if (m_TutorialElementsMagnify != null)
        {
            foreach (GameObject tutorial_element_magnify in m_TutorialElementsMagnify)
            {
                tutorial_element_magnify.SetActive(false);
            }
            m_TutorialElementsMagnify.Clear();
        }

        if (m_TutorialElementsCreated != null)
        {
            foreach (GameObject tutorial_element_created in m_TutorialElementsCreated)
            {
                // DestroyImmediate removes the callout objects within this call, so a step set up
                // right after does not find the previous step's copies in the hierarchy.
                GameObject.DestroyImmediate(tutorial_element_created);
            }
            m_TutorialElementsCreated.Clear();
        }
    }

    /// <summary>
    /// Shows exactly one of three tutorial panels. The raw flag 0x01000000 is tested before
    /// BATTLEGROUND, so a step with both uses the control panel; anything else uses the text panel.
    /// In every branch the USA display is turned on and the USSR one off, the panel joins the
    /// active list so the next clear hides it, and the confirm button shows only when the caller
    /// asks and the step lacks CAN_LEAVE.
    /// </summary>
    private void ShowTutorialPanel(TutorialStep current_step, bool bActivateConfirmButton)
    {
        // different display areas for the tutorial text
        if ((current_step.m_StepFlags & 0x01000000u) != 0)
        {
            if (m_TutorialPanelControl != null)
            {
                m_TutorialPanelControl.SetActive(true);
                if (m_Tutorial_Display_USSR != null)
                    m_Tutorial_Display_USSR.SetActive(false);
                if (m_Tutorial_Display_USA != null)
                    m_Tutorial_Display_USA.SetActive(true);
                m_TutorialElementsActive.Add(m_TutorialPanelControl);
            }

            if (m_TutorialPanelControl_ButtonConfirm != null)
            {
                m_TutorialPanelControl_ButtonConfirm.SetActive(bActivateConfirmButton && ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__CAN_LEAVE) == 0));
            }
        }
        else if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__BATTLEGROUND) != 0)
        {
            if (m_TutorialPanelBattleground != null)
            {
                m_TutorialPanelBattleground.SetActive(true);
                if (m_Tutorial_Display_USSR != null)
                    m_Tutorial_Display_USSR.SetActive(false);
                if (m_Tutorial_Display_USA != null)
                    m_Tutorial_Display_USA.SetActive(true);
                m_TutorialElementsActive.Add(m_TutorialPanelBattleground);
            }

            if (m_TutorialPanelBattleground_ButtonConfirm != null)
            {
                m_TutorialPanelBattleground_ButtonConfirm.SetActive(bActivateConfirmButton && ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__CAN_LEAVE) == 0));
            }
        }
        else
        {
            if (m_TutorialPanelText != null)
            {
                RectTransform panel_rect = m_TutorialPanelText.GetComponent<RectTransform>();
                if (panel_rect != null)
                {
                    // A layout from the tutorial positions the text panel; without one the panel
                    // is centred with a size of 500 by 250 units.
                    TutorialPanelLayout panel_layout = m_Tutorial.GetTutorialPanelLayout();
                    if (panel_layout != null)
                    {
                        panel_rect.anchorMin = panel_layout.m_AnchorMin;
                        panel_rect.anchorMax = panel_layout.m_AnchorMax;
                        panel_rect.anchoredPosition = panel_layout.m_AnchoredPosition;
                        panel_rect.sizeDelta = panel_layout.m_SizeDelta;
                    }
                    else
                    {
                        panel_rect.anchorMin = new Vector2(0.5f, 0.5f);
                        panel_rect.anchorMax = new Vector2(0.5f, 0.5f);
                        panel_rect.anchoredPosition = new Vector2(0, 0);
                        panel_rect.sizeDelta = new Vector2(500, 250);
                    }
                }

                m_TutorialPanelText.SetActive(true);
                if (m_Tutorial_Display_USSR != null)
                    m_Tutorial_Display_USSR.SetActive(false);
                if (m_Tutorial_Display_USA != null)
                    m_Tutorial_Display_USA.SetActive(true);
                // Only the text panel receives the step text; the control and battleground panels
                // keep their fixed content.
                if (m_TutorialPanelText_Label != null)
                {
                    m_TutorialPanelText_Label.text = current_step.m_TutorialText;
                }
                m_TutorialElementsActive.Add(m_TutorialPanelText);
            }

            if (m_TutorialPanelText_ButtonConfirm != null)
            {
                m_TutorialPanelText_ButtonConfirm.SetActive(bActivateConfirmButton && ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__CAN_LEAVE) == 0));
            }
        }
    }

    /// <summary>
    /// Adds the callouts listed for a step. Types from ARROW_UP through ARROW_DOWN_RIGHT create a
    /// copy of the country callout prefab over the named country and enable one arrow child; types
    /// at or above ECALLOUT_INTERFACE switch on a prebuilt interface object. Every object touched
    /// goes into one of the tutorial lists, so the next clear undoes it.
    /// </summary>
    private void ShowTutorialCallouts(TutorialStep current_step)
    {
        if (current_step.m_Callouts == null)
            return;

        foreach (TutorialCallout callout in current_step.m_Callouts)
        {
            if ((callout.m_CalloutType >= (int)Tutorial.ECalloutType.ECALLOUT_COUNTRY_ARROW_UP) && (callout.m_CalloutType <= (int)Tutorial.ECalloutType.ECALLOUT_COUNTRY_ARROW_DOWN_RIGHT))
            {
                if (m_TutorialCalloutCountryPrefab != null)
                {
                    // Country.GetPathName turns the callout index into the country's scene path; a
                    // country that is not found is skipped without a callout.
                    GameObject country = GameObject.Find(Country.GetPathName(callout.m_CalloutIndex));
                    if (country != null)
                    {
                        GameObject map_parent = GameObject.Find("/MapCanvas/Map/GameMap");
                        if (map_parent != null)
                        {
                            GameObject tutorial_country_callout_instance = GameObject.Instantiate(m_TutorialCalloutCountryPrefab);
                            // Parented under the map without keeping world position, then moved
                            // onto the country's world position, so the callout sits over the
                            // country inside the map hierarchy.
                            tutorial_country_callout_instance.transform.SetParent(map_parent.transform, false);
                            tutorial_country_callout_instance.transform.position = country.transform.position;
                            tutorial_country_callout_instance.SetActive(true);

                            // The arrow child is chosen by offset from ARROW_UP: ARROW_UP picks
                            // the first name in m_TutorialCalloutCountryArrowNames, the next type
                            // the second, and so on.
                            Transform callout_arrow = tutorial_country_callout_instance.transform.Find(Tutorial.m_TutorialCalloutCountryArrowNames[callout.m_CalloutType - (int)Tutorial.ECalloutType.ECALLOUT_COUNTRY_ARROW_UP]);
                            if (callout_arrow != null)
                            {
                                callout_arrow.gameObject.SetActive(true);
                            }

                            m_TutorialElementsCreated.Add(tutorial_country_callout_instance);
                        }
                    }
                }
            }

            if (callout.m_CalloutType >= (int)Tutorial.ECalloutType.ECALLOUT_INTERFACE)
            {
                // Offset into m_TutorialInterfaceCallouts: type ECALLOUT_INTERFACE + 2 selects
                // element 2, and an offset past the end of the array is ignored.
                int callout_interface_index = callout.m_CalloutType - (int)Tutorial.ECalloutType.ECALLOUT_INTERFACE;
                if ((m_TutorialInterfaceCallouts != null) && (callout_interface_index < m_TutorialInterfaceCallouts.Length))
                {
                    GameObject callout_interface = m_TutorialInterfaceCallouts[callout_interface_index];
                    if (callout_interface != null)
                    {
                        // A callout that lives on the tutorial magnify panel is kept hidden while
                        // the magnified card reports IsMagnifying; it goes to the magnify list and
                        // appears only when ActivateTutorialElementsMagnify runs.
                        if ((m_TutorialMagnifyCardPanel != null) && (callout_interface.transform.parent == m_TutorialMagnifyCardPanel.transform) &&
                            (m_MagnifiedCard != null) && m_MagnifiedCard.IsMagnifying())
                        {
                            callout_interface.SetActive(false);
                            m_TutorialElementsMagnify.Add(callout_interface);
                        }
                        else
                        {
                            callout_interface.SetActive(true);
                            m_TutorialElementsActive.Add(callout_interface);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the callouts held back for the magnified card and moves them to the active list, so
    /// the next clear hides them like the rest; the pending list is emptied so each is shown once.
    /// </summary>
    public void ActivateTutorialElementsMagnify()
    {
        if (m_TutorialElementsMagnify != null)
        {
            foreach (GameObject tutorial_element_magnify in m_TutorialElementsMagnify)
            {
                tutorial_element_magnify.SetActive(true);
                m_TutorialElementsActive.Add(tutorial_element_magnify);
            }
            m_TutorialElementsMagnify.Clear();
        }
    }

    /// <summary>
    /// Applies the tutorial's current step to the screen. When the tutorial is finished it commits
    /// the pending move, records CompletedTutorial in PlayerPrefs and drops the Tutorial object,
    /// after which every tutorial check here sees null. Otherwise it clears the previous step,
    /// refreshes options, passes the step flags to the popup manager, shows the panel for the step
    /// type, then applies the magnify, unmagnify, map-camera and callout settings in that order.
    /// </summary>
    private void SetupTutorialStep()
    {
        if (m_Tutorial == null)
            return;

        if (m_Tutorial.IsCompleted())
        {
            // Committing before m_Tutorial becomes null matters: once it is null, later
            // CommitPlayerDecision events take the normal route and wait on the Commit button
            // instead of committing automatically.
            TwilightLib.CommitTemporaryMoveBuffer();
            UpdateGameOptions();

            PlayerPrefs.SetInt("CompletedTutorial", 1);

            m_TutorialStepTimeStart = DateTime.Now;

            m_Tutorial = null; // no more tutorial steps lefts
            m_bAdvanceTutorial = false;
        }
        else
        {
            m_bAdvanceTutorial = false;
            ClearActiveTutorialElements();
            // Runs while m_Tutorial is still set, so the tutorial's own option handling is
            // refreshed along with the world selection state.
            UpdateGameOptions();

            TutorialStep current_step = m_Tutorial.GetCurrentStep();

            m_TutorialStepTimeStart = DateTime.Now;

            if (m_PopupManager != null)
            {
                m_PopupManager.HandleTutorialFlags(current_step.m_StepFlags);
            }

            switch (current_step.m_StepType)
            {
                // User actions show the panel without a confirm button, since the step advances on
                // the player's move; opponent actions show no panel; text popups show it with the
                // button.
                case TutorialStepType.UserAction:
                case TutorialStepType.OpponentAction:
                {
                    if (current_step.m_StepType == TutorialStepType.UserAction)
                    {
                        ShowTutorialPanel(current_step, false);
                    }
                }
                break;

                case TutorialStepType.TextPopup:
                {
                    ShowTutorialPanel(current_step, true);
                }
                break;
            }

            if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID) != 0)
            {
                // For MAGNIFY_ID steps m_SelectionID is a card instance ID; a card that is already
                // magnified is left alone, and any other magnified card is closed first.
                GameObject magnifyCard = m_CardManager.GetCardFromInstanceID(current_step.m_SelectionID);
                if (magnifyCard != null)
                {
                    TwilightCard twilightCard = magnifyCard.GetComponent<TwilightCard>();
                    if ((twilightCard != null) && (m_MagnifiedCard != twilightCard))
                    {
                        if (m_MagnifiedCard != null)
                        {
                            m_MagnifiedCard.Unmagnify(true);
                        }
                        twilightCard.Magnify(true);
                    }
                }
            }

            // Only a card magnified by the tutorial is closed here; a card the player magnified on
            // their own stays open.
            if (((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY) != 0) && (m_MagnifiedCard != null))
            {
                if (m_MagnifiedForTutorial)
                {
                    m_MagnifiedCard.Unmagnify(true);
                }
            }

            if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION) != 0)
            {
                TransformMap transformMap = GameObject.Find("/MapCanvas/Map").GetComponent<TransformMap>();
                if (transformMap != null)
                {
                    transformMap.AutoAnimateToRegion(current_step.m_AutoAnimateRegionMap);
                }
            }

            if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET) != 0)
            {
                TransformMap transformMap = GameObject.Find("/MapCanvas/Map").GetComponent<TransformMap>();
                if (transformMap != null)
                {
                    transformMap.AutoAnimateToZoomOut();
                }
            }

            ShowTutorialCallouts(current_step);
        }
    }

    /// <summary>
    /// Moves the tutorial one step forward and sets up the new step. It is public and is also
    /// reached from the confirm button, wait checks, popup changes, animation ends and the
    /// AI-option event. Elements are cleared even with no tutorial running, and a CLEAR_POPUP flag
    /// on the step being left closes the active popup before the step changes.
    /// </summary>
    public void AdvanceTutorial()
    {
        ClearActiveTutorialElements();

        if (m_Tutorial == null)
        {
            m_bAdvanceTutorial = false;
            return;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__CLEAR_POPUP) != 0)
        {
            if (m_PopupManager != null)
            {
                m_PopupManager.SetPopup(EPopups.NONE);
            }
        }

        m_Tutorial.Advance();
        SetupTutorialStep();
    }

    /// <summary>
    /// Steps the tutorial back one step and rebuilds its display; RemoveMagnifiedCard calls it
    /// after a cancel option goes through. Without a tutorial it only clears elements.
    /// </summary>
    public void BackupTutorial()
    {
        ClearActiveTutorialElements();

        if (m_Tutorial == null)
            return;

        m_Tutorial.Backup();
        SetupTutorialStep();
    }

    /// <summary>
    /// Checked at the end of every Update while a tutorial runs. Wait steps advance on their own
    /// here: WAIT_FOR_DESTINATION once no animation is still heading to the locator in
    /// m_SelectionHint, WAIT_FOR_ANY_GAME_OPTION once GameOptions reports at least one option. The
    /// other wait kinds advance through the popup and animation callbacks.
    /// </summary>
    private void UpdateTutorial()
    {
        if (m_Tutorial == null)
            return;

        if (m_bAdvanceTutorial)
        {
            AdvanceTutorial();
            return;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        if (current_step.m_StepType == TutorialStepType.Wait)
        {
            if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION) != 0)
            {
                if ((m_AnimationManager != null) && (!m_AnimationManager.IsAnimationToDestination(current_step.m_SelectionHint)))
                {
                    AdvanceTutorial();
                    return;
                }
            }
            else if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANY_GAME_OPTION) != 0)
            {
                if (GameOptions.m_OptionCount > 0)
                {
                    AdvanceTutorial();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The tutorial confirm button moves on only from a text popup step that lacks CAN_LEAVE; steps
    /// the player leaves by acting ignore it.
    /// </summary>
    public void OnActionConfirmButtonTutorialPressed()
    {
        if(m_Tutorial == null)
        {
            return;
        }

        if (m_Tutorial.IsCompleted())
        {
            return;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__CAN_LEAVE) != 0)
        {
            return;
        }

        if (current_step.m_StepType == TutorialStepType.TextPopup)
        {
            AdvanceTutorial();
        }
    }

    /// <summary>
    /// Opening the pause screen sets m_bPaused, which makes Update return at once, so the native
    /// game makes no progress while paused. The popup base is shown behind the pause screen, and
    /// the forfeit confirmation starts hidden.
    /// </summary>
    public void PauseButtonPressed()
    {
        if (!m_bPaused)
        {
            m_bPaused = true;
            m_PopupManager.m_base.SetActive(true);

            if (m_PauseScreen != null)
            {
                m_PauseScreen.SetActive(true);
                m_PauseForfeitConfirm.SetActive(false);
                m_PauseScreen.GetComponent<UI_InGamePause>().OnEnable();
            }
        }
    }

    public void ResumeButtonPressed()
    {
        if (m_bPaused)
        {
            m_bPaused = false;
            // The popup base stays up while any popup is active or hidden, so closing the pause
            // screen does not hide a popup the player still has to answer.
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                m_PopupManager.m_base.SetActive(false);
            }

            if (m_PauseScreen != null)
            {
                m_PauseScreen.SetActive(false);
                m_PauseForfeitConfirm.SetActive(false);
                m_PauseScreen.GetComponent<UI_InGamePause>().OnExit();
            }

            // Reloading the preference picks up a change to the saved option and also drops the
            // tutorial override made in Initialize.
            m_announcementType = PlayerPrefs.GetInt("Option_Announcements", (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_Pause);
        }
    }

    private void HandleLeaveGameAnalytics(string reason, int winner)
    {
    }

    /// <summary>
    /// Leaves a paused game for the main menu: queued achievements are discarded rather than
    /// committed, Network.Disconnect is called and the native game is exited before the front-end
    /// screens load. Nothing happens unless the game is paused.
    /// </summary>
    public void MainMenuButtonPressed()
    {
        if (m_bPaused)
        {
            m_bPaused = false;

            if (m_achievementManager != null)
            {
                m_achievementManager.ClearQueue();
            }

            ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.MainMenu;
            Network.Disconnect();

            m_PopupManager.m_base.SetActive(true);
            m_PauseScreen.SetActive(false);
            m_PauseForfeitConfirm.SetActive(false);

            HandleLeaveGameAnalytics("game_exit", -1);

            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens();
        }
    }

    /// <summary>
    /// Handles the game-over button. A 256-byte final score buffer is pinned first and freed at the
    /// end, and nothing else happens unless the game-over popup is the active one. Online games
    /// record a forfeit or online win and move to the rematch popup without leaving the game;
    /// offline games update achievements and profile statistics, delete the save files and exit.
    /// Both paths then queue the victory achievements when the local side won.
    /// </summary>
    public void OnGameOverButtonPressed()
    {
        GCHandle handleBufStruct = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
        IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();
        // success is zero when no final score state is available; the four-region check further
        // down reads the buffer only when it is non-zero.
        int success = TwilightLib.GetGameFinalScoreState(true, pointerToBufStruct, 256);

        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_GAME_OVER)
        {
            DetailsPopup_GameOver detailsGameOver = m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER) as DetailsPopup_GameOver;

            // The local side won when the winner's side matches the local side: winner USA with
            // local US gives true == true; winner USA with local USSR gives true == false, a loss.
            bool won = (detailsGameOver.GetIsWinnerUSA() == (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));
            bool log_victory = true;
            if (TwilightLib.GetIsOnlineGame())
            {
                // A forfeit is reported to the network, and log_victory is cleared so the win
                // achievements below are skipped for it.
                if ((detailsGameOver != null) && (detailsGameOver.GetEndType() == (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_FORFEIT))
                {
                    TwilightLib.NetworkForfeitGame(TwilightLib.GetCurrentGameID(), true);
                    log_victory = false;
                }
                else if (won)
                {
                    if (m_achievementManager != null)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinAnOnlineGame, 1);
                    }
                }

                DetailsPopup_OnlinePlayerRating rematchDetails = m_PopupManager.GetPopup(EPopups.DETAILS_REMATCH) as DetailsPopup_OnlinePlayerRating;
                if (rematchDetails != null)
                {
                    rematchDetails.UpdateDisplay();

                    if (won)
                    {
                        // Local US earns the rating-gap achievement when its old rating is at
                        // least 300 below the opponent's: USA 1200 against USSR 1500 qualifies,
                        // since 1200 + 300 <= 1500, while 1201 does not.
                        if (((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) && ((rematchDetails.m_USA_OldRating + 300) <= rematchDetails.m_USSR_OldRating)) ||
                            ((GameWorld.m_LocalPlayerSuperpower != EPlayer.US) && ((rematchDetails.m_USSR_OldRating + 300) <= rematchDetails.m_USA_OldRating)))
                        {
                            m_achievementManager.IncrementAchievement(EAchievements.WinAnOnlineGameWith300RatingDiff, 1);
                        }
                    }

                    // The online path stops at the rematch popup; leaving the game happens later
                    // in OnNetworkGameOverButtonPressed or OnNetworkRematchButtonPressed.
                    m_PopupManager.SetPopup(EPopups.DETAILS_REMATCH);
                }
            }
            else
            {
                ProfileManager profile_manager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();

                if (won)
                {
                    // Winning the tutorial earns its own achievement and clears log_victory, so
                    // the side and win-type achievements below are not queued for it.
                    if (TwilightLib.GetIsTutorialGame())
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinTutorial, 1);
                        log_victory = false;
                    }
                    else
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinAgainstAI, 1);
                    }
                }
                else
                {
                    if (!TwilightLib.GetIsTutorialGame())
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.LoseToAI, 1);
                        if(detailsGameOver.GetEndType() == (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_FINAL_SCORING)
                        {
                            m_achievementManager.IncrementAchievement(EAchievements.LoseToAIByFinalScoring, 1);
                        }
                    }
                }

                // Updates the offline profile of both seats. A profile changes only when that
                // player's avatarIndex0 is non-zero and a profile with that display name exists.
                // Standard-scenario games use the plain counters, other scenarios the _var ones,
                // and which counter rises depends on the winner and the local superpower.
                for (int i = 0; i < 2; ++i)
                {
                    int player_id = m_GameWorld.m_PlayerID[i];

                    // A fresh 256-byte pinned buffer per player; it is freed once the player info
                    // has been copied out into a managed struct.
                    GCHandle handleBuf = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
                    IntPtr pointerToBuf = handleBuf.AddrOfPinnedObject();
                    TwilightLib.GetGamePlayerInfo(player_id, pointerToBuf, 256);
                    GamePlayerInfo playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBuf, typeof(GamePlayerInfo));
                    ProfileManager.OfflineProfileEntry profile = profile_manager.GetProfile(playerinfo.displayName);
                    handleBuf.Free();

                    if ((playerinfo.avatarIndex0 != 0) && (profile != null))
                    {
                        bool bNormalScenario = (m_GameWorld.m_GameParameters.scenario == (int)GameData.EScenario.STANDARD_GAME);
                        if (detailsGameOver != null)
                        {
                            if (bNormalScenario)
                            {
                                profile.completed++;

                                if (detailsGameOver.GetIsWinnerUSA())
                                {
                                    if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                    {
                                        profile.USA_wins++;
                                    }
                                    else
                                    {
                                        profile.USSR_losses++;
                                    }
                                }
                                else
                                {
                                    if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                    {
                                        profile.USA_losses++;
                                    }
                                    else
                                    {
                                        profile.USSR_wins++;
                                    }
                                }
                            }
                            else
                            {
                                profile.completed_var++;

                                if (detailsGameOver.GetIsWinnerUSA())
                                {
                                    if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                    {
                                        profile.USA_wins_var++;
                                    }
                                    else
                                    {
                                        profile.USSR_losses_var++;
                                    }
                                }
                                else
                                {
                                    {
                                        if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                        {
                                            profile.USA_losses_var++;
                                        }
                                        else
                                        {
                                            profile.USSR_wins_var++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Profiles are saved once, after both seats are processed.
                profile_manager.Save();

                // A finished offline game no longer needs its save, so both save files are deleted
                // when their names are set.
                if ((ScreenTransitions.s_shortFilename != string.Empty) && (ScreenTransitions.s_fullFilename != string.Empty))
                {
                    File.Delete(ScreenTransitions.s_shortFilename);
                    File.Delete(ScreenTransitions.s_fullFilename);
                }

                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;

                HandleLeaveGameAnalytics("game_completed", (won == true) ? 2: 0);

                // The offline path has already exited the game when the victory checks below run;
                // they read values still held in m_GameWorld and the stats fields, and the
                // CommitQueue at the end of the victory block commits them.
                TwilightLib.ExitCurrentGame();
                ScreenManager.instance.GoToFrontEndScreens();

                // offline only, only update achievements after exiting the game
                if (m_achievementManager != null)
                {
                    m_achievementManager.CommitQueue();
                }
            }

            if (won && log_victory)
            {
                m_achievementManager.IncrementAchievement((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? EAchievements.WinAsUSA : EAchievements.WinAsUSSR, 1);

                // EPlayer.FIRST is compared as the USSR side here, as elsewhere in this class.
                // Local US qualifies when the USSR reached 18 VP at some point, local USSR when
                // the USA did.
                if (((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) && (m_Stats_MaxVpUSSR >= 18)) || 
                    ((GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST) && (m_Stats_MaxVpUSA >= 18)))
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinAfterOppHas18VP, 1);
                }

                // m_Turn below 4 means the win came in turns 1 to 3.
                if (m_GameWorld.m_Turn < 4)
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinInEarlyWar, 1);
                }

                // The local side's own space race track must stand at 8 or more.
                if (((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) && (m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.US] >= 8)) ||
                    ((GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST) && (m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.FIRST] >= 8)))
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinAfterMaxingSpaceRace, 1);
                }

                if (m_Stats_SpaceRaceAttemps == 0)
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinWithoutSpaceRaceAttempt, 1);
                }

                // win a game where your opponent was dominating 4 or more regions for VP
                if (success != 0)
                {
                    // Counts the regions, excluding the last one in ERegion, where the opponent's
                    // score state is above NOT_CONTROLED; despite its name,
                    // local_player_score_state holds the opponent's value (the USSR state when the
                    // local side is US). Four or more such regions earn the achievement.
                    GameData.GameFinalScoreState finalState = (GameData.GameFinalScoreState)Marshal.PtrToStructure(pointerToBufStruct, typeof(GameData.GameFinalScoreState));
                    int oppDominatingRegions = 0;
                    for (int i = 0; i < (int)ERegion.NUM_REGIONS - 1; ++i)
                    {
                        int local_player_score_state = (GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? finalState.region[i].player_score_state_ussr : finalState.region[i].player_score_state_usa;
                        if (local_player_score_state > (int)GameData.EScoreState.ESCORESTATE__NOT_CONTROLED)
                        {
                            ++oppDominatingRegions;
                        }
                    }

                    if (oppDominatingRegions >= 4)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByVPWhenOppDominates4Regions, 1);
                    }
                }

                // Each listed end type maps to one achievement; other end types, forfeit among
                // them, add nothing here.
                switch (detailsGameOver.GetEndType())
                {
                    case (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_CUBAN_MISSILE_CRISIS:
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByCubanMissileCrisis, 1);
                    }
                    break;

                    case (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_DEFCON:
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByDEFCON1, 1);
                    }
                    break;

                    case (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_DOMINATING_EUROPE:
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByEuropeControl, 1);
                    }
                    break;

                    case (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_FINAL_SCORING:
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByFinalScoring, 1);
                    }
                    break;

                    case (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_REACHING_AMERICAN_20:
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinBy20VP, 1);
                    }
                    break;

                    case (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_NUCLEAR_WAR:
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByWargames, 1);
                    }
                    break;
                }

                // Online achievements are committed when the player leaves through the network
                // game-over or rematch buttons instead.
                if (!TwilightLib.GetIsOnlineGame())
                {
                    m_achievementManager.CommitQueue();
                }
            }
        }
        // Every path through the method reaches this line, so the buffer pinned at the top is
        // always released.
        handleBufStruct.Free();
    }

    /// <summary>
    /// Leaves a finished online game for the lobby from either the game-over or the rematch popup,
    /// after telling the network the game is done. The achievement queue is committed whenever one
    /// of those popups is active, online or not.
    /// </summary>
    public void OnNetworkGameOverButtonPressed()
    {
        if ((m_PopupManager.GetActivePopup() == EPopups.DETAILS_GAME_OVER) || (m_PopupManager.GetActivePopup() == EPopups.DETAILS_REMATCH))
        {
            if (TwilightLib.GetIsOnlineGame())
            {
                TwilightLib.NetworkGameFinished();

                DetailsPopup_GameOver detailsGameOver = m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER) as DetailsPopup_GameOver;

                bool won = (detailsGameOver.GetIsWinnerUSA() == (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));

                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;

                HandleLeaveGameAnalytics("game_completed", (won == true) ? 2 : 0);

                TwilightLib.ExitCurrentGame();
                ScreenManager.instance.GoToFrontEndScreens();
            }

            if (m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }
        }
    }

    /// <summary>
    /// Requests a rematch for the current game ID before exiting to the online lobby; available
    /// only from the rematch popup.
    /// </summary>
    public void OnNetworkRematchButtonPressed()
    {
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_REMATCH)
        {
            if (TwilightLib.GetIsOnlineGame())
            {
                TwilightLib.NetworkRematchGame(TwilightLib.GetCurrentGameID());
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;

                DetailsPopup_GameOver detailsGameOver = m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER) as DetailsPopup_GameOver;

                bool won = (detailsGameOver.GetIsWinnerUSA() == (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));

                HandleLeaveGameAnalytics("game_completed", (won == true) ? 2 : 0);

                TwilightLib.ExitCurrentGame();
                ScreenManager.instance.GoToFrontEndScreens();
            }

            if (m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }
        }
    }

    /// <summary>
    /// Leaves a paused game without forfeiting. Queued achievements are dropped, and the start
    /// screen becomes the online lobby only while a server connection is live, otherwise the
    /// offline resume list.
    /// </summary>
    public void OnOnlineLobbyButtonPressed()
    {
        if (m_bPaused)
        {
            if (m_achievementManager != null)
            {
                m_achievementManager.ClearQueue();
            }

            m_PopupManager.m_base.SetActive(true);
            m_PauseForfeitConfirm.SetActive(false);

            m_bPaused = false;

            m_PauseScreen.SetActive(false);

            if ((Network.m_Network != null) && Network.m_Network.m_bConnectedToServer)
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;
            }
            else
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;
            }

            HandleLeaveGameAnalytics("game_exit", -1);

            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens();
        }
    }

    /// <summary>
    /// Only shows the confirmation; the forfeit itself happens in
    /// OnForfeitConfirmationPopupPressed. The warning text differs between online and offline
    /// games.
    /// </summary>
    public void OnForfeitButtonPressed()
    {
        if (m_bPaused)
        {
            // show confirmation pop-up here
            m_PauseForfeitConfirm.SetActive(true);

            m_pauseForfeitConfirmText.text = TwilightLib.GetIsOnlineGame() ? "\nForfeiting a game will count against your <i>Player Rating</i>" : "This will remove the game\nfrom your Game List";
        }
    }

    /// <summary>
    /// Hides the confirmation and, when confirmed, forfeits. The return screen is the online lobby
    /// when connected, the offline list otherwise. Offline non-tutorial games delete the save
    /// files, and those that are not hotseat also add a forfeit to a profile. NetworkForfeitGame is
    /// then called in every confirmed case, achievements are committed and the game is exited.
    /// </summary>
    public void OnForfeitConfirmationPopupPressed(bool bConfirm)
    {
        m_PauseForfeitConfirm.SetActive(false);

        if (bConfirm)
        {
            if (m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }

            if ((Network.m_Network != null) && Network.m_Network.m_bConnectedToServer)
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;
            }
            else if (TwilightLib.GetIsTutorialGame())
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;
            }
            else
            {
                if (!TwilightLib.GetIsHotseatGame())
                {
                    // account for forfeitures in the AI's profile's forfeit count
                    ProfileManager profile_manager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();

                    // Takes m_PlayerID[1] when the local side is US and m_PlayerID[0] otherwise;
                    // standard games raise forfeits, other scenarios forfeits_var.
                    int player_id = (GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? m_GameWorld.m_PlayerID[1] : m_GameWorld.m_PlayerID[0];
                    GCHandle handleBuf = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
                    IntPtr pointerToBuf = handleBuf.AddrOfPinnedObject();
                    TwilightLib.GetGamePlayerInfo(player_id, pointerToBuf, 256);
                    GamePlayerInfo playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBuf, typeof(GamePlayerInfo));
                    ProfileManager.OfflineProfileEntry profile = profile_manager.GetProfile(playerinfo.displayName);
                    if (profile != null)
                    {
                        if (m_GameWorld.m_GameParameters.scenario == (int)GameData.EScenario.STANDARD_GAME)
                        {
                            profile.forfeits++;
                        }
                        else
                        {
                            profile.forfeits_var++;
                        }
                        profile_manager.Save();
                    }
                    handleBuf.Free();
                }

                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;

                if ((ScreenTransitions.s_shortFilename != string.Empty) && (ScreenTransitions.s_fullFilename != string.Empty))
                {
                    File.Delete(ScreenTransitions.s_shortFilename);
                    File.Delete(ScreenTransitions.s_fullFilename);
                }
            }

            TwilightLib.NetworkForfeitGame(TwilightLib.GetCurrentGameID(), false);

            m_PopupManager.m_base.SetActive(true);
            m_PauseScreen.SetActive(false);

            if (m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }

            HandleLeaveGameAnalytics("game_forfeit", 0);

            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens();
        }
    }

    /// <summary>
    /// Exits a paused game straight to the front end without changing the start screen.
    /// </summary>
    public void GameListButtonPressed()
    {
        if (m_bPaused)
        {
            m_bPaused = false;

            HandleLeaveGameAnalytics("game_exit", -1);
            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens();
        }
    }

    /// <summary>
    /// Opens the scoring popup for a region without a scoring card, only when no popup is already
    /// active.
    /// </summary>
    public void OnMapScorePanelPressed(int index)
    {
        if (!m_PopupManager.HasActivePopup())
        {
            //do the popup!
            ActionPopup_Scoring scoringPopup = m_PopupManager.GetPopup(EPopups.SCORING) as ActionPopup_Scoring;
            if (scoringPopup != null)
            {
                scoringPopup.UpdateDisplayNoCard(index, this);
                m_PopupManager.SetPopup(EPopups.SCORING);
                m_musicHandler.PlaySoundEffect(SoundEffects.OpenScore);
            }
        }
    }

    /// <summary>
    /// The same scoring view, reached from inside the final scoring popup; it opens only while that
    /// popup is active.
    /// </summary>
    public void OnMapDetailsPopupFinalScoringRegionPressed(int index)
    {
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_FINAL_SCORING)
        {
            //do the popup!
            ActionPopup_Scoring scoringPopup = m_PopupManager.GetPopup(EPopups.SCORING) as ActionPopup_Scoring;
            if (scoringPopup != null)
            {
                scoringPopup.UpdateDisplayNoCard(index, this);
                m_PopupManager.SetPopup(EPopups.SCORING);
                m_musicHandler.PlaySoundEffect(SoundEffects.OpenScore);
            }
        }
    }

    /// <summary>
    /// Closing the final scoring popup clears m_bFinalScoring, which the FinalScoring event set.
    /// </summary>
    public void OnMapDetailsPopupFinalScoringDonePressed(int index)
    {
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_FINAL_SCORING)
        {
            m_bFinalScoring = false;
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    /// <summary>
    /// Ends a hotseat handoff: the world is rebuilt for the new m_LocalPlayerIndex, which Update
    /// already stored, and clearing m_bWaitingAfterTurn lets Update run the simulation again.
    /// Presses while no handoff is pending are ignored.
    /// </summary>
    public void OnHotseatScreenPressed()
    {
        if (m_bWaitingAfterTurn)
        {
            SwitchToPlayer(m_LocalPlayerIndex);
            m_HotseatScreen.SetIsVisible(false);
            m_bWaitingAfterTurn = false;
        }
    }

    /// <summary>
    /// HUD buttons toggle their detail popup: open it when no popup is active, close it when it is
    /// the active one, and do nothing while any other popup is up.
    /// </summary>
    public void OnHUDSpaceRacePressed()
    {
        if (!m_PopupManager.HasActivePopup())
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_SPACE_RACE);
        }
        else
        {
            if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_SPACE_RACE)
            {
                m_PopupManager.SetPopup(EPopups.NONE);
            }
        }
    }

    public void OnHUDDefconPressed()
    {
        if (!m_PopupManager.HasActivePopup())
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_DEFCON);
        }
        else
        {
            if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_DEFCON)
            {
                m_PopupManager.SetPopup(EPopups.NONE);
            }
        }
    }

    public void OnHUDTurnTrackPressed()
    {
        if (!m_PopupManager.HasActivePopup())
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_TURN_TRACK);
        }
        else
        {
            if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_TURN_TRACK)
            {
                m_PopupManager.SetPopup(EPopups.NONE);
            }
        }
    }

    /// <summary>
    /// Picks the "none" option when it is still selectable and hides the button either way; Update
    /// shows it again on a later frame if the option is selectable.
    /// </summary>
    public void OnActionButtonNonePressed()
    {
        if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_NONE))
        {
            GameOptions.SelectOptionByHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_NONE);
        }

        m_ActionConfirmButton_None.SetActive(false);
    }

    /// <summary>
    /// Hiding the Continue button is enough to resume, because Update holds the simulation while
    /// Continue is active in the hierarchy.
    /// </summary>
    public void OnActionButtonContinuePressed()
    {
        if (m_ActionConfirmButton_Continue != null)
        {
            m_ActionConfirmButton_Continue.SetActive(false);
        }
    }

    /// <summary>
    /// Reverts the pending move. Unconsumed events from the current batch are dropped and the
    /// buffer unpinned, since they describe the move being reverted. After the native temporary
    /// move buffer is reverted, the world, music, appearance, crisis panel, popups and log are
    /// rebuilt from native state, the reveal flags are reset, and achievements queued for the move
    /// are discarded.
    /// </summary>
    public void OnActionConfirmButtonUndoPressed()
    {
        m_PopupManager.SetPopup(EPopups.NONE);

        m_ActionConfirmButton_Undo.SetActive(false);
        m_ActionConfirmButton_Commit.SetActive(false);

        if (m_ActionConfirmButton_DefconWarning != null)
        {
            m_ActionConfirmButton_DefconWarning.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSSR != null)
        {
            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSA != null)
        {
            m_ActionConfirmButton_VictoryUSA.SetActive(false);
        }

        if (m_EventsRemainingToProcess != 0)
        {
            // The handle is freed only while the cursor is non-zero, keeping pin and unpin paired
            // with Update, which pins only when the cursor is zero.
            if (m_EventBuffer != System.IntPtr.Zero)
            {
                m_hGameEvents.Free();
                m_EventBuffer = System.IntPtr.Zero;
            }
            m_EventsRemainingToProcess = 0;
        }

        GameOptions.Reset();

        TwilightLib.RevertTemporaryMoveBuffer();
        m_RevealCardPlayerIndex = -1;
        m_RevealedHeadlineCardUSSR = false;
        m_RevealedHeadlineCardUS = false;

        // Rebuild reads the reverted native state, so it has to come after
        // RevertTemporaryMoveBuffer.
        m_GameWorld.Rebuild(m_LocalPlayerIndex);

        m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);

        SetLocalSuperpowerAppearance();
        RebuildCrisisCardResolution();

        if (m_PopupManager != null)
        {
            m_PopupManager.RebuildPopups();
        }

        if (m_GameLog != null)
        {
            m_GameLog.ResetGameLog();
        }

        if (m_achievementManager != null)
        {
            m_achievementManager.ClearQueue();
        }
    }

    /// <summary>
    /// Commits the pending move: the confirm buttons are hidden, which lets Update resume the
    /// simulation, the native temporary move buffer is committed, the prompt changes to the waiting
    /// message, and achievements queued during the move are committed.
    /// </summary>
    public void OnActionConfirmButtonCommitPressed()
    {
        m_ActionConfirmButton_Undo.SetActive(false);
        m_ActionConfirmButton_Commit.SetActive(false);

        if (m_ActionConfirmButton_DefconWarning != null)
        {
            m_ActionConfirmButton_DefconWarning.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSSR != null)
        {
            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSA != null)
        {
            m_ActionConfirmButton_VictoryUSA.SetActive(false);
        }

        TwilightLib.CommitTemporaryMoveBuffer();

        GameOptions.SetWaitingMessage();

        if (m_achievementManager != null)
        {
            m_achievementManager.CommitQueue();
        }
    }

    /// <summary>
    /// Toggles the crisis card result panel on and off.
    /// </summary>
    public void OnTurnZeroHelpPressed()
    {
        if (m_CrisisCardResultPanel != null)
        {
            m_CrisisCardResultPanel.gameObject.SetActive(!m_CrisisCardResultPanel.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Popup change hook registered in Awake. Action banners are disabled while any popup is open.
    /// A tutorial WAIT_FOR_POPUP step advances when the opened popup equals m_SelectionHint or the
    /// closed popup equals m_SelectionID; NONE on either side never matches, so a step can wait for
    /// a popup opening, for one closing, or for either.
    /// </summary>
    public void OnCurrentPopupChanged(EPopups newPopup, EPopups oldPopup)
    {
        ActionBannerManager action_banner_manager = this.gameObject.GetComponent<ActionBannerManager>();
        if (action_banner_manager != null)
        {
            action_banner_manager.SetDisableAllActionBanners((newPopup != EPopups.NONE));
        }

        if (m_Tutorial != null)
        {
            TutorialStep current_step = m_Tutorial.GetCurrentStep();
            if (current_step.m_StepType == TutorialStepType.Wait)
            {
                if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP) != 0)
                {
                    if (((newPopup != EPopups.NONE) && (current_step.m_SelectionHint == (ushort)newPopup)) ||
                        ((oldPopup != EPopups.NONE) && (current_step.m_SelectionID == (ushort)oldPopup)))
                    {
                        AdvanceTutorial();
                    }
                }
            }
        }
    }

    public void OnBeginAnimationCallback(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
    }

    /// <summary>
    /// Animation end hook registered in Awake. A WAIT_FOR_ANIM tutorial step advances when an
    /// animation ends at its target; a zero m_SelectionHint matches any locator kind and a zero
    /// m_SelectionID any instance, so a step with both zero advances on the first animation that
    /// ends.
    /// </summary>
    public void OnEndAnimationCallback(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
        if (m_Tutorial != null)
        {
            TutorialStep current_step = m_Tutorial.GetCurrentStep();
            if (current_step.m_StepType == TutorialStepType.Wait)
            {
                if ((current_step.m_StepFlags & TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM) != 0)
                {
                    if (((current_step.m_SelectionHint == 0) || (current_step.m_SelectionHint == destinationLocatorIndex)) &&
                        ((current_step.m_SelectionID == 0) || (current_step.m_SelectionID == destinationLocatorInstanceID)))
                    {
                        AdvanceTutorial();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records the magnified card and opens the matching panel. For a card the player magnified, it
    /// finds the cards to its left and right for the arrow buttons and, when no popup is active or
    /// hidden, fills the action buttons from the card's selection hints. A tutorial magnify opens
    /// only the tutorial panel and leaves the neighbours null.
    /// </summary>
    public void SetMagnifiedCard(TwilightCard magnify, bool bTutorialMagnify)
    {
        m_MagnifiedCard = magnify;
        m_MagnifiedForTutorial = bTutorialMagnify;

        GameObject magnifyCardPanel = (!m_MagnifiedForTutorial) ? m_MagnifyCardPanel : m_TutorialMagnifyCardPanel;
        if (magnifyCardPanel != null)
        {
            magnifyCardPanel.SetActive(true);
        }

        if (m_MagnifiedCardActionButtonPanel != null)
        {
            m_MagnifiedCardActionButtonPanel.SetActive(false);
        }

        m_MagnifiedCardNeighborLeft = null;
        m_MagnifiedCardNeighborRight = null;
        if (!bTutorialMagnify)
        {
            Transform card_parent = magnify.gameObject.transform.parent;
            // Neighbours are the adjacent siblings under the same parent: at sibling index 0 there
            // is no left card, and at the last index no right card.
            int magnify_index = magnify.transform.GetSiblingIndex();
            if (magnify_index > 0)
            {
                Transform left_card = card_parent.GetChild(magnify_index - 1);
                if (left_card != null)
                {
                    GameObject left_card_gameobject = left_card.gameObject;
                    if (left_card_gameobject != null)
                    {
                        m_MagnifiedCardNeighborLeft = left_card_gameobject.GetComponent<TwilightCard>();
                        if (m_MagnifiedCardNeighborLeft == null)
                        {
                            // A sibling with no TwilightCard may be the placeholder of a card that
                            // is still animating; its owner's card is used instead.
                            AnimatePlaceholder animatePlaceholder = left_card_gameobject.GetComponent<AnimatePlaceholder>();
                            if (animatePlaceholder != null)
                            {
                                AnimateObject animateObject = animatePlaceholder.GetOwner();
                                if (animateObject != null)
                                {
                                    m_MagnifiedCardNeighborLeft = animateObject.GetComponent<TwilightCard>();
                                }
                            }
                        }
                    }
                }
            }

            if ((magnify_index + 1) < card_parent.childCount)
            {
                Transform right_card = card_parent.GetChild(magnify_index + 1);
                if (right_card != null)
                {
                    GameObject right_card_gameobject = right_card.gameObject;
                    if (right_card_gameobject != null)
                    {
                        m_MagnifiedCardNeighborRight = right_card_gameobject.GetComponent<TwilightCard>();
                        if (m_MagnifiedCardNeighborRight == null)
                        {
                            AnimatePlaceholder animatePlaceholder = right_card_gameobject.GetComponent<AnimatePlaceholder>();
                            if (animatePlaceholder != null)
                            {
                                AnimateObject animateObject = animatePlaceholder.GetOwner();
                                if (animateObject != null)
                                {
                                    m_MagnifiedCardNeighborRight = animateObject.GetComponent<TwilightCard>();
                                }
                            }
                        }
                    }
                }
            }

            if (m_MagnifiedCardButtonLeft != null)
            {
                m_MagnifiedCardButtonLeft.SetActive((m_MagnifiedCardNeighborLeft != null) ? true : false);
            }
            if (m_MagnifiedCardButtonRight != null)
            {
                m_MagnifiedCardButtonRight.SetActive((m_MagnifiedCardNeighborRight != null) ? true : false);
            }

            // Action buttons are built only while no popup is active or hidden; otherwise the
            // action panel stays hidden from the step above.
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                ushort card_instance_id = (ushort)magnify.GetCardInstanceID();
                List<ushort> selection_hints = GameOptions.GetSelectionHints(card_instance_id);
                if (selection_hints.Count > 0)
                {
                    // For these four hints the card is selected at once: the selection goes to the
                    // native state machine, GameOptions is refreshed, and the hints are read again
                    // so the buttons show the follow-up choices rather than the selection itself.
                    if (selection_hints.Contains((ushort)GameData.EOptionSelectionHint.OPTION_HINT_MILITARY_OPERATIONS_FOR_WAR)  ||
                        selection_hints.Contains((ushort)GameData.EOptionSelectionHint.OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD2) ||
                        selection_hints.Contains((ushort)GameData.EOptionSelectionHint.OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD34) ||
                        selection_hints.Contains((ushort)GameData.EOptionSelectionHint.OPTION_HINT_CHOOSE_SPACE_RACE_CARD__DISCARD5))
                    {   // select card right away
                        magnify.SelectCard();
                        TwilightLib.ForceUpdateStateMachineInput(IntPtr.Zero, 0);
                        GameOptions.Update();

                        if (m_Tutorial != null)
                        {
                            m_Tutorial.UpdateGameOptions();
                        }

                        selection_hints = GameOptions.GetSelectionHints(card_instance_id);	// get the new hints after the select action
                    }

                    if (m_MagnifiedCardActionButtonPanel != null)
                    {
                        m_MagnifiedCardActionButtonPanel.SetActive(true);
                    }

                    // Buttons are filled in hint order; hints beyond the number of buttons are not
                    // shown, and leftover buttons are hidden. With 2 hints and 4 buttons, buttons
                    // 0 and 1 show and 2 and 3 are hidden. OnMagnifiedCardActionButtonPressed
                    // relies on this same order to map a button back to its hint.
                    int actionButtonIndex = 0;
                    foreach (ushort hint in selection_hints)
                    {
                        if (actionButtonIndex >= m_MagnifiedCardActionButtons.Length)
                        {
                            break;
                        }

                        GameObject actionButton = m_MagnifiedCardActionButtons[actionButtonIndex++];
                        actionButton.SetActive(true);

                        string prompt = GameOptions.GetOptionPromptFromIDAndHint(card_instance_id, hint);
                        Transform text = actionButton.transform.Find("Button/Text");
                        if (text != null)
                        {
                            var text_component = text.gameObject.GetComponent<Text>();
                            if(text_component != null)
                            {
                                text_component.text = prompt;
                            }
                        }
                        Transform child_oppevent = actionButton.transform.Find("Button/Opp_Event");
                        if (child_oppevent != null)
                        {
                            // The opponent-event icon marks discard-type hints; for
                            // PLAY_OR_DISCARD it appears only when plain DISCARD is also
                            // selectable for this card.
                            bool icon_active = false;
                            switch (hint)
                            {
                                case (ushort)GameData.EOptionSelectionHint.OPTION_HINT_DISCARD:// opponent event icon
                                case (ushort)GameData.EOptionSelectionHint.OPTION_HINT_DISCARD_WITH_BONUS:// opponent event icon
                                case (ushort)GameData.EOptionSelectionHint.OPTION_HINT_DISCARD_WITH_BONUS_OPTION:// opponent event icon
                                case (ushort)GameData.EOptionSelectionHint.OPTION_HINT_DISCARD_FOR_ARMMARS:// opponent event icon
                                    icon_active = true;
                                    break;

                                case (ushort)GameData.EOptionSelectionHint.OPTION_HINT_PLAY_OR_DISCARD:
                                {
                                    icon_active = GameOptions.IsSelectableInstanceIDWithHint(card_instance_id, (ushort)GameData.EOptionSelectionHint.OPTION_HINT_DISCARD, true);
                                }
                                break;
                            }
                            child_oppevent.gameObject.SetActive(icon_active);
                        }
                    }

                    while (actionButtonIndex < m_MagnifiedCardActionButtons.Length)
                    {
                        m_MagnifiedCardActionButtons[actionButtonIndex++].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Closes the magnified view, but only for the card currently recorded; calls for any other
    /// card return. For a card the player magnified, a selectable CANCEL option is chosen by
    /// default, which also steps the tutorial back; callers pass false to close without cancelling.
    /// Panel, action buttons and arrows are hidden, and all magnify state is cleared.
    /// </summary>
    public void RemoveMagnifiedCard(TwilightCard magnify, bool bAllowCancelOption = true)
    {
        if (m_MagnifiedCard != magnify)
        {
            return;
        }

        if ((!m_MagnifiedForTutorial) && bAllowCancelOption)
        {
            if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_CANCEL))
            {
                if (GameOptions.SelectOptionByHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_CANCEL))
                {
                    TwilightLib.ForceUpdateStateMachineInput(IntPtr.Zero, 0);
                    BackupTutorial();
                }
            }
        }

        GameObject magnifyCardPanel = (!m_MagnifiedForTutorial) ? m_MagnifyCardPanel : m_TutorialMagnifyCardPanel;
        if (magnifyCardPanel != null)
        {
            magnifyCardPanel.SetActive(false);
        }

        if (m_MagnifiedCardActionButtonPanel != null)
        {
            m_MagnifiedCardActionButtonPanel.SetActive(false);
        }

        if (!m_MagnifiedForTutorial)
        {
            if (m_MagnifiedCardButtonLeft != null)
            {
                m_MagnifiedCardButtonLeft.SetActive(false);
            }
            if (m_MagnifiedCardButtonRight != null)
            {
                m_MagnifiedCardButtonRight.SetActive(false);
            }
        }

        m_MagnifiedCard = null;
        m_MagnifiedForTutorial = false;

        m_MagnifiedCardNeighborLeft = null;
        m_MagnifiedCardNeighborRight = null;
    }

    /// <summary>
    /// The target is taken into a local before the current card is unmagnified, so it does not
    /// depend on the neighbour fields, which RemoveMagnifiedCard clears.
    /// </summary>
    public void OnMagnifiedCardButtonLeftPressed()
    {
        if ((m_MagnifiedCard == null) || (m_MagnifiedCardNeighborLeft == null))
        {
            return;
        }

        TwilightCard left = m_MagnifiedCardNeighborLeft;
        m_MagnifiedCard.Unmagnify(false);
        left.Magnify(false);
    }

    public void OnMagnifiedCardButtonRightPressed()
    {
        if ((m_MagnifiedCard == null) || (m_MagnifiedCardNeighborRight == null))
        {
            return;
        }

        TwilightCard right = m_MagnifiedCardNeighborRight;
        m_MagnifiedCard.Unmagnify(false);
        right.Magnify(false);
    }

    /// <summary>
    /// Maps a pressed action button back to its hint by walking the selection hints in the same
    /// order SetMagnifiedCard used, so it assumes the hints have not changed since then. Space race
    /// and scoring or espionage hints open their popups and push the card to resolve; the two
    /// popup-only hints select and close popups; any other hint is selected and the card animates
    /// to the event effect tray.
    /// </summary>
    public void OnMagnifiedCardActionButtonPressed(GameObject button_pressed)
    {
        if (m_MagnifiedCard == null)
        {
            return;
        }

        // Ignored while a popup is active or hidden, matching SetMagnifiedCard, which builds the
        // buttons only in that state.
        if (m_PopupManager.HasActiveOrHiddenPopup())
        {
            return;
        }

        TwilightCard magnifyCard = m_MagnifiedCard;
        ushort card_instance_id = (ushort)magnifyCard.GetCardInstanceID();
        int card_definition_index = magnifyCard.DefinitionIndex;

        int actionButtonIndex = 0;
        List<ushort> selection_hints = GameOptions.GetSelectionHints(card_instance_id);
        foreach (ushort hint in selection_hints)
        {
            if (actionButtonIndex >= m_MagnifiedCardActionButtons.Length)
            {
                break;
            }

            // The index advances for every hint checked, so button N matches hint N.
            if (m_MagnifiedCardActionButtons[actionButtonIndex++] == button_pressed)
            {
                switch ((GameData.EOptionSelectionHint)hint)
                {
                    case GameData.EOptionSelectionHint.OPTION_HINT_SPACE_RACE:
                    {
                        magnifyCard.Unmagnify(false, false);

                        ActionPopup_SpaceRace spacePopup = m_PopupManager.GetPopup(EPopups.SPACE_RACE) as ActionPopup_SpaceRace;

                        if (spacePopup != null)
                        {
                            // The card is pushed to resolve before the popup opens; when the popup
                            // is missing, the push is made with true instead.
                            m_GameWorld.PushResolveCard((ECard)card_definition_index, false);
                            spacePopup.UpdateDisplay(GetLocalPlayerIndex(), card_definition_index, magnifyCard, 0);
                            m_PopupManager.SetPopup(EPopups.SPACE_RACE);

                            if (GetTutorial() != null)
                                AdvanceTutorial();
                        }
                        else
                        {
                            m_GameWorld.PushResolveCard((ECard)card_definition_index, true);
                        }
                        return;
                    }

                    case GameData.EOptionSelectionHint.OPTION_HINT_SCORE_REGION:
                    case GameData.EOptionSelectionHint.OPTION_HINT_ESPIONAGE:
                    {
                        // An unselectable scoring or espionage hint resumes the loop with the next
                        // button slot, which is not the pressed button, so the press ends without
                        // action.
                        if (GameOptions.IsSelectableInstanceIDWithHint(card_instance_id, hint) == false)
                            continue;

                        magnifyCard.Unmagnify(false);

                        // An open trap popup is hidden directly so the scoring popup can take its
                        // place.
                        if (m_PopupManager.GetActivePopup() == EPopups.TRAP)
                        {
                            ActionPopup_Trap trapPopup = m_PopupManager.GetPopup(EPopups.TRAP) as ActionPopup_Trap;
                            if (trapPopup != null)
                            {
                                trapPopup.gameObject.SetActive(false);
                            }
                        }

                        ActionPopup_Scoring scoringPopup = m_PopupManager.GetPopup(EPopups.SCORING) as ActionPopup_Scoring;
                        if (scoringPopup != null)
                        {
                            m_GameWorld.PushResolveCard((ECard)card_definition_index, false);
                            scoringPopup.UpdateDisplay(GetLocalPlayerIndex(), card_definition_index, magnifyCard, this, false);
                            m_PopupManager.SetPopup(EPopups.SCORING);

                            if (GetTutorial() != null)
                                AdvanceTutorial();
                        }
                        else
                        {
                            m_GameWorld.PushResolveCard((ECard)card_definition_index, true);
                        }
                        return;
                    }

                    case GameData.EOptionSelectionHint.OPTION_HINT_SCORING_FOR_VP:
                    case GameData.EOptionSelectionHint.OPTION_HINT_CASTRO:    // special event option only popup
                    {
                        // These hints are selected directly; on failure the loop moves on and the
                        // press does nothing.
                        if (GameOptions.SelectOptionByInstanceIDAndHint(card_instance_id, hint) == false)
                            continue;

                        m_PopupManager.SetPopup(EPopups.NONE);

                        magnifyCard.Unmagnify(false);
                        return;
                    }

                    default:
                    {
                        // A successful selection sends the card to the event effect locator with
                        // instance 0; if the selection fails, break ends the switch and the loop
                        // goes on to the next slot.
                        if (GameOptions.SelectOptionByInstanceIDAndHint(card_instance_id, hint))
                        {
                            magnifyCard.Unmagnify(false);

                            AnimateObject animateObject = magnifyCard.GetComponent<AnimateObject>();
                            if (animateObject != null)
                            {
                                AnimationManager animationManager = animateObject.GetAnimationManager();
                                if (animationManager != null)
                                {
                                    animationManager.StartAnimation(animateObject, (int)EAnimationLocator.EVENTEFFECT, 0, (int)EAnimationLocator.EVENTEFFECT, 0);
                                }
                            }
                            return;
                        }
                    }
                    break;
                }
            }
        }
    }

    public void OnApplicationPause(bool bPaused)
    {
    }

    /// <summary>
    /// Frame loop. It returns until Initialize has run, while paused, while the profile view is
    /// open and while a card is magnified. Otherwise it checks for a network forfeit, runs the
    /// simulation step when nothing blocks it, refreshes options and the hotseat handoff once a
    /// batch is done, updates the None button, prompt bar and region score panels, syncs Undo and
    /// Commit with the native move buffer, and finally advances the tutorial.
    /// </summary>
    void Update()
    {
        if (!m_bInitialized)
        {
            return;
        }

        if (m_bPaused || m_Popup_ProfileView.activeSelf)
        {
            return;
        }

        // A magnified card stops the whole frame, including the event loop and the score panel
        // refresh, until the view closes.
        if (m_MagnifiedCard != null)
        {
            return;
        }

        // Scratch buffer pinned on every frame that gets this far and released near the end; no
        // return lies between the two.
        GCHandle handleBufStruct = GCHandle.Alloc(new byte[k_maxDataSize], GCHandleType.Pinned);
        IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();
        int success;

        if (LoadLevelSplashScreen.instance.IsLoadSequenceComplete())
        {
            // The forfeit check runs only while no game-over or rematch popup is active or hidden,
            // so the game-over popup is raised once.
            if ((m_PopupManager.GetActivePopup() != EPopups.DETAILS_GAME_OVER) && (m_PopupManager.GetActivePopup() != EPopups.DETAILS_REMATCH) &&
                (m_PopupManager.GetHiddenPopup() != EPopups.DETAILS_GAME_OVER) && (m_PopupManager.GetHiddenPopup() != EPopups.DETAILS_REMATCH))
            {
                // test if network forfeit has started
                for (int i = 0; i < m_GameWorld.m_PlayerID.Length; ++i)
                {
                    TwilightLib.GetGamePlayerInfo(m_GameWorld.m_PlayerID[i], pointerToBufStruct, k_maxDataSize);
                    GamePlayerInfo gamePlayerInfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBufStruct, typeof(GamePlayerInfo));
                    if (gamePlayerInfo.forfeit != 0)
                    {
                        DetailsPopup_GameOver detailsGameOver = m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER) as DetailsPopup_GameOver;
                        if (detailsGameOver != null)
                        {
                            // Assumes two seats: if seat 0 forfeited, seat 1's player ID is passed
                            // as the winner, and the other way round.
                            int opponent_index = 1 - i;
                            detailsGameOver.UpdateDisplay(m_GameWorld.m_PlayerID[opponent_index], (int)Tutorial.TUTORIAL_GAME_END_TYPE.GAME_ENDED_BY_FORFEIT);
                            m_musicHandler.PlayVictoryMusic(detailsGameOver.GetIsWinnerUSA());
                            m_PopupManager.SetPopup(EPopups.DETAILS_GAME_OVER);
                        }
                    }
                }
            }
        }

        // The simulation step runs only when no hotseat handoff is pending, the popup manager does
        // not block updates, no help panel is displayed, and the animation manager is not holding
        // for an animation.
        if (!m_bWaitingAfterTurn && !m_PopupManager.BlockGameUpdate() && !m_HelpPopups.GetIsDisplayingHelp())
        {
            if ((m_AnimationManager == null) || (!m_AnimationManager.PauseForAnimationManager()))
            {
                bool run_simulation = true;
                if (LoadLevelSplashScreen.instance.IsLoadSequenceComplete())
                {
                    // Once loading has finished, a visible Commit or Continue button or a tutorial
                    // pause also holds the simulation; during loading these checks are skipped.
                    if ((m_ActionConfirmButton_Commit != null && m_ActionConfirmButton_Commit.activeInHierarchy) ||
                        (m_ActionConfirmButton_Continue != null && m_ActionConfirmButton_Continue.activeInHierarchy) ||
                        PauseSimulationForTutorial())
                    {
                        run_simulation = false;
                    }
                }

                if (run_simulation == true)
                {
                    // A new batch is requested only after the previous one is fully consumed, so a
                    // batch interrupted by a popup or the break flag resumes where it stopped on a
                    // later frame. The buffer is pinned the first time a batch is requested.
                    if (m_EventsRemainingToProcess == 0)
                    {
                        if (m_EventBuffer == System.IntPtr.Zero)
                        {
                            m_hGameEvents = GCHandle.Alloc(m_Buffer, GCHandleType.Pinned);
                            m_EventBuffer = m_hGameEvents.AddrOfPinnedObject();
                        }

                        m_EventsRemainingToProcess = TwilightLib.UpdateGame(m_EventBuffer, m_EventBufferLength);
                    }

                    m_bBreakFromEventLoop = false;
                    // HandleEvent returns the byte size of the record it consumed, which advances
                    // the cursor: records of 4 + 12 and 4 + 8 bytes move it by 16 and then 12. The
                    // loop also stops when a handler sets the break flag or an opened popup blocks
                    // updates.
                    while (m_EventsRemainingToProcess > 0 && !m_bBreakFromEventLoop && !m_PopupManager.BlockGameUpdate())
                    {
                        m_EventBuffer = new IntPtr(m_EventBuffer.ToInt64() + HandleEvent(m_EventBuffer));
                        --m_EventsRemainingToProcess;
                    }
                }

                // With the batch consumed and nothing blocking, the buffer is unpinned and options
                // are refreshed; the hand's playable icons are refreshed only when
                // GameOptions.Update reports a change.
                if (m_EventsRemainingToProcess == 0 && !m_PopupManager.BlockGameUpdate())
                {
                    if (m_EventBuffer != System.IntPtr.Zero)
                    {
                        m_hGameEvents.Free();
                        m_EventBuffer = System.IntPtr.Zero;
                    }

                    if (GameOptions.Update())
                    {
                        UpdateGameOptions();
                        UpdatePlayerHandResolveState();
                    }

                    {
                        int internal_local_player_index = TwilightLib.GetLocalPlayerIndex();
                        // When the native local player index changes, as after a hotseat turn, the
                        // new seat's IDs are cached and the overlay shows that player's name and
                        // avatar; m_bWaitingAfterTurn holds the simulation until
                        // OnHotseatScreenPressed rebuilds the world for the new seat.
                        if ((internal_local_player_index != m_LocalPlayerIndex) && (!m_bWaitingAfterTurn))
                        {
                            m_bWaitingAfterTurn = true;

                            m_LocalPlayerIndex = internal_local_player_index;
                            m_LocalPlayerInstanceID = TwilightLib.GetLocalPlayerInstanceID();
                            m_LocalOpponentPlayerIndex = TwilightLib.GetLocalOpponentPlayerIndex(1);
                            m_LocalOpponentInstanceID = TwilightLib.GetLocalOpponentInstanceID(1);

                            GCHandle handleBuf = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
                            IntPtr pointerToBuf = handleBuf.AddrOfPinnedObject();
                            TwilightLib.GetGamePlayerInfo(internal_local_player_index, pointerToBuf, 256);
                            GamePlayerInfo playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBuf, typeof(GamePlayerInfo));

                            m_HotseatScreen.SetIsVisible(true);

                            m_HotseatScreen.SetData(playerinfo.displayName,  GameWorld.m_LocalPlayerSuperpower != EPlayer.US ? playerinfo.avatarIndex1 : playerinfo.avatarIndex0, GameWorld.m_LocalPlayerSuperpower != EPlayer.US);

                            handleBuf.Free();
                        }
                    }
                }
            }
        }

        // The None button follows the selectability of OPTION_HINT_NONE; its text is set only when
        // it is first shown, and a displayed help panel keeps it hidden. While popups block
        // updates it keeps its current state.
        if (!m_PopupManager.BlockGameUpdate())
        {
            if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_NONE) && (!m_HelpPopups.GetIsDisplayingHelp()))
            {
                if (!m_ActionConfirmButton_None.activeSelf)
                {
                    m_ActionConfirmButton_None.SetActive(true);
                    m_ActionConfirmButton_None_Text.text = GameOptions.GetOptionPromptFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_NONE);
                }
            }
            else
            {
                m_ActionConfirmButton_None.SetActive(false);
            }
        }

        m_OptionPromptBar.SetActive(!m_PopupManager.BlockGameUpdate());

        // Region bars are refreshed on each frame the native side reports a score state. Regions
        // before the last use the normal bars and cache the score state; the last region uses the
        // Southeast Asia bars and caches region victory points.
        success = TwilightLib.GetGameFinalScoreState(false, pointerToBufStruct, k_maxDataSize);
        if (success != 0)
        {
            GameData.GameFinalScoreState finalState = (GameData.GameFinalScoreState)Marshal.PtrToStructure(pointerToBufStruct, typeof(GameData.GameFinalScoreState));
            for (int region_index = 0; region_index < (int)ERegion.NUM_REGIONS - 1; ++region_index)
            {
                if (m_scoringPanels[region_index] != null)
                {
                    m_scoringPanels[region_index].UpdateBarsNormal(finalState.region[region_index]);
                }
                m_lastScoreStateUSA[region_index] = finalState.region[region_index].player_score_state_usa;
                m_lastScoreStateUSSR[region_index] = finalState.region[region_index].player_score_state_ussr;
            }

            // special UI for southeast asia
            const int k_SE_ASIA_INDEX = (int)ERegion.NUM_REGIONS - 1;
            if (m_scoringPanels[k_SE_ASIA_INDEX] != null)
            {
                m_scoringPanels[k_SE_ASIA_INDEX].UpdateBars_SEAsia(finalState.region[k_SE_ASIA_INDEX]);
            }
            m_lastScoreStateUSA[k_SE_ASIA_INDEX] = finalState.region[k_SE_ASIA_INDEX].region_victory_points_usa;
            m_lastScoreStateUSSR[k_SE_ASIA_INDEX] = finalState.region[k_SE_ASIA_INDEX].region_victory_points_ussr;
        }

        handleBufStruct.Free();

        if (m_ActionConfirmButton_Undo != null)
        {
            // Undo appears only outside tutorials, while the native side holds a temporary move
            // and nothing is being dragged.
            if ((m_Tutorial == null) && !m_bIsTutorial && TwilightLib.HasTemporaryMoveBuffer() && !m_DragManager.IsDraggingObject())
            {
                m_ActionConfirmButton_Undo.SetActive(true);
            }
            else
            {
                m_ActionConfirmButton_Undo.SetActive(false);
            }
        }

        // If the pending move is gone on the native side, Commit and its banners are hidden, which
        // also lets Update resume the simulation.
        if (m_ActionConfirmButton_Commit.activeSelf && !TwilightLib.HasTemporaryMoveBuffer())
        {
            m_ActionConfirmButton_Commit.SetActive(false);
            if (m_ActionConfirmButton_DefconWarning != null)
            {
                m_ActionConfirmButton_DefconWarning.SetActive(false);
            }

            if (m_ActionConfirmButton_VictoryUSSR != null)
            {
                m_ActionConfirmButton_VictoryUSSR.SetActive(false);
            }

            if (m_ActionConfirmButton_VictoryUSA != null)
            {
                m_ActionConfirmButton_VictoryUSA.SetActive(false);
            }
        }

        // Runs last so wait steps see the animations and options this frame produced.
        if (m_Tutorial != null)
        {
            UpdateTutorial();
        }
    }

    /// <summary>
    /// Decodes one event record at eventBuffer and returns its length in bytes. Each record is a
    /// 4-byte type followed by that type's struct; every case adds its struct's marshalled size to
    /// ret, so a struct whose size disagrees with the native layout shifts every later record in
    /// the batch. An unrecognised type returns 4, skipping only the type field.
    /// </summary>
    public int HandleEvent(IntPtr eventBuffer)
    {
        IntPtr unmanagedCurrentTail = eventBuffer;
        int eventType = (Int32)Marshal.ReadIntPtr(unmanagedCurrentTail);
        unmanagedCurrentTail = new IntPtr(unmanagedCurrentTail.ToInt64() + Marshal.SizeOf(typeof(Int32)));
        int ret = Marshal.SizeOf(typeof(Int32));

        switch ((GameEvent.EventType)eventType)
        {
            case GameEvent.EventType.OutputEventPause:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.OutputEventPause));

                GameEvent.OutputEventPause animation_event = (GameEvent.OutputEventPause)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.OutputEventPause));

                // The wait is skipped when the event excludes the local player, and only
                // wait-for-destination pauses are acted on.
                if (animation_event.exclude_player_index != m_LocalPlayerIndex)
                {
                    if ((animation_event.pause_type == (int)GameEvent.EOutputEventPauseType.kWaitForDestination) && (m_AnimationManager != null))
                    {
                        m_AnimationManager.AddWaitForDestination((int)animation_event.animation_data);
                    }
                }
            }
            break;

            case GameEvent.EventType.OutputEventAnimationCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationCard));

                GameEvent.OutputEventAnimationCard animation_event = (GameEvent.OutputEventAnimationCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.OutputEventAnimationCard));

                HandleEventAnimationCard(animation_event);
            }
            break;

            case GameEvent.EventType.OutputEventAnimationAddInfluence:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationAddInfluence));

                GameEvent.OutputEventAnimationAddInfluence animation_event = (GameEvent.OutputEventAnimationAddInfluence)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.OutputEventAnimationAddInfluence));

                HandleEventAnimationAddInfluence(animation_event);
            }
            break;

            case GameEvent.EventType.OutputEventAnimationRemoveInfluence:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationRemoveInfluence));

                GameEvent.OutputEventAnimationRemoveInfluence animation_event = (GameEvent.OutputEventAnimationRemoveInfluence)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.OutputEventAnimationRemoveInfluence));

                HandleEventAnimationRemoveInfluence(animation_event);
            }
            break;

            case GameEvent.EventType.OutputEventAnimationTargetCountry:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationTargetCountry));

                GameEvent.OutputEventAnimationTargetCountry animation_event = (GameEvent.OutputEventAnimationTargetCountry)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.OutputEventAnimationTargetCountry));

                HandleEventAnimationTargetCountry(animation_event);
                // Breaking the loop here lets the target marker start flying before later events
                // change the map.
                m_bBreakFromEventLoop = true;
            }
            break;

            case GameEvent.EventType.OutputEventAnimationVictoryPoints:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationVictoryPoints));

                GameEvent.OutputEventAnimationVictoryPoints animation_event = (GameEvent.OutputEventAnimationVictoryPoints)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.OutputEventAnimationVictoryPoints));

                HandleEventAnimationVictoryPoints(animation_event);
                // Breaks the loop for the same reason, so the victory point marker starts before
                // later events are handled.
                m_bBreakFromEventLoop = true;
            }
            break;

            case GameEvent.EventType.EffectRoll:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.EffectRoll));

                GameEvent.EffectRoll effectRoll = (GameEvent.EffectRoll)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.EffectRoll));

                ActionPopup_YesNo yesNo = m_PopupManager.GetPopup(EPopups.RESULTS) as ActionPopup_YesNo;
                if (yesNo != null)
                {
                    // Subtracting CARD_ID__FIRST turns the native card ID into the card index the
                    // popups use; the same offset is applied wherever card IDs reach GameWorld or
                    // a popup.
                    yesNo.UpdateDisplayResult(effectRoll.card_id - (int)GameData.CardIds.CARD_ID__FIRST, effectRoll.ussr_roll, effectRoll.ussr_modify, effectRoll.usa_roll, effectRoll.usa_modify);
                    m_PopupManager.SetPopup(EPopups.RESULTS);
                }
            }
            break;

            case GameEvent.EventType.Reshuffle:
            {
                // The payload is skipped without being read; only the announcement and the discard
                // scroll reset depend on this event.
                ret += Marshal.SizeOf(typeof(GameEvent.ShuffledDiscardIntoDeck));

                AnnouncePopup_Reshuffle reshuffle = m_PopupManager.GetPopup(EPopups.ANNOUNCE_RESHUFFLE) as AnnouncePopup_Reshuffle;
                // Announcements are skipped entirely under ANN_None; otherwise SetDisplayAutomatic
                // gets true when the setting is 0. The other announcement events below follow the
                // same pattern.
                if ((reshuffle != null) && (m_announcementType != (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None))
                {
                    reshuffle.SetDisplayAutomatic(m_announcementType == 0);
                    m_PopupManager.SetPopup(EPopups.ANNOUNCE_RESHUFFLE);
                }

                if (m_lowerHUD != null)
                    m_lowerHUD.ResetDiscardScroll();
            }
            break;

            case GameEvent.EventType.EndTurn:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.EndTurn));

                GameEvent.EndTurn endTurn = (GameEvent.EndTurn)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.EndTurn));

                AnnouncePopup_EndTurn roundAnnounce = m_PopupManager.GetPopup(EPopups.ANNOUNCE_ENDTURN) as AnnouncePopup_EndTurn;
                if ((roundAnnounce != null) && (m_announcementType != (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None))
                {
                    roundAnnounce.SetDisplayAutomatic(m_announcementType == 0);
                    roundAnnounce.SetEndTurnData(endTurn.defcon, endTurn.ussr_ops, endTurn.usa_ops, endTurn.space_race);
                    m_PopupManager.SetPopup(EPopups.ANNOUNCE_ENDTURN);
                }
            }
            break;

            case GameEvent.EventType.ScoringCardPlayed:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.ScoringCardPlayed));

                GameEvent.ScoringCardPlayed sevent = (GameEvent.ScoringCardPlayed)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.ScoringCardPlayed));

                // warning, poor exception handling here, but these events won't fail for a played/committed game
                if (sevent.card_id == 138)    // Southeast Asia scoring card
                {
                    // After a Southeast Asia scoring card, 8 or more region victory points for the
                    // local side earn the achievement; EPlayer.FIRST stands for the USSR side.
                    GCHandle handleBufStruct = GCHandle.Alloc(new byte[k_maxDataSize], GCHandleType.Pinned);
                    IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();
                    TwilightLib.GetGameRegionScoreState(7, sevent.card_id, pointerToBufStruct, k_maxDataSize);
                    GameData.GameRegionScoreState scoreState = (GameData.GameRegionScoreState)Marshal.PtrToStructure(pointerToBufStruct, typeof(GameData.GameRegionScoreState));
                    if ((scoreState.region_victory_points_usa >= 8 && GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ||
                        (scoreState.region_victory_points_ussr >= 8 && GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST))
                    {
                        if (m_achievementManager != null)
                        {
                            m_achievementManager.IncrementAchievement(EAchievements.Score8VPFromSoutheastAsiaScoring, 1);
                        }
                    }
                    handleBufStruct.Free();
                }

                // The scoring popup opens here only for a card the opponent played; the local
                // player's own scoring cards open it from the magnified card action buttons.
                if (sevent.player_id != GetLocalPlayerIndex())
                {
                    ActionPopup_Scoring scoringPopup = m_PopupManager.GetPopup(EPopups.SCORING) as ActionPopup_Scoring;
                    if (scoringPopup != null)
                    {
                        scoringPopup.UpdateDisplay(GetLocalPlayerIndex(), sevent.card_id - (int)GameData.CardIds.CARD_ID__FIRST, null, this, true);
                        m_PopupManager.SetPopup(EPopups.SCORING);
                        m_musicHandler.PlaySoundEffect(SoundEffects.ScoreCard);
                    }
                }
            }
            break;

            case GameEvent.EventType.FinalScoring:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.FinalScoring));

                // The popup is activated before UpdateDisplay runs, and m_bFinalScoring stays true
                // until the Done button is pressed.
                DetailsPopup_FinalScoring finalScoring = m_PopupManager.GetPopup(EPopups.DETAILS_FINAL_SCORING) as DetailsPopup_FinalScoring;
                if (finalScoring != null)
                {
                    m_PopupManager.SetPopup(EPopups.DETAILS_FINAL_SCORING);
                    finalScoring.UpdateDisplay(this);
                    m_bFinalScoring = true;
                }
            }
            break;

            case GameEvent.EventType.TrapRoll:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.TrapRoll));

                GameEvent.TrapRoll ptrap_data = (GameEvent.TrapRoll)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.TrapRoll));

                // Trap roll data is repackaged into the PlayerTrapState the trap popup expects,
                // then stored and displayed together with the roll.
                GameData.PlayerTrapState trap_data = new GameData.PlayerTrapState();
                trap_data.trap_player_index = ptrap_data.player_id;
                trap_data.trap_escape_roll_target = ptrap_data.trap_escape_roll_target;
                trap_data.trap_required_operations_points = ptrap_data.trap_required_operations_points;
                trap_data.trap_source_id = ptrap_data.trap_source_card_id;
                trap_data.trap_discard_card_id = ptrap_data.trap_discard_card_id;

                ActionPopup_Trap trapPopup = m_PopupManager.GetPopup(EPopups.TRAP) as ActionPopup_Trap;
                if (trapPopup != null)
                {
                    trapPopup.StoreResult(ptrap_data.player_id, ptrap_data.roll, trap_data);
                    trapPopup.DisplayStoredResults();
                    m_PopupManager.SetPopup(EPopups.TRAP);
                }
            }
            break;

            case GameEvent.EventType.SpaceRaceRoll:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.SpaceRaceRoll));

                GameEvent.SpaceRaceRoll srevent = (GameEvent.SpaceRaceRoll)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.SpaceRaceRoll));

                // Only the local player's attempts count toward the no-attempt achievement.
                if (srevent.space_race_player_index == m_LocalPlayerIndex)
                {
                    m_Stats_SpaceRaceAttemps++;
                    Debug.Log("Successfully got space race simulated event!");
                }

                HUD_SpaceRaceTrack spaceRaceTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/SpaceRace").GetComponent<HUD_SpaceRaceTrack>();
                spaceRaceTrack.SetNeedsUpdate();

                // A non-zero isSimulating suppresses the popup while still refreshing the HUD
                // track; the action round, turn number and DEFCON events apply the same rule to
                // their popups and sounds.
                if(srevent.isSimulating == 0)
                {
                    ActionPopup_SpaceRace spacePopup = m_PopupManager.GetPopup(EPopups.SPACE_RACE) as ActionPopup_SpaceRace;
                    if (spacePopup != null)
                    {
                        TwilightCard magnifyCard = null;
                        spacePopup.UpdateDisplay(srevent.space_race_player_index, srevent.card - (int)GameData.CardIds.CARD_ID__FIRST, magnifyCard, srevent.roll);
                        m_PopupManager.SetPopup(EPopups.SPACE_RACE);
                    }
                }
            }
            break;

            case GameEvent.EventType.Realignment:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.Realignment));

                GameEvent.Realignment realignevent = (GameEvent.Realignment)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.Realignment));

                ActionPopup_Realignment realignPopup = m_PopupManager.GetPopup(EPopups.REALIGN) as ActionPopup_Realignment;
                if (realignPopup != null)
                {
                    realignPopup.UpdateDisplay(realignevent.realign_player_index, realignevent.country, this);
                    m_PopupManager.SetPopup(EPopups.REALIGN);
                }
            }
            break;

            case GameEvent.EventType.CoupRoll:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CoupRoll));

                GameEvent.CoupRoll couprevent = (GameEvent.CoupRoll)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CoupRoll));

                ActionPopup_Coup coupPopup = m_PopupManager.GetPopup(EPopups.COUP) as ActionPopup_Coup;
                if (coupPopup != null)
                {
                    coupPopup.UpdateDisplay(couprevent.coup_player_index, couprevent.country_id, couprevent.roll);
                    m_PopupManager.SetPopup(EPopups.COUP);
                }
            }
            break;

            case GameEvent.EventType.WarRoll:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.WarRoll));

                GameEvent.WarRoll warevent = (GameEvent.WarRoll)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.WarRoll));

                ActionPopup_War warPopup = m_PopupManager.GetPopup(EPopups.WAR) as ActionPopup_War;
                if (warPopup != null)
                {
                    warPopup.UpdateDisplay(warevent.player_index, warevent.country_id, this);
                    m_PopupManager.SetPopup(EPopups.WAR);
                }
            }
            break;

            case GameEvent.EventType.BiddingResults:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.BiddingResult));

                GameEvent.BiddingResult biddingresult = (GameEvent.BiddingResult)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.BiddingResult));

                ActionPopup_Bidding biddingPopup = m_PopupManager.GetPopup(EPopups.BIDDING) as ActionPopup_Bidding;
                if (biddingPopup != null)
                {
                    GCHandle handleBufStruct = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
                    IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();
                    TwilightLib.GetGamePlayerInfo(biddingresult.player1_id, pointerToBufStruct, 256);
                    GamePlayerInfo player1_playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBufStruct, typeof(GamePlayerInfo));
                    TwilightLib.GetGamePlayerInfo(biddingresult.player2_id, pointerToBufStruct, 256);
                    GamePlayerInfo player2_playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBufStruct, typeof(GamePlayerInfo));

                    biddingPopup.UpdateDisplayResults(player1_playerinfo.displayName, player2_playerinfo.displayName, biddingresult.player1_bid, biddingresult.player2_bid, biddingresult.player1_bidSide, biddingresult.player2_bidSide, biddingresult.tie_breaker);
                    m_PopupManager.SetPopup(EPopups.BIDDING);
                    handleBufStruct.Free();
                }
            }
            break;

            case GameEvent.EventType.TurnZero:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.TurnZero));

                GameEvent.TurnZero turnZero = (GameEvent.TurnZero)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.TurnZero));

                ActionPopup_Crisis crisisPopup = m_PopupManager.GetPopup(EPopups.TURN_ZERO) as ActionPopup_Crisis;
                if (crisisPopup != null)
                {
                    // begin non-zero opens the crisis panel and popup; zero hides the panel and
                    // closes the popup only if it is still the active one.
                    if (turnZero.begin != 0)
                    {
                        if (m_CrisisCardResultPanel != null)
                        {
                            m_CrisisCardResultPanel.gameObject.SetActive(true);
                        }

                        m_PopupManager.SetPopup(EPopups.TURN_ZERO);
                    }
                    else
                    {
                        if (m_CrisisCardResultPanel != null)
                        {
                            m_CrisisCardResultPanel.gameObject.SetActive(false);
                        }

                        if (m_PopupManager.GetActivePopup() == EPopups.TURN_ZERO)
                        {
                            m_PopupManager.SetPopup(EPopups.NONE);
                        }
                    }
                }
            }
            break;

            case GameEvent.EventType.TurnZeroCrisisCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.TurnZeroCrisisCard));

                GameEvent.TurnZeroCrisisCard crisisCard = (GameEvent.TurnZeroCrisisCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.TurnZeroCrisisCard));

                ActionPopup_Crisis crisisPopup = m_PopupManager.GetPopup(EPopups.TURN_ZERO) as ActionPopup_Crisis;
                if (crisisPopup != null)
                {
                    // The card manager on this GameObject locates the crisis card by instance ID;
                    // the modifiers stay hidden until the roll arrives.
                    TwilightCardManager manager = GetComponent<TwilightCardManager>();   // from this gameobject
                    if (manager != null)
                    {
                        GameObject card = manager.GetCardFromInstanceID(crisisCard.crisis_card_instance_id);
                        if (card != null)
                        {
                            crisisPopup.DisplayModifierUSSR(false, 0);
                            crisisPopup.DisplayModifierUS(false, 0);
                            crisisPopup.SetResolveCrisisCard(card.GetComponent<TwilightCard>());
                        }
                    }
                }
            }
            break;

            case GameEvent.EventType.CrisisCardRoll:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CrisisCardRoll));

                GameEvent.CrisisCardRoll crisisRoll = (GameEvent.CrisisCardRoll)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CrisisCardRoll));

                ActionPopup_Crisis crisisPopup = m_PopupManager.GetPopup(EPopups.TURN_ZERO) as ActionPopup_Crisis;
                if (crisisPopup != null)
                {
                    // Shows both modifiers, the die roll and the final result, and records the
                    // result in the results panel at slot crisis_result_index.
                    crisisPopup.DisplayModifierUSSR(true, crisisRoll.modifier_ussr);
                    crisisPopup.DisplayModifierUS(true, crisisRoll.modifier_usa);
                    crisisPopup.DisplayCrisisCardResult(crisisRoll.die_roll, crisisRoll.final_result);

                    if (m_CrisisCardResultPanel != null)
                    {
                        m_CrisisCardResultPanel.SetCrisisCardResult(crisisRoll.crisis_result_index, (crisisRoll.crisis_card_instance_id - (int)GameData.CardIds.CARD_ID__FIRST), crisisRoll.final_result);
                    }
                }
            }
            break;

            case GameEvent.EventType.SetStatecraftCardRevealed:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.SetStatecraftCardRevealed));

                GameEvent.SetStatecraftCardRevealed statecraftReveal = (GameEvent.SetStatecraftCardRevealed)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.SetStatecraftCardRevealed));

                // Only the opponent's statecraft reveal matters here; the flag hides their cards
                // until revealed.
                if (statecraftReveal.player_index == m_LocalOpponentPlayerIndex)
                {
                    ActionPopup_Crisis crisisPopup = m_PopupManager.GetPopup(EPopups.TURN_ZERO) as ActionPopup_Crisis;
                    if (crisisPopup != null)
                    {
                        crisisPopup.SetHiddenStatecraftCards(statecraftReveal.revealed == 0);
                    }
                }

            }
            break;

            case GameEvent.EventType.CardLocation:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CardLocation));

                GameEvent.CardLocation cardLocation = (GameEvent.CardLocation)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CardLocation));

                // GameWorld moves the card; a sound plays when a card lands in the local side's
                // hand (the USSR hand for FIRST, the US hand for US).
                ECard card = (ECard)(cardLocation.id - (int)GameData.CardIds.CARD_ID__FIRST);
                m_GameWorld.SetCardLocation(card, (ECardLocation)cardLocation.location, false);

                // play sound effects
                ECardLocation new_location = (ECardLocation)cardLocation.location;
                if (((GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST) && (new_location == ECardLocation.USSRHAND)) ||
                    ((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) && (new_location == ECardLocation.USHAND)))
                {
                    m_musicHandler.PlaySoundEffect(SoundEffects.CardDrawn);
                }
            }
            break;

            case GameEvent.EventType.CountryDefinition:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CountryDefinition));

                GameEvent.CountryDefinition countrydefinitionevent = (GameEvent.CountryDefinition)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CountryDefinition));

                int country_id = countrydefinitionevent.id;
                m_GameWorld.SetCountryBattleground((ECountry)country_id, (countrydefinitionevent.battleground != 0));
                m_GameWorld.SetCountryStabilityValue((ECountry)country_id, countrydefinitionevent.stability);
            }
            break;

            case GameEvent.EventType.CountryInfluence:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CountryInfluence));

                GameEvent.CountryInfluence countryinfluenceevent = (GameEvent.CountryInfluence)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CountryInfluence));

                // The settled value the native side sends can include influence still flying to
                // the country. Each marker already flagged to apply at its destination has its
                // amounts subtracted, since EndMapAnimationCallback adds them on landing.
                // Otherwise the first marker whose amounts equal the rest of the change is flagged
                // and the country is left alone for now. Example: country shows USSR 1, event says
                // 3, marker carries 2; 3 - 1 = 2 matches, so the country stays at 1 and becomes 1
                // + 2 = 3 on landing.
                int country_id = countryinfluenceevent.id;
                bool set_influence_country = true;

                int effective_ussr_influence = countryinfluenceevent.ussr_influence;
                int effective_usa_influence = countryinfluenceevent.us_influence;

                // If there's an animation for this country, it should look and behave identical to the settled state on its destination.
                // This avoids having intermediary influence values triggered from other animations while the animation is still in motion.
                if (m_AnimationManager != null)
                {
                    Country countryObject = m_GameWorld.GetCountry((ECountry)country_id);
                    foreach (AnimationEntry animation_entry in m_AnimationManager.GetCurrentAnimationEntriesToDestination((int)EAnimationLocator.COUNTRY, country_id))
                    {
                        AnimateObject animate_object = animation_entry.m_AnimateObject;
                        if (animate_object == null)
                            continue;

                        GenericInfluence influence = animate_object.GetComponent<GenericInfluence>();
                        if (influence != null)
                        {
                            if (animation_entry.m_bApplyUpdateAtDestination)
                            {
                                // Continuing the example: a later event of 4 while that flagged
                                // marker of 2 still flies gives an effective 2, so the country can
                                // be set to 2 now and still reach 4 when the marker lands.
                                effective_ussr_influence -= influence.USSRInfluence;
                                effective_usa_influence -= influence.USInfluence;
                                continue;
                            }

                            int remaining_ussr_influence = effective_ussr_influence - countryObject.USSRInfluence;
                            int remaining_usa_influence = effective_usa_influence - countryObject.USInfluence;

                            if ((influence.USSRInfluence == remaining_ussr_influence) && (influence.USInfluence == remaining_usa_influence))
                            {
                                animation_entry.m_bApplyUpdateAtDestination = true;
                                set_influence_country = false;
                                break;
                            }
                        }
                    }
                }

                if (set_influence_country)
                {
                    m_GameWorld.SetCountryInfluence((ECountry)country_id, effective_ussr_influence, effective_usa_influence);
                }
            }
            break;

            case GameEvent.EventType.CardInPlayStatus:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CardInPlayStatus));

                GameEvent.CardInPlayStatus cardinplayevent = (GameEvent.CardInPlayStatus)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CardInPlayStatus));

                // inplay zero removes the card in play; otherwise it is added with its source
                // card, owner and duration type.
                if (cardinplayevent.inplay == 0)
                {
                    m_GameWorld.RemoveCardFromPlay(cardinplayevent.cardinplay_instance_id);
                }
                else
                {
                    m_GameWorld.PutCardInPlay(cardinplayevent.cardinplay_instance_id, cardinplayevent.sourcecard_instance_id, cardinplayevent.owner_index, cardinplayevent.duration_type);
                }
            }
            break;

            case GameEvent.EventType.ActionRound:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.ActionRound));

                GameEvent.ActionRound actionround = (GameEvent.ActionRound)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.ActionRound));

                // Announcements show only outside simulation, for rounds above 0 with a phasing
                // side, and when announcements are on. Total rounds are 8 when this is round 8,
                // else 7 from turn 4 on and 6 before: turn 4 round 2 gives 7. Required military
                // ops are DEFCON minus ops done, floored at 0: DEFCON 3 with 1 op gives 2, with 4
                // ops gives 0.
                if ((actionround.isSimulating == 0) && (actionround.action_round > 0) && (actionround.phasing_player_superpower != 0) && (m_announcementType != (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None))
                {
                    if (actionround.phasing_player_superpower == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET)
                    {
                        AnnouncePopup_Round round_announce = m_PopupManager.GetPopup(EPopups.ANNOUNCE_ROUND_USSR) as AnnouncePopup_Round;
                        if (round_announce != null)
                        {
                            round_announce.SetDisplayAutomatic(m_announcementType == 0);
                            round_announce.SetRoundNumber(m_GameWorld.m_Turn, actionround.action_round, (actionround.action_round == 8) ? 8 : ((m_GameWorld.m_Turn > 3) ? 7 : 6), m_GameWorld.m_MilitaryOps[(int)EPlayer.FIRST], (m_GameWorld.m_MilitaryOps[(int)EPlayer.FIRST] > m_GameWorld.m_DefconLevel) ? 0 : (m_GameWorld.m_DefconLevel - m_GameWorld.m_MilitaryOps[(int)EPlayer.FIRST]), (actionround.action_round == 8));
                            round_announce.SetCardIcons(actionround.player_ID, actionround.affected_by_missile_envy != 0, actionround.affected_by_kremlin_flu != 0);
                            // The scoring card count is shown only when the phasing side is the
                            // local one; otherwise 0 is passed.
                            round_announce.SetScoreCardCount((GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST) ? actionround.scoring_card_count : 0);
                            m_PopupManager.SetPopup(EPopups.ANNOUNCE_ROUND_USSR);
                        }
                    }
                    else if (actionround.phasing_player_superpower == (int)ETwilightEnums.ESuperpower.SUPERPOWER_US)
                    {
                        AnnouncePopup_Round round_announce = m_PopupManager.GetPopup(EPopups.ANNOUNCE_ROUND_USA) as AnnouncePopup_Round;
                        if (round_announce != null)
                        {
                            round_announce.SetDisplayAutomatic(m_announcementType == 0);
                            round_announce.SetRoundNumber(m_GameWorld.m_Turn, actionround.action_round, (actionround.action_round == 8) ? 8 : ((m_GameWorld.m_Turn > 3) ? 7 : 6), m_GameWorld.m_MilitaryOps[(int)EPlayer.US], (m_GameWorld.m_MilitaryOps[(int)EPlayer.US] > m_GameWorld.m_DefconLevel) ? 0 : (m_GameWorld.m_DefconLevel - m_GameWorld.m_MilitaryOps[(int)EPlayer.US]), (actionround.action_round == 8));
                            round_announce.SetCardIcons(actionround.player_ID, actionround.affected_by_missile_envy != 0, actionround.affected_by_kremlin_flu != 0);
                            round_announce.SetScoreCardCount((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? actionround.scoring_card_count : 0);
                            m_PopupManager.SetPopup(EPopups.ANNOUNCE_ROUND_USA);
                        }
                    }
                }

                // The round is stored whether or not an announcement was shown, and the turn track
                // is told to redraw.
                m_GameWorld.SetActionRound(actionround.action_round, actionround.end_of_turn);

                HUD_TurnTrack turnTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame").GetComponent<HUD_TurnTrack>();
                turnTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.PhasingPlayer:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.PhasingPlayer));

                GameEvent.PhasingPlayer phasingplayerevent = (GameEvent.PhasingPlayer)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.PhasingPlayer));

                // The phasing player is stored and the turn track redraws; this event opens no
                // popup.
                m_GameWorld.SetPhasingPlayer(phasingplayerevent.phasing_player);
                HUD_TurnTrack turnTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame").GetComponent<HUD_TurnTrack>();
                turnTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.TurnNumber:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.TurnNumber));

                GameEvent.TurnNumber turnnumberevent = (GameEvent.TurnNumber)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.TurnNumber));

                AnnouncePopup_Turn turn_announce = m_PopupManager.GetPopup(EPopups.ANNOUNCE_TURN) as AnnouncePopup_Turn;
                // The turn announcement follows the same gating as action rounds and also needs a
                // turn number above 0.
                if ((turnnumberevent.isSimulating == 0) && (turn_announce != null) && (turnnumberevent.turn_number > 0) && (m_announcementType != (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None))
                {
                    turn_announce.SetDisplayAutomatic(m_announcementType == 0);
                    turn_announce.SetTurnNumber(turnnumberevent.turn_number, turnnumberevent.ussr_hand, turnnumberevent.usa_hand, turnnumberevent.has_extra_round);
                    m_PopupManager.SetPopup(EPopups.ANNOUNCE_TURN);
                }

                m_GameWorld.SetTurnNumber(turnnumberevent.turn_number);
                HUD_TurnTrack turnTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame").GetComponent<HUD_TurnTrack>();
                turnTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.HeadlineAnnounce:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.HeadlineAnnounce));

                GameEvent.HeadlineAnnounce announce_event = (GameEvent.HeadlineAnnounce)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.HeadlineAnnounce));

                AnnouncePopup_Headline headline_announce = m_PopupManager.GetPopup(EPopups.ANNOUNCE_HEADLINE) as AnnouncePopup_Headline;
                if ((headline_announce != null) && (m_announcementType != (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None))
                {
                    headline_announce.SetDisplayAutomatic(m_announcementType == 0);

                    // space_race 0 sends no names; 1 passes the right-hand HUD name first, any
                    // other value the left-hand name first.
                    if (announce_event.space_race == 0)
                    {
                        headline_announce.SetHeadlineData(false, string.Empty, string.Empty);
                    }
                    else
                    {
                        string player1;
                        string player2;

                        if (announce_event.space_race == 1)
                        {
                            player1 = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/Player_R/PlayerName_R (TMP)").GetComponent<TextMeshProUGUI>().text;
                            player2 = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/Player_L/PlayerName_L (TMP)").GetComponent<TextMeshProUGUI>().text;
                        }
                        else
                        {
                            player2 = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/Player_R/PlayerName_R (TMP)").GetComponent<TextMeshProUGUI>().text;
                            player1 = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/Player_L/PlayerName_L (TMP)").GetComponent<TextMeshProUGUI>().text;
                        }

                        headline_announce.SetHeadlineData(true, player1, player2);
                    }

                    m_PopupManager.SetPopup(EPopups.ANNOUNCE_HEADLINE);
                }
            }
            break;

            case GameEvent.EventType.VPTrack:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.VPTrack));

                GameEvent.VPTrack vptrackevent = (GameEvent.VPTrack)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.VPTrack));

                // Positive track values raise the USA maximum and negative ones the USSR maximum
                // by magnitude: -7 sets the USSR maximum to 7 if it was lower. Zero changes
                // neither.
                m_GameWorld.SetVPTrack(vptrackevent.vp_track);
                if ((vptrackevent.vp_track > 0) && (vptrackevent.vp_track > m_Stats_MaxVpUSA))
                {
                    m_Stats_MaxVpUSA = vptrackevent.vp_track;
                }
                else if (vptrackevent.vp_track < 0)
                {
                    int opp_vp = Mathf.Abs(vptrackevent.vp_track);
                    if (opp_vp > m_Stats_MaxVpUSSR)
                    {
                        m_Stats_MaxVpUSSR = opp_vp;
                    }
                }

                HUD_VictoryPointTrack vpTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame").GetComponent<HUD_VictoryPointTrack>();
                vpTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.DefconLevel:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.DefconLevel));

                GameEvent.DefconLevel defconlevelevent = (GameEvent.DefconLevel)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.DefconLevel));

                if (defconlevelevent.isSimulating == 0)
                {
                    m_musicHandler.SetNewDefconMusic(defconlevelevent.defcon_level);
                    // The announcement compares the level stored in GameWorld with the new one, so
                    // it must run before SetDefconLevel below overwrites it; turn 0 and unchanged
                    // levels play no sound and show no popup.
                    if ((m_GameWorld.m_Turn > 0) && (m_GameWorld.m_DefconLevel != defconlevelevent.defcon_level))
                    {
                        m_musicHandler.PlaySoundEffect(SoundEffects.DefconChange);

                        if (m_announcementType != (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None)
                        {
                            AnnouncePopup_Defcon defcon_announce = m_PopupManager.GetPopup(EPopups.ANNOUNCE_DEFCON) as AnnouncePopup_Defcon;
                            if (defcon_announce != null)
                            {
                                defcon_announce.SetDisplayAutomatic(m_announcementType == 0);
                                defcon_announce.SetDefconValues(m_GameWorld.m_DefconLevel, defconlevelevent.defcon_level);
                                m_PopupManager.SetPopup(EPopups.ANNOUNCE_DEFCON);
                            }
                        }
                    }
                }

                m_GameWorld.SetDefconLevel(defconlevelevent.defcon_level);
                HUD_DefconTrack defconMilopsTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/DEFCON_MilOps").GetComponent<HUD_DefconTrack>();
                defconMilopsTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.MilitaryOps:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.MilitaryOps));

                GameEvent.MilitaryOps milopsevent = (GameEvent.MilitaryOps)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.MilitaryOps));

                // Both sides' military ops are stored together and the shared DEFCON and military
                // ops track redraws.
                m_GameWorld.SetMilitaryOps(milopsevent.ussr_milops, milopsevent.us_milops);
                HUD_DefconTrack defconMilopsTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/DEFCON_MilOps").GetComponent<HUD_DefconTrack>();
                defconMilopsTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.SpaceRaceTrack:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.SpaceRaceTrack));

                GameEvent.SpaceRaceTrack spaceracetrackevent = (GameEvent.SpaceRaceTrack)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.SpaceRaceTrack));

                m_GameWorld.SetSpaceRaceTrack(spaceracetrackevent.ussr_space, spaceracetrackevent.us_space);

                // In scenarios other than the late-war short game, the achievement is for moving
                // onto the track while the opponent is still at 0; the late-war short game
                // compares against the fixed values shown here instead.
                if (m_GameWorld.m_GameParameters.scenario != (int)GameData.EScenario.LATE_WAR_SHORT_GAME)
                {
                    if ((spaceracetrackevent.ussr_space == 0 && spaceracetrackevent.us_space > 0 && GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ||
                        (spaceracetrackevent.us_space == 0 && spaceracetrackevent.ussr_space > 0 && GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST))
                    {
                        if (m_achievementManager != null)
                        {
                            m_achievementManager.IncrementAchievement(EAchievements.AdvanceSpaceRaceFirst, 1);
                        }
                    }
                }
                else 
                {
                    if ((spaceracetrackevent.ussr_space == 4 && spaceracetrackevent.us_space > 6 && GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ||
                        (spaceracetrackevent.us_space == 6 && spaceracetrackevent.ussr_space > 4 && GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST))
                    {
                        if (m_achievementManager != null)
                        {
                            m_achievementManager.IncrementAchievement(EAchievements.AdvanceSpaceRaceFirst, 1);
                        }
                    }
                }

                HUD_SpaceRaceTrack spaceTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/SpaceRace").GetComponent<HUD_SpaceRaceTrack>();
                spaceTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.CardsSpaced:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CardsSpaced));

                GameEvent.CardsSpaced cardsspacedevent = (GameEvent.CardsSpaced)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CardsSpaced));

                // Cards spaced per side are stored and the space race HUD redraws.
                m_GameWorld.SetCardsSpaced(cardsspacedevent.ussr_cards_spaced, cardsspacedevent.us_cards_spaced);
                HUD_SpaceRaceTrack spaceTrack = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/SpaceRace").GetComponent<HUD_SpaceRaceTrack>();
                spaceTrack.SetNeedsUpdate();
            }
            break;

            case GameEvent.EventType.ChinaCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.ChinaCard));

                GameEvent.ChinaCard chinacardevent = (GameEvent.ChinaCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.ChinaCard));

                // Any faceup value above 0 counts as face up.
                m_GameWorld.SetChinaCard(chinacardevent.instanceID, (EPlayer)chinacardevent.player, chinacardevent.faceup > 0, false);
            }
            break;

            case GameEvent.EventType.GameOver:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.GameOver));

                GameEvent.GameOver gameoverevent = (GameEvent.GameOver)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.GameOver));

                // Raised only while no popup is active or hidden; otherwise the event is consumed
                // without showing game over.
                if (!m_PopupManager.HasActiveOrHiddenPopup())
                {
                    DetailsPopup_GameOver detailsGameOver = m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER) as DetailsPopup_GameOver;
                    if (detailsGameOver != null)
                    {
                        detailsGameOver.UpdateDisplay(gameoverevent.winner, gameoverevent.win_type);
                        m_musicHandler.PlayVictoryMusic(detailsGameOver.GetIsWinnerUSA());
                        m_PopupManager.SetPopup(EPopups.DETAILS_GAME_OVER);
                    }
                }
            }
            break;

            case GameEvent.EventType.AssignSides:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.AssignSides));

                // Sides are known now, so the world, music, appearance, crisis panel, popups and
                // log are rebuilt as after an undo, and a hotseat overlay deferred at load is
                // shown for the local seat.
                m_GameWorld.Rebuild(m_LocalPlayerIndex);

                m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);

                SetLocalSuperpowerAppearance();
                RebuildCrisisCardResolution();

                if (m_PopupManager != null)
                {
                    m_PopupManager.RebuildPopups();
                }

                if (m_GameLog != null)
                {
                    m_GameLog.UpdateGameLog();
                }

                if (TwilightLib.GetIsHotseatGame() && m_bShowHoteatAfterSidesAssigned)
                {
                    GCHandle handleBufStruct = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
                    IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();
                    int player_id = m_LocalPlayerIndex;
                    TwilightLib.GetGamePlayerInfo(player_id, pointerToBufStruct, 256);
                    GamePlayerInfo player_playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBufStruct, typeof(GamePlayerInfo));
                    EPlayer player_side = m_GameWorld.GetSuperpowerFromPlayerID(player_id);

                    m_bWaitingAfterTurn = true;

                    m_HotseatScreen.SetIsVisible(true);

                    // avatarIndex1 and the US flag are used when this seat plays the US,
                    // avatarIndex0 otherwise.
                    m_HotseatScreen.SetData(player_playerinfo.displayName,  player_side == EPlayer.US ? player_playerinfo.avatarIndex1 : player_playerinfo.avatarIndex0, player_side == EPlayer.US);

                    handleBufStruct.Free();
                }
            }
            break;

            case GameEvent.EventType.PushResolveCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.PushResolveCard));

                GameEvent.PushResolveCard push_resolve_card = (GameEvent.PushResolveCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.PushResolveCard));

                // The resolve and reveal stacks in GameWorld are pushed and popped with the card
                // index, offset by CARD_ID__FIRST.
                m_GameWorld.PushResolveCard((ECard)(push_resolve_card.card - (int)GameData.CardIds.CARD_ID__FIRST), false);
            }
            break;

            case GameEvent.EventType.PopResolveCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.PopResolveCard));

                GameEvent.PopResolveCard pop_resolve_card = (GameEvent.PopResolveCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.PopResolveCard));

                m_GameWorld.PopResolveCard((ECard)(pop_resolve_card.card - (int)GameData.CardIds.CARD_ID__FIRST));
            }
            break;

            case GameEvent.EventType.PushRevealCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.PushRevealCard));

                GameEvent.PushRevealCard push_reveal_card = (GameEvent.PushRevealCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.PushRevealCard));

                m_GameWorld.PushRevealedCard((ECard)(push_reveal_card.card - (int)GameData.CardIds.CARD_ID__FIRST), true);
            }
            break;

            case GameEvent.EventType.PopRevealCard:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.PopRevealCard));

                GameEvent.PopRevealCard pop_reveal_card = (GameEvent.PopRevealCard)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.PopRevealCard));

                m_GameWorld.PopRevealedCard((ECard)(pop_reveal_card.card - (int)GameData.CardIds.CARD_ID__FIRST));
            }
            break;

            case GameEvent.EventType.SetRevealCardPlayer:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.SetRevealCardPlayer));

                GameEvent.SetRevealCardPlayer set_revealcard_player = (GameEvent.SetRevealCardPlayer)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.SetRevealCardPlayer));

                // The revealed tray is visible when this is 0 or the local player;
                // SetLocalSuperpowerAppearance applies the same rule when locators are rebuilt.
                m_RevealCardPlayerIndex = set_revealcard_player.player_index;
                if (m_RevealedCardsTray != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_RevealedCardsTray.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer((m_RevealCardPlayerIndex == 0) || (m_RevealCardPlayerIndex == m_LocalPlayerIndex));
                    }
                }
            }
            break;

            case GameEvent.EventType.SetHeadlineCardRevealed:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.SetHeadlineCardRevealed));

                GameEvent.SetHeadlineCardRevealed set_headlinecard_revealed = (GameEvent.SetHeadlineCardRevealed)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.SetHeadlineCardRevealed));

                // The flag for the player's side is always stored, but only the opponent's
                // headline locator changes visibility; the local headline stays visible.
                EPlayer superpower = m_GameWorld.GetSuperpowerFromPlayerID(set_headlinecard_revealed.player_index);
                if (superpower == EPlayer.FIRST)
                {
                    m_RevealedHeadlineCardUSSR = set_headlinecard_revealed.revealed != 0;

                    if ((set_headlinecard_revealed.player_index != m_LocalPlayerIndex) && (m_HeadlineLocatorUSSR != null))
                    {
                        TwilightAnimationLocator twilightAnimationLocator = m_HeadlineLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                        if (twilightAnimationLocator != null)
                        {
                            twilightAnimationLocator.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUSSR);
                        }
                    }
                }
                else if (superpower == EPlayer.US)
                {
                    m_RevealedHeadlineCardUS = set_headlinecard_revealed.revealed != 0;

                    if ((set_headlinecard_revealed.player_index != m_LocalPlayerIndex) && (m_HeadlineLocatorUS != null))
                    {
                        TwilightAnimationLocator twilightAnimationLocator = m_HeadlineLocatorUS.GetComponent<TwilightAnimationLocator>();
                        if (twilightAnimationLocator != null)
                        {
                            twilightAnimationLocator.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUS);
                        }
                    }
                }
            }
            break;

            case GameEvent.EventType.LoadProgress:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.LoadProgress));

                GameEvent.LoadProgress load_progress = (GameEvent.LoadProgress)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.LoadProgress));

                // A progress value of exactly 2.0 marks the end of the load replay: the splash
                // screen is told the simulation finished and the whole screen is rebuilt from
                // native state. Any other value only updates the progress display.
                if (load_progress.progress == 2.0f)
                {
                    LoadLevelSplashScreen.instance.MarkLoadComplete(LoadLevelSplashScreen.LoadSequenceConditions.eGameSimulationFinished);

                    m_GameWorld.Rebuild(m_LocalPlayerIndex);

                    m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);

                    m_GameLog.ScrollLogToRight();

                    if (m_achievementManager != null)
                    {
                        m_achievementManager.SetEnabled(!TwilightLib.GetIsHotseatGame());
                    }

                    if (TwilightLib.GetIsHotseatGame())
                    {
                        GCHandle handleBufStruct = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
                        IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();
                        int player_id = TwilightLib.GetNewLocalPlayerID();
                        TwilightLib.GetGamePlayerInfo(player_id, pointerToBufStruct, 256);
                        GamePlayerInfo player_playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBufStruct, typeof(GamePlayerInfo));
                        EPlayer player_side = m_GameWorld.GetSuperpowerFromPlayerID(player_id);
                        // A hotseat player without a side yet defers the overlay until the
                        // AssignSides event.
                        if (player_side == EPlayer.NONE)
                        {
                            m_bShowHoteatAfterSidesAssigned = true;
                        }
                        else
                        {
                            m_bWaitingAfterTurn = true;

                            m_HotseatScreen.SetIsVisible(true);
                            m_HotseatScreen.SetData(player_playerinfo.displayName, player_side == EPlayer.US ? player_playerinfo.avatarIndex1 : player_playerinfo.avatarIndex0, player_side == EPlayer.US);
                        }
                        handleBufStruct.Free();
                    }

                    SetLocalSuperpowerAppearance();
                    RebuildCrisisCardResolution();

                    if (m_PopupManager != null)
                    {
                        m_PopupManager.RebuildPopups();
                    }

                    if (m_GameLog != null)
                    {
                        m_GameLog.UpdateGameLog();
                    }
                }
                else
                {
                    LoadLevelSplashScreen.instance.SetProgressDisplay(load_progress.progress, LoadLevelSplashScreen.LoadScreenDisplayType.eInGame);
                }
            }
            break;

            case GameEvent.EventType.CommitPlayerDecision:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.CommitPlayerDecision));

                GameEvent.CommitPlayerDecision commit = (GameEvent.CommitPlayerDecision)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.CommitPlayerDecision));

                // During a tutorial, decisions are committed at once together with their
                // achievements. Otherwise the loop stops and Commit is shown, which holds the
                // simulation until the player commits or undoes. A non-zero winnerPlayerIndex
                // shows that side's victory banner; otherwise a warning shows when the local
                // player's pending DEFCON level is 1 or lower.
                if (m_Tutorial != null && !m_Tutorial.IsCompleted())
                {
                    TwilightLib.CommitTemporaryMoveBuffer();

                    if (m_achievementManager != null)
                    {
                        m_achievementManager.CommitQueue();
                    }
                }
                else
                {
                    m_bBreakFromEventLoop = true;
                    m_ActionConfirmButton_Commit.SetActive(true);

                    if (commit.winnerPlayerIndex != 0)
                    {
                        EPlayer player_side = m_GameWorld.GetSuperpowerFromPlayerID(commit.winnerPlayerIndex);
                        if (m_ActionConfirmButton_VictoryUSSR != null)
                        {
                            m_ActionConfirmButton_VictoryUSSR.SetActive(player_side == EPlayer.FIRST);
                        }
                        if (m_ActionConfirmButton_VictoryUSA != null)
                        {
                            m_ActionConfirmButton_VictoryUSA.SetActive(player_side == EPlayer.US);
                        }
                        if (m_ActionConfirmButton_DefconWarning != null)
                        {
                            m_ActionConfirmButton_DefconWarning.SetActive(false);
                        }
                    }
                    else
                    {
                        if (m_ActionConfirmButton_DefconWarning != null)
                        {
                            int local_player_defcon_level = TwilightLib.GetPendingDefconLevel(m_LocalPlayerIndex);
                            m_ActionConfirmButton_DefconWarning.SetActive((local_player_defcon_level <= 1));
                        }
                        if (m_ActionConfirmButton_VictoryUSSR != null)
                        {
                            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
                        }
                        if (m_ActionConfirmButton_VictoryUSA != null)
                        {
                            m_ActionConfirmButton_VictoryUSA.SetActive(false);
                        }
                    }

                    GameOptions.SetCommitMessage();
                }
            }
            break;

            case GameEvent.EventType.PauseForRevealedCards:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.PauseForRevealedCards));

                GameEvent.PauseForRevealedCards pause = (GameEvent.PauseForRevealedCards)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.PauseForRevealedCards));

                // Only the local player is asked to confirm; the Continue button holds the
                // simulation until pressed.
                if (pause.player_index == m_LocalPlayerIndex)
                {
                    if(m_ActionConfirmButton_Continue_Text != null)
                    {
                        m_ActionConfirmButton_Continue_Text.text = "Continue";
                    }
                    if (m_ActionConfirmButton_Continue != null)
                    {
                        m_ActionConfirmButton_Continue.SetActive(true);
                    }
                    m_OptionPromptBar.GetComponent<Text>().text = "Confirm Revealed Cards";
                }
            }
            break;

            case GameEvent.EventType.LogUpdated:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.LogUpdated));
                // The log is re-read in full on this event; the payload is skipped without being
                // read.
                if (m_GameLog != null)
                {
                    m_GameLog.UpdateGameLog();
                }
            }
            break;

            case GameEvent.EventType.Achievement:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.AchievementData));

                GameEvent.AchievementData achievement_data = (GameEvent.AchievementData)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.AchievementData));

                // Native achievements are queued with the count the event carries.
                if (m_achievementManager != null)
                {
                    m_achievementManager.IncrementAchievement((EAchievements)achievement_data.achievementID, achievement_data.data);
                }
            }
            break;

            case GameEvent.EventType.TutorialAISelectedOption:
            {
                ret += Marshal.SizeOf(typeof(GameEvent.TutorialAISelectedOption));

                GameEvent.TutorialAISelectedOption ai_selected_option = (GameEvent.TutorialAISelectedOption)Marshal.PtrToStructure(unmanagedCurrentTail, typeof(GameEvent.TutorialAISelectedOption));

                if (m_Tutorial != null)
                {
                    TutorialStep current_step = m_Tutorial.GetCurrentStep();
                    // Advances an opponent-action step that waits for the AI once the AI picks
                    // exactly the hint and ID the step names.
                    if ((current_step.m_StepType == TutorialStepType.OpponentAction) && current_step.IsWaitForAIAction())
                    {
                        if ((current_step.m_SelectionHint == ai_selected_option.selection_hint) && (current_step.m_SelectionID == ai_selected_option.selection_id))
                        {
                            AdvanceTutorial();
                        }
                    }
                }
            }
            break;
        }

        return ret;
    }

    /// <summary>
    /// Starts a card's move between locators. Moves whose source and destination are the same
    /// location with both instances being the local player are ignored. Any animation already
    /// running for the card is removed first. Combat or event cards animate their card-in-play
    /// source card; announced cards first fly to the announcement locator for 2 seconds and are
    /// then queued to their destination; everything else moves directly. When no animation starts,
    /// the card object is deactivated.
    /// </summary>
    private void HandleEventAnimationCard(GameEvent.OutputEventAnimationCard animation_event)
    {
        if ((animation_event.animation_source_location == animation_event.animation_destination_location) &&
            (animation_event.animation_source_instance_id == m_LocalPlayerInstanceID) && (animation_event.animation_destination_instance_id == m_LocalPlayerInstanceID))
        {   // placing animations
            return;
        }

        TwilightCardManager manager = GetComponent<TwilightCardManager>();   // from this gameobject
        if (manager != null)
        {
            GameObject card = manager.GetCardFromInstanceID(animation_event.card_instance_id);
            if (card != null)
            {
                AnimateObject animateObject = card.GetComponent<AnimateObject>();
                if (m_AnimationManager != null)
                {
                    m_AnimationManager.RemoveFromAnimationList(animateObject);

                    int animation_destination_combat_or_event_card_instance_id = 0;
                    float destination_start_time = 0.0f;

                    // An opponent's headline card, where neither end is the local player, gets a
                    // destination start time of 1 second.
                    if ((animation_event.animation_destination_location == (int)EAnimationLocator.HEADLINECARD) &&
                        ((animation_event.animation_source_instance_id != m_LocalPlayerInstanceID) && (animation_event.animation_destination_instance_id != m_LocalPlayerInstanceID)))
                    {
                        destination_start_time = 1.0f;
                    }

                    if ((animation_event.animation_event_hint & (int)EGameEventAnimationHint.COMBAT_OR_EVENT_CARD) != 0)
                    {
                        AnimateObject combatEventAnimateObject = null;

                        // When leaving or entering a card in play, the animated object is that
                        // card's source card, and the announcement locator instance is the local
                        // or opponent instance ID depending on who owns it.
                        if (animation_event.animation_source_location == (int)EAnimationLocator.CARDINPLAY)
                        {
                            TwilightCardInPlay twilightCardInPlay = m_GameWorld.GetCardInPlay(animation_event.animation_source_instance_id);
                            if (twilightCardInPlay != null)
                            {
                                CardObject cardObject = twilightCardInPlay.GetSourceCard();
                                if (cardObject != null)
                                {
                                    combatEventAnimateObject = cardObject.GetComponent<AnimateObject>();
                                    animation_destination_combat_or_event_card_instance_id = (twilightCardInPlay.GetOwnerPlayerIndex() == m_LocalPlayerIndex) ? m_LocalPlayerInstanceID : m_LocalOpponentInstanceID;
                                }
                            }
                        }
                        else if (animation_event.animation_destination_location == (int)EAnimationLocator.CARDINPLAY)
                        {
                            TwilightCardInPlay twilightCardInPlay = m_GameWorld.GetCardInPlay(animation_event.animation_destination_instance_id);
                            if (twilightCardInPlay != null)
                            {
                                CardObject cardObject = twilightCardInPlay.GetSourceCard();
                                if (cardObject != null)
                                {
                                    combatEventAnimateObject = cardObject.GetComponent<AnimateObject>();
                                    animation_destination_combat_or_event_card_instance_id = (twilightCardInPlay.GetOwnerPlayerIndex() == m_LocalPlayerIndex) ? m_LocalPlayerInstanceID : m_LocalOpponentInstanceID;

                                    // The source card is placed where the moving card is and
                                    // activated, so it starts its flight from there.
                                    if ((combatEventAnimateObject != null) && animateObject.gameObject.activeInHierarchy)
                                    {
                                        combatEventAnimateObject.transform.position = animateObject.transform.position;
                                        combatEventAnimateObject.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }

                        if (combatEventAnimateObject != null)
                        {
                            // When the announcement animation starts, the real destination is
                            // queued behind it; when it fails, a direct move is tried, and when
                            // that also fails the code goes on to animate the card itself.
                            if (((animation_event.animation_event_hint & (int)EGameEventAnimationHint.ANNOUNCE_CARD) != 0) && m_AnimationManager.StartAnimation(combatEventAnimateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id, (int)EAnimationLocator.ANNOUNCEMENTCARD, animation_destination_combat_or_event_card_instance_id, animation_event.animation_event_hint, 2.0f))
                            {
                                m_AnimationManager.QueueAnimation(combatEventAnimateObject, (int)EAnimationLocator.ANNOUNCEMENTCARD, animation_destination_combat_or_event_card_instance_id, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, destination_start_time);
                                return;
                            }
                            if (m_AnimationManager.StartAnimation(combatEventAnimateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, destination_start_time))
                            {
                                return;
                            }
                        }
                    }

                    // Opponent cards, where neither end is the local player, are shown at the
                    // announcement locator first; with SHOW_STATUS the callbacks add and later
                    // remove a status banner.
                    if (((animation_event.animation_event_hint & (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD) != 0) && (animation_event.animation_source_instance_id != m_LocalPlayerInstanceID) && (animation_event.animation_destination_instance_id != m_LocalPlayerInstanceID) &&
                        (m_AnimationManager.StartAnimation(animateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id, (int)EAnimationLocator.ANNOUNCEMENTCARD, 0, animation_event.animation_event_hint, 2.0f)))
                    {
                        if ((animation_event.animation_event_hint & (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD__SHOW_STATUS) != 0)
                        {
                            animateObject.AddOnReachDestinationCallback(AnnounceCardReachedDestinationCallback);
                            animateObject.AddOnEndAnimationCallback(AnnounceCardEndAnimationCallback);
                        }

                        m_AnimationManager.QueueAnimation(animateObject, (int)EAnimationLocator.ANNOUNCEMENTCARD, 0, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, destination_start_time);
                        return;
                    }
                    if (((animation_event.animation_event_hint & (int)EGameEventAnimationHint.ANNOUNCE_CARD) != 0) && m_AnimationManager.StartAnimation(animateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id, (int)EAnimationLocator.ANNOUNCEMENTCARD, 0, animation_event.animation_event_hint, 2.0f))
                    {
                        if ((animation_event.animation_event_hint & (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD__SHOW_STATUS) != 0)
                        {
                            animateObject.AddOnReachDestinationCallback(AnnounceCardReachedDestinationCallback);
                            animateObject.AddOnEndAnimationCallback(AnnounceCardEndAnimationCallback);
                        }

                        m_AnimationManager.QueueAnimation(animateObject, (int)EAnimationLocator.ANNOUNCEMENTCARD, 0, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, destination_start_time);
                        return;
                    }

                    if (m_AnimationManager.StartAnimation(animateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, destination_start_time))
                    {
                        return;
                    }
                }

                card.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs once the announced card reaches the announcement locator. The card state is taken from
    /// the animation hint as (hint &amp; BYTE_MASK) &gt;&gt; BYTE_SHIFT, a state indicator prefab
    /// is placed on the card for it, and the coup state also plays its banner sound. The callback
    /// removes itself, so it fires once per registration.
    /// </summary>
    private void AnnounceCardReachedDestinationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        if (m_AnimationManager != null)
        {
            AnimationEntry animation_entry = m_AnimationManager.GetCurrentAnimationEntry(animateObject);
            if (animation_entry != null)
            {
                if ((animation_entry.m_AnimationHint & (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD__SHOW_STATUS) != 0)
                {
                    int animation_hint_card_state = (animation_entry.m_AnimationHint & (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD__BYTE_MASK) >> (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD__BYTE_SHIFT;
                    if (m_AnnouncementCardStatePrefab != null)
                    {
                        GameObject cardStateInstance = GameObject.Instantiate(m_AnnouncementCardStatePrefab);
                        if (cardStateInstance != null)
                        {
                            TwilightCardStateIndicator twilightCardStateIndicator = cardStateInstance.GetComponent<TwilightCardStateIndicator>();
                            if (twilightCardStateIndicator != null)
                            {
                                twilightCardStateIndicator.SetCardState(animation_hint_card_state);
                                cardStateInstance.transform.SetParent(animateObject.transform, false);
                                cardStateInstance.transform.position = animateObject.transform.position;

                                switch (animation_hint_card_state)
                                {
                                    case (int)EGameEventAnimationHint.ANNOUNCE_OPPONENT_CARD__SHOW_COUP_STATUS:
                                    {
                                        m_musicHandler.PlaySoundEffect(SoundEffects.CardStateBanner_Coup);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        animateObject.RemoveOnReachDestinationCallback(AnnounceCardReachedDestinationCallback);
    }

    /// <summary>
    /// Paired with the reach callback: when the animation ends, the indicator is destroyed and the
    /// callback removes itself.
    /// </summary>
    private void AnnounceCardEndAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        TwilightCardStateIndicator existing_indicator = animateObject.GetComponentInChildren<TwilightCardStateIndicator>();
        if (existing_indicator != null)
        {
            GameObject.DestroyImmediate(existing_indicator.gameObject);
        }

        animateObject.RemoveOnEndAnimationCallback(AnnounceCardEndAnimationCallback);
    }

    /// <summary>
    /// Flies an influence marker from its source to a country. The start is the source card by
    /// instance ID, else the source card of a card in play with that ID, else the headline locator
    /// of the acting side. The marker targets that side's first influence slot on the country, or
    /// the country itself. It joins m_MapAnimationList so its target follows the map, and the
    /// country's value update is coordinated with the CountryInfluence event.
    /// </summary>
    private void HandleEventAnimationAddInfluence(GameEvent.OutputEventAnimationAddInfluence animation_event)
    {
        if (m_AnimationManager == null)
        {
            return;
        }

        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject animate_influence_marker_prefab = m_AnimateInfluenceMarkerPrefab;
        if (animate_influence_marker_prefab == null)
        {
            return;
        }

        bool source_is_ussr = (m_GameWorld.GetSuperpowerFromPlayerID(animation_event.source_player_index) == EPlayer.FIRST);

        GameObject initial_location_gameobject = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager manager = GetComponent<TwilightCardManager>();   // from this gameobject
            if (manager != null)
            {
                initial_location_gameobject = manager.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (initial_location_gameobject == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject bonus_card_object = cardInPlay.GetSourceCard();
                    if (bonus_card_object != null)
                    {
                        initial_location_gameobject = bonus_card_object.gameObject;
                    }
                }
            }
        }

        if (initial_location_gameobject == null)
        {
            initial_location_gameobject = (source_is_ussr) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        Country countryObject = m_GameWorld.GetCountry((ECountry)animation_event.country_instance_id);
        if (countryObject == null)
        {
            return;
        }

        Transform cardSlot = countryObject.transform.Find((source_is_ussr) ? "InfluenceMarker/USSRInfluence01" : "InfluenceMarker/USAInfluence01");
        if (cardSlot == null)   // failback
        {
            cardSlot = countryObject.transform;
        }

        GameObject addInfluenceInstance = GameObject.Instantiate(animate_influence_marker_prefab);
        if (addInfluenceInstance == null)
        {
            return;
        }

        if (initial_location_gameobject != null)
        {
            addInfluenceInstance.transform.position = initial_location_gameobject.transform.position;
        }

        GenericInfluence influence = addInfluenceInstance.GetComponent<GenericInfluence>();
        if (influence != null)
        {
            if (source_is_ussr)
            {
                influence.SetInfluenceUSSR(animation_event.influence_count, false);
            }
            else
            {
                influence.SetInfluenceUSA(animation_event.influence_count, false);
            }
        }

        AnimateObject animateObject = addInfluenceInstance.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            m_musicHandler.PlaySoundEffect(SoundEffects.PlaceInfluence);

            addInfluenceInstance.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);
            animateObject.transform.SetParent(m_MarkerAnimationLayer.transform);
            // The placeholder is parented to the slot without keeping world position and then
            // moved to the marker layer, so it is not constrained by the board hierarchy; its
            // local position is then set from the slot's screen location.
            GameObject placeholder = animateObject.GetPlaceholder(true);
            placeholder.transform.SetParent(cardSlot, false);    // destination
            placeholder.transform.SetParent(m_MarkerAnimationLayer.transform);    // parent to this so it is not contraint to anything below the actual board area
            // Map camera viewport coordinates, 0 to 1, become canvas coordinates centred on the
            // middle: on a 1920 by 1080 canvas, viewport (0.75, 0.5) gives (1440 - 960, 540 - 540)
            // = (480, 0).
            Vector3 position = GameObject.Find("/MapCanvas/Camera").GetComponent<Camera>().WorldToViewportPoint(cardSlot.position);
            RectTransform canvas_transform = GameObject.Find("/Canvas/GameRoot").transform as RectTransform;
            float canvas_width = canvas_transform.sizeDelta.x;
            float canvas_height = canvas_transform.sizeDelta.y;
            position.x *= canvas_width;
            position.y *= canvas_height;
            position.x -= canvas_width * 0.5f;
            position.y -= canvas_height * 0.5f;
            position.z = 0.0f;
            placeholder.transform.localPosition = position;

            MapAnimation new_map_animation = new MapAnimation();
            new_map_animation.animate_object = animateObject;
            new_map_animation.destination_transform = cardSlot;
            m_MapAnimationList.Add(new_map_animation);
            animateObject.SetCurrentScale(0.75f);
            animateObject.SetTargetScale(0.75f);
            animateObject.AddOnEndAnimationCallback(EndMapAnimationCallback);

            // Markers for the local player's actions start after 0.1 seconds, the opponent's after
            // 0.5.
            float destination_start_time = (animation_event.source_player_index == m_LocalPlayerIndex) ? 0.1f : 0.5f;
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, placeholder, (int)EAnimationLocator.COUNTRY, animation_event.country_instance_id, destination_start_time))
            {
                // On success the marker destroys itself when it arrives; if the animation does not
                // start, the instance is destroyed at the end of the method.
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(addInfluenceInstance);
    }

    /// <summary>
    /// Reverse of the add-influence flight: the marker starts at the country's influence slot and
    /// flies back to the source card or headline locator. It is not added to m_MapAnimationList and
    /// has no end callback, so nothing is deferred for the country's value, and it always starts
    /// after 0.1 seconds.
    /// </summary>
    private void HandleEventAnimationRemoveInfluence(GameEvent.OutputEventAnimationRemoveInfluence animation_event)
    {
        if (m_AnimationManager == null)
        {
            return;
        }

        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject animate_influence_marker_prefab = m_AnimateInfluenceMarkerPrefab;
        if (animate_influence_marker_prefab == null)
        {
            return;
        }

        bool source_is_ussr = (m_GameWorld.GetSuperpowerFromPlayerID(animation_event.source_player_index) == EPlayer.FIRST);

        GameObject initial_location_gameobject = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager manager = GetComponent<TwilightCardManager>();   // from this gameobject
            if (manager != null)
            {
                initial_location_gameobject = manager.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (initial_location_gameobject == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject bonus_card_object = cardInPlay.GetSourceCard();
                    if (bonus_card_object != null)
                    {
                        initial_location_gameobject = bonus_card_object.gameObject;
                    }
                }
            }
        }

        if (initial_location_gameobject == null)
        {
            initial_location_gameobject = (source_is_ussr) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        Country countryObject = m_GameWorld.GetCountry((ECountry)animation_event.country_instance_id);
        if (countryObject == null)
        {
            return;
        }

        Transform cardSlot = countryObject.transform.Find((source_is_ussr) ? "InfluenceMarker/USSRInfluence01" : "InfluenceMarker/USAInfluence01");
        if (cardSlot == null)   // failback
        {
            cardSlot = countryObject.transform;
        }

        GameObject removeInfluenceInstance = GameObject.Instantiate(animate_influence_marker_prefab);
        if (removeInfluenceInstance == null)
        {
            return;
        }

        if (cardSlot != null)
        {
            removeInfluenceInstance.transform.position = cardSlot.position;
        }

        GenericInfluence influence = removeInfluenceInstance.GetComponent<GenericInfluence>();
        if (influence != null)
        {
            if (source_is_ussr)
            {
                influence.SetInfluenceUSSR(animation_event.influence_count, false);
            }
            else
            {
                influence.SetInfluenceUSA(animation_event.influence_count, false);
            }
        }

        AnimateObject animateObject = removeInfluenceInstance.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            m_musicHandler.PlaySoundEffect(SoundEffects.PlaceInfluence);

            removeInfluenceInstance.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);
            animateObject.transform.SetParent(m_MarkerAnimationLayer.transform);
            GameObject placeholder = animateObject.GetPlaceholder(true);
            placeholder.transform.SetParent(initial_location_gameobject.transform, false);    // destination
            placeholder.transform.SetParent(m_MarkerAnimationLayer.transform);    // parent to this so it is not contraint to anything below the actual board area
            Vector3 position = GameObject.Find("/MapCanvas/Camera").GetComponent<Camera>().WorldToViewportPoint(cardSlot.position);
            RectTransform canvas_transform = GameObject.Find("/Canvas/GameRoot").transform as RectTransform;
            float canvas_width = canvas_transform.sizeDelta.x;
            float canvas_height = canvas_transform.sizeDelta.y;
            position.x *= canvas_width;
            position.y *= canvas_height;
            position.x -= canvas_width * 0.5f;
            position.y -= canvas_height * 0.5f;
            position.z = 0.0f;
            // The marker itself is placed at the slot's canvas position, while its placeholder
            // sits at the source object, which is the destination of this flight.
            animateObject.transform.localPosition = position;
            animateObject.SetCurrentScale(0.75f);
            animateObject.SetTargetScale(0.75f);

            float destination_start_time = 0.1f;
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, placeholder, (int)EAnimationLocator.COUNTRY, animation_event.country_instance_id, destination_start_time))
            {
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(removeInfluenceInstance);
    }

    /// <summary>
    /// Shows a target marker flying to a country the opponent acts on; actions by the local player
    /// return at once. Unlike influence markers it aims at the country itself and adds a wait for
    /// the COUNTRY locator, so the simulation pauses until the marker lands.
    /// </summary>
    private void HandleEventAnimationTargetCountry(GameEvent.OutputEventAnimationTargetCountry animation_event)
    {
        if (animation_event.source_player_index == m_LocalPlayerIndex)
        {
            return;
        }

        if (m_AnimationManager == null)
        {
            return;
        }

        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject animate_target_country_prefab = m_AnimateTargetCountryPrefab;
        if (animate_target_country_prefab == null)
        {
            return;
        }

        bool source_is_ussr = (m_GameWorld.GetSuperpowerFromPlayerID(animation_event.source_player_index) == EPlayer.FIRST);

        GameObject initial_location_gameobject = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager manager = GetComponent<TwilightCardManager>();   // from this gameobject
            if (manager != null)
            {
                initial_location_gameobject = manager.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (initial_location_gameobject == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject bonus_card_object = cardInPlay.GetSourceCard();
                    if (bonus_card_object != null)
                    {
                        initial_location_gameobject = bonus_card_object.gameObject;
                    }
                }
            }
        }

        if (initial_location_gameobject == null)
        {
            initial_location_gameobject = (source_is_ussr) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        Country countryObject = m_GameWorld.GetCountry((ECountry)animation_event.country_instance_id);
        if (countryObject == null)
        {
            return;
        }

        Transform cardSlot = countryObject.transform;   // failback

        GameObject targetCountryInstance = GameObject.Instantiate(animate_target_country_prefab);
        if (targetCountryInstance == null)
        {
            return;
        }

        if (initial_location_gameobject != null)
        {
            targetCountryInstance.transform.position = initial_location_gameobject.transform.position;
        }

        MarkerTargetCountry target = targetCountryInstance.GetComponent<MarkerTargetCountry>();
        if (target != null)
        {
            target.SetTargetIcon(source_is_ussr, animation_event.target_type);
        }

        AnimateObject animateObject = targetCountryInstance.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            m_musicHandler.PlaySoundEffect(SoundEffects.PlaceInfluence);

            targetCountryInstance.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);
            animateObject.transform.SetParent(m_MarkerAnimationLayer.transform);
            GameObject placeholder = animateObject.GetPlaceholder(true);
            placeholder.transform.SetParent(cardSlot, false);    // destination
            placeholder.transform.SetParent(m_MarkerAnimationLayer.transform);    // parent to this so it is not contraint to anything below the actual board area
            Vector3 position = GameObject.Find("/MapCanvas/Camera").GetComponent<Camera>().WorldToViewportPoint(cardSlot.position);
            RectTransform canvas_transform = GameObject.Find("/Canvas/GameRoot").transform as RectTransform;
            float canvas_width = canvas_transform.sizeDelta.x;
            float canvas_height = canvas_transform.sizeDelta.y;
            position.x *= canvas_width;
            position.y *= canvas_height;
            position.x -= canvas_width * 0.5f;
            position.y -= canvas_height * 0.5f;
            position.z = 0.0f;
            placeholder.transform.localPosition = position;

            MapAnimation new_map_animation = new MapAnimation();
            new_map_animation.animate_object = animateObject;
            new_map_animation.destination_transform = cardSlot;
            m_MapAnimationList.Add(new_map_animation);
            animateObject.SetCurrentScale(0.75f);
            animateObject.SetTargetScale(0.75f);
            animateObject.AddOnEndAnimationCallback(EndMapAnimationCallback);

            float destination_start_time = (animation_event.source_player_index == m_LocalPlayerIndex) ? 0.1f : 0.5f;
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, placeholder, (int)EAnimationLocator.COUNTRY, animation_event.country_instance_id, destination_start_time))
            {
                m_AnimationManager.AddWaitForDestination((int)EAnimationLocator.COUNTRY);
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(targetCountryInstance);
    }

    /// <summary>
    /// Flies a victory point marker to the HUD counter and makes the simulation wait for it. A
    /// matching entry already queued for the VP locator makes this event return without a second
    /// marker. A negative count is treated as USSR when choosing the fallback start point.
    /// </summary>
    private void HandleEventAnimationVictoryPoints(GameEvent.OutputEventAnimationVictoryPoints animation_event)
    {
        if (m_AnimationManager == null)
        {
            return;
        }

        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject animate_vp_prefab = m_AnimateVictoryPointsPrefab;
        if (animate_vp_prefab == null)
        {
            return;
        }

        if (m_AnimationManager.IgnoreMatchingAnimationEntry((int)EAnimationLocator.VICTORY_POINTS))
        {   // don't queue duplicate victory point changes
            return;
        }

        bool source_is_ussr = (animation_event.victory_point_count < 0);

        GameObject initial_location_gameobject = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager manager = GetComponent<TwilightCardManager>();   // from this gameobject
            if (manager != null)
            {
                initial_location_gameobject = manager.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (initial_location_gameobject == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject bonus_card_object = cardInPlay.GetSourceCard();
                    if (bonus_card_object != null)
                    {
                        initial_location_gameobject = bonus_card_object.gameObject;
                    }
                }
            }
        }

        if (initial_location_gameobject == null)
        {
            initial_location_gameobject = (source_is_ussr) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        GameObject destinationVictoryCounter = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame/VP_Color/VP_Counter");
        if (destinationVictoryCounter == null)
        {
            return;
        }

        GameObject animateVictoryPointsInstance = GameObject.Instantiate(animate_vp_prefab);
        if (animateVictoryPointsInstance == null)
        {
            return;
        }

        if (initial_location_gameobject != null)
        {
            animateVictoryPointsInstance.transform.position = initial_location_gameobject.transform.position;
        }

        MarkerVictoryPoints victoryPoints = animateVictoryPointsInstance.GetComponent<MarkerVictoryPoints>();
        if (victoryPoints != null)
        {
            victoryPoints.SetVictoryPoints(animation_event.victory_point_count);
        }

        AnimateObject animateObject = animateVictoryPointsInstance.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animateVictoryPointsInstance.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);
            // VP markers fly on the animation manager's default layer to a fixed HUD object, so
            // they are not in m_MapAnimationList and need no per-frame repositioning.
            animateObject.transform.SetParent(m_AnimationManager.GetDefaultAnimationLayer().transform);
            GameObject placeholder = animateObject.GetPlaceholder(true);
            placeholder.transform.SetParent(destinationVictoryCounter.transform, false);    // destination
            animateObject.SetCurrentScale(1.0f);
            animateObject.SetTargetScale(1.0f);

            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, placeholder, (int)EAnimationLocator.VICTORY_POINTS, 0))
            {
                m_AnimationManager.AddWaitForDestination((int)EAnimationLocator.VICTORY_POINTS);
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(animateVictoryPointsInstance);
    }

    /// <summary>
    /// Public variant for callers that already know the start object. It does nothing for zero
    /// points or a null source, adds no wait for the destination, and tags the entry as
    /// VP_FOR_FRONT_END_SIMULATION.
    /// </summary>
    public void StartAnimationVictoryPoints(int victory_points, GameObject source_location)
    {
        if ((victory_points == 0) || (source_location == null))
        {
            return;
        }

        if (m_AnimationManager == null)
        {
            return;
        }

        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject animate_vp_prefab = m_AnimateVictoryPointsPrefab;
        if (animate_vp_prefab == null)
        {
            return;
        }

        GameObject destinationVictoryCounter = GameObject.Find("/Canvas/GameRoot/uGui_HUD/HUD_Upper/VP_Round_Frame/VP_Color/VP_Counter");
        if (destinationVictoryCounter == null)
        {
            return;
        }

        GameObject animateVictoryPointsInstance = GameObject.Instantiate(animate_vp_prefab);
        if (animateVictoryPointsInstance == null)
        {
            return;
        }

        if (source_location != null)
        {
            animateVictoryPointsInstance.transform.position = source_location.transform.position;
        }

        MarkerVictoryPoints victoryPoints = animateVictoryPointsInstance.GetComponent<MarkerVictoryPoints>();
        if (victoryPoints != null)
        {
            victoryPoints.SetVictoryPoints(victory_points);
        }

        AnimateObject animateObject = animateVictoryPointsInstance.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animateVictoryPointsInstance.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);
            animateObject.transform.SetParent(m_AnimationManager.GetDefaultAnimationLayer().transform);
            GameObject placeholder = animateObject.GetPlaceholder(true);
            placeholder.transform.SetParent(destinationVictoryCounter.transform, false);    // destination
            animateObject.SetCurrentScale(1.0f);
            animateObject.SetTargetScale(1.0f);

            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, placeholder, (int)EAnimationLocator.VICTORY_POINTS, 0, 0.0f, GameData.EGameEventAnimationEntryHint.VP_FOR_FRONT_END_SIMULATION))
            {
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(animateVictoryPointsInstance);
    }

    /// <summary>
    /// Runs when a map marker's animation ends. A marker flagged by the CountryInfluence handler
    /// now applies its amounts on top of the country's current values, and the flag is cleared so
    /// it cannot apply twice. The marker's entry then leaves m_MapAnimationList; the method returns
    /// right after the removal, so the foreach does not continue over the changed list.
    /// </summary>
    private void EndMapAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        if (m_AnimationManager != null)
        {
            AnimationEntry animation_entry = m_AnimationManager.GetCurrentAnimationEntry(animateObject);
            if (animation_entry != null)
            {
                if (animation_entry.m_bApplyUpdateAtDestination)
                {
                    animation_entry.m_bApplyUpdateAtDestination = false;

                    GenericInfluence influence = animateObject.GetComponent<GenericInfluence>();
                    if (influence != null)
                    {
                        int country_id = animation_entry.m_DestinationLocatorInstanceID;
                        Country countryObject = m_GameWorld.GetCountry((ECountry)country_id);
                        if (countryObject != null)
                        {
                            int effective_ussr_influence = countryObject.USSRInfluence + influence.USSRInfluence;
                            int effective_usa_influence = countryObject.USInfluence + influence.USInfluence;
                            m_GameWorld.SetCountryInfluence((ECountry)country_id, effective_ussr_influence, effective_usa_influence);
                        }
                    }
                }
            }
        }

        if (m_MapAnimationList != null)
        {
            foreach (MapAnimation map_animation in m_MapAnimationList)
            {
                if (map_animation.animate_object == animateObject)
                {
                    m_MapAnimationList.Remove(map_animation);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Keeps each map marker's placeholder over its country slot after the frame's other updates,
    /// using the same viewport-to-canvas conversion as at launch, so a marker still lands on the
    /// slot when the map view moves. Camera and canvas are looked up by path only while the list is
    /// non-empty.
    /// </summary>
    public void LateUpdate()
    {
        if ((m_MapAnimationList != null) && (m_MapAnimationList.Count > 0))
        {
            Camera mapCanvasCamera = GameObject.Find("/MapCanvas/Camera").GetComponent<Camera>();
            RectTransform canvas_transform = GameObject.Find("/Canvas/GameRoot").transform as RectTransform;
            float canvas_width = canvas_transform.sizeDelta.x;
            float canvas_height = canvas_transform.sizeDelta.y;

            foreach (MapAnimation map_animation in m_MapAnimationList)
            {
                GameObject placeholder = map_animation.animate_object.GetPlaceholder(false);
                Transform cardSlot = map_animation.destination_transform;
                Vector3 position = mapCanvasCamera.WorldToViewportPoint(cardSlot.position);
                position.x *= canvas_width;
                position.y *= canvas_height;
                position.x -= canvas_width * 0.5f;
                position.y -= canvas_height * 0.5f;
                position.z = 0.0f;
                placeholder.transform.localPosition = position;
            }
        }
    }

    /// <summary>
    /// Applies the current option list to the screen: tutorial options, selectable highlights in
    /// GameWorld, the prompt text and the help panel. Some options open their popup when no popup
    /// is active or hidden: trap card choice, yes/no decisions and DEFCON choices; bidding side
    /// needs no active popup; KGB and Berlin Wall options open the discard tray.
    /// </summary>
    private void UpdateGameOptions()
    {
        if (m_Tutorial != null)
        {
            m_Tutorial.UpdateGameOptions();
        }

        m_GameWorld.UpdateSelectionStatus();
        m_OptionPromptBar.GetComponent<Text>().text = GameOptions.m_OptionPrompt;

        // The help panel follows the option type: coup, realignment, or influence for anything
        // else.
        if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_COUP_CHOOSE_COUNTRY))
        {
            m_HelpPopups.SetPanelToDisplay(Help_Popups.HelpPanels.COUP);
        }
        else if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_REALIGNMENT_CHOOSE_COUNTRY))
        {
            m_HelpPopups.SetPanelToDisplay(Help_Popups.HelpPanels.REALIGNMENT);
        }
        else
        {
            m_HelpPopups.SetPanelToDisplay(Help_Popups.HelpPanels.INFLUENCE);
        }

        if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_TRAP_CHOOSE_CARD))
        {
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                ActionPopup_Trap trapPopup = m_PopupManager.GetPopup(EPopups.TRAP) as ActionPopup_Trap;
                if (trapPopup != null)
                {
                    trapPopup.UpdateDisplay(GetLocalPlayerIndex(), 0);
                    m_PopupManager.SetPopup(EPopups.TRAP);
                }
            }
        }

        if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_SOLIDARNOSC_CHOOSE_BIDSIDE))
        {
            // Bidding checks only for an active popup, so it can open while another popup is
            // hidden.
            if (!m_PopupManager.HasActivePopup())
            {
                ActionPopup_Bidding biddingPopup = m_PopupManager.GetPopup(EPopups.BIDDING) as ActionPopup_Bidding;
                if (biddingPopup != null)
                {
                    biddingPopup.UpdateDisplay();
                    m_PopupManager.SetPopup(EPopups.BIDDING);
                }
            }
        }

        if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_KGB_HAND)
                || GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BERLIN_WALL))
        {
            DisplayDiscardTray();
        }

        if(GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_YES_NO_DECISION))
        {
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                ActionPopup_YesNo yesno = m_PopupManager.GetPopup(EPopups.YES_NO) as ActionPopup_YesNo;
                if (yesno != null)
                {
                    ushort card_id = (ushort)(GameOptions.GetInstanceIDFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_YES_NO_DECISION) - (int)GameData.CardIds.CARD_ID__FIRST);
                    yesno.UpdateDisplayDecision(card_id);
                    m_PopupManager.SetPopup(EPopups.YES_NO);
                }
            }
        }

        if (GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_3) ||
            GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_4) ||
            GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_5) ||
            GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_6) ||
            GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_7))
        {
            // update defcon popup for cards that set the defcon level

            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                ActionPopup_Defcon popup = m_PopupManager.GetPopup(EPopups.DEFCON) as ActionPopup_Defcon;
                if (popup != null)
                {
                    ushort card_id_defcon3 = GameOptions.GetInstanceIDFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_3);
                    ushort card_id_defcon4 = GameOptions.GetInstanceIDFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_4);
                    ushort card_id_defcon5 = GameOptions.GetInstanceIDFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_5);
                    ushort card_id_defcon6 = GameOptions.GetInstanceIDFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_6);
                    ushort card_id_defcon7 = GameOptions.GetInstanceIDFromHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_7);
                    // The card shown is the first non-zero instance ID among the DEFCON 3 to 7
                    // choices, checked in that order; buttons 0 to 4 receive their hint when
                    // selectable and 0 otherwise.
                    ushort card_id = card_id_defcon3;
                    if (card_id == 0)
                    {
                        card_id = card_id_defcon4;
                    }
                    if (card_id == 0)
                    {
                        card_id = card_id_defcon5;
                    }
                    if (card_id == 0)
                    {
                        card_id = card_id_defcon6;
                    }
                    if (card_id == 0)
                    {
                        card_id = card_id_defcon7;
                    }

                    popup.SetDefconButtonHint(0, GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_3) ? (ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_3 : (ushort)0);
                    popup.SetDefconButtonHint(1, GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_4) ? (ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_4 : (ushort)0);
                    popup.SetDefconButtonHint(2, GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_5) ? (ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_5 : (ushort)0);
                    popup.SetDefconButtonHint(3, GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_6) ? (ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_6 : (ushort)0);
                    popup.SetDefconButtonHint(4, GameOptions.IsSelectableHint((ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_7) ? (ushort)GameData.EOptionSelectionHint.OPTION_HINT_BROKEN_ARROW_CHOOSE_DEFCON_7 : (ushort)0);
                    popup.UpdateDisplay(card_id - (int)GameData.CardIds.CARD_ID__FIRST, -1, this);
                    m_PopupManager.SetPopup(EPopups.DEFCON);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the unplayable icons on the local hand. The hand's card instance IDs go into a
    /// pinned array, all marked NORMAL, and the native library fills in each card's resolve state.
    /// A result is applied only where the card at that position still has the ID sent. The array
    /// has 16 entries, so the hand tray must not hold more than 16 cards below it.
    /// </summary>
    public void UpdatePlayerHandResolveState()
    {
        if (m_LocalPlayerHandTray == null)
        {
            return;
        }

        GameData.CardEventResolveState[] resolveStateList = new GameData.CardEventResolveState[16];
        TwilightCard[] twilightCardChildren = m_LocalPlayerHandTray.GetComponentsInChildren<TwilightCard>();
        for (int i = 0; i < twilightCardChildren.Length; ++i)
        {
            resolveStateList[i].card_instance_id = twilightCardChildren[i].GetCardInstanceID();
            resolveStateList[i].resolve_state = (int)GameData.ECardResolveState.NORMAL;
        }

        GCHandle cptr = GCHandle.Alloc(resolveStateList, GCHandleType.Pinned);
        IntPtr pcptr = cptr.AddrOfPinnedObject();
        if (TwilightLib.GetCardEventResolveState(twilightCardChildren.Length, pcptr))
        {
            for (int i = 0; i < twilightCardChildren.Length; ++i)
            {
                if (twilightCardChildren[i].GetCardInstanceID() == resolveStateList[i].card_instance_id)
                {
                    twilightCardChildren[i].SetUnplayableIcon(resolveStateList[i].resolve_state, m_GameWorld.m_Turn);
                }
            }
        }
        cptr.Free();
    }

    /// <summary>
    /// Resets options and rebuilds everything shown for the local seat, then asks the native side
    /// to resend the option list that Reset just cleared. The rebuild uses m_LocalPlayerIndex, so
    /// that field must already hold the seat to show. Only the help button matching the game's
    /// scenario is switched on.
    /// </summary>
    private void SwitchToPlayer(int playerID)
    {
        GameOptions.Reset();

        m_GameWorld.Rebuild(m_LocalPlayerIndex);
        m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);
        SetLocalSuperpowerAppearance();
        RebuildCrisisCardResolution();

        if (m_PopupManager != null)
        {
            m_PopupManager.RebuildPopups();
        }

        if (m_GameLog != null)
        {
            m_GameLog.UpdateGameLog();
        }

        TwilightLib.ResendGameOptionsList();

        if (m_HelpCCW != null)
        {
            m_HelpCCW.SetActive(m_GameWorld.m_GameParameters.scenario == (int)GameData.EScenario.EARLY_WAR_SHORT_GAME);
        }

        if (m_HelpLateWar != null)
        {
            m_HelpLateWar.SetActive(m_GameWorld.m_GameParameters.scenario == (int)GameData.EScenario.LATE_WAR_SHORT_GAME);
        }

        if (m_HelpTurnZero != null)
        {
            m_HelpTurnZero.SetActive(m_GameWorld.m_GameParameters.scenario == (int)GameData.EScenario.TURN_ZERO_SHORT_GAME);
        }

        if (m_HelpStandard != null)
        {
            m_HelpStandard.SetActive(m_GameWorld.m_GameParameters.scenario == (int)GameData.EScenario.STANDARD_GAME);
        }
    }

    /// <summary>
    /// Re-applies everything that depends on the local superpower: tray colours, colorizers, chat
    /// name and colour, action banners and the animation locator map. Locators are registered by
    /// kind and instance ID: the local side's hand, headline, announcement and discard locators
    /// under m_LocalPlayerInstanceID, the opponent's under m_LocalOpponentInstanceID, and shared
    /// trays under 0. It runs after every rebuild, since the mapping changes with the local seat
    /// and with the cards in play.
    /// </summary>
    private void SetLocalSuperpowerAppearance()
    {
        if (m_lowerHUD != null)
        {
            m_lowerHUD.SetTrayColors(GameWorld.m_LocalPlayerSuperpower);
        }

        if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
        {
            if (m_colorizers != null)
            {
                foreach (var colorizer in m_colorizers)
                {
                    colorizer.Colorize(true);
                }
            }
        }
        else if (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST)
        {
            if (m_colorizers != null)
            {
                foreach (var colorizer in m_colorizers)
                {
                    colorizer.Colorize(false);
                }
            }
        }

        if (m_Popup_Chat != null && TwilightLib.GetIsOnlineGame())
        {
            // m_PlayerID[1] is taken when the local side is US and m_PlayerID[0] otherwise; its
            // display name becomes the chat's local username.
            int player_id = (GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? m_GameWorld.m_PlayerID[1] : m_GameWorld.m_PlayerID[0];
            GCHandle handleBuf = GCHandle.Alloc(new byte[256], GCHandleType.Pinned);
            IntPtr pointerToBuf = handleBuf.AddrOfPinnedObject();
            TwilightLib.GetGamePlayerInfo(player_id, pointerToBuf, 256);
            GamePlayerInfo playerinfo = (GamePlayerInfo)Marshal.PtrToStructure(pointerToBuf, typeof(GamePlayerInfo));
            m_Popup_Chat.GetComponent<Popup_Chat>().SetLocalUsername(playerinfo.displayName);
            m_Popup_Chat.GetComponent<Popup_Chat>().Recolor((GameWorld.m_LocalPlayerSuperpower == EPlayer.US));
            handleBuf.Free();
        }

        ActionBannerManager actionBannerManager = this.gameObject.GetComponent<ActionBannerManager>();
        if (actionBannerManager != null)
        {
            actionBannerManager.SetLocalSuperpower(GameWorld.m_LocalPlayerSuperpower);
        }

        if (m_AnimationManager != null)
        {
            // All locators are dropped first, so no mapping from the previous seat or from removed
            // cards in play survives.
            m_AnimationManager.RemoveAllAnimationLocators();

            if (m_LocalPlayerHandTray != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_LocalPlayerHandTray.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HAND, m_LocalPlayerInstanceID, twilightAnimationLocator);
                }
            }

            if (m_DrawPileLocator != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_DrawPileLocator.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.DRAW, 0, twilightAnimationLocator);
                }
            }

            if (m_DiscardedCardsLocator != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_DiscardedCardsLocator.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.DISCARD, 0, twilightAnimationLocator);
                }
            }

            if (m_RemovedCardsLocator != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_RemovedCardsLocator.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.REMOVED, 0, twilightAnimationLocator);
                }
            }

            if (m_ResolvingCardsTray != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_ResolvingCardsTray.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.EVENTEFFECT, 0, twilightAnimationLocator);
                }
            }

            if (m_RevealedCardsTray != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_RevealedCardsTray.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    twilightAnimationLocator.SetVisibleToLocalPlayer((m_RevealCardPlayerIndex == 0) || (m_RevealCardPlayerIndex == m_LocalPlayerIndex));
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.REVEALEDCARD, 0, twilightAnimationLocator);
                }
            }

            if (m_AnnouncementCardLocator != null)
            {
                TwilightAnimationLocator twilightAnimationLocator = m_AnnouncementCardLocator.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.ANNOUNCEMENTCARD, 0, twilightAnimationLocator);
                }
            }

            // Each card in play gets a locator under its own in-play instance ID, which card
            // animations into or out of CARDINPLAY look up.
            foreach (TwilightCardInPlay twilightCardInPlay in m_GameWorld.m_CardInPlayList)
            {
                TwilightAnimationLocator twilightAnimationLocator = twilightCardInPlay.GetComponent<TwilightAnimationLocator>();
                if (twilightAnimationLocator != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.CARDINPLAY, twilightCardInPlay.GetCardInPlayInstanceID(), twilightAnimationLocator);
                }
            }

            // The local side's headline is always visible; the opponent's follows the revealed
            // flag from SetHeadlineCardRevealed, and the opponent's hand locator is set not
            // visible.
            if (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST)
            {
                if (m_HeadlineLocatorUSSR != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_HeadlineLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer(true);
                        m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HEADLINECARD, m_LocalPlayerInstanceID, twilightAnimationLocator);
                    }
                }

                if (m_HeadlineLocatorUS != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_HeadlineLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUS);
                        m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HEADLINECARD, m_LocalOpponentInstanceID, twilightAnimationLocator);
                    }
                }

                if (m_OpponentHandLocatorUS != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_OpponentHandLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer(false);
                        m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HAND, m_LocalOpponentInstanceID, twilightAnimationLocator);
                    }
                }

                if (m_CardsInPlayAnnounceLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.ANNOUNCEMENTCARD, m_LocalPlayerInstanceID, m_CardsInPlayAnnounceLocatorUSSR);
                }
                if (m_CardsInPlayAnnounceLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.ANNOUNCEMENTCARD, m_LocalOpponentInstanceID, m_CardsInPlayAnnounceLocatorUS);
                }

                if (m_CardsInPlayDiscardLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.COMBAT_OR_EVENT_CARD, m_LocalPlayerInstanceID, m_CardsInPlayDiscardLocatorUSSR);
                }
                if (m_CardsInPlayDiscardLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.COMBAT_OR_EVENT_CARD, m_LocalOpponentInstanceID, m_CardsInPlayDiscardLocatorUS);
                }
            }
            else if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
            {
                if (m_HeadlineLocatorUS != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_HeadlineLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer(true);
                        m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HEADLINECARD, m_LocalPlayerInstanceID, twilightAnimationLocator);
                    }
                }

                if (m_HeadlineLocatorUSSR != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_HeadlineLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUSSR);
                        m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HEADLINECARD, m_LocalOpponentInstanceID, twilightAnimationLocator);
                    }
                }

                if (m_OpponentHandLocatorUSSR != null)
                {
                    TwilightAnimationLocator twilightAnimationLocator = m_OpponentHandLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (twilightAnimationLocator != null)
                    {
                        twilightAnimationLocator.SetVisibleToLocalPlayer(false);
                        m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.HAND, m_LocalOpponentInstanceID, twilightAnimationLocator);
                    }
                }

                if (m_CardsInPlayAnnounceLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.ANNOUNCEMENTCARD, m_LocalPlayerInstanceID, m_CardsInPlayAnnounceLocatorUS);
                }
                if (m_CardsInPlayAnnounceLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.ANNOUNCEMENTCARD, m_LocalOpponentInstanceID, m_CardsInPlayAnnounceLocatorUSSR);
                }

                if (m_CardsInPlayDiscardLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.COMBAT_OR_EVENT_CARD, m_LocalPlayerInstanceID, m_CardsInPlayDiscardLocatorUS);
                }
                if (m_CardsInPlayDiscardLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimationLocator.COMBAT_OR_EVENT_CARD, m_LocalOpponentInstanceID, m_CardsInPlayDiscardLocatorUSSR);
                }
            }

            if (m_CrisisCardResultPanel != null)
            {
                m_CrisisCardResultPanel.UpdateAnimationLocators(m_AnimationManager);
            }

            if (m_MagnifyCardLocator != null)
            {
                m_MagnifyCardLocator.SetAnimationManager(m_AnimationManager);
            }

            if (m_TutorialMagnifyCardLocator != null)
            {
                m_TutorialMagnifyCardLocator.SetAnimationManager(m_AnimationManager);
            }

            if (m_MagnifyCardIconLocatorUSSR != null)
            {
                m_MagnifyCardIconLocatorUSSR.SetAnimationManager(m_AnimationManager);
            }

            if (m_MagnifyCardIconLocatorUSA != null)
            {
                m_MagnifyCardIconLocatorUSA.SetAnimationManager(m_AnimationManager);
            }
        }
    }

    /// <summary>
    /// Restores the turn-zero crisis display from native state after a rebuild. A zero return means
    /// no crisis state, and nothing changes. Otherwise the resolving crisis card, if any, is set on
    /// the popup, statecraft cards stay hidden unless revealed, each resolved crisis result is
    /// written to slots 1 to resolved_crisis_card_count when the panel exists, and with a crisis
    /// card still resolving the panel and popup are opened.
    /// </summary>
    private void RebuildCrisisCardResolution()
    {
        GCHandle handleBufStruct = GCHandle.Alloc(new byte[k_maxDataSize], GCHandleType.Pinned);
        IntPtr pointerToBufStruct = handleBufStruct.AddrOfPinnedObject();

        if (TwilightLib.GetCrisisCardResolutionState(pointerToBufStruct, k_maxDataSize) == 0)
        {
            handleBufStruct.Free();
            return;
        }

        ActionPopup_Crisis crisisPopup = m_PopupManager.GetPopup(EPopups.TURN_ZERO) as ActionPopup_Crisis;
        GameData.CrisisCardResolutionState crisisState = (GameData.CrisisCardResolutionState)Marshal.PtrToStructure(pointerToBufStruct, typeof(GameData.CrisisCardResolutionState));
        TwilightCardManager cardManager = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().GetComponent<TwilightCardManager>();

        TwilightCard resolvingCrisisCard = null;
        if (crisisState.crisis_card_instance_id != 0)
        {
            GameObject crisisCard = cardManager.GetCardFromInstanceID(crisisState.crisis_card_instance_id);
            if (crisisCard != null)
            {
                resolvingCrisisCard = crisisCard.GetComponent<TwilightCard>();
            }
        }

        if (crisisPopup != null)
        {
            crisisPopup.SetResolveCrisisCard(resolvingCrisisCard);
        }

        crisisPopup.SetHiddenStatecraftCards(crisisState.statecraft_cards_revealed == 0);

        if (m_CrisisCardResultPanel != null)
        {
            for (int i = 0; i < crisisState.resolved_crisis_card_count; ++i)
            {
                m_CrisisCardResultPanel.SetCrisisCardResult(i + 1, crisisState.resolved_crisis_card_instance_id[i] - (int)GameData.CardIds.CARD_ID__FIRST, crisisState.resolved_crisis_card_result[i]);
            }
        }

        if (crisisState.crisis_card_instance_id != 0)
        {
            if (m_CrisisCardResultPanel != null)
            {
                m_CrisisCardResultPanel.gameObject.SetActive(true);
            }
            m_PopupManager.SetPopup(EPopups.TURN_ZERO);
        }

        handleBufStruct.Free();
    }

    public void OnGUI()
    {
        m_PopupManager.HasActivePopup();
    }

    /// <summary>
    /// Both tray helpers use Unity's object test on m_lowerHUD, so a destroyed HUD counts as
    /// missing.
    /// </summary>
    public void DisplayHandTray()
    {
        var lowerHUD = this.m_lowerHUD;
        if (lowerHUD)
        {
            lowerHUD.OnClickDisplayHandCards();
        }
    }

    public void DisplayDiscardTray()
    {
        var lowerHUD = this.m_lowerHUD;
        if (lowerHUD)
        {
            lowerHUD.OnClickDisplayDiscardCards();
        }
    }

    /// <summary>
    /// Comparison for the sorted discard and removed trays. A placeholder is resolved to its
    /// owner's card, and a transform with no card returns 1. Cards sort by card type, then faction
    /// with the local side's faction first, then operations points ascending, then name.
    /// </summary>
    public static int CustomSortDiscardedCards(Transform a, Transform b)
    {
        TwilightCard cardA = a.GetComponent<TwilightCard>();
        if (cardA == null)
        {
            AnimatePlaceholder animatePlaceholder = a.GetComponent<AnimatePlaceholder>();
            if (animatePlaceholder == null)
            {
                return 1;
            }
            cardA = animatePlaceholder.GetOwner().GetComponent<TwilightCard>();
            if (cardA == null)
            {
                return 1;
            }

        }
        TwilightCard cardB = b.GetComponent<TwilightCard>();
        if (cardB == null)
        {
            AnimatePlaceholder animatePlaceholder = b.GetComponent<AnimatePlaceholder>();
            if (animatePlaceholder == null)
            {
                return 1;
            }
            cardB = animatePlaceholder.GetOwner().GetComponent<TwilightCard>();
            if (cardB == null)
            {
                return 1;
            }
        }

        TwilightCardDefinition definitionA = TwilightCardDefinitions.GetCardDefinition(cardA.DefinitionIndex);
        TwilightCardDefinition definitionB = TwilightCardDefinitions.GetCardDefinition(cardB.DefinitionIndex);
        if (definitionA.CardType < definitionB.CardType)
        {
            return -1;
        }
        else if (definitionA.CardType > definitionB.CardType)
        {
            return 1;
        }

        TwilightCardDefinition.ECardFaction factionA = definitionA.Faction;
        TwilightCardDefinition.ECardFaction factionB = definitionB.Faction;
        // Swapping puts the local player's faction first: with US local, a USA and a USSR card of
        // the same type compare as USSR and USA, so the USA card comes first.
        if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
        { 
            if (factionA == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
            {
                factionA = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR;
            }
            else if (factionA == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR)
            {
                factionA = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA;
            }

            if (factionB == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
            {
                factionB = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR;
            }
            else if (factionB == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR)
            {
                factionB = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA;
            }
        }

        // USSR first then USA
        if (factionA < factionB)
        {
            return -1;
        }
        else if (factionA > factionB)
        {
            return 1;
        }

        // low ops first
        if (definitionA.OperationsPoints < definitionB.OperationsPoints)
        {
            return -1;
        }
        else if (definitionA.OperationsPoints > definitionB.OperationsPoints)
        {
            return 1;
        }

        // resort to card name sort
        return String.Compare(definitionA.Name, definitionB.Name);
    }
}
