/*
 * Sets up the main menu: it hides the FAQ button and shows the version string through the
 * AutoTypeTMP typing effect, and the exit button quits the application.
 */
using UnityEngine;
using TMPro;
using Random = System.Random;
using System;

public class UI_MainMenu : MonoBehaviour{
	public GameObject m_QuitGameButton;
	public GameObject m_FaqButton;
	public TMP_Text m_versionText;

	void Start()
	{
		if (m_FaqButton != null)
		{
			m_FaqButton.SetActive(false); // switch to MoreGames button
		}

		if(m_versionText != null)
		{
			m_versionText.enabled = true;
			m_versionText.text = VersionManager.instance.GetVersionTextString();
			// The version text must be set first, since its value is handed to AutoTypeTMP, which
			// must be on the same object.
			m_versionText.GetComponent<AutoTypeTMP>().SetMessage(m_versionText.text);
		}
	}
		
	public void OnExitButtonPress(){
		Application.Quit();
	}

	public void OnFaqPressed()
	{
	}

	public void OnMoreGamesEnter()
	{
	}

	public void OnMoreGamesExit()
	{
	}

}
