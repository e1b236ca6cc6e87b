/*
 * Shows die results either as one centre die tinted blue for US or red otherwise, or as a blue and
 * a red die side by side, with an optional message line.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionPopup_DieRoll : Popup_Base
{
    public GameObject           m_blueDie;
    public GameObject           m_redDie;
    public GameObject           m_centerDie;
    public Color                m_colorBlue;
    public Color                m_colorRed;
    public Sprite[]             m_dieSprites;
    public GameObject           m_messageObj;
    public Text                 m_message;

	public void DisplaySingle(int dieResult, bool bIsUSA, string message)
	{
        m_blueDie.SetActive(false);
        m_redDie.SetActive(false);
        m_centerDie.SetActive(true);
        
		// Only results 1 to 6 change the image, mapping to sprite indices 0 to 5; other values
		// keep the previous sprite and colour.
		if(dieResult > 0 && dieResult < 7)
		{
			Image image = m_centerDie.GetComponent<Image>();
			image.color = bIsUSA ? m_colorBlue : m_colorRed;
			image.sprite = m_dieSprites[dieResult-1];
		}

        // An empty message hides the message object; message must not be null.
        if(message.Length > 0)
        {
            m_messageObj.SetActive(true);
            m_message.text = message;
        }
        else
        {
            m_messageObj.SetActive(false);
        }
	}
    
	public void DisplayDouble(int dieResultUS, int dieResultUSSR, string message)
	{
        m_blueDie.SetActive(true);
        m_redDie.SetActive(true);
        m_centerDie.SetActive(false);

		// Each die is checked on its own, so an out-of-range value keeps that die's old sprite.
		if(dieResultUS > 0 && dieResultUS < 7)
		{
			m_blueDie.GetComponent<Image>().sprite = m_dieSprites[dieResultUS-1];
		}
		if(dieResultUSSR > 0 && dieResultUSSR < 7)
		{
			m_redDie.GetComponent<Image>().sprite = m_dieSprites[dieResultUSSR-1];
		}

        if(message.Length > 0)
        {
            m_messageObj.SetActive(true);
            m_message.text = message;
        }
        else
        {
            m_messageObj.SetActive(false);
        }
	}
}
