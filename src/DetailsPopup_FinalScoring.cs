/*
 * Fills the final scoring popup with region scores and a total fetched from the native game
 * library. UpdateDisplay shows the local player's themed display and pins a 256-byte buffer for
 * TwilightLib to write a GameFinalScoreState into. It then marshals the state and colours each
 * region panel and the total by the side that leads. The pinned handle is freed on both paths of
 * the fetch.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using TMPro;

public class DetailsPopup_FinalScoring : Popup_Base {

    [System.Serializable]
    public struct FinalScorePanel {
        public TextMeshProUGUI  regionScore;
        public ScorePanel       scorePanel;
        public UnityEngine.UI.Image background;
        public GameObject       iconUSSR;
        public GameObject       iconUSA;
    };

    /// <summary>
    /// Byte size of the pinned buffer given to the native call; the buffer must hold the marshalled
    /// final score state.
    /// </summary>
    public const int k_maxDataSize = 256;

    public GameObject             m_USSR_Display;
    public GameObject             m_USA_Display;    

    public Color                  m_colorUSSR;
    public Color                  m_colorUSA;
    public Color                  m_colorNeutral;

    /// <summary>
    /// One panel per region; UpdateDisplay uses entries 0 to 5.
    /// </summary>
    public FinalScorePanel[]      m_scorePanels;

    public GameObject             m_ChinaCardUSSR;
    public GameObject             m_ChinaCardUSA;
    public TextMeshProUGUI        m_finalScoreUSSR;
    public TextMeshProUGUI        m_finalScoreUSA;
    public TextMeshProUGUI        m_finalScore;
    public UnityEngine.UI.Image         m_finalScoreBackground;    

    public void UpdateDisplay(TwilightStruggle ts) {

        bool localPlayerUS = (ts.m_GameWorld.GetSuperpowerFromPlayerID(ts.GetLocalPlayerIndex()) == EPlayer.US);

        if (m_USSR_Display != null) {
            m_USSR_Display.SetActive(!localPlayerUS);
        }
        if (m_USA_Display != null) {
            m_USA_Display.SetActive(localPlayerUS);
        }        

        var managedDataBuffer = new byte[k_maxDataSize];
        var dataHandle = GCHandle.Alloc(managedDataBuffer, GCHandleType.Pinned);
        var dataPointer = dataHandle.AddrOfPinnedObject();

        // A zero return means there is no data: the handle is freed and the panels keep their
        // previous contents.
        if (TwilightLib.GetGameFinalScoreState(true, dataPointer, k_maxDataSize) == 0) {
            dataHandle.Free();
        }
        else {
            GameData.GameFinalScoreState data = (GameData.GameFinalScoreState) Marshal.PtrToStructure(dataPointer, typeof(GameData.GameFinalScoreState));
 
            int ussrTotal = 0;
            int usaTotal = 0;
            for (int region = 0; region < 6; region++) {
                m_scorePanels[region].scorePanel.UpdateBarsNormal(data.region[region]);
                // A positive value means USA leads the region; a negative value means USSR leads.
                // For example, USA 3 and USSR 7 give -4, which is shown as "04" in the USSR colour
                // and adds 4 to the USSR total.
                int scoreVal = data.region[region].region_victory_points_usa - data.region[region].region_victory_points_ussr;
                // A tie shows "00" in black on the neutral colour, with neither icon.
                if (scoreVal == 0) {
                    m_scorePanels[region].background.color = m_colorNeutral;
                    m_scorePanels[region].regionScore.color = Color.black;
                    m_scorePanels[region].regionScore.text = "00";
                    m_scorePanels[region].iconUSSR.SetActive(false);
                    m_scorePanels[region].iconUSA.SetActive(false);
                }
                else if (scoreVal < 0) {
                    m_scorePanels[region].background.color = m_colorUSSR;
                    m_scorePanels[region].regionScore.color = Color.white;
                    // D2 pads to two digits, so 4 becomes "04"; the sign is dropped, and the
                    // colour and icon show which side leads.
                    m_scorePanels[region].regionScore.text = (scoreVal * -1).ToString("D2");
                    m_scorePanels[region].iconUSA.SetActive(false);
                    m_scorePanels[region].iconUSSR.SetActive(true);  
                    ussrTotal += (scoreVal * -1);                  
                }
                else {
                    m_scorePanels[region].background.color = m_colorUSA;
                    m_scorePanels[region].regionScore.color = Color.white;
                    m_scorePanels[region].regionScore.text = scoreVal.ToString("D2");
                    m_scorePanels[region].iconUSA.SetActive(true);
                    m_scorePanels[region].iconUSSR.SetActive(false); 
                    usaTotal += scoreVal;                   
                }
            }

            // A china_card value of -1 shows the USSR icon and 1 shows the USA icon, and the same
            // value is added to the total below.
            m_ChinaCardUSSR.SetActive(data.china_card == -1);
            m_ChinaCardUSA.SetActive(data.china_card == 1);                      
            m_finalScoreUSSR.text = ussrTotal.ToString("D2");
            m_finalScoreUSA.text = usaTotal.ToString("D2");
            
            // The total is the USA total minus the USSR total plus the China card value. For
            // example, 5 - 9 + (-1) = -5, which is shown as "05" on the USSR colour.
            int total = usaTotal - ussrTotal + data.china_card;
            if (total == 0) {
                m_finalScore.color = Color.black;
                m_finalScore.text = "00";
                m_finalScoreBackground.color = m_colorNeutral;
            }
            else if (total < 0) {
                m_finalScore.color = Color.white;
                m_finalScore.text = (total * -1).ToString("D2");
                m_finalScoreBackground.color = m_colorUSSR;
            }
            else {
                m_finalScore.color = Color.white;
                m_finalScore.text = total.ToString("D2");
                m_finalScoreBackground.color = m_colorUSA;
            }
            dataHandle.Free();            
        }
        
    }   
}
