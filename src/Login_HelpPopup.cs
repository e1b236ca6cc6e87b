/*
 * Opens the help popup on OnClick and hides it on ClosePopup.
 */
using UnityEngine;

public class Login_HelpPopup : MonoBehaviour 
{
	public GameObject m_helpPopup;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

	void OnClick()
	{
		m_helpPopup.SetActive( true );
	}

	public void ClosePopup()
	{
		m_helpPopup.SetActive( false );
	}
}
