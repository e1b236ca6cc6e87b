/*
 * Avatar toggle built on Avatar_UI. SetupButton locks the toggle when the manager reports the
 * avatar unavailable for the faction. OnClick passes the index on to the parent screen given
 * through SetParent. The avatar is released when the button is disabled or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarButton : Avatar_UI
{
    public GameObject m_lockImageUSSR;
    public GameObject m_lockImageUSA;
    public Image m_avatarImage;
    public Toggle m_avatarButton;
    private UI_AvatarSelect m_parentScreen;

    private void Start()
    {
        // ReleaseAvatar runs while m_image still points to the old image, then m_image is switched
        // to m_avatarImage before Init.
        if( m_image != null )
        {
            ReleaseAvatar();
            m_image = m_avatarImage;            
        }
        Init();
    }

    public void SetParent( UI_AvatarSelect parent )
    {
        m_parentScreen = parent;
    }

    public void SetupButton(bool bIsFactionUSA)
    {
        // If either lock object is unassigned, nothing changes, not even interactable.
        if(m_lockImageUSSR!=null && m_lockImageUSA!=null)
        {
            if (!m_manager.IsAvatarAvailable((uint)GetIndex(), bIsFactionUSA))
            {
                // When the avatar is unavailable, bIsFactionUSA true shows the USSR lock and false
                // shows the USA lock.
                m_lockImageUSSR.SetActive(bIsFactionUSA);
                m_lockImageUSA.SetActive(!bIsFactionUSA);
                m_avatarButton.interactable = false;
            }
            else
            {
                m_lockImageUSSR.SetActive(false);
                m_lockImageUSA.SetActive(false);
                m_avatarButton.interactable = true;
            }
        }
    }

    public void OnClick()
    {
        // SetParent must have been called before the toggle turns on. Turning it off sends
        // nothing.
        if (m_avatarButton.isOn)
        {      
            m_parentScreen.OnAvatarClicked(GetIndex());
        }
    }

    private void OnDisable()
    {
        ReleaseAvatar();
    }

    private void OnDestroy()
    {
        ReleaseAvatar();
    }
}
