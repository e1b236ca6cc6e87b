/*
 * Runs a two-sided avatar picker. OnEnterMenu fills the two main avatar buttons either from the
 * server profile, when connected, or from an offline profile entry. A coroutine then builds one
 * slot button per avatar index inside the scroll content and hides the loading screen. Slot clicks
 * go to OnAvatarClicked, which changes whichever main button m_bIsSelectingUSA points at, while
 * m_selectedAvatar tracks the lit slot. OnBack writes both indices back, by sending them to the
 * server or by saving the offline profile. OnExitMenu destroys the slots so the next entry
 * rebuilds them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_AvatarSelect : UI_NetworkBase
{
    public GameObject       m_playerNamePopup = null;
    public TMP_InputField   m_playerNameInput = null;
    public GameObject       m_playerNameButton = null;

    public GameObject       m_LoadingScreen = null;

    public TMP_Text			m_playerName = null;

	public AvatarButton     m_mainAvatarUSSR = null;
	public AvatarButton     m_mainAvatarUSA = null;
	public AudioSource      m_toggleAudio = null;
	
	public GameObject   	m_avatarSlotPrefab = null;
	public Transform    	m_contentContainer = null;

    public UnityEngine.UI.ScrollRect m_scrollView = null;

    public TMP_Text         m_localPlayerName = null;
    public TMP_Text         m_localPlayerRating = null;

    public GameObject[]     m_OnlineOnlyObjects = null;

    private AvatarManager                   m_manager = null;
	private List<AvatarButton> 				m_buttons = null;
	/// <summary>
	/// Avatar index starting at 1. The slot for index n sits at m_buttons[n - 1].
	/// </summary>
	private int             		        m_selectedAvatar = 0;
	private bool							m_bIsSelectingUSA = false;

    private ProfileManager                  m_offlineProfileManager = null;
    /// <summary>
    /// When null, OnEnterMenu falls back to the manager's current profile. OnBack clears it so a
    /// later entry does not edit a stale profile unless SetProfile is called again.
    /// </summary>
    private ProfileManager.OfflineProfileEntry m_currentProfile = null;


    // Use this for initialization
    void Start()
    {
		m_buttons = new List<AvatarButton> ();
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnEnterMenu()
    {
        m_LoadingScreen.SetActive(true);

        if (m_offlineProfileManager == null)
        {
            m_offlineProfileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
        }

        // Start also creates the list, but this guard covers OnEnterMenu running while it is still
        // null.
        if (m_buttons == null)
        {
            m_buttons = new List<AvatarButton>();
        }

        if (m_manager == null)
        {
            m_manager = GameObject.Find("/ScreenManager").GetComponent<AvatarManager>();
        }

        m_bIsSelectingUSA = false;

        if (Network.m_Network.m_bConnectedToServer)
        {
            // input profile into the network avatar button.
            if (m_localPlayerProfile.userAvatar0 == 0)
            {
                m_localPlayerProfile.userAvatar0 = 1;
            }

            if (m_localPlayerProfile.userAvatar1 == 0)
            {
                m_localPlayerProfile.userAvatar1 = 2;
            }


            m_playerName.text = m_localPlayerProfile.displayName;
            // Selection always begins on the USSR side, matching m_bIsSelectingUSA being false and
            // the toggle states set below.
            m_selectedAvatar = m_localPlayerProfile.userAvatar0;

            m_mainAvatarUSSR.SetAvatar(m_localPlayerProfile.userAvatar0);
            m_mainAvatarUSA.SetAvatar(m_localPlayerProfile.userAvatar1);



            foreach (GameObject obj in m_OnlineOnlyObjects)
            {
                obj.SetActive(true);
            }

            // Online, the name comes from the server profile and cannot be edited here.
            m_playerNameButton.SetActive(false);
            m_localPlayerName.text = m_localPlayerProfile.displayName;
            m_localPlayerRating.text = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
        }
        else
        {
            if (m_currentProfile == null)
            {
                Debug.Log("No profile set in avatar select, getting current from manager.");
                m_currentProfile = m_offlineProfileManager.GetCurrentProfile();
            }

            if (m_currentProfile.avatarIndex_USSR == 0)
            {
                m_currentProfile.avatarIndex_USSR = 1;
            }

            if (m_currentProfile.avatarIndex_USA == 0)
            {
                m_currentProfile.avatarIndex_USA = 2;
            }


            m_playerName.text = m_currentProfile.name;
            m_selectedAvatar = (int)m_currentProfile.avatarIndex_USSR;

            m_mainAvatarUSSR.SetAvatar((int)m_currentProfile.avatarIndex_USSR);
            m_mainAvatarUSA.SetAvatar((int)m_currentProfile.avatarIndex_USA);

            foreach (GameObject obj in m_OnlineOnlyObjects)
            {
                obj.SetActive(false);
            }

            m_playerNameButton.SetActive(true);
        }

        // Sets the main toggles so OnMainAvatarPressed's state checks start from a consistent
        // "USSR active" pair.
        m_mainAvatarUSSR.m_avatarButton.isOn = true;
        m_mainAvatarUSA.m_avatarButton.isOn = false;

		// The loading screen stays up until this coroutine has built the slots.
		StartCoroutine (CreateAvatarButtons ());
	}

    public void OnExitMenu(bool bUnderPopup)
    {
        // Slots are destroyed on exit and rebuilt on every entry, so m_buttons always matches the
        // current manager count.
        for (int i = 0; i < m_buttons.Count; i++)
        {
            GameObject.Destroy(m_buttons[i].gameObject);
        }

        m_buttons.Clear();
    }
	
	IEnumerator CreateAvatarButtons()
	{
		// add from 1, 0 is invalid.
		for (int i = 1; i < m_manager.Count (); i++)
		{
			GameObject slot = GameObject.Instantiate<GameObject>(m_avatarSlotPrefab);
			
			AvatarButton avatarSlotButton = slot.GetComponent<AvatarButton>();
			avatarSlotButton.SetAvatar(i);
			avatarSlotButton.SetParent(this);
			
			m_buttons.Add(avatarSlotButton);
			
			slot.transform.SetParent(m_contentContainer);
			slot.transform.localScale = Vector3.one;
			// Reparenting can leave a non-zero z, which is reset here. x and y are kept.
			slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, 0);
        }

        // Lights only the slot matching m_selectedAvatar, using the USSR setup.
        SetAvatarButtons(false);

        m_LoadingScreen.SetActive(false);

        // All work finishes in one frame. The coroutine just ends here.
        yield break;
	}
	
	public void OnBack()
	{
        if (Network.m_Network.m_bConnectedToServer)
        {
            // Send packet to set your local avatars for both sides
            Network.SendLocalAvatarIndex((uint)m_mainAvatarUSSR.GetIndex(), (uint)m_mainAvatarUSA.GetIndex());

            // Updates the cached profile immediately, then asks for a fresh copy.
            m_localPlayerProfile.userAvatar0 = (ushort)m_mainAvatarUSSR.GetIndex();
            m_localPlayerProfile.userAvatar1 = (ushort)m_mainAvatarUSA.GetIndex();

            RequestLocalPlayerProfile(null);

        }
        else
        {
            // Update offline profile.
            m_currentProfile.name = m_playerName.text;
            // The name saved here is whatever OnChangeNamePopupConfirm last put into m_playerName.
            m_currentProfile.avatarIndex_USSR = (uint)m_mainAvatarUSSR.GetIndex();
            m_currentProfile.avatarIndex_USA = (uint)m_mainAvatarUSA.GetIndex();

            m_offlineProfileManager.Save();

            m_currentProfile = null;

        }
    }

    public void OnChangeNameButtonPressed()
    {
        m_playerNamePopup.SetActive(true);
        m_playerNameInput.text = m_playerName.text;
    }

    public void OnChangeNamePopupConfirm()
    {
        // Empty input leaves the current name unchanged.
        if (!string.IsNullOrEmpty(m_playerNameInput.text))
        {
            m_playerName.text = m_playerNameInput.text;
        }

        m_playerNamePopup.SetActive(false);
    }

    public void SetProfile(ProfileManager.OfflineProfileEntry profile)
    {
        m_currentProfile = profile;
        Debug.Log("Setting profile to edit in avatar select, name: " + profile.name);
    }

	public void OnAvatarClicked(int avatarIndex)
	{
		// Clicking the already-selected slot forces its toggle back on, so a selection can't be
		// cleared. For example, if 3 is selected and 3 is clicked, m_buttons[2] stays on.
		if (avatarIndex == m_selectedAvatar)
		{
			m_buttons[m_selectedAvatar - 1].m_avatarButton.isOn = true;
			return;
		}
		
		// Turns off the previously lit slot before the main avatar for the active side changes.
		m_buttons[m_selectedAvatar - 1].m_avatarButton.isOn = false;
        m_selectedAvatar = avatarIndex;
        if (m_bIsSelectingUSA)
        {
            m_mainAvatarUSA.SetAvatar(avatarIndex);
        }
        else
        {
            m_mainAvatarUSSR.SetAvatar(avatarIndex);
        }
        

        m_toggleAudio.Play();
	}

    /// <summary>
    /// Runs after a main toggle has already flipped. A branch fires only when the toggle pair
    /// disagrees with m_bIsSelectingUSA. For example, if the flag is false and USA is now on while
    /// USSR is off, the second branch sets the flag to true. Pressing the already-active side
    /// matches neither branch.
    /// </summary>
    public void OnMainAvatarPressed()
    {
        // USSR to USA
        if (m_mainAvatarUSSR.m_avatarButton.isOn && !m_mainAvatarUSA.m_avatarButton.isOn && m_bIsSelectingUSA)
        {
            m_toggleAudio.Play();

            m_bIsSelectingUSA = false;
            // The slot list is relit from the index now shown on the newly active main button.
            m_selectedAvatar = m_mainAvatarUSSR.GetIndex();

            SetAvatarButtons(m_bIsSelectingUSA);
            
        }
        // USA to USSR
        else if (!m_mainAvatarUSSR.m_avatarButton.isOn && m_mainAvatarUSA.m_avatarButton.isOn && !m_bIsSelectingUSA)
        {
            m_toggleAudio.Play();

            m_bIsSelectingUSA = true;
            m_selectedAvatar = m_mainAvatarUSA.GetIndex();

            SetAvatarButtons(m_bIsSelectingUSA);
        }
    }

    private void SetAvatarButtons(bool bIsUSA)
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            m_buttons[i].SetupButton(bIsUSA);
            // Converts list position to avatar index. Position 0 is avatar 1.
            m_buttons[i].m_avatarButton.isOn = ((i + 1) == m_selectedAvatar);
        }
    }

    protected override void NetworkStart()
    {
        
    }

    protected override void NetworkOnDestroy()
    {
        
    }
}
