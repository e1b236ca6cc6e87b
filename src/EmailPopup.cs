/*
 * Shows the popup object when OnClick runs and hides it again through ClosePopup.
 */
using UnityEngine;

public class EmailPopup : MonoBehaviour
{
	public GameObject m_emailPopup;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnClick()
	{
		m_emailPopup.SetActive(true);	
	}

	public void ClosePopup()
	{
		m_emailPopup.SetActive(false);		
	}
}
