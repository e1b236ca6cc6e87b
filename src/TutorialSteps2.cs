/*
 * Holds a fixed, ordered tutorial script as one static array of TutorialStep entries, plus
 * rich-text tag constants used to build the instruction text for those steps. The script runs from
 * deck draws, through opponent influence moves and prompted setup placements, to a text popup, a
 * wait, an opponent card event and a prompted card play. Each prompt is built by wrapping
 * highlighted words in a begin/end tag pair and joining the pieces with plain text.
 */
using UnityEngine;

/// <summary>
/// Has no instance members, so all of its content is reached through the static array.
/// </summary>
public class TutorialSteps2
{
    /// <summary>
    /// Each begin constant opens a color tag (hex RGBA) and then a bold tag, and its end constant
    /// closes them in reverse order, so the two must be used as a pair for the tags to nest
    /// correctly.
    /// </summary>
    const string TEXTBEGIN_KEYWORD = "<color=#f0f0f0ff><b>";
    const string TEXTEND_KEYWORD = "</b></color>";
    const string TEXTBEGIN_CARDNAME = "<color=#98f066ff><b>";
	const string TEXTEND_CARDNAME = "</b></color>";
    /// <summary>
    /// Worked example: "Place 2 " + keyword pair around "Influence" + " in " + country pair around
    /// "West Germany" + "." gives "Place 2
    /// &lt;color=#f0f0f0ff&gt;&lt;b&gt;Influence&lt;/b&gt;&lt;/color&gt; in
    /// &lt;color=#ffa500ff&gt;&lt;b&gt;West Germany&lt;/b&gt;&lt;/color&gt;.".
    /// </summary>
    const string TEXTBEGIN_COUNTRYNAME = "<color=#ffa500ff><b>";
	const string TEXTEND_COUNTRYNAME = "</b></color>";
    /// <summary>
    /// The square brackets sit inside the color tag, so they are shown as literal, colored text
    /// around the italic note.
    /// </summary>
    const string TEXTBEGIN_INTERNALNOTE = "<color=#ff00ffff>[<i>";
	const string TEXTEND_INTERNALNOTE = "</i>]</color>";
	/// <summary>
	/// These spellings differ only in case and phrasing, and each is inserted as a literal piece of
	/// step text.
	/// </summary>
	const string TEXT_click = "click";
	const string TEXT_Click = "Click";
	const string TEXT_clicking = "clicking";
	const string TEXT_clickanddrag = "click and drag";
	const string TEXT_ClickAndDrag = "Click and Drag";

    /// <summary>
    /// Constructor arguments are passed positionally: step type, flags (the Wait entry passes a
    /// FLAGS value here), a move value cast from EMoveAPI to uint, a further number, and, for
    /// prompted steps, an extra zero, the text and sometimes a trailing number. Repeated setup
    /// entries share the same move and number but count the remaining placements down in their text
    /// (2, 1 for West Germany, then 4, 3, 2, 1 for Italy). The field is static and not readonly, so
    /// every reader shares one array that any code can replace. Inserting an entry shifts the index
    /// of every later entry.
    /// </summary>
    public static TutorialStep[] m_TutorialSteps = 
    {
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 120),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 103),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 121),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 135),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 133),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 125),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 114),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 132),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 116),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 108),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 119),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 102),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 117),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 111),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 118),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 126),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 17),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 17),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 17),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 17),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 16),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 20),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 15, 0, ("Place 2 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "West Germany" + TEXTEND_COUNTRYNAME + ".")),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 15, 0, ("Place 1 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "West Germany" + TEXTEND_COUNTRYNAME + ".")),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 12, 0, ("Place 4 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".")),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 12, 0, ("Place 3 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".")),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 12, 0, ("Place 2 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".")),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 12, 0, ("Place 1 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".")),
		new TutorialStep(TutorialStepType.SetupAction, 0, (uint)MoveControl.EMoveAPI.COUNTRY_ADD_INFLUENCE_SHOWMOVE, 10, 0, ("Place 1 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "France" + TEXTEND_COUNTRYNAME + ".")),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, (TEXTBEGIN_KEYWORD + "Twilight Struggle" + TEXTEND_KEYWORD + " is a game about the Cold War. The game is played over ten turns. To win, you’ll need to get to 20 " + TEXTBEGIN_KEYWORD + "Victory Points" + TEXTEND_KEYWORD + ", or end up with more points than your opponent once the last turn is over."), 1),
        new TutorialStep(TutorialStepType.Wait, (uint)TutorialStep.FLAGS.EAT_INTERFACE_CONTROLS_WHILE_WAITING, 0, 23),
        new TutorialStep(TutorialStepType.OpponentAction, 0, (uint)MoveControl.EMoveAPI.PROCESS_CARD_EVENTS, 120),
        new TutorialStep(TutorialStepType.UserAction, 0, (uint)MoveControl.EMoveAPI.PROCESS_CARD_REMOVE, 103, 0, ("Play " + TEXTBEGIN_CARDNAME + "Mideast Scoring" + TEXTEND_CARDNAME + " as your " + TEXTBEGIN_KEYWORD + "Headline Event" + TEXTEND_KEYWORD + "."), 2 ),
    };
}
