/*
 * Keeps a single scene-loading object alive across scene changes and offers one method per screen,
 * each loading that screen by name. Awake keeps the first instance and destroys later copies,
 * while the static fields are shared by all instances. Every screen except the main menu replaces
 * the loaded scene; the main menu is added alongside it.
 */
using UnityEngine;

//!
//! ScreenTransitions
//!
//! Persistent object that loads the game's screens
//!
public class ScreenTransitions : MonoBehaviour
{
    public static ScreenTransitions m_ScreenTransitionObject;

    public static string s_shortFilename = string.Empty;
    public static string s_fullFilename = string.Empty;
    public static bool s_bLoadOfflineFile = false;

    /// <summary>
    /// The first instance marks itself to survive scene loads and becomes the shared reference. Any
    /// later one, such as a copy in a reloaded scene, destroys its own game object.
    /// </summary>
    void Awake()
    {
        if (m_ScreenTransitionObject == null)
        {
            DontDestroyOnLoad(gameObject);
            m_ScreenTransitionObject = this;
        }
        else if (m_ScreenTransitionObject != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    //------------------------------------------------------------------------
    // Game Routines
    //------------------------------------------------------------------------
    public void GoToStartScreen()
    {
        Application.LoadLevel("StartScreen");
    }

    public void GoToLoginScreen()
    {
        Application.LoadLevel("LoginScreen");
    }

    public void GoToMainMenuScreen()
    {
        // An additive load keeps the current scene's objects loaded alongside the main menu.
        Application.LoadLevelAdditive("MainMenuScreen");
    }

    public void GoToOfflineGameListScreen()
    {
        Application.LoadLevel("OfflineGameListScreen");
    }

    public void GoToOfflineCreateGameScreen()
    {
        Application.LoadLevel("OfflineCreateGameScreen");
    }

    public void GoToOnlineLobbyScreen()
    {
        Application.LoadLevel("OnlineLobbyScreen");
    }

    public void GoToOnlineGameListScreen()
    {
        Application.LoadLevel("OnlineGameList");
    }

    public void GoToOnlineCreateGameScreen()
    {
        Application.LoadLevel("OnlineCreateGame");
    }

    public void GoToOnlineFindGameScreen()
    {
        Application.LoadLevel("OnlineFindGame");
    }
}
