/*
 * Holds a scripted tutorial as one static table of TutorialStep entries. The table covers sixteen
 * DrawCardFromDeck entries, opponent and setup placements, explanatory pop-ups, the moves the
 * player is told to make, waits on animations and pop-ups, and fixed die results. Every message
 * string is built only from literals and the private colour-tag and click-wording constants
 * declared above the table, so each message is a constant expression. The table is created once,
 * when the type is first used, and the class keeps no other state. Entries lean on their
 * neighbours: later texts quote die values, counts and choices set by nearby entries, so
 * reordering, adding or removing an entry means rechecking the messages after it.
 */
using System;
using UnityEngine;

/// <summary>
/// Declares only private constants and one static field, so nothing depends on creating an
/// instance, and callers reach the table through the type name. The field is public, static and not
/// readonly. Any code can therefore replace the whole array or overwrite single entries, and that
/// change stays in place for every later reader of the table during the run.
/// </summary>
public class TutorialSteps1
{
    // colors 
    private const string TEXTBEGIN_KEYWORD = "<color=#f0f0f0ff><b>";    private const string TEXTEND_KEYWORD = "</b></color>";
    /// <summary>
    /// Each BEGIN/END pair wraps a term in Unity rich-text tags. BEGIN opens a colour, written as
    /// RRGGBBAA hex where the final ff is full opacity, and then bold. END closes bold before
    /// colour, so the tags nest in the right order. The keyword pair declared just above follows
    /// the same pattern. The END strings of the keyword, card-name and country-name pairs are
    /// identical, so only the BEGIN strings set them apart. A message wraps one term between a
    /// BEGIN and the END of the same kind, as in TEXTBEGIN_CARDNAME+"Marshall
    /// Plan"+TEXTEND_CARDNAME.
    /// </summary>
    private const string TEXTBEGIN_CARDNAME = "<color=#98f066ff><b>";   private const string TEXTEND_CARDNAME = "</b></color>";
    /// <summary>
    /// Country names take a colour of their own, distinct from the keyword and card-name colours,
    /// and a single sentence can mix all three kinds. In lists of several countries, such as the
    /// COMECON and Warsaw Pact explanations, each name is wrapped separately. The commas and the
    /// word "and" between the names stay outside the tags.
    /// </summary>
    private const string TEXTBEGIN_COUNTRYNAME = "<color=#ffa500ff><b>"; private const string TEXTEND_COUNTRYNAME = "</b></color>";
    /// <summary>
    /// Differs from the other pairs in two ways: the square brackets sit inside the colour tag, so
    /// they take the tint too, and the inner style is italic rather than bold. The table uses this
    /// pair in just one entry, the Country Control examples pop-up whose flag argument is the raw
    /// value 16777216. There each bracketed note comes before a plain-text result. Its END closes
    /// italic and the bracket, unlike the shared &lt;/b&gt;&lt;/color&gt; ending, so it cannot be
    /// swapped with the other ENDs.
    /// </summary>
    private const string TEXTBEGIN_INTERNALNOTE = "<color=#ff00ffff>[<i>"; private const string TEXTEND_INTERNALNOTE = "</i>]</color>";

    private const string TEXT_click = "click";
    /// <summary>
    /// Capitalised form for the start of a sentence. The drag instructions append the literal " and
    /// Drag" after it, for example in "Click and Drag the Fidel card from your hand." It carries no
    /// tags, unlike the name constants, so this wording is not coloured or bolded by them. Changing
    /// it rewords every instruction that begins with it.
    /// </summary>
    private const string TEXT_Click = "Click";
    /// <summary>
    /// Supplies the shared ending "by clicking on the highlighted country." used by the placement
    /// instructions and by the coup-target and realignment-target instructions, so one edit here
    /// rewords all of them. In the table a placement instruction is usually followed by a Wait
    /// flagged WAIT_FOR_DESTINATION that repeats its number. For example, the Turkey step with
    /// argument 23 is followed by a Wait with 11, 23, and the Malaysia step with 41 by a Wait with
    /// 11, 41.
    /// </summary>
    private const string TEXT_clicking = "clicking";
    /// <summary>
    /// Lower-case phrase for use mid-sentence. It appears in the headline instruction, giving "To
    /// play it, click and drag the card from your hand." Like the other click constants, it is
    /// plain untagged text joined into the message with +.
    /// </summary>
    private const string TEXT_clickanddrag = "click and drag";
    private const string TEXT_ClickAndDrag = "Click and Drag";

    /// <summary>
    /// Ordered steps in fixed groups. Seven SetupAction entries each place one influence, and their
    /// text counts down: the three entries with argument 15 read Place 3, then 2, then 1. Every
    /// PLAY_EVENT_CARD step is followed by a step naming the same number plus the chosen use, such
    /// as SELECT_OPERATIONS_COUP after 108. DieRollResult values reappear in the next result text:
    /// (3, 4) yields "opponent rolled a 3" and "You rolled a 4", so edit them together. Flags
    /// combine with the | operator, as in WAIT_FOR_DESTINATION | MAGNIFY.
    /// </summary>
    public static TutorialStep[] m_TutorialSteps =
    {
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 114, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 123, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 124, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 102, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 122, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 108, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 109, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 113, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 116, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 118, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 105, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 127, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 104, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 120, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 125, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 112, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 17, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 17, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 17, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 14, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 22, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 15, 0, "Place 3 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"West Germany"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 15, 0, "Place 2 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"West Germany"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 15, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"West Germany"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 12, 0, "Place 2 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 12, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 13, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Greece"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.SetupAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 23, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Turkey"+TEXTEND_COUNTRYNAME+".", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, TEXTBEGIN_KEYWORD+"Twilight Struggle"+TEXTEND_KEYWORD+" is a game about the Cold War. The game is played over ten turns. To win, you’ll need to get to 20 "+TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+", or end up with more points than your opponent once the last turn is over.", 1, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "In this tutorial you’ll play as the United States and your opponent will play as the USSR.", 1, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "At the start of each turn, each player will be dealt a hand of cards. For the first turn, you get 8 cards.", 1, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 123, 0, "Each card has an "+TEXTBEGIN_KEYWORD+"Operations Point Value"+TEXTEND_KEYWORD+", which represents that card's strength. The text on the card describes the effect that occurs when the card is played.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(13, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "Some cards have an event for the US only.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(14, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 112, 0, "Some cards have an event for the USSR only.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(16, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 120, 0, "Some cards have a Neutral event that can be used by either player.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(15, 0) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP | TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 18, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 0, 23, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, "The first phase of every turn is called the "+TEXTBEGIN_KEYWORD+"Headline Phase"+TEXTEND_KEYWORD+". Each player will secretly choose one card to play. A good choice here is "+TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+".", 1, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, 0, SelectionHint.SELECT_HEADLINE_EVENT, 114, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_HEADLINE_EVENT, 123, 0, "Play "+TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+" as your "+TEXTBEGIN_KEYWORD+"Headline Event"+TEXTEND_KEYWORD+"."+
            " To play it, "+TEXT_clickanddrag+" the card from your hand."+
            " Drop it onto the Headline Card banner that appears in the center of the screen after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 8, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 9, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 8, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 114, 0, "The USSR has chosen "+TEXTBEGIN_CARDNAME+"COMECON"+TEXTEND_CARDNAME+" for their Headline Event. Since the "+TEXTBEGIN_KEYWORD+"Operations Point Value"+TEXTEND_KEYWORD+
            " of "+TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+" (4) is higher than "+TEXTBEGIN_CARDNAME+"COMECON"+TEXTEND_CARDNAME+" (3), your event will be played first.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(17, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 123, 0,
             TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+" allows you to place 7 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" onto the board. You may place this "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+
             " into any country in Western Europe that the USSR doesn't control, but each country may only gain 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(27, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY | TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0, "Europe is divided into two subregions. Countries in Western Europe are shaded dark purple on the map. Eastern Europe is shaded light purple.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, TEXTBEGIN_COUNTRYNAME+"Austria"+TEXTEND_COUNTRYNAME+" and "+TEXTBEGIN_COUNTRYNAME+"Finland"+TEXTEND_COUNTRYNAME+" are considered to be in both Western and Eastern Europe, so they are shaded both colors.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(7, 14), new TutorialCallout(3, 7) }),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 23, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Turkey"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(1, 23) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 23, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "Notice that your "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Turkey"+TEXTEND_COUNTRYNAME+
            " changed to a blue background. This indicates that you now control this country. This is because there's enough US "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+
            " in the country to match the "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" for "+TEXTBEGIN_COUNTRYNAME+"Turkey"+TEXTEND_COUNTRYNAME+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(1, 23) }),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "Every country has a "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+
            ". If the amount of "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" you have in a country exceeds your opponent's "+
            TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" by at least the "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+
            ", then you control the country.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 16777216, 0, 0, 0, 
            "Examples of Country Control:\n"+
            TEXTBEGIN_INTERNALNOTE+"Show Peru with 1 US & 0 USSR"+TEXTEND_INTERNALNOTE+"No Control - Stability not matched\n"+
            TEXTBEGIN_INTERNALNOTE+"Show Peru with 2 US & 0 USSR"+TEXTEND_INTERNALNOTE+"Control - Stability matched\n"+
            TEXTBEGIN_INTERNALNOTE+"Show Peru with 2 US & 1 USSR"+TEXTEND_INTERNALNOTE+"No Control - US needs 2 more than USSR\n"+
            TEXTBEGIN_INTERNALNOTE+"Show Peru with 3 US & 1 USSR"+TEXTEND_INTERNALNOTE+"Control - Exceeds opponent by 2", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 13, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Greece"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(7, 13) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 13, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 12, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(7, 12) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 12, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 15, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"West Germany"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(8, 15) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 15, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 10, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(8, 10) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 9, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Benelux"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(7, 9) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 9, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLACE_INFLUENCE_COUNTRY, 11, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Spain/Portugal"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(7, 11) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION | TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY, 11, 11, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, "Now the effect of "+TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+ 
              " is complete. Any time a card is played for the Event or for "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+", it is put into the discard pile afterwards.", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 123, 0, "However, "+TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+
              " has an asterisk next to the Event Title. This means that if the Event is played, it is removed from the game instead.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(34, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "Whenever the draw pile is out of cards, the discard pile will be reshuffled to form a new draw pile. If a card is removed from the game, it won't be included in this reshuffle.", 2, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM | TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 5, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "After "+TEXTBEGIN_CARDNAME+"Marshall Plan"+TEXTEND_CARDNAME+" is removed from play, your opponent will play "+TEXTBEGIN_CARDNAME+"COMECON"+TEXTEND_CARDNAME+".", 1, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 14, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 18, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 19, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 21, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0, 
              TEXTBEGIN_CARDNAME+"COMECON"+TEXTEND_CARDNAME+" allows placement of "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+ 
             " into Eastern Europe, so your opponent has added 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+
             " into "+TEXTBEGIN_COUNTRYNAME+"Austria"+TEXTEND_COUNTRYNAME+", "+TEXTBEGIN_COUNTRYNAME+"Czechoslovakia"+TEXTEND_COUNTRYNAME+", "+TEXTBEGIN_COUNTRYNAME+"Hungary"+TEXTEND_COUNTRYNAME+" and "+TEXTBEGIN_COUNTRYNAME+"Romania"+TEXTEND_COUNTRYNAME+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(1, 14), new TutorialCallout(2, 18), new TutorialCallout(2, 19), new TutorialCallout(2, 21) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, 
              TEXTBEGIN_CARDNAME+"COMECON"+TEXTEND_CARDNAME+" also has an asterisk next to the Event Title, so it will be removed from play after the Event is finished.", 1, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 5, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, "After both players have played their Headline card, the Headline Phase is over. The next Phase is Action Rounds. The players will alternate playing one card each for 6 Action Rounds. The USSR always takes the first Action Round.", 1, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLAY_EVENT_CARD, 124, 0, "", 0, 0, null), 
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_OPERATIONS_INFLUENCE, 124, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM | TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 124, 0,
              "For the first Action Round, your Opponent chooses to play "+TEXTBEGIN_CARDNAME+"Indo-Pakistani War"+TEXTEND_CARDNAME+". Playing a card during an Action Round requires the player to choose either to play the card for its Event or to use its "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
          new TutorialCallout(18, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, 
              "In this case, the USSR wants to improve its "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" on the map, so they choose to play the card for "+
              TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" and to use the "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" to "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+". When playing a card for the "+
              TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+", if it contains your event or a Neutral event, then the event text is not played.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0,
              "When using "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" to "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+", you may only add "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in or adjacent to countries where you already have "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+
              ". The USSR wishes to add "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+". This is allowed because they already have "+
              TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Austria"+TEXTEND_COUNTRYNAME+" and "+TEXTBEGIN_COUNTRYNAME+"Yugoslavia"+TEXTEND_COUNTRYNAME+", which are both adjacent to "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+".",
              2, 0, new TutorialCallout[] {
              new TutorialCallout(7, 12),
              new TutorialCallout(2, 14),
              new TutorialCallout(2, 20) }),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "Normally, adding 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" into a country costs 1 "+TEXTBEGIN_KEYWORD+"Operations Point"+TEXTEND_KEYWORD+". However, if your opponent already controls a country, it costs 2 "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" to place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+".", 2, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 12, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
              "Since you control "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+", the USSR uses the 2 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" from "+TEXTBEGIN_CARDNAME+"Indo-Pakistani War"+TEXTEND_CARDNAME+
              " to place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" into "+TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+" and then the Action Round is completed.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, TEXTBEGIN_CARDNAME+"Indo-Pakistani War"+TEXTEND_CARDNAME+
              " was used for the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+", so it will be placed in the discard pile.", 1, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP | TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 20, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 0, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "Now the US gets their first Action Round. You have some good cards, but three of them have events associated with your opponent! When you play these cards for the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" during an Action Round, you also have to allow your opponent to play the associated event. Managing the situation when you have your opponent's cards in hand is a big part of "+TEXTBEGIN_KEYWORD+"Twilight Struggle"+TEXTEND_KEYWORD+".", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "There are currently several areas of concern on the map. One possiblity is to strengthen your position in the Middle East. When you play a card for "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+", you may use those points to Attempt a Coup.  Let's try that now.", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "When you Attempt a Coup, you spend all of the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" on one card to target a Country where your opponent has "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+". The lower the "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" of the Country, the more likely that the Coup Attempt will succeed.", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "When you play your opponent's event, you get to decide if the Event is played before or after you use the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+". In this case, we'll play "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+" and we'll choose to use the "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" first.", 1, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLAY_EVENT_CARD, 108, 0, 
              TEXT_Click+" and Drag the "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+" card from your hand.  Drop it onto the Attempt Coup banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_OPERATIONS_COUP, 108, 0, 
              TEXT_Click+" and Drag the "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+" card from your hand.  Drop it onto the Attempt Coup banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.SELECT_COUP_COUNTRY, 28, 0, 
          "Now we have to choose the target country for the Coup Attempt. "+TEXTBEGIN_COUNTRYNAME+"Syria"+TEXTEND_COUNTRYNAME+" is a good choice since it has a low "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+". Select "+TEXTBEGIN_COUNTRYNAME+"Syria"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 3, new TutorialCallout[] {
          new TutorialCallout(3, 28) }), 
        new TutorialStep(TutorialStepType.TextPopup, 144, 0, 0, 0, "Before you "+TEXTBEGIN_KEYWORD+"Attempt a Coup"+TEXTEND_KEYWORD+", you will be shown a summary of the possible outcomes of the Coup Attempt.", 3, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "The Coup Strength is determined by rolling a six-sided die and adding the card's "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+". ", 3, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "The Coup Defense is double the "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" of the target country. Since "+TEXTBEGIN_COUNTRYNAME+"Syria"+TEXTEND_COUNTRYNAME+" has a "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" of 2, the Coup Defense is 4.", 3, 0, null),        
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "If the Coup Strength is greater than the Coup Defense, the "+TEXTBEGIN_KEYWORD+"Coup Attempt"+TEXTEND_KEYWORD+" is successful and your opponent must remove "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" equal to the difference between those values. If the difference is greater than your opponent's "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+", then the remainder will be added to your "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+".", 3, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 2048, SelectionHint.SELECT_COUP_COUNTRY, 28, 0, "Click the Roll Die Button to initiate the "+TEXTBEGIN_KEYWORD+"Coup Attempt"+TEXTEND_KEYWORD+".", 3, 0, null),             
        new TutorialStep(TutorialStepType.DieRollResult, 0, 4, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 1, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 32, 0, 0, 0, "You rolled a 4 and add 2 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" from "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+" for a total Coup Strength of 6. You have succeeded in your "+TEXTBEGIN_KEYWORD+"Coup Attempt"+TEXTEND_KEYWORD+" since 6 is greater than the Coup Defense of 4. ", 3, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__CLEAR_POPUP, 0, 0, 0, "You succeeded by a margin of 2, but your opponent only has one "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Syria"+TEXTEND_COUNTRYNAME+". The remaining difference is instead used to add your "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" to the country. So "+TEXTBEGIN_COUNTRYNAME+"Syria"+TEXTEND_COUNTRYNAME+" is left with 0 USSR "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" and 1 US "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+".", 3, 0, null),  
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, 
             "Each turn, to avoid a "+TEXTBEGIN_KEYWORD+"Victory Point"+TEXTEND_KEYWORD+
             " penalty, both players must conduct "+TEXTBEGIN_KEYWORD+"Military Operations"+TEXTEND_KEYWORD+
             ". Coups add to your "+TEXTBEGIN_KEYWORD+"Military Operations"+TEXTEND_KEYWORD+" for the turn."+
             " You gain the number of "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" used for the "+
             TEXTBEGIN_KEYWORD+"Coup Attempt"+TEXTEND_KEYWORD+", so you now have 2 "+
             TEXTBEGIN_KEYWORD+"MilOps Points"+TEXTEND_KEYWORD+".", 1, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),            
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, 
             "At the end of the turn, if you have fewer "+TEXTBEGIN_KEYWORD+"Military Operations"+TEXTEND_KEYWORD+
             " than the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+", you will lose the difference in "+
             TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+
             ". So you need to either gain 3 more "+TEXTBEGIN_KEYWORD+"MilOps Points"+TEXTEND_KEYWORD+
             " or lower the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+
             " before the turn ends.", 1, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),            
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 108, 0, "Now that you've finished using the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+
          			" for your Coup Attempt, your opponent gets to play the "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+" Event.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(28, 0) }), 
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION | TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 11, 74, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "3 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" has been added to "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+" by the event, and the USSR now controls a country in Central America.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(1, 74) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, "You used "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+" for the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+
          ", but your opponent played the Event. Since "+TEXTBEGIN_CARDNAME+"Fidel"+TEXTEND_CARDNAME+
          " has an asterisk next to the Event Title, it will be removed from the game.", 1, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLAY_EVENT_CARD, 122, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_OPERATIONS_INFLUENCE, 122, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 9, 0, 0, "", 0, 0, null), 
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 30, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "The USSR gets to play their 2nd Action Round in the turn. Your opponent chooses to play "+TEXTBEGIN_CARDNAME+"Independent Reds"+TEXTEND_CARDNAME+
            " for 2 "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+", placing 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Iran"+TEXTEND_COUNTRYNAME+" and another in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+".", 5, 0, new TutorialCallout[] {
              new TutorialCallout(1, 30), 
              new TutorialCallout(8, 10) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 122, 0, TEXTBEGIN_CARDNAME+"Independent Reds"+TEXTEND_CARDNAME+" is an Event associated with the US, so after the Soviets use the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+", you can take advantage of the Event.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(30, 0) }), 
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY | TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.MATCH_INFLUENCE_COUNTRY, 20, 0, 
             "You can match the USSR "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in any of 5 different countries, but each of those countries currently only has 1 USSR "+
             TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+". Select "+TEXTBEGIN_COUNTRYNAME+"Yugoslavia"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(2, 20) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION | TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY, 11, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP | TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 20, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 0, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 102, 0, 
             "Most scoring in "+TEXTBEGIN_KEYWORD+"Twilight Struggle"+TEXTEND_KEYWORD+" comes from Scoring Cards. You currently have one in your hand: "+TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+
             ". Scoring Cards must be played during the same turn that you draw them.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(20, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "If a Scoring Card is still in your hand after all Action Rounds have been played in a turn, you will immediately lose the game!", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(20, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "When played, "+TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+" gives points to each side based on their strength in the Region shown on the card.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY | TutorialStep.TUTORIAL_STEP_FLAG__BATTLEGROUND, 0, 0, 0, 
             "Strength in a Region is primarily driven by Battleground countries. Battleground countries have a red background behind the country name. Non-battleground countries have a dark background.",
             1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 102, 0, 
             "First, the Scoring Card shows the "+TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+" earned for controlling more countries in the region than your opponent.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(21, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "To qualify for "+TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+", you only need to control at least one country in the Region.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(22, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY | TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0,
             "Currently, the US controls 5 countries in Europe ("+TEXTBEGIN_COUNTRYNAME+"UK"+TEXTEND_COUNTRYNAME+", "+TEXTBEGIN_COUNTRYNAME+"West Germany"+TEXTEND_COUNTRYNAME+", "+
             TEXTBEGIN_COUNTRYNAME+"Italy"+TEXTEND_COUNTRYNAME+", "+TEXTBEGIN_COUNTRYNAME+"Greece"+TEXTEND_COUNTRYNAME+
             ", and "+TEXTBEGIN_COUNTRYNAME+"Turkey"+TEXTEND_COUNTRYNAME+").  So you would qualify for "+TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+" and gain 3 "+
             TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(2, 4), 
              new TutorialCallout(2, 15), 
              new TutorialCallout(2, 12), 
              new TutorialCallout(2, 13), 
              new TutorialCallout(2, 23) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0,
             "The USSR controls 2 countries in Europe ("+TEXTBEGIN_COUNTRYNAME+"East Germany"+TEXTEND_COUNTRYNAME+" and "+TEXTBEGIN_COUNTRYNAME+"Poland"+TEXTEND_COUNTRYNAME+
             ").  So they would also qualify for "+TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+" and gain 3 "+
             TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(2, 16), 
              new TutorialCallout(2, 17) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 102, 0, 
             "To qualify for "+TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+", you need to control more total countries <b>and</b> more Battleground countries in the Region than your opponent does. In addition, you must control at least 1 non-battleground country.",
             2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(23, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY | TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0,
             "The US currently controls more countries in Europe, but you each have 2 Battlegrounds, so neither player has "+
             TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(6, 15), 
              new TutorialCallout(6, 12), 
              new TutorialCallout(2, 16), 
              new TutorialCallout(2, 17) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 102, 0, 
             "To qualify for "+TEXTBEGIN_KEYWORD+"Control"+TEXTEND_KEYWORD+"of a region, you need to control more total countries and control all of the Battleground countries in the Region.",
             2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(24, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "For most Regions, "+TEXTBEGIN_KEYWORD+"Control"+TEXTEND_KEYWORD+" will grant a large number of points. However, Europe is special: if you "+
             TEXTBEGIN_KEYWORD+"Control"+TEXTEND_KEYWORD+" Europe when the Scoring Card is played, you will immediately <b>win</b> the game!", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(24, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Each player is also granted 1 "+TEXTBEGIN_KEYWORD+"Victory Point"+TEXTEND_KEYWORD+
             " for each Battleground country they control. Currently, you control 2 Battlegrounds so you would gain 2 VP along with the 3 points for "+
             TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(25, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Finally, some Regions have Countries that are adjacent to the Superpower countries. Each Country that you control adjacent to the enemy Superpower is worth 1 additional "+
             TEXTBEGIN_KEYWORD+"Victory Point"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(19, 0), 
              new TutorialCallout(26, 0) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY | TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0,
             "In Europe, "+TEXTBEGIN_COUNTRYNAME+"Finland"+TEXTEND_COUNTRYNAME+", "+TEXTBEGIN_COUNTRYNAME+"Poland"+TEXTEND_COUNTRYNAME+", and "+TEXTBEGIN_COUNTRYNAME+"Romania"+TEXTEND_COUNTRYNAME+" are adjacent to the USSR, but you do not currently control any of these.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(3, 7), 
              new TutorialCallout(3, 17), 
              new TutorialCallout(3, 21) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0,
             TEXTBEGIN_COUNTRYNAME+"Canada"+TEXTEND_COUNTRYNAME+" is the only country in Europe adjacent to the US, and the USSR does not control it, so no "+
             TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+" would be awarded for adjacent countries.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(4, 3) }), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID | TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 102, 0, 
             "Adding up your score for the current state of Europe will grant you 5 VP: 3 for "+TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+
             " and 2 more for Battleground countries. The USSR will also gain 5 VP for "+TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+
             " and 2 Battleground countries.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, 
             "The final result of playing Europe Scoring during this Action Round would be even, and the "+TEXTBEGIN_KEYWORD+"Victory Point Track"+TEXTEND_KEYWORD+" would remain at zero.", 2, 0, new TutorialCallout[] {
                new TutorialCallout(11, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Since you have to play "+TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+" during this turn, you want to gain as many points as possible for it, and "+
             TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+" of the Region is the best way to do that. "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+
             " is the last remaining uncontrolled Battleground, so it is the key to "+TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+".", 4, 0, new TutorialCallout[] {
                new TutorialCallout(8, 10) }),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "You could attempt a Coup since your opponent has "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+", but the high "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" (3) in "+
             TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" makes that a risky play. The safest route is to use one of your cards with high "+
             TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" to place enough "+
             TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+
             TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" to control it.", 4, 0, new TutorialCallout[] {
                new TutorialCallout(8, 10) }),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, SelectionHint.PLAY_EVENT_CARD, 127, 0, 
          			TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"US/Japan Mutual Defense Pact"+TEXTEND_CARDNAME+
          			" from your hand.  Drop it onto the "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+" banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_OPERATIONS_INFLUENCE, 127, 0, 
         		TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"US/Japan Mutual Defense Pact"+TEXTEND_CARDNAME+" from your hand.  Drop it onto the "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+" banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 10, 0, 
             "Place 3 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(8, 10) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 10, 0, "Place 2 more "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(8, 10) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 10, 0, "Place 1 more "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(8, 10) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "You now control "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" and qualify for "+TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+
             " in Europe! However, the USSR will have an Action Round to respond before you will have a chance to play "+
             TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+".", 4, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 27, 0, 
             "You still have 1 "+TEXTBEGIN_KEYWORD+"Operations Point"+TEXTEND_KEYWORD+" left from "+
             TEXTBEGIN_CARDNAME+"US/Japan Mutual Defense Pact"+TEXTEND_CARDNAME+
             ". Let's use it in a different Region. Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Lebanon"+TEXTEND_COUNTRYNAME+
             " by "+TEXT_clicking+" on the highlighted country.", 4, 3, new TutorialCallout[] {
              new TutorialCallout(6, 27) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION | TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY, 11, 27, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 0, 19, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION | TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, SelectionHint.PLAY_EVENT_CARD, 109, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_OPERATIONS_COUP, 109, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_COUP_COUNTRY, 10, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DieRollResult, 0, 1, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 1, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 32, 0, 0, 0, "For the USSR 3rd Action Round, your opponent has played "+TEXTBEGIN_CARDNAME+"Vietnam Revolts"+TEXTEND_CARDNAME+" for 2 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" to attempt a Coup in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+".", 3, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__CLEAR_POPUP, 0, 0, 0, "The die roll was a 1, so adding the 2 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" gets a Coup Strength of 3. This is less than the Coup Defense of 6 (double the "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" of 3), so the Coup Attempt has failed!", 3, 0, null),        
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 21, 0, 0, "", 0, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Any Coup Attempt in a Battleground country will automatically lower the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+
             " by 1. Keep a close eye on the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+": if it reaches 1 during your Action Round, you will immediately lose the game!", 3, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),            
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "As "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+" gets lower, more of the map becomes off-limits to Coup and Realigment Attempts. Now that we're at DEFCON 4, Europe is restricted."+
             " You can click on the DEFCON Track at the top of the screen to the see the effects at each "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+".", 1, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),            
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Your opponent's Coup Attempt also granted 2 "+TEXTBEGIN_KEYWORD+"Military Operations Points"+TEXTEND_KEYWORD+". At the end of the turn, each player loses 1 "+TEXTBEGIN_KEYWORD+
             "Victory Point"+TEXTEND_KEYWORD+" for every Mil Op that they are short of the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+".", 1, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),            
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "If the turn ended right now, both players would lose 2 "+TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+
             " since you each have 2 "+TEXTBEGIN_KEYWORD+"MilOps Points"+TEXTEND_KEYWORD+" and the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+" is at 4."+
             " You need to gain some "+TEXTBEGIN_KEYWORD+"MilOps Points"+TEXTEND_KEYWORD+" or else further lower the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+" to avoid this penalty.", 1, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, 
             "Your opponent used "+TEXTBEGIN_CARDNAME+"Vietnam Revolts"+TEXTEND_CARDNAME+" for the "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+
             ". Even though it has an asterisk next to the Event Title, it will be placed in the discard pile since the Event was not played.", 1, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 0, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "It is now your 3rd Action Round. The Soviet coup in "+TEXTBEGIN_COUNTRYNAME+"France"+TEXTEND_COUNTRYNAME+" has failed to break your "+TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+" of the Region. So you can play "+TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+" for a big points reward!", 1, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLAY_SCORING_CARD, 102, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+
          " from your hand.  Drop it onto the Region Score Card banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 80, 0, 0, 0, 
          "Before you confirm the play of a Scoring Card, you may review what the outcome will be.", 3, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
          "You will gain 10 VP: 7 for "+TEXTBEGIN_KEYWORD+"Domination"+TEXTEND_KEYWORD+
          " and another 3 for your Battleground countries. The USSR will gain 5 VP: 3 for "+TEXTBEGIN_KEYWORD+"Presence"+TEXTEND_KEYWORD+" and 2 for Battlegrounds.", 3, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 1024, SelectionHint.PLAY_SCORING_CARD, 102, 0, 
          "Click the Commit Button to the right of the Scoring Summary to finalize your decision.", 3, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "The net difference of 5 VP has moved the "+TEXTBEGIN_KEYWORD+"Victory Point Track"+TEXTEND_KEYWORD+" in your favor. You need just 15 more "+TEXTBEGIN_KEYWORD+
             "Victory Points"+TEXTEND_KEYWORD+" to win the game!", 1, 0, new TutorialCallout[] {
              new TutorialCallout(11, 0) }),            
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLAY_EVENT_CARD, 116, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_PLAY_EVENT, 116, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.CHOOSE_EFFECT, 0, 1, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 20, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 18, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 18, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLACE_INFLUENCE_COUNTRY, 16, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0, 
            "For the USSR 4th Action Round, your opponent has played "+TEXTBEGIN_CARDNAME+"Warsaw Pact Formed"+TEXTEND_CARDNAME+
            " for the Event, placing 2 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Yugoslavia"+TEXTEND_COUNTRYNAME+
            ", 2 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Czechoslovakia"+TEXTEND_COUNTRYNAME+
            ", and 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"East Germany"+TEXTEND_COUNTRYNAME+
            " to solidify its hold on Eastern Europe.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(2, 20),
              new TutorialCallout(2, 18),
              new TutorialCallout(2, 16) }),  
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANY_GAME_OPTION | TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "It is now your 4th Action Round. The third way in which you can use "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" is to Attempt Realignment. For each "+TEXTBEGIN_KEYWORD+"Ops Point"+TEXTEND_KEYWORD+" you spend, you can make one roll to remove "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in a country (provided that country isn't restricted by the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+"). Perhaps the new leader of Cuba might be amenable to some persuasion?", 1, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLAY_EVENT_CARD, 120, 0, 
          		TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Olympic Games"+TEXTEND_CARDNAME+" from your hand.  Drop it onto the Realignment banner that appears after you start to drag.", 4, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_OPERATIONS_REALIGNMENT, 120, 0, 
         		TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Olympic Games"+TEXTEND_CARDNAME+" from your hand.  Drop it onto the Realignment banner that appears after you start to drag.", 4, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, SelectionHint.SELECT_REALIGNMENT_COUNTRY, 74, 0, 
            "Since this card has 2 "+TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+
            ", you get to make 2 Realignment Attempts. Select "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+" for your first attempt by "+TEXT_clicking+" on the highlighted country.", 4, 1, new TutorialCallout[] {
              new TutorialCallout(8, 74) }),
        new TutorialStep(TutorialStepType.TextPopup, 144, 0, 0, 0, "For a Realignment Attempt, each player rolls one six-sided die. Whichever side rolls higher can remove the difference in "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" from the country. Realignments can never add "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" to a country.", 3, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
              "The USSR gets a +1 bonus to its roll because it currently has more "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+
              ". Each player will also get a +1 bonus for each adjacent country that they control. Your Superpower counts for this, so you will get +1 for the US being adjacent to "+
              TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+".", 3, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 2064, SelectionHint.SELECT_REALIGNMENT_COUNTRY, 74, 0, 
              "Click the Roll Die Button to initiate the Realignment Attempt.", 3, 0, null),             
        new TutorialStep(TutorialStepType.DieRollResult, 0, 3, 4, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 2, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 40, 0, 0, 0, 
              "You rolled a 4.  Adding your +1 bonus gives a total of 5. Your opponent rolled a 3. Adding the +1 bonus gives a total of 4. You won the roll by 1, so 1 USSR "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" is removed from "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+".", 3, 0, null), 
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_REALIGNMENT_COUNTRY, 74, 0, 
          "The USSR no longer has control in "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+", but their presence lingers. You still have one more Realignment Attempt remaining. Let's use the second roll against "+
          TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+" to see if we can remove the USSR from the Region. Select "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 4, 0, new TutorialCallout[] {
              new TutorialCallout(8, 74) }),
        new TutorialStep(TutorialStepType.UserAction, 2064, SelectionHint.SELECT_REALIGNMENT_COUNTRY, 74, 0, "Click the Roll Die Button to initiate the Realignment Attempt.", 3, 0, null),             
        new TutorialStep(TutorialStepType.DieRollResult, 0, 2, 5, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 2, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 40, 0, 0, 0, 
              "You rolled a 5.  Adding your +1 bonus gives a total of 6. Your opponent rolled a 2. Adding the +1 bonus gives a total of 3. You won the roll by 3, so the 2 USSR "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" is removed from "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+".", 3, 0, null), 
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, 
             "Success!  All of the Soviet "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" is gone from "+TEXTBEGIN_COUNTRYNAME+"Cuba"+TEXTEND_COUNTRYNAME+
             ". Realignment Attempts are less dramatic than Coups, but can be just as important.", 3, 0, new TutorialCallout[] {
              new TutorialCallout(8, 74) }),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLAY_EVENT_CARD, 106, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_OPERATIONS_INFLUENCE, 106, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 31, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 30, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 29, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 29, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "The USSR has played "+TEXTBEGIN_CARDNAME+"The China Card"+TEXTEND_CARDNAME+" to "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+" in their 5th Action Round.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 106, 0, TEXTBEGIN_CARDNAME+"The China Card"+TEXTEND_CARDNAME+" is a unique card; when played, instead of going to the discard pile it goes to your opponent!  The USSR starts the game with it, and has now chosen to play it.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(31, 0) }),                    
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "This means you now possess "+TEXTBEGIN_CARDNAME+"The China Card"+TEXTEND_CARDNAME+
             ", but it is face down and unavailable for play. At the end of the turn, it will flip face up and you will be able to play it next turn.", 2, 0, null),              
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANY_GAME_OPTION | TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 113, 0, "Soviet plans in the Middle East continue. You hold "+TEXTBEGIN_CARDNAME+"Arab-Israeli War"+TEXTEND_CARDNAME+", a powerful event that could put the US position in the Middle East at risk. Luckily, there's a way to avoid that event.", 2, 0, null),                    
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "The fourth and final way in which you may spend "+TEXTBEGIN_KEYWORD+
            "Operations Points"+TEXTEND_KEYWORD+" is on a Space Race Attempt. If you spend a card's "+
            TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" on the Space Race, the Event is not played.", 2, 0, null),              
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, "You may only make one Space Race Attempt each turn. Your current position on the Space Race Track will determine which cards you may use for a Space Race Attempt.", 1, 0, new TutorialCallout[] {
              new TutorialCallout(12, 0) }),              
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "To advance to the next box on the Space Race Track, you need "+
            "to play a card worth 2 or more "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" and then roll between 1 and 3 on a six-sided die.", 1, 0, new TutorialCallout[] {
              new TutorialCallout(12, 0) }),              
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLAY_EVENT_CARD, 113, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Arab-Israeli War"+TEXTEND_CARDNAME+
          " from your hand.  Drop it onto the Space Race banner that appears after you start to drag.", 4, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_SPACE_RACE, 113, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Arab-Israeli War"+TEXTEND_CARDNAME+
          " from your hand.  Drop it onto the Space Race banner that appears after you start to drag.", 4, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 144, 0, 0, 0, 
          "Before you initiate a Space Race Attempt, you may review the possible outcomes.", 3, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "You must roll between 1 and 3 on a six-sided die to advance on the Space Race Track.", 3, 0, null),               
        new TutorialStep(TutorialStepType.UserAction, 2048, SelectionHint.SELECT_SPACE_RACE, 113, 0, 
            "Click the Roll Die Button to initiate the Space Race Attempt.", 3, 0, null),             
        new TutorialStep(TutorialStepType.DieRollResult, 0, 2, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 4, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 32, 0, 0, 0, 
              "You rolled a 2, so your Space Race Attempt is successful. You advance one box on the Space Race Track and gain the rewards listed on the track. In this case, you gain 2 "+
              TEXTBEGIN_KEYWORD+"Victory Points"+TEXTEND_KEYWORD+".", 3, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__CLEAR_POPUP, 0, 0, 0, 
              "The launch of the first man-made satellite into orbit is a success, and there is no war in the Middle East...  for now.", 3, 0, null), 
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.PLAY_EVENT_CARD, 125, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_OPERATIONS_COUP, 125, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.OpponentAction, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION, SelectionHint.SELECT_COUP_COUNTRY, 30, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.DieRollResult, 0, 5, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 1, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 32, 0, 0, 0, 
              "For the final USSR Action Round in the turn, your opponent has played "+TEXTBEGIN_CARDNAME+"Containment"+TEXTEND_CARDNAME+
              " for 3 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" to attempt a Coup in "+TEXTBEGIN_COUNTRYNAME+"Iran"+TEXTEND_COUNTRYNAME+".", 3, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__CLEAR_POPUP, 0, 0, 0, "The die roll was a 5, so adding the 3 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" gets a Coup Strength of 8. This is greater than the Coup Defense of 4 (double the "+TEXTBEGIN_KEYWORD+"Stability Number"+TEXTEND_KEYWORD+" of 2), so the Coup Attempt was a success!", 3, 0, null),        
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 21, 0, 0, "", 0, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Iran is a Battleground country, so "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+" has degraded to 3.", 3, 0, null),            
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 125, 0, 
             TEXTBEGIN_CARDNAME+"Containment"+TEXTEND_CARDNAME+" is a strong US Event, but it is best when played early in the turn. The Soviets have greatly minimized this card by holding it until their final Action Round in the turn. It is removed from the game because it's Event was played, but you will only benefit from the effect for one Action Round.", 2, 0, null),            
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANY_GAME_OPTION | TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
              "This is your last Action Round before the end of the turn. You have two 1 "+TEXTBEGIN_KEYWORD+"Ops Point"+TEXTEND_KEYWORD+
              " cards remaining in your hand. Playing one of them this Action Round will be worth 2 "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" due to "+
              TEXTBEGIN_CARDNAME+"Containment"+TEXTEND_CARDNAME+".", 1, 0, null), 
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 118, 0, 
              TEXTBEGIN_CARDNAME+"Captured Nazi Scientist"+TEXTEND_CARDNAME+" is a Neutral Event that will advance you one space on the Space Race Track.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 112, 0, 
              TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+" is a USSR event. It will give your opponent control of Romania if you play it for the "+
              TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(32, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY_ID, 0, 112, 0, 
              TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+" has an Asterisk, so it will be removed from the game if the Event is played. Sometimes it is better to accept the outcome of the Event just so your opponent has fewer cards in the Draw Pile during the later turns.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(35, 0) }),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, 0, 0, 0, 
              "Let's play "+TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+", but this time we'll see an example of how to allow your opponent to play the Event first and then you can decide how to use the "+
              TEXTBEGIN_KEYWORD+"Operations Points"+TEXTEND_KEYWORD+" afterwards.", 1, 0, null),
        new TutorialStep(TutorialStepType.UserAction, TutorialStep.TUTORIAL_STEP_FLAG__UNMAGNIFY, SelectionHint.PLAY_EVENT_CARD, 112, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+
          " from your hand.  Drop it onto the Trigger Event banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT, 112, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+
          " from your hand.  Drop it onto the Trigger Event banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 21, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
              "The USSR has gained control of Romania. Now you may use the "+TEXTBEGIN_KEYWORD+"Ops Points"+TEXTEND_KEYWORD+" from "+TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+".", 2, 0, new TutorialCallout[] {
              new TutorialCallout(3, 21) }),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.PLAY_EVENT_CARD_REVEALED, 112, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+
          " again.  Drop it onto the "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+" banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.SELECT_OPERATIONS_INFLUENCE, 112, 0, 
          TEXT_Click+" and Drag "+TEXTBEGIN_CARDNAME+"Romanian Abdication"+TEXTEND_CARDNAME+
          " again.  Drop it onto the "+TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+" banner that appears after you start to drag.", 2, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION, 0, 0, 0, 
              TEXTBEGIN_COUNTRYNAME+"Thailand"+TEXTEND_COUNTRYNAME+" is a Battleground country in South East Asia. It is usually a key country in the fight for Asia. You aren't allowed to "+
              TEXTBEGIN_KEYWORD+"Place Influence"+TEXTEND_KEYWORD+" there now because you don't have "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in an adjacent country. Let's do something about that.", 2, 5, new TutorialCallout[] {
              new TutorialCallout(7, 39) }),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 41, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Malaysia"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(3, 41) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION, 11, 41, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
              "You now have "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" adjacent to "+TEXTBEGIN_COUNTRYNAME+"Thailand"+TEXTEND_COUNTRYNAME+
              ", but you still aren't allowed to place Influence there because you weren't adjacent at the start of this action. Instead, let's spread out into South East Asia.", 2, 0, null),
        new TutorialStep(TutorialStepType.UserAction, 0, SelectionHint.OPERATIONS_INFLUENCE_COUNTRY, 43, 0, "Place 1 "+TEXTBEGIN_KEYWORD+"Influence"+TEXTEND_KEYWORD+" in "+TEXTBEGIN_COUNTRYNAME+"Indonesia"+TEXTEND_COUNTRYNAME+" by "+TEXT_clicking+" on the highlighted country.", 2, 0, new TutorialCallout[] {
              new TutorialCallout(2, 43) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM, 6, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION | TutorialStep.TUTORIAL_STEP_FLAG__MAGNIFY, 11, 43, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, TutorialStep.TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET, 0, 0, 0, "Your Action Round is over and so is the first turn of the game.", 1, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 22, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "At the end of turn, "+TEXTBEGIN_KEYWORD+"Military Operations"+TEXTEND_KEYWORD+" is checked against the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+
             ". Your opponent has sufficient "+TEXTBEGIN_KEYWORD+"Military Operations Points"+TEXTEND_KEYWORD+", but you only gained 2 "+TEXTBEGIN_KEYWORD+"MilOps Points"+TEXTEND_KEYWORD+
             " this turn and the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+" is at 3. So you lose 1 "+TEXTBEGIN_KEYWORD+"Victory Point"+TEXTEND_KEYWORD+" at the end of the turn.", 3, 0, new TutorialCallout[] {
              new TutorialCallout(10, 0) }),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 18, 0, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.Wait, TutorialStep.TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP, 0, 23, 0, "", 0, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "We've begun Turn 2. At the beginning of every turn, the "+TEXTBEGIN_KEYWORD+"DEFCON Status"+TEXTEND_KEYWORD+" improves by 1.", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "Each player draws enough cards to have 8 cards in hand. You had 1 card held from last turn, so you drew 7 new cards. Also, "+TEXTBEGIN_CARDNAME+"The China Card"+TEXTEND_CARDNAME+
             " has flipped over and is now available for you to play.", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "So you have 9 cards available to you this turn. You will choose one of them for your Headline Event and you will need 6 of them for your Action Rounds. You should have 2 cards left at the end of the turn (although some Events can add or remove cards from your hand).", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, 
             "There are only 6 cards left in the draw pile, so the discard pile will be reshuffled after those cards are drawn during the start of Turn 3. "+TEXTBEGIN_CARDNAME+"Europe Scoring"+TEXTEND_CARDNAME+
             " was played last turn, so you know that "+TEXTBEGIN_CARDNAME+"Asia Scoring"+TEXTEND_CARDNAME+" and "+TEXTBEGIN_CARDNAME+"Middle East Scoring"+TEXTEND_CARDNAME+" will both appear either this turn or next.", 1, 0, null),
        new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, "This ends the "+TEXTBEGIN_KEYWORD+"Twilight Struggle Overview Tutorial"+
            TEXTEND_KEYWORD+". You may play on from this position. Try to see what you can do to address the expanding Soviet presence in the Middle East, or spread your own influence in Asia. "+
            "The world is your stage and the stakes couldn't be higher. Good Luck, Mr. or Madame President!", 1, 0, null)
    };
}
