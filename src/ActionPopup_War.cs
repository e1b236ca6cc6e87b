/*
 * Shows a war popup for one country: a preview with odds before the die is rolled, and the outcome
 * afterwards. UpdateDisplay pulls a PlayerWarCountryState from TwilightLib through a pinned
 * buffer, then builds the spaced title, a temporary war card, before and after copies of the
 * country with their influence, flags for each country that adds a die modifier, and either
 * preview dice and percentages or the rolled die, influence, military ops and victory points. It
 * also caches the TwilightStruggle reference, the selected country and any victory points won,
 * which the button handlers use later. Roll selects the country through GameOptions, Cancel
 * selects the cancel option, and Check animates the cached victory points. Reset, also called by
 * DismissPopup, destroys the temporary objects and clears that cached state.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ActionPopup_War : Popup_Base
{
    //--------------------------------------------------------------------------

     [System.Serializable]
    public struct CountryFlag
    {
        /// <summary>
        /// One flag slot: the image that shows the flag and the tooltip that shows the country's
        /// name.
        /// </summary>
        public Image flagImage;
        public Tooltip_Location tooltip;
    }

    //--------------------------------------------------------------------------

    public const int k_maxDataSize = 256;

    //--------------------------------------------------------------------------

    public GenericInfluence [] m_rolls;

    public AnimationLocator m_cardLocator;

    public GameObject m_USSR_Display;
    public GameObject m_USA_Display;

    /// <summary>
    /// Filled in order by UpdateDisplay: an opponent-control flag, then a Chinese civil war flag,
    /// then adjacent controlled countries, with any leftover slots hidden.
    /// </summary>
    public CountryFlag [] m_AdjacentCountryLocators;

    public TextMeshProUGUI m_titleText;
    public TextMeshProUGUI m_modifierText;
    public TextMeshProUGUI m_rollTargetText;

    public GameObject m_centerCountryLocator;

    public GameObject m_rightCountryPreviewLocator;
    public GameObject m_rightCountryResultLocator;

    public GameObject m_rightSidePreview;
    public GameObject m_rightSideResult;

    public TextMeshProUGUI m_Preview_MilOpsText;
    public GameObject m_Preview_VP_Display_USSR;
    public TextMeshProUGUI m_Preview_VP_Text_USSR;
    public GameObject m_Preview_VP_Display_USA;
    public TextMeshProUGUI m_Preview_VP_Text_USA;

    public GameObject m_dieDisplayNeutral;
    public Sprite [] m_dieDisplaySprites;
    public Color m_dieDisplayColorUSSR;
    public Color m_dieDisplayColorUSA;
    public GameObject m_dieDisplayMessage;
    public TextMeshProUGUI m_dieDisplayMessageText;

    [SerializeField]
    private TextMeshProUGUI m_ResultInfluenceText;
    [SerializeField]
    private TextMeshProUGUI m_ResultMilOpsText;
    [SerializeField]
    private GameObject m_Result_VP_Display_USSR;
    [SerializeField]
    private TextMeshProUGUI m_Result_VP_Text_USSR;
    [SerializeField]
    private GameObject m_Result_VP_Display_USA;
    [SerializeField]
    private TextMeshProUGUI m_Result_VP_Text_USA;

    [SerializeField] private GameObject m_ActionButton_Cancel;
    [SerializeField] private GameObject m_ActionButton_Check;
    [SerializeField] private GameObject m_ActionButton_Roll;
    [SerializeField] private GameObject m_ActionButton_DefconWarning;

    //--------------------------------------------------------------------------

    private GameObject m_playedCard;

    private GameObject m_countryBefore;
    private GameObject m_countryAfter;

    /// <summary>
    /// In the dice arrays, entry x-1 stands for die face x; the failure set shows faces below the
    /// needed roll, and the success set shows the rest.
    /// </summary>
    public TextMeshProUGUI m_FailureChanceText;
    public TextMeshProUGUI m_SuccessChanceText;
    public GameObject[] m_FailureDiceLocators;
    public GameObject[] m_SuccessDiceLocators;

    /// <summary>
    /// Country index from UpdateDisplay, with 0 meaning none; Roll passes it to GameOptions as an
    /// instance id.
    /// </summary>
    private ushort m_SelectedWarCountry;
    /// <summary>
    /// Set only for a successful rolled result, and consumed and cleared by OnActionButtonCheck.
    /// </summary>
    private int m_ResultVictoryPoints;
    private bool m_bResultVPForUSA;
    /// <summary>
    /// Cached by UpdateDisplay so OnActionButtonCheck can start the victory point animation.
    /// </summary>
    private TwilightStruggle m_TS;

    //--------------------------------------------------------------------------
    //
    //--------------------------------------------------------------------------

    override public void ActivatePopup()
    {
        // Only activates the object; the content comes from UpdateDisplay.
        gameObject.SetActive(true);
    }

    override public void DismissPopup()
    {
        HidePopupButtons();
        Reset();
        gameObject.SetActive(false);
    }

    public void HidePopupButtons()
    {
        if (m_ActionButton_Cancel != null)
        {
            m_ActionButton_Cancel.SetActive(false);
        }
        if (m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(false);
        }
        if (m_ActionButton_Roll != null)
        {
            m_ActionButton_Roll.SetActive(false);
        }
        if (m_ActionButton_DefconWarning != null)
        {
            m_ActionButton_DefconWarning.SetActive(false);
        }
    }

    /// <summary>
    /// A result shows only the Check button. A preview shows Cancel and Roll, plus the DEFCON
    /// warning when requested.
    /// </summary>
    public void ShowPopupButtons(bool bIsResult, bool bDefconWarning)
    {
        if (bIsResult)
        {
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(true);
            }
            if (m_ActionButton_Cancel != null)
            {
                m_ActionButton_Cancel.SetActive(false);
            }
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(false);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
        else
        {
            if (m_ActionButton_Cancel != null)
            {
                m_ActionButton_Cancel.SetActive(true);
            }
            if (m_ActionButton_Roll != null)
            {
                m_ActionButton_Roll.SetActive(true);
            }
            if (m_ActionButton_DefconWarning != null)
            {
                m_ActionButton_DefconWarning.SetActive(bDefconWarning);
            }
            if (m_ActionButton_Check != null)
            {
                m_ActionButton_Check.SetActive(false);
            }
        }
    }

    override public void OnActionButtonCancel()
    {
        // The cancel option is chosen only when it is selectable, but the popup closes either way.
        if (GameOptions.IsSelectableHint(SelectionHint.CANCEL))
        {
            GameOptions.SelectOptionByHint(SelectionHint.CANCEL);
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    override public void OnActionButtonCheck()
    {
        // Record Victory Point gains.
        if (m_ResultVictoryPoints != 0)
        {
            if ( m_TS != null )
            {
                if ( m_bResultVPForUSA )
                {
                    m_TS.StartAnimationVictoryPoints(m_ResultVictoryPoints, m_Result_VP_Display_USA);
                }
                else
                {
                    m_TS.StartAnimationVictoryPoints(-m_ResultVictoryPoints, m_Result_VP_Display_USSR);
                }
            }
            m_ResultVictoryPoints = 0;
            m_bResultVPForUSA = false;
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    override public void OnActionButtonRoll()
    {
        // The country is selected only when it is set and still selectable; the popup closes
        // regardless.
        if (m_SelectedWarCountry != 0 && GameOptions.IsSelectableInstanceID(m_SelectedWarCountry))
        {
            GameOptions.SelectOptionByInstanceID(m_SelectedWarCountry);
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    //--------------------------------------------------------------------------

    public void Reset()
    {
        // Destroys both temporary country copies and the card, then clears the selection and the
        // pending victory points, so the next UpdateDisplay starts clean.
        if (m_countryBefore != null)
        {
            GameObject.DestroyImmediate(m_countryBefore);
            m_countryBefore = null;
        }

        if (m_countryAfter != null)
        {
            GameObject.DestroyImmediate(m_countryAfter);
            m_countryAfter = null;
        }

        ReturnCard();

        m_SelectedWarCountry = 0;
        m_ResultVictoryPoints = 0;
        m_bResultVPForUSA = false;
    }

    //--------------------------------------------------------------------------

    public void UpdateDisplay(int currentPlayerIndex, int countryDefIndex, TwilightStruggle ts)
    {
        // Must pass reference to TwilightStruggle script
        if (ts == null)
        {
            // A null reference returns before any state changes.
            return;
        }

        m_TS = ts;
        // The selection is stored before the data query, so it stays set even if the query below
        // fails.
        m_SelectedWarCountry = (ushort)countryDefIndex;
        m_ResultVictoryPoints = 0;
        m_bResultVPForUSA = false;

        // Get data from game interface
        byte[] data = new byte[k_maxDataSize];
        GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        IntPtr p = handle.AddrOfPinnedObject();
        // A zero return means no war data; the pinned handle is freed before returning so it
        // doesn't stay pinned.
        if (TwilightLib.GetGamePlayerWarCountryState(currentPlayerIndex, countryDefIndex, p, k_maxDataSize) == 0)
        {
            handle.Free();
            return;
        }

        GameData.PlayerWarCountryState warData = (GameData.PlayerWarCountryState)Marshal.PtrToStructure(p, typeof(GameData.PlayerWarCountryState));
        bool bIsUSA = (ts.m_GameWorld.GetSuperpowerFromPlayerID(warData.war_player_index) == EPlayer.US);
        int pendingDefcon = TwilightLib.GetPendingDefconLevel(currentPlayerIndex);


        // The result view is chosen by a non-zero die; the DEFCON warning shows when the pending
        // level is at or below 1.
        ShowPopupButtons(warData.war_die_result != 0, (pendingDefcon <= 1));

        string warCountryName = Country.GetCountryDisplayName(countryDefIndex).ToUpper();
        string filler = " ";
        int length = warCountryName.Length;
        for (int i = 0; i < length; i++)
        {
            // Inserts a space after each character, so "IRAN" becomes "I R A N " before the fixed
            // prefix is added.
            warCountryName = warCountryName.Insert(i * 2 + 1, filler);
        }

        m_titleText.text = "W A R   I N   " + warCountryName;

        // War CARD
        TwilightCardManager cardMan = ts.gameObject.GetComponent<TwilightCardManager>();
        // Destroys any card left from an earlier call before creating the new one.
        ReturnCard();
        m_playedCard = cardMan.CreateTemporaryCard(warData.war_source_card_id);
        m_playedCard.GetComponent<TwilightCard>().MakeFacedown(false);
        if (m_cardLocator != null)
        {
            m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
        }
        m_playedCard.SetActive(true);

        // INFLUENCE BEFORE
        if (m_countryBefore != null)
        {
            GameObject.DestroyImmediate(m_countryBefore);
        }
        m_countryBefore = Country.CreateTemporaryCountry(countryDefIndex);
        if (m_countryBefore != null)
        {
            Country cs = m_countryBefore.GetComponent<Country>();
            if (cs != null)
            {
                cs.SetInfluence(warData.war_country_before_influence_ussr, warData.war_country_before_influence_usa);
            }

            // Parenting with worldPositionStays false keeps the local transform, and zeroing the
            // position centres the country on the locator.
            m_countryBefore.transform.SetParent(m_centerCountryLocator.transform, false);
            m_countryBefore.transform.localPosition = Vector3.zero;
        }

        // For later retrieval
        TempCountryManager tempCountryManager = GameObject.Find("/TempCountryManager").GetComponent<TempCountryManager>();

        // FOREIGN OPPONENT CONTROL
        int index = 0;
        // The opponent-control flag uses war_country_id, and only when that modifier is non-zero.
        if (warData.war_die_adjust_opponent_control != 0)
        {
            if (index < m_AdjacentCountryLocators.Length)
            {
                m_AdjacentCountryLocators[index].flagImage.gameObject.SetActive(true);
                string countryName = Country.GetCountryDisplayName(warData.war_country_id);
                m_AdjacentCountryLocators[index].flagImage.sprite = tempCountryManager.GetFlag(countryName);
                m_AdjacentCountryLocators[index].tooltip.m_tooltipText = countryName;
                index++;
            }
        }

        // CIVIL WAR ASIA
        if (warData.war_die_adjust_chinese_civil_war != 0)
        {
            if (index < m_AdjacentCountryLocators.Length)
            {
                m_AdjacentCountryLocators[index].flagImage.gameObject.SetActive(true);
                string countryName = Country.GetCountryDisplayName((int)ECountry.CHINA);
                m_AdjacentCountryLocators[index].flagImage.sprite = tempCountryManager.GetFlag(countryName);
                m_AdjacentCountryLocators[index].tooltip.m_tooltipText = countryName;
                index++;
            }
        }

        // ADJACENT CONTROL
        for (int i = 0; index < m_AdjacentCountryLocators.Length; index++, i++)
        {
            if (i >= warData.war_adjacent_control_count || warData.war_adjacent_control[i] == 0)
            {
                // Set to inactive
                m_AdjacentCountryLocators[index].flagImage.gameObject.SetActive(false);
            }
            else
            {
                // Set to active
                m_AdjacentCountryLocators[index].flagImage.gameObject.SetActive(true);
                string countryName = Country.GetCountryDisplayName(warData.war_adjacent_control[i]);
                m_AdjacentCountryLocators[index].flagImage.sprite = tempCountryManager.GetFlag(countryName);
                m_AdjacentCountryLocators[index].tooltip.m_tooltipText = countryName;
            }
        }

        // DIE ROLL MODIFIERS
        int totalSituationModifier = (warData.war_die_adjust_opponent_control +
                                      warData.war_die_adjust_adjacent_control +
                                      warData.war_die_adjust_chinese_civil_war);
        // Positive totals get an explicit plus sign: 2 shows "+2", while 0 and -1 show "0" and
        // "-1".
        if (totalSituationModifier <= 0)
        {
            m_modifierText.text = totalSituationModifier.ToString();
        }
        else
        {
            m_modifierText.text = "+" + totalSituationModifier;
        }

        // ROLL TARGET
        m_rollTargetText.text = warData.war_success_roll_target.ToString();

        // Play music (but only to the observer)
        if ((warData.war_die_result == 0) || (ts.m_GameWorld.GetSuperpowerFromPlayerID(warData.war_player_index) != GameWorld.m_LocalPlayerSuperpower))
        {
            ts.m_musicHandler.PlaySoundEffect(SoundEffects.WarCard);
        }

        if (warData.war_die_result != 0)
        {
            //WAR RESULT DISPLAYED
            m_rightSidePreview.SetActive(false);
            m_rightSideResult.SetActive(true);

            // CALCULATE SUCCESS
            bool bSuccess = (warData.war_die_result + totalSituationModifier >= warData.war_success_roll_target);

            string message = (bSuccess ? "SUCCESS!" : "FAILURE...");
            ts.m_musicHandler.PlaySoundEffect(bSuccess ? SoundEffects.Success : SoundEffects.Fail);

            // DIE
            Colorize(bIsUSA);

            m_dieDisplayNeutral.SetActive(true);
            // Only faces 1 to 6 map to a sprite, at index face minus 1.
            if (warData.war_die_result >= 1 && warData.war_die_result <= 6)
            {
                Image die = m_dieDisplayNeutral.GetComponent<Image>();
                die.color = (bIsUSA ? m_dieDisplayColorUSA : m_dieDisplayColorUSSR);
                die.sprite = m_dieDisplaySprites[warData.war_die_result - 1];
            }

            // MESSAGE
            m_dieDisplayMessageText.text = message;
            // The message is always one of two non-empty strings, so the message object is shown
            // for every result.
            m_dieDisplayMessage.SetActive(message.Length > 0);

            // INFLUENCE BEFORE
            if ( m_ResultInfluenceText != null )
            {
                if (bSuccess)
                {
                    // On success this shows the defender's influence before the war (USSR
                    // influence when the USA attacks); a failure shows 0.
                    m_ResultInfluenceText.text = (bIsUSA ? warData.war_country_before_influence_ussr.ToString() : warData.war_country_before_influence_usa.ToString());
                }
                else
                {
                    m_ResultInfluenceText.text = "0";
                }
            }

            // MILITARY OPS GAINED
            if ( m_ResultMilOpsText != null )
            {
                m_ResultMilOpsText.text = warData.war_military_ops_gain.ToString();
            }

            // VICTORY POINT OPPONENT
            if (!bSuccess)
            {
                if (m_Result_VP_Display_USSR != null) { m_Result_VP_Display_USSR.SetActive(false); }
                if (m_Result_VP_Display_USA != null) { m_Result_VP_Display_USA.SetActive(false); }
            }
            else if (bIsUSA)
            {
                if (m_Result_VP_Display_USSR != null) { m_Result_VP_Display_USSR.SetActive(false); }
                if (m_Result_VP_Display_USA != null) { m_Result_VP_Display_USA.SetActive(true); }
                // "D2" pads to two digits, so 2 shows as "02".
                if (m_Result_VP_Text_USA != null) { m_Result_VP_Text_USA.text = warData.war_victory_point_gain.ToString("D2"); }
                m_ResultVictoryPoints = warData.war_victory_point_gain;
                m_bResultVPForUSA = true;
            }
            else
            {
                if (m_Result_VP_Display_USA != null) { m_Result_VP_Display_USA.SetActive(false); }
                if (m_Result_VP_Display_USSR != null) { m_Result_VP_Display_USSR.SetActive(true); }
                if (m_Result_VP_Text_USSR != null) { m_Result_VP_Text_USSR.text = warData.war_victory_point_gain.ToString("D2"); }
                m_ResultVictoryPoints = warData.war_victory_point_gain;
                m_bResultVPForUSA = false;
            }

            // INFLUENCE AFTER
            if (m_countryAfter != null)
            {
                GameObject.DestroyImmediate(m_countryAfter);
            }
            // The after copy carries the post-war influence and sits under the result locator.
            m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
            if (m_countryAfter != null)
            {
                Country cs = m_countryAfter.GetComponent<Country>();
                if (cs != null)
                {
                    cs.SetInfluence(warData.war_country_after_influence_ussr, warData.war_country_after_influence_usa);
                }
                m_countryAfter.transform.SetParent(m_rightCountryResultLocator.transform, false);
                m_countryAfter.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            // PREVIEW DISPLAYED
            m_rightSidePreview.SetActive(true);
            m_rightSideResult.SetActive(false);

            // CALCULATE CHANCE OF SUCCESS
            int successRoll = warData.war_success_roll_target;
            // The target minus the modifier is the lowest unmodified face that succeeds: target 4
            // with modifier +1 gives 3.
            successRoll -= totalSituationModifier;

            // HOW MANY DICE ARE FAILURES
            int x = 1;
            // The first loop shows failure dice for faces below successRoll, bounded by the array
            // length, and the second hides the rest. With successRoll 3 and six locators, faces 1
            // and 2 are shown and 3 to 6 hidden.
            for( ; x < successRoll && x <= m_FailureDiceLocators.Length ; x++ )
            {
                if (m_FailureDiceLocators[x - 1] != null)
                {
                    m_FailureDiceLocators[x - 1].SetActive(true);
                }
            }
            for (; x <= m_FailureDiceLocators.Length; x++)
            {
                if (m_FailureDiceLocators[x - 1] != null)
                {
                    m_FailureDiceLocators[x - 1].SetActive(false);
                }
            }
            // Integer division: successRoll 3 gives 200/6 = 33. The cap applies once successRoll
            // exceeds 7.
            int failureChance = ((successRoll-1)*100)/6;
            if ( failureChance > 100 )
            {
                failureChance = 100;
            }
            m_FailureChanceText.text = failureChance.ToString() + "%";

            // HOW MANY DICE ARE SUCCESSES
            for (x = 1; x < successRoll && x <= m_SuccessDiceLocators.Length; x++)
            {
                if (m_SuccessDiceLocators[x - 1] != null)
                {
                    m_SuccessDiceLocators[x - 1].SetActive(false);
                }
            }
            for (; x <= m_SuccessDiceLocators.Length; x++)
            {
                if (m_SuccessDiceLocators[x - 1] != null)
                {
                    m_SuccessDiceLocators[x - 1].SetActive(true);
                }
            }
            // successRoll 3 gives 400/6 = 66, so because both values round down the two
            // percentages can add up to 99.
            int successChance = ((7 - successRoll) * 100) / 6;
            if ( successChance < 0 )
            {
                successChance = 0;
            }
            m_SuccessChanceText.text = successChance.ToString() + "%";

            // INFLUENCE AFTER
            if (m_countryAfter != null)
            {
                GameObject.DestroyImmediate(m_countryAfter);
            }
            // In the preview, the after copy sits under the preview locator instead of the result
            // locator.
            m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
            if (m_countryAfter != null)
            {
                Country cs = m_countryAfter.GetComponent<Country>();
                if (cs != null)
                {
                    cs.SetInfluence(warData.war_country_after_influence_ussr, warData.war_country_after_influence_usa);
                }
                m_countryAfter.transform.SetParent(m_rightCountryPreviewLocator.transform, false);
                m_countryAfter.transform.localPosition = Vector3.zero;
            }

            // MILITARY OPS GAINED
            if (m_Preview_MilOpsText != null)
            {
                m_Preview_MilOpsText.text = warData.war_military_ops_gain.ToString();
            }

            // VICTORY POINT OPPONENT
            if (bIsUSA)
            {
                if (m_Preview_VP_Display_USSR != null) { m_Preview_VP_Display_USSR.SetActive(false); }
                if (m_Preview_VP_Display_USA != null) { m_Preview_VP_Display_USA.SetActive(true); }
                if (m_Preview_VP_Text_USA != null) { m_Preview_VP_Text_USA.text = warData.war_victory_point_gain.ToString("D2"); }
            }
            else
            {
                if (m_Preview_VP_Display_USA != null) { m_Preview_VP_Display_USA.SetActive(false); }
                if (m_Preview_VP_Display_USSR != null) { m_Preview_VP_Display_USSR.SetActive(true); }
                if (m_Preview_VP_Text_USSR != null) { m_Preview_VP_Text_USSR.text = warData.war_victory_point_gain.ToString("D2"); }
            }
        }

        // Releases the pin taken at the start of the method.
        handle.Free();
    }

    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------

    public void ReturnCard()
    {
        if (m_playedCard != null)
        {
            // Destroyed immediately and nulled so a later call or Reset has nothing left to
            // remove.
            GameObject.DestroyImmediate(m_playedCard);
            m_playedCard = null;
        }
    }
}
