/*
 * Runs the login screen. Entering the menu restores the saved email, and the password too when
 * "remember" was on. Tab and Shift+Tab move focus between input fields. Submit validates the
 * input, hands the credentials to Network and pushes the connecting screen. Leaving the menu
 * stores the settings, so the restore on the next entry reads the values saved at the last exit.
 */
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


public class UI_Login : MonoBehaviour{
	public TMP_InputField m_emailPrompt;
	public TMP_InputField m_passwordPrompt;


	// Checkbox that says "Remember Password"
	public UnityEngine.UI.Toggle m_rememberPasswordCheckBox;
	public GameObject m_connectionPopup;
	public GameObject m_connectionPopupBackButton;
	public TMP_Text m_connectionPopupMessage;

	private EventSystem m_system;

	void Start()
	{
		// Captured once here; Update reads it every frame.
		m_system = EventSystem.current;

		if (m_connectionPopup != null)
		{
			m_connectionPopup.SetActive(false);
		}
		if (m_connectionPopupBackButton != null)
		{
			m_connectionPopupBackButton.SetActive(false);
		}
	}

	void Update()
	{
		// Tab moves focus down and Shift+Tab moves it up, following the Selectable navigation
		// links. Only a target with an input field receives the simulated click that focuses it.
		if (Input.GetKeyDown(KeyCode.Tab) && m_system.currentSelectedGameObject != null)
		{
			UnityEngine.UI.Selectable next = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ?
			m_system.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable>().FindSelectableOnUp() :
			m_system.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable>().FindSelectableOnDown();
			if (next != null)
			{
				TMP_InputField inputField = next.GetComponent<TMP_InputField>();
				if (inputField != null)
				{
					inputField.OnPointerClick(new PointerEventData(m_system));
				}
			}
		}
	}

	public void OnEnterMenu()
	{
 		RetreiveSettings();
		if (m_connectionPopup != null)
		{
			m_connectionPopup.SetActive(false);
		}
		if (m_connectionPopupBackButton != null)
		{
			m_connectionPopupBackButton.SetActive(false);
		}

		// Logs in again automatically only when "remember" is on and a network session was paused.
		// The flag is cleared on the next line, so this happens at most once per pause.
		if(m_rememberPasswordCheckBox.isOn && Network.m_bPausedDuringNetworkSession)
		{
			Submit();
		}
		Network.m_bPausedDuringNetworkSession = false;
	}

	public void OnExitMenu(bool bUnderPopup)
	{
		StoreSettings();
		if (m_connectionPopup != null)
		{
			m_connectionPopup.SetActive(false);
		}
		if (m_connectionPopupBackButton != null)
		{
			m_connectionPopupBackButton.SetActive(false);
		}
	}

	public void OnClickLoginButton()
	{
		Submit();
	}
	public void OnClickForgotPasswordButton()
	{
		// The loaded language code is appended so the reset page can match it.
		Application.OpenURL("http://accounts.gamestudio.example/reset_password.php?lang=" + SmartLocalization.LanguageManager.Instance.LoadedLanguage);
	}

	private void RetreiveSettings()
	{
		// Stored as an int: nonzero means on.
		bool bRememberPassword = PlayerPrefs.GetInt("Login_RememberPassword", 0) != 0;
		if (m_rememberPasswordCheckBox != null)
		{
			m_rememberPasswordCheckBox.isOn = bRememberPassword;
		}
		m_emailPrompt.text = PlayerPrefs.GetString("Login_LastUsername", "");
		if (m_passwordPrompt != null)
		{
			m_passwordPrompt.text = "";
			// A FormatException means the stored text is not Base64, and a CryptographicException
			// means it could not be decrypted. Either way the field keeps the empty text set
			// above.
			try
			{
				// Kept encrypted for this user of the machine (see StoreSettings); one kept in plain text, or by another user, is not restored.
				m_passwordPrompt.text = bRememberPassword ? Encoding.UTF8.GetString(ProtectedData.Unprotect(System.Convert.FromBase64String(PlayerPrefs.GetString("Login_LastPassword", "")), null, DataProtectionScope.CurrentUser)) : "";
			}
			catch (System.FormatException)
			{
			}
			catch (CryptographicException)
			{
			}
		}
	}

	private void StoreSettings()
	{
		PlayerPrefs.SetString("Login_LastUsername", m_emailPrompt.text);
		if (m_passwordPrompt != null)
		{
			bool bRememberPassword = false;
			if (m_rememberPasswordCheckBox != null)
			{
				bRememberPassword = m_rememberPasswordCheckBox.isOn;
			}
			// When "remember" is off, any previously stored password is overwritten with an empty
			// string.
			PlayerPrefs.SetString("Login_LastPassword", bRememberPassword ? System.Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(m_passwordPrompt.text), null, DataProtectionScope.CurrentUser)) : "");
			PlayerPrefs.SetInt("Login_RememberPassword", bRememberPassword ? 1 : 0);
		}
	}

	private void Submit()
	{
		if (ValidatedAccountInput())
		{
			Network.SetLogin(m_emailPrompt.text, m_passwordPrompt.text);
			ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ConnectingScreen, "Login_Connecting");
		}
	}


	/// <summary>
	/// Checks only that both fields are non-empty. On failure it shows the popup with its back
	/// button and stops the submit.
	/// </summary>
	private bool ValidatedAccountInput()
	{
		if(string.IsNullOrEmpty(m_emailPrompt.text))
		{
			m_connectionPopupMessage.text = "Please enter a valid e-mail address.";
			m_connectionPopup.SetActive(true);
			m_connectionPopupBackButton.SetActive(true);
			return false;
		}

		if(string.IsNullOrEmpty(m_passwordPrompt.text))
		{
			m_connectionPopupMessage.text = "Please enter a password.";
			m_connectionPopup.SetActive(true);
			m_connectionPopupBackButton.SetActive(true);
			return false;
		}

		return true;
	}
}
