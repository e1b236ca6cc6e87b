/*
 * Plays a scripted tutorial game. StartGame hands the engine the script of one step table
 * (TutorialSteps1, TutorialSteps2): the deck order, the player's set-up, the AI's choices and the
 * die results, and starts the tutorial game with the profile's player as the US against the AI.
 * The game screen then creates a Tutorial and walks the shown steps (text popups, player actions,
 * waits and the AI actions it waits for) with Start, Advance and Backup, while UpdateGameOptions
 * leaves the player only the option the current step asks for.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class Tutorial
{
	public enum ECalloutType
	{
		ECALLOUT_COUNTRY_ARROW_UP			= 1,
		ECALLOUT_COUNTRY_ARROW_DOWN_RIGHT	= 8,
		ECALLOUT_INTERFACE					= 10,
	}

	// the same numbers as GameOverType, which the game over popup reports
	public enum TUTORIAL_GAME_END_TYPE
	{
		GAME_ENDED_BY_REACHING_AMERICAN_20	= (int)GameOverType.VictoryPoints,
		GAME_ENDED_BY_DOMINATING_EUROPE		= (int)GameOverType.EuropeControl,
		GAME_ENDED_BY_FINAL_SCORING			= (int)GameOverType.FinalScoring,
		GAME_ENDED_BY_DEFCON				= (int)GameOverType.DEFCON,
		GAME_ENDED_BY_CUBAN_MISSILE_CRISIS	= (int)GameOverType.CubanMissileCrisis,
		GAME_ENDED_BY_NUCLEAR_WAR			= (int)GameOverType.Wargames,
		GAME_ENDED_BY_FORFEIT				= (int)GameOverType.Forfeit,
	}

	// children of the country callout prefab, from ECALLOUT_COUNTRY_ARROW_UP to ECALLOUT_COUNTRY_ARROW_DOWN_RIGHT
	public static string[] m_TutorialCalloutCountryArrowNames =
	{
		"ArrowUp", "ArrowDown", "ArrowLeft", "ArrowRight", "ArrowUpLeft", "ArrowUpRight", "ArrowDownLeft", "ArrowDownRight"
	};

	private static TutorialStep[][] s_Tutorials = { TutorialSteps1.m_TutorialSteps, TutorialSteps2.m_TutorialSteps };

	// text panel placements a step picks by number; 0 keeps the game's default panel
	private static TutorialPanelLayout[] s_PanelLayouts =
	{
		null,
		new TutorialPanelLayout(0.5f, 0.5f, 0.5f, 0.5f, 0.0f, 0.0f, 700.0f, 320.0f),		// centre
		new TutorialPanelLayout(0.5f, 1.0f, 0.5f, 1.0f, 0.0f, -140.0f, 800.0f, 220.0f),		// top
		new TutorialPanelLayout(1.0f, 0.5f, 1.0f, 0.5f, -270.0f, 0.0f, 500.0f, 320.0f),		// right, beside the popups
		new TutorialPanelLayout(0.5f, 0.0f, 0.5f, 0.0f, 0.0f, 240.0f, 800.0f, 220.0f),		// above the hand
		new TutorialPanelLayout(0.0f, 0.5f, 0.0f, 0.5f, 270.0f, 0.0f, 500.0f, 320.0f),		// left
	};

	private static int s_TutorialIndex;

	private TutorialStep[] m_Steps;
	private int m_CurrentStep;

	public static void StartGame(int tutorialIndex, ProfileManager.OfflineProfileEntry profile)
	{
		s_TutorialIndex = tutorialIndex;

		List<TutorialAIStep> setupSteps = new List<TutorialAIStep>();
		List<TutorialAIStep> aiSteps = new List<TutorialAIStep>();
		List<ushort> drawDeckOrder = new List<ushort>();
		List<byte> dieResults = new List<byte>();

		foreach (TutorialStep step in s_Tutorials[tutorialIndex])
		{
			TutorialAIStep option = new TutorialAIStep();
			option.selection_hint = step.m_SelectionHint;
			option.selection_id = step.m_SelectionID;
			option.selection_data = step.m_SelectionData;

			switch (step.m_StepType)
			{
				case TutorialStepType.SetupAction:
					setupSteps.Add(option);
					break;

				case TutorialStepType.OpponentAction:
					aiSteps.Add(option);
					break;

				case TutorialStepType.DrawCardFromDeck:
					drawDeckOrder.Add(step.m_SelectionID);
					break;

				case TutorialStepType.DieRollResult:
					dieResults.Add((byte)step.m_SelectionHint);
					if (step.m_SelectionID != 0)
					{
						dieResults.Add((byte)step.m_SelectionID);
					}
					break;
			}
		}

		GameParameters gameParams = new GameParameters();
		gameParams.scenario = 0;
		gameParams.chooseSidesMethod = (int)EChooseSidesMethod.CREATORUS;		// standard sides: the first player is the US
		gameParams.additionalInfluence = 0;
		gameParams.additionalCardFlags = 0u;

		AppPlayerData[] playerData = new AppPlayerData[2];
		playerData[0].name = profile.name;
		playerData[0].id = 123;
		playerData[0].userAvatars = new ushort[] { (ushort)profile.avatarIndex_USSR, (ushort)profile.avatarIndex_USA };
		playerData[0].userRatings = new ushort[2];
		playerData[0].playerType = 0;			// PLAYER_TYPE_LOCAL

		playerData[1].name = "AI Player";
		playerData[1].id = 456;
		playerData[1].userAvatars = new ushort[] { 1, 2 };
		playerData[1].userRatings = new ushort[2];
		playerData[1].playerType = 2;			// PLAYER_TYPE_AI

		GCHandle handle = GCHandle.Alloc(gameParams, GCHandleType.Pinned);
		TwilightLib.StartTutorial(handle.AddrOfPinnedObject(), 2, playerData, (uint)new System.Random().Next(),
			setupSteps.Count, setupSteps.ToArray(),
			aiSteps.Count, aiSteps.ToArray(),
			drawDeckOrder.Count, drawDeckOrder.ToArray(),
			dieResults.Count, dieResults.ToArray());
		handle.Free();
	}

	public void Start()
	{
		m_Steps = s_Tutorials[s_TutorialIndex];
		m_CurrentStep = FindShownStep(0, 1);
	}

	public void Advance()
	{
		m_CurrentStep = FindShownStep(m_CurrentStep + 1, 1);
	}

	public void Backup()
	{
		int previous_step = FindShownStep(m_CurrentStep - 1, -1);
		if (previous_step >= 0)
		{
			m_CurrentStep = previous_step;
		}
	}

	// the first step from index on, going in direction, that the player goes through
	private int FindShownStep(int index, int direction)
	{
		while ((index >= 0) && (index < m_Steps.Length) && !m_Steps[index].IsShownStep())
		{
			index += direction;
		}
		return index;
	}

	public bool IsCompleted()
	{
		return m_CurrentStep >= m_Steps.Length;
	}

	public TutorialStep GetCurrentStep()
	{
		return m_Steps[m_CurrentStep];
	}

	public TutorialPanelLayout GetTutorialPanelLayout()
	{
		return s_PanelLayouts[GetCurrentStep().m_PanelLayout];
	}

	public void UpdateGameOptions()
	{
		if (IsCompleted())
		{
			GameOptions.UnhideAllOptions();
			return;
		}

		TutorialStep current_step = GetCurrentStep();
		if (current_step.m_StepType == TutorialStepType.UserAction)
		{
			GameOptions.HideAllOtherOptions(current_step.m_SelectionHint, current_step.m_SelectionID);
		}
		else
		{
			GameOptions.HideAllOptions();
		}
	}
}
