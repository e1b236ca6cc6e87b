/*
 * Popup that shows the DEFCON track and both sides' military operations markers, themed for the
 * local player's superpower. ActivatePopup reads the current level and ops from the game world,
 * redraws, plays the DEFCON sound and shows the check button. Pressing check asks the popup
 * manager to clear the popup, and DismissPopup hides the button and the popup.
 */
using UnityEngine;

public class DetailsPopup_Defcon : Popup_Base {
    /// <summary>
    /// One track space, with separate markers for USSR only, USA only, and both sides on it.
    /// </summary>
    [System.Serializable]
    public struct MilOpsSpace
    {
        public GameObject USSR;
        public GameObject USA;
        public GameObject Both;
    } 

    

    public MilOpsSpace[]  m_milOpsSpaces;
    public GameObject[]   m_defconTrack;
    public GameObject     m_USSR_Display;
    public GameObject     m_USA_Display;
    
    [SerializeField]
    GameObject            m_ActionButton_Check = null;

    public override void ActivatePopup()
    {
        TwilightStruggle ts_script = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

        UpdateDisplay(ts_script.m_GameWorld.m_DefconLevel, ts_script.m_GameWorld.m_MilitaryOps[(int)EPlayer.USSR], ts_script.m_GameWorld.m_MilitaryOps[(int)EPlayer.US], ts_script);
        ts_script.m_musicHandler.PlaySoundEffect(SoundEffects.DefconChange);
        ShowPopupButtons();
        gameObject.SetActive(true);
    }
    public override void DismissPopup()
    {
        HidePopupButtons();
        gameObject.SetActive(false);
    }
    public void HidePopupButtons() {
        if (m_ActionButton_Check != null) {
            m_ActionButton_Check.SetActive(false);
        }
    }
    public void ShowPopupButtons() {
        if (m_ActionButton_Check != null) {
            m_ActionButton_Check.SetActive(true);
        }
    }

    override public void OnActionButtonCheck()
    {
        m_PopupManager.SetPopup(EPopups.NONE);
    }
    
    public void UpdateDisplay(int defcon, int USSROps, int USOps, TwilightStruggle ts)
    {
        // Only one of the two superpower-themed displays is shown, chosen by the local player's
        // side.
        bool localPlayerUS = (ts.m_GameWorld.GetSuperpowerFromPlayerID(ts.GetLocalPlayerIndex()) == EPlayer.US);

        if (m_USSR_Display != null) {
            m_USSR_Display.SetActive(!localPlayerUS);
        }
        if (m_USA_Display != null) {
            m_USA_Display.SetActive(localPlayerUS);
        }

        // Spaces before the last show a marker only for an exact ops count, while the last space
        // also takes any higher count. For example, with six spaces (last is 5), USOps 7 and
        // USSROps 2 light USA on space 5 and USSR on space 2.
        int lastSpace = m_milOpsSpaces.Length-1;

        for (int n = 0; n < lastSpace; n++) {
            if (m_milOpsSpaces[n].Both != null) {
                m_milOpsSpaces[n].Both.SetActive(n == USOps && n == USSROps);
            }
            if (m_milOpsSpaces[n].USA != null) {
                m_milOpsSpaces[n].USA.SetActive(n == USOps && n != USSROps);
            }
            if (m_milOpsSpaces[n].USSR != null) {
                m_milOpsSpaces[n].USSR.SetActive(n != USOps && n == USSROps);
            }
        }
        if (m_milOpsSpaces[lastSpace].Both != null) {
            m_milOpsSpaces[lastSpace].Both.SetActive(USOps >= lastSpace && USSROps >= lastSpace);
        }
        if (m_milOpsSpaces[lastSpace].USA != null) {
            m_milOpsSpaces[lastSpace].USA.SetActive(USOps >= lastSpace && USSROps < lastSpace);
        }
        if (m_milOpsSpaces[lastSpace].USSR != null) {
            m_milOpsSpaces[lastSpace].USSR.SetActive(USOps < lastSpace && USSROps >= lastSpace);
        }            
        
        // Track entries count down from DEFCON 5: entry 0 lights for level 5, and entry 4 lights
        // for level 1.
        for (int n = 0; n < m_defconTrack.Length; n++) {
            if (m_defconTrack[n] != null) {
                m_defconTrack[n].SetActive(defcon == (5-n));
            }
        }
    }
}
