/*
 * Moves between the game's screens, each a scene loaded by name. The front end screens form a
 * stack: PushScene opens a screen over the current one, PopScene goes back, GoToScene starts the
 * stack afresh at a screen. LoadIntoGameScreen leaves the front end for the game screen, and
 * GoToFrontEndScreens comes back to s_onStartScreen. The key given with a move names why it is
 * made and is logged. Lives on the persistent "/ScreenManager" object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenManager : MonoBehaviour
{
	public enum SceneNameRefs
	{
		MainMenu,
		OfflineResume,
		OnlineLobby,
		ConnectingScreen,
		ViewAndJoinGame,
		Achievements,
		OnlineCreateGame,
		OnlineFindGame,
		QuickMatch
	}

	static readonly string[] k_SceneNames = { "MainMenuScreen", "OfflineGameListScreen", "OnlineLobbyScreen", "ConnectingScreen", "ViewAndJoinGameScreen", "AchievementsScreen",
		"OnlineCreateGame", "OnlineFindGame", "QuickMatchScreen" };
	const string k_GameSceneName = "GameScreen";

	public static ScreenManager instance;
	public static SceneNameRefs s_onStartScreen = SceneNameRefs.MainMenu;

	private List<SceneNameRefs> m_SceneStack = new List<SceneNameRefs>();

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	public void PushScene(SceneNameRefs scene, string transitionKey)
	{
		m_SceneStack.Add(scene);
		LoadScene(k_SceneNames[(int)scene], transitionKey);
	}

	public void PopScene(string transitionKey)
	{
		if (m_SceneStack.Count > 0)
		{
			m_SceneStack.RemoveAt(m_SceneStack.Count - 1);
		}
		SceneNameRefs scene = (m_SceneStack.Count > 0) ? m_SceneStack[m_SceneStack.Count - 1] : SceneNameRefs.MainMenu;
		LoadScene(k_SceneNames[(int)scene], transitionKey);
	}

	public void GoToScene(SceneNameRefs scene, string transitionKey)
	{
		m_SceneStack.Clear();
		PushScene(scene, transitionKey);
	}

	public void GoToFrontEndScreens()
	{
		GoToScene(s_onStartScreen, "FrontEnd");
	}

	public void LoadIntoGameScreen()
	{
		m_SceneStack.Clear();
		LoadScene(k_GameSceneName, "Game");
	}

	void LoadScene(string sceneName, string transitionKey)
	{
		Debug.Log("ScreenManager: " + sceneName + " (" + transitionKey + ")");
		SceneManager.LoadScene(sceneName);
	}
}
