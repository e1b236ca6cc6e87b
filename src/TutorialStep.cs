/*
 * One step of a scripted tutorial. The option it names (selection hint and id, plus data for the
 * engine) is what the player must pick in a UserAction step, what the AI picks in an
 * OpponentAction step, and what the engine places in a SetupAction step; a DrawCardFromDeck step
 * names a card instance id and a DieRollResult step one or two die results (hint then id). Wait
 * steps name the popup, animation locator or destination they wait for. The text, panel layout,
 * map region and callouts are what the screen shows for the step.
 */
public class TutorialStep
{
	public enum FLAGS : uint
	{
		EAT_INTERFACE_CONTROLS_WHILE_WAITING	= TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP,
	}

	public const uint TUTORIAL_STEP_FLAG__CLEAR_POPUP				= 0x00000008;
	public const uint TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION		= 0x00001000;
	public const uint TUTORIAL_STEP_FLAG__WAIT_FOR_ANIM				= 0x00002000;
	public const uint TUTORIAL_STEP_FLAG__WAIT_FOR_POPUP			= 0x00004000;
	public const uint TUTORIAL_STEP_FLAG__WAIT_FOR_ANY_GAME_OPTION	= 0x00008000;
	public const uint TUTORIAL_STEP_FLAG__WAIT_FOR_DESTINATION		= 0x00010000;
	public const uint TUTORIAL_STEP_FLAG__CAN_LEAVE					= 0x00040000;
	public const uint TUTORIAL_STEP_FLAG__MAGNIFY					= 0x00080000;
	public const uint TUTORIAL_STEP_FLAG__MAGNIFY_ID				= 0x00100000;
	public const uint TUTORIAL_STEP_FLAG__UNMAGNIFY					= 0x00200000;
	public const uint TUTORIAL_STEP_FLAG__REGION_MAP_ANIMATION		= 0x00400000;
	public const uint TUTORIAL_STEP_FLAG__MAP_ANIMATION_RESET		= 0x00800000;
	public const uint TUTORIAL_STEP_FLAG__BATTLEGROUND				= 0x02000000;

	public TutorialStepType m_StepType;
	public uint m_StepFlags;
	public ushort m_SelectionHint;
	public ushort m_SelectionID;
	public uint m_SelectionData;
	public string m_TutorialText;
	public int m_PanelLayout;
	public int m_AutoAnimateRegionMap;
	public TutorialCallout[] m_Callouts;

	public TutorialStep(TutorialStepType stepType, uint stepFlags, uint selectionHint, int selectionID, int selectionData = 0, string text = "", int panelLayout = 0, int autoAnimateRegionMap = 0, TutorialCallout[] callouts = null)
	{
		m_StepType = stepType;
		m_StepFlags = stepFlags;
		m_SelectionHint = (ushort)selectionHint;
		m_SelectionID = (ushort)selectionID;
		m_SelectionData = (uint)selectionData;
		m_TutorialText = text;
		m_PanelLayout = panelLayout;
		m_AutoAnimateRegionMap = autoAnimateRegionMap;
		m_Callouts = callouts;
	}

	public bool IsWaitForAIAction()
	{
		return (m_StepFlags & TUTORIAL_STEP_FLAG__WAIT_FOR_AI_ACTION) != 0;
	}

	// the steps the player goes through; the others only script the engine
	public bool IsShownStep()
	{
		switch (m_StepType)
		{
			case TutorialStepType.TextPopup:
			case TutorialStepType.UserAction:
			case TutorialStepType.Wait:
				return true;

			case TutorialStepType.OpponentAction:
				return IsWaitForAIAction();
		}
		return false;
	}
}
