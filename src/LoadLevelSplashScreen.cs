/*
 * The loading screen of a scene. In the game scene it starts the game (TwilightStruggle.Initialize)
 * and stays up, showing the progress the rules engine reports while it replays the game, until
 * every load condition is marked; the game screen holds back its own checks until then. In the
 * start up scene it loads m_SceneToLoad once the logo has played (TriggerSceneActivation).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevelSplashScreen : MonoBehaviour
{
	public enum LoadScreenDisplayType
	{
		eInGame
	}

	public enum LoadSequenceConditions
	{
		eGameSimulationFinished
	}

	public static LoadLevelSplashScreen instance;

	public string m_SceneToLoad;
	public GameObject[] m_Displays = new GameObject[0];
	public Image m_ProgressBar;

	private bool[] m_ConditionsMet = new bool[System.Enum.GetValues(typeof(LoadSequenceConditions)).Length];

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		GameObject game = GameObject.Find("/TwilightStruggle");
		if (game != null)
		{
			game.GetComponent<TwilightStruggle>().Initialize();
		}
	}

	public bool IsLoadSequenceComplete()
	{
		return System.Array.IndexOf(m_ConditionsMet, false) < 0;
	}

	public void MarkLoadComplete(LoadSequenceConditions condition)
	{
		m_ConditionsMet[(int)condition] = true;
		if (IsLoadSequenceComplete())
		{
			foreach (GameObject display in m_Displays)
			{
				display.SetActive(false);
			}
		}
	}

	public void SetProgressDisplay(float progress, LoadScreenDisplayType displayType)
	{
		m_Displays[(int)displayType].SetActive(true);
		m_ProgressBar.fillAmount = progress;
	}

	public void TriggerSceneActivation()
	{
		SceneManager.LoadScene(m_SceneToLoad);
	}
}
