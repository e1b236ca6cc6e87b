/*
 * Buffers the list of game options that a native library pushes through a registered callback, and
 * lets the Unity interface query, hide and pick among them. Initialize registers the listener and
 * allocates the buffer. The callback then fills the first numOptions entries, stores the prompt
 * and count, and raises a flag that Update reports once. Lookups scan only the first m_OptionCount
 * entries, and most skip hidden ones. Selecting sends the index back to the native library, sets
 * the count to zero so nothing matches until the next list arrives, and refreshes the prompt bar,
 * selection display and tutorial.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

//========================================================================
public struct GameOptions
{
    public const int k_gameObjectInstanceIDOffset = 100;    // card instance id = offset + card definition index (ECard)
    public enum InstanceType { CardInPlay = InstanceProperty.CARDINPLAY_INSTANCE }
    // the option hints named by what the card interface shows for them; the values are SelectionHint's
    public enum ESelectionHint : ushort
    {
        /// <summary>
        /// The values are SelectionHint constants, so casting a member to ushort gives a hint that
        /// can be passed straight to the hint-based lookups below.
        /// </summary>
        INDIVIDUAL_TUTORIAL_BACKUP = SelectionHint.CANCEL, TRADE_IN = SelectionHint.SELECT_STATECRAFT_CARD,
        STANDARD_CHALLENGE = SelectionHint.PLAY_EVENT_CARD, STANDARD_CONQUER_RESTRICTION = SelectionHint.PLAY_EVENT_CARD_OPPONENT,
        STANDARD_INFLUENCE_RESTRICTION = SelectionHint.PLAY_EVENT_CARD_REVEALED, STANDARD_COUP_RESTRICTION = SelectionHint.PLAY_EVENT_CARD_INTERVENTION,
        DISPLAY_SCORING = SelectionHint.PLAY_SCORING_CARD, DISPLAY_HEADLINE = SelectionHint.SELECT_HEADLINE_EVENT, STANDARD_PLAY_CARD = SelectionHint.ADD_CARD_TO_HAND,
        DISPLAY_TAKE_ACTION = SelectionHint.SELECT_PLAY_EVENT, STANDARD_OPPONENT_EVENT = SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT,
        DISPLAY_INFLUENCE = SelectionHint.SELECT_OPERATIONS_INFLUENCE, DISPLAY_THE_REALIGNMENT = SelectionHint.SELECT_OPERATIONS_REALIGNMENT,
        DISPLAY_COUP = SelectionHint.SELECT_OPERATIONS_COUP, DISPLAY_SPACE_RACE = SelectionHint.SELECT_SPACE_RACE,
        DISPLAY_DEFCON = SelectionHint.DISCARD_CARD_FROM_HAND, DISPLAY_TURN_ORDER = SelectionHint.DISCARD_CARD_FROM_OPP_HAND, DISPLAY_MILITARYOPS = SelectionHint.DISCARD_CARD_FROM_DRAW_PILE,
        DISCARD_CRISIS_TRAP_FROM_COMMAND = SelectionHint.DISCARD_CARD_FOR_TRAP, DISCARD_TRAP_IMMEDIATELY = SelectionHint.DISCARD_CARD_FOR_TRAP_NEW,
        DISCARD_CRISIS_TRAP_IMMEDIATELY = SelectionHint.PLAY_SCORING_CARD_FOR_TRAP,
    }
    public delegate void GameOptionsNotifierDelegate(GameOption option, bool bEnable);

    /// <summary>
    /// Reused for every list and never cleared; only indexes below m_OptionCount hold the current
    /// list.
    /// </summary>
    public static GameOption[] m_GameOption;
    public static int m_OptionCount;
    public static String m_OptionPrompt;
    /// <summary>
    /// Set by the callback and cleared by Update, so each non-empty list is reported exactly once.
    /// </summary>
    public static bool s_bNewGameOptions;
    private static TwilightLib.GameOptionsListenerDelegate s_GameOptionsListener = OnGameOptionsEndList;     // kept referenced: the native library holds it

    //========================================================================
    [MonoPInvokeCallback(typeof(TwilightLib.GameOptionsListenerDelegate))]
    public static void OnGameOptionsEndList(int playerID, IntPtr pOptionPrompt, int numOptions, IntPtr pGameOptions)
    {
        // The native side passes a contiguous array of numOptions structs, so entry i sits cSize *
        // i bytes past pGameOptions; with a 12-byte struct, entry 3 starts 36 bytes in.
        int cSize = Marshal.SizeOf(typeof(GameOption));

        // The flag is raised only for a non-empty list; an empty list still sets the prompt and a
        // count of 0, but Update does not report it.
        if (numOptions > 0)
        {
            s_bNewGameOptions = true;
        }

        for (int i = 0; i < numOptions; i++)
        {
            // The address is computed through a 64-bit integer so the offset is also correct on
            // 64-bit platforms.
            IntPtr pEntry = new IntPtr(pGameOptions.ToInt64() + cSize * i);
            m_GameOption[i] = (GameOption)Marshal.PtrToStructure(pEntry, typeof(GameOption));
        }

        m_OptionPrompt = Marshal.PtrToStringAnsi(pOptionPrompt);
        // The count is written only after every entry is filled, so lookups bounded by it see the
        // new list.
        m_OptionCount = numOptions;
    }

    //========================================================================
    public static bool Update()
    {
        // Returns true once per new list and clears the flag, so a poller reacts to each list
        // once.
        if (s_bNewGameOptions)
        {
            s_bNewGameOptions = false;
            return true;
        }

        return false;
    }

    //========================================================================
    public static void Initialize()
    {
        // Must run before any other member here: the lookups and the callback all index
        // m_GameOption, which is allocated only here.
        TwilightLib.SetGameOptionsListener(s_GameOptionsListener);

        m_GameOption = new GameOption[140];
        m_OptionCount = 0;
        s_bNewGameOptions = false;
    }

    //========================================================================
    public static void Reset()
    {
        // Leaves the buffered entries in place; a count of 0 is enough to make every lookup and
        // selection find nothing.
        m_OptionCount = 0;
        m_OptionPrompt = "";
        s_bNewGameOptions = false;
    }

    //========================================================================
    public static void SetCommitMessage()
    {
        // Writes the text both to m_OptionPrompt and to the prompt bar of the scene object found
        // at the path "/TwilightStruggle".
        m_OptionPrompt = "Commit Your Decision";

        TwilightStruggle game = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        game.m_OptionPromptBar.GetComponent<Text>().text = m_OptionPrompt;
    }

    //========================================================================
    public static void SetWaitingMessage()
    {
        m_OptionPrompt = "Waiting for Opponent to decide...";

        TwilightStruggle game = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        game.m_OptionPromptBar.GetComponent<Text>().text = m_OptionPrompt;
    }

    //========================================================================
    public static void SelectOption(int optionIndex)
    {
        // The hint is read before the native call and before the count is cleared, so the tutorial
        // check below uses the chosen option's hint.
        ushort selectedHint = m_GameOption[optionIndex].selectionHint;

        TwilightLib.SelectGameOption(optionIndex);
        // With the count at zero, further picks and queries against the same list find nothing
        // until the callback delivers a new one.
        m_OptionCount = 0;
        SetWaitingMessage();

        TwilightStruggle game = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        game.m_OptionPromptBar.GetComponent<Text>().text = m_OptionPrompt;
        game.m_GameWorld.UpdateSelectionStatus();
        // A cancel choice does not move the tutorial forward; every other hint does.
        if ( selectedHint != SelectionHint.CANCEL )
        {
            game.AdvanceTutorial();    
        }
    }

    //========================================================================
    public static void SelectOptionWithData(int optionIndex, uint selectionData)
    {
        // Same sequence as SelectOption, except the extra selectionData goes to the native library
        // with the index.
        ushort selectedHint = m_GameOption[optionIndex].selectionHint;
        TwilightLib.SelectGameOptionWithData(optionIndex, selectionData);
        m_OptionCount = 0;
        SetWaitingMessage();

        TwilightStruggle game = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        game.m_OptionPromptBar.GetComponent<Text>().text = m_OptionPrompt;
        game.m_GameWorld.UpdateSelectionStatus();
        if (selectedHint != SelectionHint.CANCEL)
        {
            game.AdvanceTutorial();
        }
    }

    //========================================================================
    public static bool SelectOptionByInstanceID(ushort instanceID)
    {
        // The first entry whose id matches is chosen in delivery order; hidden entries are not
        // skipped here, unlike in the IsSelectable queries.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionID == instanceID)
            {
                SelectOption(i);
                return true;
            }
        }

        return false;
    }

    //========================================================================
    public static bool SelectOptionByHint(ushort selectionHint)
    {
        // The first entry with the hint wins, even if later entries share it or it is hidden.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionHint == selectionHint)
            {
                SelectOption(i);
                return true;
            }
        }

        return false;
    }

    //========================================================================
    public static bool SelectOptionByInstanceIDAndHint(ushort selectionID, ushort selectionHint)
    {
        // Needs both fields to match, which tells apart one card offered with several hints, or
        // one hint offered for several cards.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionID == selectionID && m_GameOption[i].selectionHint == selectionHint )
            {
                SelectOption(i);
                return true;
            }
        }

        return false;
    }

    //========================================================================
    public static bool SelectOptionByHintWithData(ushort selectionHint, uint selectionData)
    {
        // Like SelectOptionByHint, but it forwards selectionData through SelectOptionWithData.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionHint == selectionHint)
            {
                SelectOptionWithData(i, selectionData);
                return true;
            }
        }

        return false;
    }

    //========================================================================
    public static ushort GetInstanceIDFromHint(ushort hint)
    {
        // Only visible entries count, and 0 is returned when none match.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionHint == hint && m_GameOption[i].isHidden == 0)
            {
                return m_GameOption[i].selectionID;
            }
        }

        return 0;
    }

    //========================================================================
    public static String GetOptionPromptFromHint(ushort selectionHint)
    {
        // Returns the text of the first visible entry with the hint, or the literal "NONE" when
        // there is none.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionHint == selectionHint && m_GameOption[i].isHidden == 0)
            {
                return m_GameOption[i].optionText;
            }
        }

        return "NONE";
    }

    //========================================================================
    public static String GetOptionPromptFromIDAndHint(ushort selectionID, ushort selectionHint)
    {
        // Both the id and the hint must match, and hidden entries are skipped; the result is
        // "NONE" otherwise.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionID == selectionID && m_GameOption[i].selectionHint == selectionHint && m_GameOption[i].isHidden == 0)
            {
                return m_GameOption[i].optionText;
            }
        }

        return "NONE";
    }

    //========================================================================
    public static bool IsSelectableHint(ushort hint)
    {
        // True when at least one visible entry carries the hint.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionHint == hint && m_GameOption[i].isHidden == 0)
            {
                return true;
            }
        }

        return false;
    }

    //========================================================================
    public static bool IsSelectableInstanceID(ushort instanceID)
    {
        // True when at least one visible entry targets the instance.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionID == instanceID && m_GameOption[i].isHidden == 0)
            { 
                return true;
            }
        }

        return false;
    }

    //========================================================================
    public static bool IsSelectableInstanceIDWithHint(ushort instanceID, ushort hint, bool bAllowHidden=false)
    {
        // bAllowHidden lets a hidden entry count, for example to check an option before
        // UnhideAllOptions shows it again.
        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionID == instanceID && m_GameOption[i].selectionHint == hint)
            {
                if ( bAllowHidden || m_GameOption[i].isHidden == 0)
                {
                    return true;
                }
            }
        }

        return false;
    }        

    //========================================================================
    public static System.Collections.Generic.List<ushort> GetSelectionHints( ushort instanceID )
    {
        // Collects the hints of every visible entry for the instance in delivery order; a repeated
        // hint appears again, and the list is empty when nothing matches.
        System.Collections.Generic.List<ushort> selectionHints = new System.Collections.Generic.List<ushort>();

        for (int i = 0; i < m_OptionCount; i++)
        {
            if (m_GameOption[i].selectionID == instanceID && m_GameOption[i].isHidden == 0)
            {
                selectionHints.Add(m_GameOption[i].selectionHint);
            }
        }

        return selectionHints;        
    }

    //========================================================================
    public static void UnhideAllOptions()
    {
        // Edits isHidden only on the buffered entries, so the change lasts until the next list
        // replaces them.
        for (int i = 0; i < m_OptionCount; i++)
        {
            m_GameOption[i].isHidden = 0;
        }
    }

    //========================================================================
    public static void HideAllOptions()
    {
        // After this, every IsSelectable query and every prompt or id lookup reports nothing,
        // while the Select methods can still pick entries.
        for (int i = 0; i < m_OptionCount; i++)
        {
            m_GameOption[i].isHidden = 1;
        }
    }

    //========================================================================
    public static void HideAllOtherOptions(ushort selectionHint, ushort selectionID)
    {
        // Keeps only entries matching both the hint and the id visible; with ids of 100 plus the
        // card index, HideAllOtherOptions(h, 105) leaves just card 5's option with hint h.
        for (int i = 0; i < m_OptionCount; i++)
        {
            m_GameOption[i].isHidden = (byte)((m_GameOption[i].selectionHint == selectionHint && m_GameOption[i].selectionID == selectionID) ? 0 : 1);
        }
    }
}
