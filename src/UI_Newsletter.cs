/*
 * Runs the newsletter signup panel. OnEnterMenu clears the toggles, the input and the popup. The
 * signup button checks the email and the agreement toggles, sends the request and shows a popup.
 * Closing that popup pops the scene only after a successful send.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Newsletter : UnityEngine.MonoBehaviour
{
	public TMP_InputField m_inputField;
	public Button m_newsletterSignupButton;
	public Toggle[] m_newsletterToggles;

	public GameObject m_popupBase;
	public TextMeshProUGUI m_popupTitle;
	public TextMeshProUGUI m_popupMessage;
	public TextMeshProUGUI m_popupButtonText;

	/// <summary>
	/// SetPopup sets this. It is true only after a send, so closing an error popup leaves the user
	/// on the panel.
	/// </summary>
	private bool m_bPopOnPopupClose = false;


	public void OnEnterMenu()
	{
		for (int i = 0; i < m_newsletterToggles.Length; ++i)
		{
			if (m_newsletterToggles[i] != null)
			{
				m_newsletterToggles[i].isOn = false;
			}
		}

		if (m_popupBase != null)
		{
			m_popupBase.SetActive(false);
		}
		m_bPopOnPopupClose = false;

		if (m_inputField != null)
		{
			m_inputField.text = string.Empty;
		}
	}

	public void OnExitMenu(bool bUnderPopup)
	{
	}

	public void OnNewsletterButtonPressed()
	{
		// Only requires an "@" anywhere in the text; for example, "a@" passes.
		if (!m_inputField.text.Contains("@"))
		{
			SetPopup("Please enter a valid e-mail address.", "Error", "Back", false);
			return; // stay on panel
		}
		
		// Every non-null toggle must be on. The first unchecked one stops the signup.
		for (int i = 0; i < m_newsletterToggles.Length; ++i)
		{
			if (m_newsletterToggles[i] != null && !m_newsletterToggles[i].isOn)
			{
				SetPopup("You must agree to the Terms of Service and Privace Policy.", "Error", "Back", false);
				return; // stay on panel
			}
		}

		// Sends the entered address with a second argument of 0.
		TwilightLib.NetworkConnectNewsletter(m_inputField.text, 0);

		SetPopup("Newsletter request sent.", "Done", "Close", true);
	}

	public void OnPopupClose()
	{
		if (m_bPopOnPopupClose)
		{
			ScreenManager.instance.PopScene("");
		}
	}

	private void SetPopup(string message, string title, string buttonText, bool bCloseScrenOnClose)
	{

		if (m_popupMessage != null)
		{
			m_popupMessage.text = message;
		}
		if (m_popupTitle != null)
		{
			m_popupTitle.text = title;
		}
		if (m_popupButtonText != null)
		{
			m_popupButtonText.text = buttonText;
		}
		if (m_popupBase != null)
		{
			m_popupBase.SetActive(true);
		}
		m_bPopOnPopupClose = bCloseScrenOnClose;
	}
}
