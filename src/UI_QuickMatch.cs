/*
 * Sets up a matchmaking screen: the player picks a rating spread, a turn timer, how long the
 * request stays open, a side, a scenario, extra card sets and extra influence, then sends one
 * request to the network layer. OnEnterMenu loads the saved choices from PlayerPrefs into the
 * fields and toggles, and OnExitMenu writes them back. Pressing create shows a wait dialog, starts
 * a minimum-display timer and sends the request. A matchmaking reply that arrives before the timer
 * runs out is stored and handled when the timer ends, so the dialog never flashes by.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_QuickMatch : UI_NetworkBase
{
    public TMP_Text m_RankingValue;

    public TMP_Text m_TimerValue;

    public TMP_Text m_ExpireValue;

    public Toggle m_Side_USA;

    public Toggle m_Side_USSR;

    public Toggle m_Side_Random;

    public Toggle m_optionalCards;

    public Toggle m_promoPackOne;

    public Toggle m_promoPackTwo;

    public Toggle m_alternateSpaceRace;

    public Toggle m_debugLateWar;

    public Toggle m_chineseCivilWar;

    public Toggle m_turnZero;

    public Toggle m_StandardGame;

    public TMP_Text m_GameTypeText;

    public TMP_Text m_GameTypePopupText;

    public GameObject m_gameTypePopup;

    public Slider m_AdditionalInfluence;

    public TMP_Text m_AdditionalInfluenceLabelUSA;

    public TMP_Text m_AdditionalInfluenceLabelUSSR;

    public GameObject m_additionalInfluenceBaseUSA;

    public GameObject m_additionalInfluenceBaseUSSR;

    public GameObject m_messagePopup;

    public GameObject m_messagePopupCancelButton;

    public TMP_Text m_messagePopupTitle;

    public TMP_Text m_messagePopupText;

    public float m_minDialogDisplayTime;

    public TMP_Text m_userNameLabel;

    public TMP_Text m_userRatingLabel;

    public GameObject m_promoPackOneLock;

    public GameObject m_promoPackTwoLock;

    public GameObject m_alternateSpaceRaceLock;

    public GameObject m_turnZeroLock;

    /// <summary>
    /// Handle to the running ProcessDelayTime coroutine, kept so OnExitMenu and
    /// HandleCreateCanceled can stop it; null when no timer runs.
    /// </summary>
    private Coroutine m_delayCoroutine;

    /// <summary>
    /// Rating spreads sent to the server, indexed by m_rankSpread; element 0 stays at the int
    /// default of 0 and pairs with the "Any" label in s_QuickMatchRateOptionsText.
    /// </summary>
    private readonly int[] s_QuickMatchRateOptions;

    private readonly string[] s_QuickMatchRateOptionsText;

    /// <summary>
    /// Request lifetimes in seconds, indexed by m_waitTime, paired by position with
    /// s_PlayerWaitTimeText.
    /// </summary>
    private readonly int[] s_PlayerWaitTimeOptions;

    private readonly string[] s_PlayerWaitTimeText;

    /// <summary>
    /// Index into s_QuickMatchRateOptions, not the spread itself; RetreiveSettings and the button
    /// handlers keep it inside the array bounds.
    /// </summary>
    private int m_rankSpread;

    /// <summary>
    /// Index into PlayerTimers.s_playerTimerOptions, kept in range the same way as m_rankSpread.
    /// </summary>
    private int m_gameTime;

    /// <summary>
    /// Index into s_PlayerWaitTimeOptions, kept in range the same way as m_rankSpread.
    /// </summary>
    private int m_waitTime;

    private int m_additionalInfluence;

    /// <summary>
    /// This and the three fields below hold 0 or 1; RetreiveSettings clamps any other saved value
    /// to 0.
    /// </summary>
    private int m_useOptionalCards;

    private int m_usePromoPackOne;

    private int m_usePromoPackTwo;

    private int m_useAlternateSpaceRace;

    /// <summary>
    /// 0 standard, 1 Chinese Civil War, 2 Late War, 3 Turn Zero, matching the toggle order in
    /// OnGameTypeChanged; it is also the bit shift used for the purchase checks.
    /// </summary>
    private int m_scenario;

    /// <summary>
    /// 1 USA, 0 USSR, 2 random; 1 is the default when the saved value is not a defined
    /// EChooseSidesMethod.
    /// </summary>
    private int m_sideChooseMethod;

    /// <summary>
    /// Reply code kept from NetworkEventCallback when it arrives before the minimum dialog time has
    /// passed.
    /// </summary>
    private int m_matchmakingReplyData;

    /// <summary>
    /// Set by ProcessDelayTime once the wait dialog has been shown for m_minDialogDisplayTime
    /// seconds.
    /// </summary>
    private bool m_bMinDialogDisplayTimeReached;

    /// <summary>
    /// True while a buffered reply in m_matchmakingReplyData is waiting for the timer.
    /// </summary>
    private bool m_bProcessMatchmakingReply;

    private InAppPurchaseWrapper m_InAppPurchase;
    /// <summary>
    /// Fills the option tables; each numeric table must stay the same length as its text table,
    /// because one index reads both.
    /// </summary>
    public UI_QuickMatch()
    {
        int[] qm_quickMatchRateOptions = new int[6];
        qm_quickMatchRateOptions[1] = 100;
        qm_quickMatchRateOptions[2] = 200;
        qm_quickMatchRateOptions[3] = 300;
        qm_quickMatchRateOptions[4] = 400;
        qm_quickMatchRateOptions[5] = 500;
        this.s_QuickMatchRateOptions = qm_quickMatchRateOptions;
        this.s_QuickMatchRateOptionsText = new string[] { "Any", "+/- 100", "+/- 200", "+/- 300", "+/- 400", "+/- 500" };
        int[] pm_playerWaitTimeOptions = new int[7];
        // Worked values: 900, 3600, 7200, 43200, 86400, 259200 and 604800 seconds.
        pm_playerWaitTimeOptions[0] = 15 * 60;
        pm_playerWaitTimeOptions[1] = 60 * 60;
        pm_playerWaitTimeOptions[2] = 60 * 60 * 2;
        pm_playerWaitTimeOptions[3] = (60 * 60) * 12;
        pm_playerWaitTimeOptions[4] = (60 * 60) * 24;
        pm_playerWaitTimeOptions[5] = ((60 * 60) * 24) * 3;
        pm_playerWaitTimeOptions[6] = (((60 * 60) * 24) * 7);
        this.s_PlayerWaitTimeOptions = pm_playerWaitTimeOptions;
        this.s_PlayerWaitTimeText = new string[] { "15 Minutes", "1 Hour", "2 Hours", "12 Hours", "1 Day", "3 Days", "7 Days" };
    }
    /// <summary>
    /// Looks the purchase manager up by its scene path; if it is not found, m_InAppPurchase stays
    /// null and every later purchase check is skipped.
    /// </summary>
    private void Start()
    {
        if (this.m_InAppPurchase == null)
        {
            var local = GameObject.Find("/InAppPurchase Manager");
            if (local != null)
            {
                this.m_InAppPurchase = local.GetComponent<InAppPurchaseWrapper>();
            }
        }
    }
    /// <summary>
    /// Loads the saved settings first, because the labels and toggles below are set from the fields
    /// it fills.
    /// </summary>
    public void OnEnterMenu()
    {
        this.RetreiveSettings();
        this.UpdateRankingLabel();
        this.UpdateTimerLabel();
        this.UpdateWaitTimerLabel();
        if (this.m_optionalCards != null)
        {
            this.m_optionalCards.isOn = this.m_useOptionalCards > 0;
        }
        if (this.m_promoPackOne != null)
        {
            this.m_promoPackOne.isOn = this.m_usePromoPackOne > 0;
        }
        if (this.m_promoPackTwo != null)
        {
            this.m_promoPackTwo.isOn = this.m_usePromoPackTwo > 0;
        }
        if (this.m_alternateSpaceRace != null)
        {
            this.m_alternateSpaceRace.isOn = this.m_useAlternateSpaceRace > 0;
        }
        if (this.m_InAppPurchase != null)
        {
            // Scenario bit 8 is 1 << 3, so it matches m_scenario 3 (Turn Zero); the card bits 2, 4
            // and 8 match the flags built in CreateQuickMatchGame.
            uint scenarioFlags = this.m_InAppPurchase.GetAvailableScenarioFlags();
            if (this.m_turnZero != null)
            {
                this.m_turnZero.interactable = (scenarioFlags & 8u) != 0u;
                this.m_turnZeroLock.SetActive(!this.m_turnZero.interactable);
            }
            uint cardFlags = this.m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if (this.m_promoPackOne != null)
            {
                this.m_promoPackOne.interactable = (cardFlags & 2u) != 0u;
                this.m_promoPackOneLock.SetActive(!this.m_promoPackOne.interactable);
            }
            if (this.m_promoPackTwo != null)
            {
                this.m_promoPackTwo.interactable = (cardFlags & 4u) != 0u;
                this.m_promoPackTwoLock.SetActive(!this.m_promoPackTwo.interactable);
            }
            if (this.m_alternateSpaceRace != null)
            {
                this.m_alternateSpaceRace.interactable = (cardFlags & 8u) != 0u;
                this.m_alternateSpaceRaceLock.SetActive(!this.m_alternateSpaceRace.interactable);
            }
        }
        // Sets exactly one side toggle from m_sideChooseMethod, which RetreiveSettings has already
        // limited to a defined value.
        this.m_Side_USA.isOn = this.m_sideChooseMethod == 1;
        this.m_Side_USSR.isOn = this.m_sideChooseMethod == 0;
        this.m_Side_Random.isOn = this.m_sideChooseMethod == 2;
        this.m_StandardGame.isOn = this.m_scenario == 0;
        this.m_chineseCivilWar.isOn = this.m_scenario == 1;
        this.m_debugLateWar.isOn = this.m_scenario == 2;
        if (this.m_turnZero != null)
        {
            this.m_turnZero.isOn = this.m_scenario == 3;
        }
        // Clears any reply state left from an earlier visit so that an old reply is not processed.
        this.m_delayCoroutine = null;
        this.m_bMinDialogDisplayTimeReached = false;
        this.m_bProcessMatchmakingReply = false;
        this.m_userNameLabel.text = UI_NetworkBase.m_localPlayerProfile.displayName;
        this.m_userRatingLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
        // Refreshes the influence labels and the game-type text from the restored slider and
        // scenario toggles.
        this.OnAdditionalInfluenceChanged();
        this.OnGameTypeChanged();
    }
    /// <summary>
    /// Copies the toggle states into the 0/1 fields before storing them, so a choice made without
    /// pressing create is still saved.
    /// </summary>
    public void OnExitMenu(bool bUnderPopup)
    {
        if (this.m_optionalCards != null)
        {
            this.m_useOptionalCards = this.m_optionalCards.isOn ? 1 : 0;
        }
        if (this.m_promoPackOne != null)
        {
            this.m_usePromoPackOne = this.m_promoPackOne.isOn ? 1 : 0;
        }
        if (this.m_promoPackTwo != null)
        {
            this.m_usePromoPackTwo = this.m_promoPackTwo.isOn ? 1 : 0;
        }
        if (this.m_alternateSpaceRace != null)
        {
            this.m_useAlternateSpaceRace = this.m_alternateSpaceRace.isOn ? 1 : 0;
        }
        this.StoreSettings();
        // Stops a pending minimum-display timer so it cannot process a buffered reply after the
        // menu has closed.
        if (this.m_delayCoroutine != null)
        {
            this.StopCoroutine(this.m_delayCoroutine);
            this.m_delayCoroutine = null;
        }
    }
    /// <summary>
    /// Reads the scenario toggles in a fixed order, so if several are on, the last one in that
    /// order sets both the text and m_scenario.
    /// </summary>
    public void OnGameTypeChanged()
    {
        int selectedCount = 0;
        if (this.m_StandardGame != null && this.m_StandardGame.isOn)
        {
            this.m_GameTypeText.text = "Standard Game";
            selectedCount++;
            this.m_scenario = 0;
        }
        if (this.m_chineseCivilWar != null && this.m_chineseCivilWar.isOn)
        {
            this.m_GameTypeText.text = "Chinese Civil War";
            selectedCount++;
            this.m_scenario = 1;
        }
        if (this.m_debugLateWar != null && this.m_debugLateWar.isOn)
        {
            this.m_GameTypeText.text = "Late War";
            selectedCount++;
            this.m_scenario = 2;
        }
        if (this.m_turnZero != null && this.m_turnZero.isOn)
        {
            this.m_GameTypeText.text = "Turn Zero";
            selectedCount++;
            this.m_scenario = 3;
        }
        this.m_GameTypePopupText.text = this.m_GameTypeText.text;
        // The popup closes only when exactly one scenario is on; during a switch, when two may
        // briefly be on, it stays open.
        if (selectedCount == 1)
        {
            this.m_gameTypePopup.SetActive(false);
        }
    }
    /// <summary>
    /// The signed slider value gives extra influence to one side: for example, 3 shows USA "+3",
    /// USSR "+0" and activates only the USA marker, while -2 shows USA "+0", USSR "+2".
    /// </summary>
    public void OnAdditionalInfluenceChanged()
    {
        int influenceUSA = (int)this.m_AdditionalInfluence.value;
        int influenceUSSR = influenceUSA * -1;
        this.m_AdditionalInfluenceLabelUSA.text = "+" + Math.Max(influenceUSA, 0).ToString();
        this.m_AdditionalInfluenceLabelUSSR.text = "+" + Math.Max(influenceUSSR, 0).ToString();
        this.m_additionalInfluenceBaseUSA.SetActive(influenceUSA > 0);
        this.m_additionalInfluenceBaseUSSR.SetActive(influenceUSSR > 0);
    }
    /// <summary>
    /// Moves to the next spread and wraps back to "Any" after the last entry; for example, index 5
    /// (+/- 500) goes to 0.
    /// </summary>
    public void OnRankingButtonPressed()
    {
        this.m_rankSpread++;
        if (this.m_rankSpread < 0 || this.m_rankSpread >= this.s_QuickMatchRateOptions.Length)
        {
            this.m_rankSpread = 0;
        }
        this.UpdateRankingLabel();
    }
    /// <summary>
    /// Cycles through the shared turn-timer options and wraps to the first one after the last.
    /// </summary>
    public void OnTimerButtonPressed()
    {
        this.m_gameTime++;
        if (this.m_gameTime < 0 || this.m_gameTime >= PlayerTimers.s_playerTimerOptions.Length)
        {
            this.m_gameTime = 0;
        }
        this.UpdateTimerLabel();
    }
    /// <summary>
    /// Cycles through the seven lifetimes, so 7 Days wraps back to 15 Minutes.
    /// </summary>
    public void OnWaitTimerButtonPressed()
    {
        this.m_waitTime++;
        if (this.m_waitTime < 0 || this.m_waitTime >= this.s_PlayerWaitTimeOptions.Length)
        {
            this.m_waitTime = 0;
        }
        this.UpdateWaitTimerLabel();
    }
    /// <summary>
    /// The cancel button stays hidden until ProcessMatchmakingReply shows a pending or error state.
    /// </summary>
    public void OnCreateMatchmakingButtonPressed()
    {
        this.m_messagePopupTitle.text = "Please Wait";
        this.m_messagePopupText.text = "Creating a Quick Match game...";
        this.m_messagePopup.SetActive(true);
        this.m_messagePopupCancelButton.SetActive(false);
        // Starts the timer before sending the request, so a fast reply finds
        // m_bMinDialogDisplayTimeReached false and is buffered.
        this.m_delayCoroutine = this.StartCoroutine(this.ProcessDelayTime(this.m_minDialogDisplayTime));
        this.CreateQuickMatchGame();
    }
    /// <summary>
    /// Stops the timer and drops any buffered reply, so a late reply for the canceled request is
    /// not acted on by the timer.
    /// </summary>
    public void HandleCreateCanceled()
    {
        if (this.m_delayCoroutine != null)
        {
            this.StopCoroutine(this.m_delayCoroutine);
            this.m_delayCoroutine = null;
        }
        this.m_bMinDialogDisplayTimeReached = false;
        this.m_bProcessMatchmakingReply = false;
    }
    protected override void NetworkStart()
    {
    }
    protected override void NetworkOnDestroy()
    {
    }
    /// <summary>
    /// A reply is handled at once only after the minimum display time; otherwise its code is stored
    /// for ProcessDelayTime.
    /// </summary>
    protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
    {
        base.NetworkEventCallback(eventType, eventData);
        if (eventType == NetworkEvent.EventType.Event_MatchmakingReply)
        {
            if (this.m_bMinDialogDisplayTimeReached)
            {
                this.ProcessMatchmakingReply(eventData);
                return;
            }
            this.m_matchmakingReplyData = eventData;
            this.m_bProcessMatchmakingReply = true;
        }
    }
    /// <summary>
    /// The label indexes this way are valid only while the index fields stay within the bounds the
    /// handlers enforce.
    /// </summary>
    private void UpdateRankingLabel()
    {
        this.m_RankingValue.text = this.s_QuickMatchRateOptionsText[this.m_rankSpread].ToString();
    }
    private void UpdateTimerLabel()
    {
        this.m_TimerValue.text = PlayerTimers.s_playerTimerText[this.m_gameTime];
    }
    private void UpdateWaitTimerLabel()
    {
        this.m_ExpireValue.text = this.s_PlayerWaitTimeText[this.m_waitTime];
    }
    /// <summary>
    /// Pending and error replies keep the dialog open with a cancel button; success closes the
    /// dialog and leaves the screen; any other code is ignored.
    /// </summary>
    private void ProcessMatchmakingReply(int eventData)
    {
        switch ((ECreateMatchmakingError)eventData)
        {
            case ECreateMatchmakingError.NETMSG_MATCHMAKING_PENDING:
                this.m_messagePopupTitle.text = "Please Wait";
                this.m_messagePopupText.text = "Creating a Quick Match game...";
                this.m_messagePopupCancelButton.SetActive(true);
                this.m_messagePopup.SetActive(true);
                return;
            case ECreateMatchmakingError.NETMSG_MATCHMAKING_SUCCESS:
                // Clears the buffer flag so the timer cannot replay this success reply.
                this.m_bProcessMatchmakingReply = false;
                this.m_messagePopup.SetActive(false);
                ScreenManager.instance.PopScene("QuickMatch_CreateSuccess");
                return;
            case ECreateMatchmakingError.NETMSG_MATCHMAKING_FAILED:
                this.m_messagePopupTitle.text = "ERROR";
                this.m_messagePopupText.text = "Creating this Quick Match failed.";
                this.m_messagePopupCancelButton.SetActive(true);
                this.m_messagePopup.SetActive(true);
                return;
            case ECreateMatchmakingError.NETMSG_MATCHMAKING_TOO_MANY_OPEN:
                this.m_messagePopupTitle.text = "ERROR";
                this.m_messagePopupText.text = "Creating this Quick Match failed.\nToo many games open.";
                this.m_messagePopupCancelButton.SetActive(true);
                this.m_messagePopup.SetActive(true);
                return;
            default:
                return;
        }
    }
    /// <summary>
    /// Reads the side toggles in order USA, USSR, Random; if none is on, m_sideChooseMethod keeps
    /// its last value.
    /// </summary>
    private void CreateQuickMatchGame()
    {
        if (this.m_Side_USA.isOn)
        {
            this.m_sideChooseMethod = 1;
        }
        else if (this.m_Side_USSR.isOn)
        {
            this.m_sideChooseMethod = 0;
        }
        else if (this.m_Side_Random.isOn)
        {
            this.m_sideChooseMethod = 2;
        }
        GameParameters gameParameter = default(GameParameters);
        this.m_useOptionalCards = (this.m_optionalCards != null && this.m_optionalCards.isOn) ? 1 : 0;
        this.m_usePromoPackOne = (this.m_promoPackOne != null && this.m_promoPackOne.isOn) ? 1 : 0;
        this.m_usePromoPackTwo = (this.m_promoPackTwo != null && this.m_promoPackTwo.isOn) ? 1 : 0;
        this.m_useAlternateSpaceRace = (this.m_alternateSpaceRace != null && this.m_alternateSpaceRace.isOn) ? 1 : 0;
        // Packs the card choices into bits: optional 1, promo pack one 2, promo pack two 4,
        // alternate space race 8; optional plus pack two gives 5.
        gameParameter.additionalCardFlags = 0u;
        if (this.m_useOptionalCards > 0)
        {
            gameParameter.additionalCardFlags |= 1u;
        }
        if (this.m_usePromoPackOne > 0)
        {
            gameParameter.additionalCardFlags |= 2u;
        }
        if (this.m_usePromoPackTwo > 0)
        {
            gameParameter.additionalCardFlags |= 4u;
        }
        if (this.m_useAlternateSpaceRace > 0)
        {
            gameParameter.additionalCardFlags |= 8u;
        }
        gameParameter.scenario = this.m_scenario;
        gameParameter.chooseSidesMethod = this.m_sideChooseMethod;
        gameParameter.additionalInfluence = (int)this.m_AdditionalInfluence.value;
        if (this.m_InAppPurchase != null)
        {
            // For scenario 2 the bit is 4; the request is sent only if every chosen scenario and
            // card bit is among the purchased flags, so cards 5 against available flags 3 give 1,
            // not 5, and it stops here.
            uint scenarioBit = 1u << gameParameter.scenario;
            if ((scenarioBit & this.m_InAppPurchase.GetAvailableScenarioFlags()) != scenarioBit)
            {
                return;
            }
            if ((gameParameter.additionalCardFlags & this.m_InAppPurchase.GetAvailableAdditionalCardFlags()) != gameParameter.additionalCardFlags)
            {
                return;
            }
        }
        // Converts the three stored indexes into their values: turn timer, rating spread (0 means
        // any) and request lifetime in seconds.
        Network.RequestMatchmaking((uint)PlayerTimers.s_playerTimerOptions[this.m_gameTime], (uint)this.s_QuickMatchRateOptions[this.m_rankSpread], (uint)this.s_PlayerWaitTimeOptions[this.m_waitTime], gameParameter);
    }
    /// <summary>
    /// Counts time over frames instead of waiting once, then marks the minimum reached and handles
    /// any reply that arrived in the meantime.
    /// </summary>
    private IEnumerator ProcessDelayTime(float totalDelayTime)
    {
        float accumulatedTime = 0f;
        float previousTime = Time.time;
        this.m_bMinDialogDisplayTimeReached = false;
        while (accumulatedTime < totalDelayTime)
        {
            // Adds the Time.time elapsed since the last frame, so the total follows scaled game
            // time.
            accumulatedTime += Time.time - previousTime;
            previousTime = Time.time;
            yield return new WaitForEndOfFrame();
        }
        this.m_bMinDialogDisplayTimeReached = true;
        if (this.m_bProcessMatchmakingReply)
        {
            this.ProcessMatchmakingReply(this.m_matchmakingReplyData);
        }
    }
    /// <summary>
    /// Each saved value is checked before use: the index lookups are clamped to their tables, the
    /// 0/1 flags are clamped, enums must be defined, and unpurchased content is turned off.
    /// </summary>
    private void RetreiveSettings()
    {
        var savedRatingSpread = PlayerPrefs.GetInt("matchmaking_RatingSpread", this.s_QuickMatchRateOptions[0]);
        // The saved value is the option itself, not an index, so GetClosestValue turns it back
        // into an index; the result is still range-checked below.
        this.m_rankSpread = PlayerTimers.GetClosestValue(savedRatingSpread, this.s_QuickMatchRateOptions);
        if (this.m_rankSpread < 0 || this.m_rankSpread >= this.s_QuickMatchRateOptions.Length)
        {
            this.m_rankSpread = 0;
        }
        var savedTimer = PlayerPrefs.GetInt("matchmaking_Timer", PlayerTimers.s_playerTimerOptions[0]);
        this.m_gameTime = PlayerTimers.GetClosestValue(savedTimer, PlayerTimers.s_playerTimerOptions);
        if (this.m_gameTime < 0 || this.m_gameTime >= PlayerTimers.s_playerTimerOptions.Length)
        {
            this.m_gameTime = 0;
        }
        var savedWaitTime = PlayerPrefs.GetInt("matchmaking_WaitTime", this.s_PlayerWaitTimeOptions[0]);
        this.m_waitTime = PlayerTimers.GetClosestValue(savedWaitTime, this.s_PlayerWaitTimeOptions);
        if (this.m_waitTime < 0 || this.m_waitTime >= this.s_PlayerWaitTimeOptions.Length)
        {
            this.m_waitTime = 0;
        }
        // The influence slider is set directly; its own limits decide what an out-of-range saved
        // value becomes.
        this.m_AdditionalInfluence.value = (float)PlayerPrefs.GetInt("matchmaking_AdditionalInfluence", 0);
        this.m_useOptionalCards = PlayerPrefs.GetInt("matchmaking_UseOptionalCards", 0);
        if (this.m_useOptionalCards < 0 || this.m_useOptionalCards > 1)
        {
            this.m_useOptionalCards = 0;
        }
        this.m_usePromoPackOne = PlayerPrefs.GetInt("matchmaking_UsePromoPackOne", 0);
        if (this.m_usePromoPackOne < 0 || this.m_usePromoPackOne > 1)
        {
            this.m_usePromoPackOne = 0;
        }
        this.m_usePromoPackTwo = PlayerPrefs.GetInt("matchmaking_UsePromoPackTwo", 0);
        if (this.m_usePromoPackTwo < 0 || this.m_usePromoPackTwo > 1)
        {
            this.m_usePromoPackTwo = 0;
        }
        this.m_useAlternateSpaceRace = PlayerPrefs.GetInt("matchmaking_UseAlternateSpaceRace", 0);
        if (this.m_useAlternateSpaceRace < 0 || this.m_useAlternateSpaceRace > 1)
        {
            this.m_useAlternateSpaceRace = 0;
        }
        // Enum.IsDefined rejects a saved scenario that has no EScenario member and falls back to
        // the standard game.
        this.m_scenario = PlayerPrefs.GetInt("matchmaking_Scenario", 0);
        if (!Enum.IsDefined(typeof(EScenario), this.m_scenario))
        {
            this.m_scenario = 0;
        }
        this.m_sideChooseMethod = PlayerPrefs.GetInt("matchmaking_ChooseSidesMethod", 1);
        if (!Enum.IsDefined(typeof(EChooseSidesMethod), this.m_sideChooseMethod))
        {
            this.m_sideChooseMethod = 1;
        }
        if (this.m_InAppPurchase != null)
        {
            var local3 = this.m_InAppPurchase.GetAvailableScenarioFlags();
            // A saved scenario that is not purchased falls back to 0; for example, Turn Zero needs
            // bit 8 in the scenario flags.
            if (((long)local3 & (1 << this.m_scenario)) == 0L)
            {
                this.m_scenario = 0;
            }
            var local4 = this.m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if ((local4 & 2u) == 0u)
            {
                this.m_usePromoPackOne = 0;
            }
            if ((local4 & 4u) == 0u)
            {
                this.m_usePromoPackTwo = 0;
            }
            if ((local4 & 8u) == 0u)
            {
                this.m_useAlternateSpaceRace = 0;
            }
        }
    }
    /// <summary>
    /// Stores the option values instead of the indexes, matching how RetreiveSettings reads them
    /// back through GetClosestValue.
    /// </summary>
    private void StoreSettings()
    {
        PlayerPrefs.SetInt("matchmaking_RatingSpread", this.s_QuickMatchRateOptions[this.m_rankSpread]);
        PlayerPrefs.SetInt("matchmaking_Timer", PlayerTimers.s_playerTimerOptions[this.m_gameTime]);
        PlayerPrefs.SetInt("matchmaking_WaitTime", this.s_PlayerWaitTimeOptions[this.m_waitTime]);
        PlayerPrefs.SetInt("matchmaking_AdditionalInfluence", (int)this.m_AdditionalInfluence.value);
        PlayerPrefs.SetInt("matchmaking_UseOptionalCards", this.m_useOptionalCards);
        PlayerPrefs.SetInt("matchmaking_UsePromoPackOne", this.m_usePromoPackOne);
        PlayerPrefs.SetInt("matchmaking_UsePromoPackTwo", this.m_usePromoPackTwo);
        PlayerPrefs.SetInt("matchmaking_UseAlternateSpaceRace", this.m_useAlternateSpaceRace);
        PlayerPrefs.SetInt("matchmaking_Scenario", this.m_scenario);
        PlayerPrefs.SetInt("matchmaking_ChooseSidesMethod", this.m_sideChooseMethod);
    }
}
