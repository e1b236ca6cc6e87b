using UnityEngine;
using TMPro;
public class HotseatOverlay : MonoBehaviour
{
    public GameObject m_HotseatBase;
    public Avatar_UI  m_HotseatAvatar;
    public TMP_Text m_HotseatName;
    public ColorBySuperPower m_HotseatColorizer;

    public GameObject m_USSRPhasingPlayerBase;
    public TMP_Text m_USSR_TurnText;
    public TMP_Text m_USSR_RoundText;
    public TMP_Text m_USSR_RoundsRemainingText;
    public GameObject m_USSR_PhasingPlayerNode;
    public TMP_Text m_USSR_VPLeaderText;
    public TMP_Text m_USSR_VPText;

    public GameObject m_USAPhasingPlayerBase;
    public TMP_Text m_USA_TurnText;
    public TMP_Text m_USA_RoundText;
    public TMP_Text m_USA_RoundsRemainingText;
    public GameObject m_USA_PhasingPlayerNode;
    public TMP_Text m_USA_VPLeaderText;
    public TMP_Text m_USA_VPText;

    void Start(){}

    // Update is called once per frame
    void Update() {}

    public void SetIsVisible(bool bVisible)
    {
        m_HotseatBase.SetActive(bVisible);
    }
    public void SetData(string name, int avatarIndex, bool bIsUSA)
    {
        TwilightStruggle m_twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        m_HotseatName.text = name;
        m_HotseatAvatar.SetAvatar(avatarIndex);
        m_HotseatColorizer.Colorize(bIsUSA);

        bool bIsPhasingPlayerIsUSA = bIsUSA;
        if (m_twilightStruggle.m_GameWorld.m_PhasingPlayer == 2)
        {
            bIsPhasingPlayerIsUSA = true;
        }
        else if (m_twilightStruggle.m_GameWorld.m_PhasingPlayer == 1)
        {
            bIsPhasingPlayerIsUSA = false;
        }

        if ( bIsPhasingPlayerIsUSA )
        {
            m_USAPhasingPlayerBase.SetActive(true);
            m_USSRPhasingPlayerBase.SetActive(false);
            m_USA_TurnText.text = "TURN " + ( (m_twilightStruggle.m_GameWorld.m_Turn < 1) ? 1 : m_twilightStruggle.m_GameWorld.m_Turn ).ToString();
            if (m_twilightStruggle.m_GameWorld.m_Turn < 1)
            {
                m_USA_RoundText.text = "SETUP";
            }
            else
            {
                m_USA_RoundText.text = ((m_twilightStruggle.m_GameWorld.m_ActionRound > 0) ? "ROUND " + m_twilightStruggle.m_GameWorld.m_ActionRound.ToString() : "HEADLINE");
            }
            m_USA_PhasingPlayerNode.SetActive(bIsPhasingPlayerIsUSA == bIsUSA);
            if ( m_twilightStruggle.m_GameWorld.m_VPTrack == 0 )
            {
                m_USA_VPLeaderText.text = "";
                m_USA_VPText.text = "";
            }
            else 
            {
                m_USA_VPLeaderText.text = (m_twilightStruggle.m_GameWorld.m_VPTrack > 0 ? "USA LEADS" : "USSR LEADS");
                m_USA_VPText.text = Mathf.Abs(m_twilightStruggle.m_GameWorld.m_VPTrack).ToString() + " VICTORY POINT" + ((Mathf.Abs(m_twilightStruggle.m_GameWorld.m_VPTrack) > 1) ? "S" : "");
            }
        }
        else
        {
            m_USSRPhasingPlayerBase.SetActive(true);
            m_USAPhasingPlayerBase.SetActive(false);
            m_USSR_TurnText.text = "TURN " + ( (m_twilightStruggle.m_GameWorld.m_Turn < 1) ? 1 : m_twilightStruggle.m_GameWorld.m_Turn ).ToString();
            if (m_twilightStruggle.m_GameWorld.m_Turn < 1)
            {
                m_USSR_RoundText.text = "SETUP";
            }
            else 
            {
                m_USSR_RoundText.text = ((m_twilightStruggle.m_GameWorld.m_ActionRound > 0) ? "ROUND " + m_twilightStruggle.m_GameWorld.m_ActionRound.ToString() : "HEADLINE");
            }
            m_USSR_PhasingPlayerNode.SetActive(bIsPhasingPlayerIsUSA == bIsUSA);
            if ( m_twilightStruggle.m_GameWorld.m_VPTrack == 0 )
            {
                m_USSR_VPLeaderText.text = "";
                m_USSR_VPText.text = "";
            }
            else 
            {
                m_USSR_VPLeaderText.text = (m_twilightStruggle.m_GameWorld.m_VPTrack > 0 ? "USA LEADS" : "USSR LEADS");
                m_USSR_VPText.text = Mathf.Abs(m_twilightStruggle.m_GameWorld.m_VPTrack).ToString() + " VICTORY POINT" + ((Mathf.Abs(m_twilightStruggle.m_GameWorld.m_VPTrack) > 1) ? "S" : "");
            }
        }
    }
}
