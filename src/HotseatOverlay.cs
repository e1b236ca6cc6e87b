/*
 * Shows the hotseat handoff screen: the incoming player's name, avatar and side colours, plus one
 * of two summary panels, chosen by the phasing player, with turn, round and victory-point lead.
 * SetData reads the turn state from the TwilightStruggle root object's game world on each call, so
 * it reflects the world at that moment; SetIsVisible only toggles the overlay's base object.
 */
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
    /// <summary>
    /// Both panels hold the same text fields and only one is active, so only the fields of the
    /// chosen panel are written.
    /// </summary>
    public void SetData(string name, int avatarIndex, bool bIsUSA)
    {
        TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        m_HotseatName.text = name;
        m_HotseatAvatar.SetAvatar(avatarIndex);
        m_HotseatColorizer.Colorize(bIsUSA);

        // Falls back to the incoming player's side when the phasing value matches neither
        // superpower.
        bool bPhasingPlayerIsUSA = bIsUSA;
        if (twilightStruggle.m_GameWorld.m_PhasingPlayer == (int)ETwilightEnums.ESuperpower.SUPERPOWER_US)
        {
            bPhasingPlayerIsUSA = true;
        }
        else if (twilightStruggle.m_GameWorld.m_PhasingPlayer == (int)ETwilightEnums.ESuperpower.SUPERPOWER_SOVIET)
        {
            bPhasingPlayerIsUSA = false;
        }

        if ( bPhasingPlayerIsUSA )
        {
            m_USAPhasingPlayerBase.SetActive(true);
            m_USSRPhasingPlayerBase.SetActive(false);
            // Turns below 1 are shown as "TURN 1" with the round text "SETUP".
            m_USA_TurnText.text = "TURN " + ( (twilightStruggle.m_GameWorld.m_Turn < 1) ? 1 : twilightStruggle.m_GameWorld.m_Turn ).ToString();
            if (twilightStruggle.m_GameWorld.m_Turn < 1)
            {
                m_USA_RoundText.text = "SETUP";
            }
            else
            {
                // Action round 0 means the headline phase; later rounds show their number.
                m_USA_RoundText.text = ((twilightStruggle.m_GameWorld.m_ActionRound > 0) ? "ROUND " + twilightStruggle.m_GameWorld.m_ActionRound.ToString() : "HEADLINE");
            }
            // The phasing marker is shown only when the player taking the seat is also the phasing
            // player.
            m_USA_PhasingPlayerNode.SetActive(bPhasingPlayerIsUSA == bIsUSA);
            // A VP track of 0 leaves both lead lines blank.
            if ( twilightStruggle.m_GameWorld.m_VPTrack == 0 )
            {
                m_USA_VPLeaderText.text = "";
                m_USA_VPText.text = "";
            }
            else 
            {
                // Positive values mean a US lead and negative values a USSR lead; for example, -3
                // gives "USSR LEADS" and "3 VICTORY POINTS", while 1 stays singular.
                m_USA_VPLeaderText.text = (twilightStruggle.m_GameWorld.m_VPTrack > 0 ? "USA LEADS" : "USSR LEADS");
                m_USA_VPText.text = Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack).ToString() + " VICTORY POINT" + ((Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack) > 1) ? "S" : "");
            }
        }
        else
        {
            m_USSRPhasingPlayerBase.SetActive(true);
            m_USAPhasingPlayerBase.SetActive(false);
            // Mirrors the US panel logic with the USSR panel's fields.
            m_USSR_TurnText.text = "TURN " + ( (twilightStruggle.m_GameWorld.m_Turn < 1) ? 1 : twilightStruggle.m_GameWorld.m_Turn ).ToString();
            if (twilightStruggle.m_GameWorld.m_Turn < 1)
            {
                m_USSR_RoundText.text = "SETUP";
            }
            else 
            {
                m_USSR_RoundText.text = ((twilightStruggle.m_GameWorld.m_ActionRound > 0) ? "ROUND " + twilightStruggle.m_GameWorld.m_ActionRound.ToString() : "HEADLINE");
            }
            m_USSR_PhasingPlayerNode.SetActive(bPhasingPlayerIsUSA == bIsUSA);
            if ( twilightStruggle.m_GameWorld.m_VPTrack == 0 )
            {
                m_USSR_VPLeaderText.text = "";
                m_USSR_VPText.text = "";
            }
            else 
            {
                m_USSR_VPLeaderText.text = (twilightStruggle.m_GameWorld.m_VPTrack > 0 ? "USA LEADS" : "USSR LEADS");
                m_USSR_VPText.text = Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack).ToString() + " VICTORY POINT" + ((Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack) > 1) ? "S" : "");
            }
        }
    }
}
