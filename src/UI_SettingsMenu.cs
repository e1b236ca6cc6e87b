/*
 * Drives a settings menu. On entry it loads saved options from PlayerPrefs into sliders and
 * toggles and refreshes each choice's label. On exit it writes the toggles back as integers.
 * Volume changes are saved as they happen, except while entry is still loading values. Resolution
 * changes run through popups that report back through Notified: the list popup hands a pick to
 * HandleResolutionSelection, the confirm popup applies it, and a countdown popup either keeps it
 * or, on cancel or after fifteen seconds, restores the size saved before the change. The collector
 * card and map options can only be selected when the in-app purchase wrapper reports that content
 * as bought.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements INotifyParentMenu so child popups can report their opening and closing to Notified.
/// </summary>
public class UI_SettingsMenu : MonoBehaviour, INotifyParentMenu
{
    public UIC_ScreenResolutionList m_screenResolutionList;
    public RegisterPopup m_resolutionListPopup;
    public RegisterPopup m_resolutionConfirmPopup;
    public TMP_Text m_resolutionConfirmPopupText;
    public TMP_Text m_resoultionTitleText;
    public TMP_Text m_resoultionPopupTitleText;
    public TMP_Text m_animationSpeedPopupTitleText;
    public TMP_Text m_audioBlockPopupTitleText;
    public TMP_Text m_announcementsPopupTitleText;
    public TMP_Text m_cardTypePopupTitleText;
    public TMP_Text m_mapTypePopupTitleText;
    public RegisterPopup m_resolutionCountdownPopup;
    public TMP_Text m_resolutionCountdownPopupText;
    public TMP_Text m_resolutionCountdownPopupTextCount;
    public Toggle m_windowedScreenToggle;
    public Toggle m_announcementsNone;
    public Toggle m_announcementsAuto;
    public Toggle m_announcementsPause;
    public Toggle m_animSpeedSlow;
    public Toggle m_animSpeedMed;
    public Toggle m_animSpeedFast;
    public Toggle m_audioBlocksAll;
    public Toggle m_audioBlocksClassic;
    public Toggle m_audioBlocksTurnZero;
    public Toggle m_toggleShowHelp;
    public AudioSettingsHandler m_audioSettingsHandler;
    public Slider m_musicVolumeSlider;
    public Slider m_effectsVolumeSlider;
    public Slider m_ambianceVolumeSlider;
    public TMP_Text m_AnnouncementsText;
    public GameObject m_AnnouncementsPopup;
    public TMP_Text m_AnimationSpeedText;
    public GameObject m_AnimationSpeedPopup;
    public TMP_Text m_AudioBlockText;
    public GameObject m_AudioBlockPopup;
    public AudioSource m_screenResolutionSelect;
    public TMP_Text m_cardTypeText;
    public TMP_Text m_cardTypeCollectorsText;
    public GameObject m_cardTypePopup;
    public Toggle m_cardTypeStandard;
    public Toggle m_cardTypeCollectors;
    public GameObject m_cardTypeCollectors_Lock;
    public TMP_Text m_mapTypeText;
    public TMP_Text m_mapTypeCollectorsText;
    public GameObject m_mapTypePopup;
    public Toggle m_mapTypeStandard;
    public Toggle m_mapTypeCollectors;
    public GameObject[] m_ButtonsToDisableOnMobile;

    /// <summary>
    /// Handle of the running countdown. Both countdown outcomes stop it, so it cannot later close
    /// the countdown popup on its own.
    /// </summary>
    private Coroutine m_countdownCoroutine;
    /// <summary>
    /// Set when a resolution is picked. It is applied only when the confirm popup is confirmed;
    /// until then the screen is unchanged.
    /// </summary>
    private Resolution m_pendingResolution;

    // Current resolution, so that we can change back when the counter expires
    // NOTE: this refers to the resolution that is expected to be "safe"
    private int m_currentScreenWidth;
    private int m_currentScreenHeight;
    private int m_currentScreenRefreshRate;
    /// <summary>
    /// True while OnEnterMenu fills in the controls, so OnVolumeSettingsChanged returns without
    /// saving. Assigning a Unity UI slider's value raises its change event.
    /// </summary>
    private bool m_bignoreChanges = false;

    public void OnEnterMenu()
    {
        m_bignoreChanges = true;
        // now grab the saved user options
        m_audioSettingsHandler.RetrieveAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);

        // Ambience volume is kept directly in PlayerPrefs and defaults to 0.5 when nothing is
        // saved. Music and effects go through the audio settings handler instead.
        m_ambianceVolumeSlider.value = PlayerPrefs.GetFloat("Settings_AmbianceVolume", 0.5f);

        // The saved announcement value: 0 selects Auto, 1 Pause, 2 None.
        // Any other stored value leaves all three toggles off, so the label keeps its previous
        // text and the popup is not closed.
        int _savedUserOption = PlayerPrefs.GetInt("Option_Announcements", (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_Pause);
        m_announcementsNone.isOn = _savedUserOption == (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None;
        m_announcementsAuto.isOn = _savedUserOption == 0;
        m_announcementsPause.isOn = _savedUserOption == (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_Pause;
        // Updates the label and popup title from the toggles just set.
        OnAnnouncementsChanged();

        // Same pattern for animation speed: 0 Slow, 1 Medium, 2 Fast, with
        // GameManager.AnimSpeed.SLOW as the default.
        _savedUserOption = PlayerPrefs.GetInt("Option_AnimSpeeds", (int)GameManager.AnimSpeed.SLOW);
        m_animSpeedSlow.isOn = _savedUserOption == (int)GameManager.AnimSpeed.SLOW;
        m_animSpeedMed.isOn = _savedUserOption == (int)GameManager.AnimSpeed.MED;
        m_animSpeedFast.isOn = _savedUserOption == (int)GameManager.AnimSpeed.FAST;
        OnAnimSpeedChanged();

        // Music choice: 0 all tracks, 1 original theme, 2 turn zero theme.
        _savedUserOption = PlayerPrefs.GetInt("Option_AudioBlocks", (int)AudioManager.BlockType.BT_ALL);
        m_audioBlocksAll.isOn = _savedUserOption == (int)AudioManager.BlockType.BT_ALL;
        m_audioBlocksClassic.isOn = _savedUserOption == (int)AudioManager.BlockType.BT_OLDSCHOOL;
        m_audioBlocksTurnZero.isOn = _savedUserOption == (int)AudioManager.BlockType.BT_TURNZERO;
        OnAudioBlockChanged();

        // Card Option
        InAppPurchaseWrapper lInAppPurchaseWrapper = GameObject.Find("/InAppPurchase Manager").GetComponent<InAppPurchaseWrapper>();

        _savedUserOption = PlayerPrefs.GetInt("Option_CardType", (int)CardArtManager.CardType.CT_STANDARD);
        // When the collector card art is not bought, the saved choice is forced to standard and
        // the collectors toggle is greyed, made non-interactive and shown with its lock. A stored
        // 1 therefore cannot select locked art.
        if ((int)lInAppPurchaseWrapper.IsUnlockedContent("twilight.collectorcardart") == (int)InAppPurchaseConstants.Purchased.NON_PURCHASED)
        {
            _savedUserOption = (int)CardArtManager.CardType.CT_STANDARD;
            m_cardTypeCollectors.interactable = false;
            m_cardTypeCollectorsText.color = Color.gray;
            m_cardTypeCollectors_Lock.SetActive(true);
        }
        else
        {
            m_cardTypeCollectors.interactable = true;
            m_cardTypeCollectorsText.color = Color.white;
            m_cardTypeCollectors_Lock.SetActive(false);
        }
        // 0 selects standard and 1 selects collectors; OnCardTypeChanged below sets the label from
        // these toggles.
        m_cardTypeStandard.isOn = _savedUserOption == (int)CardArtManager.CardType.CT_STANDARD;
        m_cardTypeCollectors.isOn = _savedUserOption == 1;

        _savedUserOption = PlayerPrefs.GetInt("Option_MapType", (int)MapArtManager.MapType.MT_STANDARD);
        // Same lock for the collector map, but there is no lock icon here, only greyed text and a
        // disabled toggle.
        if ((int)lInAppPurchaseWrapper.IsUnlockedContent("twilight.map_kickstarter") == (int)InAppPurchaseConstants.Purchased.NON_PURCHASED)
        {
            _savedUserOption = (int)MapArtManager.MapType.MT_STANDARD;
            m_mapTypeCollectors.interactable = false;
            m_mapTypeCollectorsText.color = Color.gray;
        }
        else
        {
            m_mapTypeCollectors.interactable = true;
            m_mapTypeCollectorsText.color = Color.white;
        }
        m_mapTypeStandard.isOn = _savedUserOption == (int)MapArtManager.MapType.MT_STANDARD;
        m_mapTypeCollectors.isOn = _savedUserOption == 1;

        OnCardTypeChanged();
        OnMapTypeChanged();

        // Resolution option
        m_resoultionTitleText.text = "Resolution " + Screen.width.ToString() +
            "x" + Screen.height.ToString() +
            ", " + Screen.currentResolution.refreshRate.ToString() +
            "Hz";
        // The popup title copies the label, which is built from the window size and the display
        // refresh rate, for example "Resolution 1920x1080, 60Hz".
        m_resoultionPopupTitleText.text = m_resoultionTitleText.text;

        // Starts with the resolution list popup closed through its cancel path.
        m_resolutionListPopup.ClosePopupCancel();

        // Miscellaneous Options
        _savedUserOption = PlayerPrefs.GetInt("Option_ShowHelpButton", 1);
        // The help button shows unless 0 is saved; it defaults to on.
        m_toggleShowHelp.isOn = _savedUserOption != 0;

        // Cleared last, so volume changes the player makes after entry are saved.
        m_bignoreChanges = false;
    }

    /// <summary>
    /// Saves every control back to PlayerPrefs under the same keys OnEnterMenu reads.
    /// </summary>
    public void OnExitMenu(bool bUnderPopup)
    {
        // .. here store as needed
        m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider, true);

        PlayerPrefs.SetFloat("Settings_AmbianceVolume", m_ambianceVolumeSlider.value);

        // Announcements option
        int _savedUserOption = 0;
        // Auto is the fallback: 0 is stored unless Pause or None is on. OnEnterMenu compares 1 and
        // 2 for Pause and None, so these enum values must keep those numbers.
        if (m_announcementsPause.isOn)
        {
            _savedUserOption = (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_Pause;
        }
        else if (m_announcementsNone.isOn)
        {
            _savedUserOption = (int)MedalAndAnnouncementManager.AnnouncementOption.ANN_None;
        }
        PlayerPrefs.SetInt("Option_Announcements", _savedUserOption);

        // Animation Speed Option
        _savedUserOption = (int)GameManager.AnimSpeed.SLOW;
        // Slow is the fallback when neither Medium nor Fast is on.
        if (m_animSpeedMed.isOn)
        {
            _savedUserOption = (int)GameManager.AnimSpeed.MED;
        }
        else if (m_animSpeedFast.isOn)
        {
            _savedUserOption = (int)GameManager.AnimSpeed.FAST;
        }
        PlayerPrefs.SetInt("Option_AnimSpeeds", _savedUserOption);

        // Audio Blocks Option
        _savedUserOption = (int)AudioManager.BlockType.BT_ALL;
        // All tracks is the fallback when neither theme toggle is on.
        if (m_audioBlocksClassic.isOn)
        {
            _savedUserOption = (int)AudioManager.BlockType.BT_OLDSCHOOL;
        }
        else if (m_audioBlocksTurnZero.isOn)
        {
            _savedUserOption = (int)AudioManager.BlockType.BT_TURNZERO;
        }
        PlayerPrefs.SetInt("Option_AudioBlocks", _savedUserOption);

        // Miscellaneous Options
        _savedUserOption = m_toggleShowHelp.isOn ? 1 : 0;
        PlayerPrefs.SetInt("Option_ShowHelpButton", _savedUserOption);

        // Card Option
        _savedUserOption = m_cardTypeCollectors.isOn ? 1 : 0;
        // Card and map choices are stored as 1 for collectors and 0 otherwise. A locked collectors
        // toggle was set off on entry, so 0 is saved.
        PlayerPrefs.SetInt("Option_CardType", _savedUserOption);

        // Map Option
        _savedUserOption = m_mapTypeCollectors.isOn ? 1 : 0;
        PlayerPrefs.SetInt("Option_MapType", _savedUserOption);
    }

    /// <summary>
    /// Sets the label and popup title from whichever announcement toggle is on, and closes the
    /// popup only once exactly one is on. The checks run in None, Auto, Pause order. If both Auto
    /// and Pause are on, the text reads Pause and _numSelected is 2, so the popup stays open.
    /// </summary>
    public void OnAnnouncementsChanged()
    {
        int _numSelected = 0;
        if (m_announcementsNone.isOn)
        {
            m_AnnouncementsText.text = "Announcements - None";
            m_announcementsPopupTitleText.text = "Announcements - None";
            _numSelected++;
        }
        if (m_announcementsAuto.isOn)
        {
            m_AnnouncementsText.text = "Announcements - Auto";
            m_announcementsPopupTitleText.text = "Announcements - Auto";
            _numSelected++;
        }
        if (m_announcementsPause.isOn)
        {
            m_AnnouncementsText.text = "Announcements - Pause";
            m_announcementsPopupTitleText.text = "Announcements - Pause";
            _numSelected++;
        }

        if (_numSelected == 1)
        {
            m_AnnouncementsPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule for animation speed: the last toggle that is on, in Slow, Medium, Fast order,
    /// names the label, and the popup closes only when exactly one is on.
    /// </summary>
    public void OnAnimSpeedChanged()
    {
        int _numSelected = 0;
        if (m_animSpeedSlow.isOn)
        {
            m_AnimationSpeedText.text = "Animation Speed - Slow";
            m_animationSpeedPopupTitleText.text = "Animation Speed - Slow";
            _numSelected++;
        }
        if (m_animSpeedMed.isOn)
        {
            m_AnimationSpeedText.text = "Animation Speed - Medium";
            m_animationSpeedPopupTitleText.text = "Animation Speed - Medium";
            _numSelected++;
        }
        if (m_animSpeedFast.isOn)
        {
            m_AnimationSpeedText.text = "Animation Speed - Fast";
            m_animationSpeedPopupTitleText.text = "Animation Speed - Fast";
            _numSelected++;
        }

        if (_numSelected == 1)
        {
            m_AnimationSpeedPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule for the music theme, checked in all tracks, original, turn zero order.
    /// </summary>
    public void OnAudioBlockChanged()
    {
        int _numSelected = 0;
        if (m_audioBlocksAll.isOn)
        {
            m_AudioBlockText.text = "Music - All Tracks";
            m_audioBlockPopupTitleText.text = "Music - All Tracks";
            _numSelected++;
        }
        if (m_audioBlocksClassic.isOn)
        {
            m_AudioBlockText.text = "Music - Original Theme";
            m_audioBlockPopupTitleText.text = "Music - Original Theme";
            _numSelected++;
        }
        if (m_audioBlocksTurnZero.isOn)
        {
            m_AudioBlockText.text = "Music - Turn Zero Theme";
            m_audioBlockPopupTitleText.text = "Music - Turn Zero Theme";
            _numSelected++;
        }

        if (_numSelected == 1)
        {
            m_AudioBlockPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Two-way version of the same rule. With both toggles off, neither label changes and the popup
    /// stays open.
    /// </summary>
    public void OnCardTypeChanged()
    {
        int _numSelected = 0;
        if (m_cardTypeStandard.isOn)
        {
            m_cardTypeText.text = "Card Type - Classic";
            m_cardTypePopupTitleText.text = "Card Type - Classic";
            _numSelected++;
        }
        if (m_cardTypeCollectors.isOn)
        {
            m_cardTypeText.text = "Card Type - Collector's";
            m_cardTypePopupTitleText.text = "Card Type - Collector's";
            _numSelected++;
        }

        if (_numSelected == 1)
        {
            m_cardTypePopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same two-way rule for the map type.
    /// </summary>
    public void OnMapTypeChanged()
    {
        int _numSelected = 0;
        if (m_mapTypeStandard.isOn)
        {
            m_mapTypeText.text = "Map Type - Classic";
            m_mapTypePopupTitleText.text = "Map Type - Classic";
            _numSelected++;
        }
        if (m_mapTypeCollectors.isOn)
        {
            m_mapTypeText.text = "Map Type - Collector's";
            m_mapTypePopupTitleText.text = "Map Type - Collector's";
            _numSelected++;
        }

        if (_numSelected == 1)
        {
            m_mapTypePopup.SetActive(false);
        }
    }

    /// <summary>
    /// Saves volumes as the sliders move, except while OnEnterMenu is loading them. Each target is
    /// null-checked, so a missing reference skips only that part.
    /// </summary>
    public void OnVolumeSettingsChanged()
    {
        if (m_bignoreChanges)
            return;

        if (m_audioSettingsHandler != null)
            m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider, false);

        if (m_ambianceVolumeSlider != null)
            PlayerPrefs.SetFloat("Settings_AmbianceVolume", m_ambianceVolumeSlider.value);
    }

    /// <summary>
    /// Resets all three volumes to 0.5 and saves them at once, rather than relying on any slider
    /// callback.
    /// </summary>
    public void OnVolumeRestoreDefaultsPressed()
    {
        if (m_musicVolumeSlider != null)
            m_musicVolumeSlider.value = 0.5f;
        if (m_effectsVolumeSlider != null)
            m_effectsVolumeSlider.value = 0.5f;

        if (m_audioSettingsHandler != null)
            m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider, false);

        if (m_ambianceVolumeSlider != null)
        {
            m_ambianceVolumeSlider.value = 0.5f;
            PlayerPrefs.SetFloat("Settings_AmbianceVolume", m_ambianceVolumeSlider.value);
        }
    }

    /// <summary>
    /// Popups are told apart only by their name strings, so a popup whose name differs from these
    /// literals falls through without effect.
    /// </summary>
    public void Notified(PopupNotificationType type, string childPopupName, object data = null)
    {
        switch (type)
        {
            case PopupNotificationType.PopupOpened:
                {
                    if (childPopupName == "Resolution List Popup")
                    {
                        // The list is rebuilt each time the popup opens, and each pick is routed
                        // to HandleResolutionSelection.
                        m_screenResolutionList.PopulateScreenResolutionList();
                        m_screenResolutionList.SetClickListener(HandleResolutionSelection);
                    }
                    break;
                }

            case PopupNotificationType.PopupClosedConfirm:
                {
                    if (childPopupName == "Confirm Resolution")
                    {
                        // Play sound (should probably look into Unity camera/audio listeners and rig this up better)
                        m_screenResolutionSelect.Play();

                        // Change the window mode to correspond to what the user has selected
                        Screen.SetResolution(m_pendingResolution.width, m_pendingResolution.height, !m_windowedScreenToggle.isOn);

                        // Bring up the countdown popup and kick off/start the counter.  
                        // NOTE: Cannot use coroutine in the popup script
                        m_resolutionCountdownPopup.OpenPopup();
                        // Fullscreen is passed as the inverse of the windowed toggle. The 15
                        // second timer writes whole seconds to the count text. When it runs out,
                        // it closes the countdown popup through its cancel path, the same path the
                        // revert branch below handles.
                        m_countdownCoroutine = StartCoroutine(ResolutionCountdownTimerHandler(15.0f, m_resolutionCountdownPopupTextCount));
                    }
                    else if (childPopupName == "Countdown Resolution")
                    {
                        // Ok was pressed: set the text fields to the new values
                        m_resoultionTitleText.text = "Resolution " + Screen.width.ToString() +
                            "x" + Screen.height.ToString() +
                            ", " + Screen.currentResolution.refreshRate.ToString() +
                            "Hz";
                        // Labels are rebuilt from Screen after the change, so they show the size
                        // actually in effect.
                        m_resoultionPopupTitleText.text = m_resoultionTitleText.text;

                        // Need to stop the coroutine, otherwise it will bring up the bad popup
                        StopCoroutine(m_countdownCoroutine);

                        // Close up the resolution popup
                        m_resolutionListPopup.ClosePopupConfirm();
                    }
                    break;
                }

            case PopupNotificationType.PopupClosedCancel:
                {
                    if (childPopupName == "Countdown Resolution")
                    {
                        // Need to stop the coroutine, otherwise it will bring up the bad popup
                        StopCoroutine(m_countdownCoroutine);

                        // Reset back to the original resolution
                        Screen.SetResolution(m_currentScreenWidth, m_currentScreenHeight, !m_windowedScreenToggle.isOn);
                        // Restores the width and height saved in HandleResolutionSelection, again
                        // taking fullscreen from the windowed toggle.
                        m_resolutionListPopup.ClosePopupCancel();

                        // And restore the text fields
                        m_resoultionTitleText.text = "Resolution " + Screen.width.ToString() +
                            "x" + Screen.height.ToString() +
                            ", " + Screen.currentResolution.refreshRate.ToString() +
                            "Hz";
                        m_resoultionPopupTitleText.text = m_resoultionTitleText.text;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Applies the windowed toggle to the current window size. The toggle being on means windowed,
    /// so fullscreen is passed as its inverse. This change uses no confirmation countdown.
    /// </summary>
    public void HandleWindowModeChange()
    {
        Screen.SetResolution(Screen.width, Screen.height, !m_windowedScreenToggle.isOn);
    }

    // Start is called before the first frame update
    private void Start()
    {
        // for now this is the most accurate way to inform the usser of the current mode
        m_windowedScreenToggle.isOn = !Screen.fullScreen;
    }

    /// <summary>
    /// Called by the resolution list with the picked mode. It returns early only when width, height
    /// and refresh rate all match the current ones. At 1920x1080 60Hz, picking 1920x1080 60Hz does
    /// nothing, while picking 1920x1080 144Hz still goes on to the confirm popup. Otherwise it
    /// saves the current size as the revert target, stores the pick and opens the confirm popup.
    /// </summary>
    private void HandleResolutionSelection(Resolution selectedResolution)
    {
        // Note: the current resolution (specifically the resolution res.refreshRate) 
        //! does not necessarily match what we have listed as the available refresh rates in 
        //! the screen resolution list.  We do a filtering/culling step that removes odd refresh rates.
        //! Since the desired outcome is to keep the current resolution, we'll abort out
        //! if the selected resolution width/height is the same
        if (Screen.width == selectedResolution.width &&
            Screen.height == selectedResolution.height)
        {
            // Even if the res does not equal the refresh rate, it is for practical purposes the same,
            // so just abort out.  Otherwise it causes subsequent issues.
            if (Screen.currentResolution.refreshRate == selectedResolution.refreshRate)
            {
                return;
            }
        }
        // Store off the current resolution, just in case
        m_currentScreenWidth = Screen.width;
        m_currentScreenHeight = Screen.height;
        m_currentScreenRefreshRate = Screen.currentResolution.refreshRate;

        m_pendingResolution = selectedResolution;
        // The confirm text shows only width and height, for example "Change resolution to
        // 1280x720".
        m_resolutionConfirmPopupText.text = "Change resolution to " + selectedResolution.width.ToString() +
            "x" + selectedResolution.height.ToString();
        m_resolutionConfirmPopup.OpenPopup();
    }

    //------------------------------------------------------------------------
    // COUNTER POPUP COROUTINE ROUTINES
    //------------------------------------------------------------------------

    //!
    //! ResolutionCountdownTimerHandler
    //!
    //! Async routine that performs the counting down of the resolution change confirmation timer
    //! and manages the popup.
    //!
    private IEnumerator ResolutionCountdownTimerHandler(float totalTime, TMP_Text textObject)
    {
        // Store off the current time
        float previousTime = Time.time;
        // timeCounter sums the Time.time deltas on each pass. Time.time is scaled game time, so
        // with timeScale at 0 the count does not advance.
        float timeCounter = 0.0f;
        bool bCounting = true;
        while (bCounting)
        {
            // Figure out how much time passed UNLESS the display is being frozen (causing total
            // time to go to 0).  While frozen, do not decrement the timer
            timeCounter += Time.time - previousTime;
            previousTime = Time.time;

            // Displayed seconds are truncated: with 15 total and 0.4 elapsed, (int)14.6 shows 14,
            // so 15 appears only on the first pass. The clamp keeps the final overshoot from
            // showing a negative number.
            int timeRemaining = (int)(totalTime - timeCounter);
            if (timeRemaining < 0)
            {
                timeRemaining = 0;
            }
            textObject.text = timeRemaining.ToString();

            // Waits one frame per pass and stops on the first pass where elapsed time reaches
            // totalTime, after the text has shown 0.
            if (timeCounter < totalTime)
            {
                // Keep on counting
                yield return new WaitForEndOfFrame();
            }
            else
            {
                bCounting = false;
            }
        }

        // Times expired, simulate clicking the "Revert" button
        m_resolutionCountdownPopup.ClosePopupCancel();

        yield break;
    }

    public void OnAchievementsButtonPressed()
    {
        ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.Achievements, "Settings_Achievements");
    }
}
