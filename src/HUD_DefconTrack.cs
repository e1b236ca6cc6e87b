/*
 * Drives the DEFCON and military-operations track on the HUD from the game world's current values.
 * Nothing is redrawn until SetNeedsUpdate raises the dirty flag; the next Update then sizes the
 * per-cell colour caches, finds the TwilightStruggle root object and pushes DEFCON and both sides'
 * military-ops counts into the setters. SetDefconLevel must run before the two military-ops
 * setters, because they read m_CurrentDefconLevel to mark the cells the local player still needs.
 * The flag is cleared only after a full pass, so a missing game object or world makes every later
 * frame retry.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using VoxelBusters.EssentialKit;

public class HUD_DefconTrack : MonoBehaviour
{
    public Color       m_GridLitUSSR;
    public Color       m_GridUnlitUSSR;
    public Color       m_GridLitUS;
    public Color       m_GridUnlitUS;

    /// <summary>
    /// One marker per DEFCON level, where index 0 stands for level 1; at most one of them is active
    /// at a time.
    /// </summary>
    public GameObject[] m_DefconLevel;

    public GameObject[] m_MilOpsGridUSSR;
    public GameObject[] m_MilOpsGridUS;

    /// <summary>
    /// Colour for the local player's unfilled cells below the current DEFCON level, assigned once
    /// in Awake.
    /// </summary>
    private Color m_ColorRequiredDefcon;
    private int m_CurrentDefconLevel;
    private int m_CurrentMilOpsUSSR;
    private int m_CurrentMilOpsUS;
    private Color[] m_ColorMilOpsUSSR;
    private Color[] m_ColorMilOpsUS;
    /// <summary>
    /// Starts true so the first frame draws the track without an outside call.
    /// </summary>
    private bool m_bNeedsUpdate = true;

    void Awake()
    {
        m_ColorRequiredDefcon = new Color32(255, 200, 0, 255);

        // Starting at 0 means a world DEFCON of 0 is treated as unchanged, and the markers keep
        // whatever state the scene gave them.
        m_CurrentDefconLevel = 0;
        m_CurrentMilOpsUSSR = 0;
        m_CurrentMilOpsUS = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bNeedsUpdate)
        {
            // update color arrays if needed
            if (m_ColorMilOpsUSSR == null || m_ColorMilOpsUSSR.Length != m_MilOpsGridUSSR.Length)
            {
                m_ColorMilOpsUSSR = new Color[m_MilOpsGridUSSR.Length];
                for (int i = 0; i < m_MilOpsGridUSSR.Length; i++)
                {
                    m_ColorMilOpsUSSR[i].r = 0.0f;
                    m_ColorMilOpsUSSR[i].g = 0.0f;
                    m_ColorMilOpsUSSR[i].b = 0.0f;
                    m_ColorMilOpsUSSR[i].a = 1.0f;
                    if (m_MilOpsGridUSSR[i] != null)
                    {
                        Image image = m_MilOpsGridUSSR[i].GetComponent<Image>();
                        if (image != null)
                        {
                            image.color = m_ColorMilOpsUSSR[i];
                        }
                    }

                }
            }
            if (m_ColorMilOpsUS == null || m_ColorMilOpsUS.Length != m_MilOpsGridUS.Length)
            {
                m_ColorMilOpsUS = new Color[m_MilOpsGridUS.Length];
                for (int i = 0; i < m_MilOpsGridUS.Length; i++)
                {
                    m_ColorMilOpsUS[i].r = 0.0f;
                    m_ColorMilOpsUS[i].g = 0.0f;
                    m_ColorMilOpsUS[i].b = 0.0f;
                    m_ColorMilOpsUS[i].a = 1.0f;
                    if (m_MilOpsGridUS[i] != null)
                    {
                        Image image = m_MilOpsGridUS[i].GetComponent<Image>();
                        if (image != null)
                        {
                            image.color = m_ColorMilOpsUS[i];
                        }
                    }
                }
            }

            // Each early return below leaves m_bNeedsUpdate set, so the lookup is repeated every
            // frame until the world exists.
            GameObject twilightStruggleObject = GameObject.Find("/TwilightStruggle");
            if (twilightStruggleObject == null)
            {
                return;
            }
            TwilightStruggle twilightStruggle = twilightStruggleObject.GetComponent<TwilightStruggle>();
            if (twilightStruggle == null)
            {
                return;
            }
            GameWorld gameWorld = twilightStruggle.m_GameWorld;
            if (gameWorld == null)
            {
                return;
            }
            int iCurrentDefconLevel = gameWorld.m_DefconLevel;
            int iCurrentMilOpsUSSR = gameWorld.m_MilitaryOps[(int)EPlayer.USSR];
            int iCurrentMilOpsUS = gameWorld.m_MilitaryOps[(int)EPlayer.US];
            // Order matters: the military-ops setters below use the DEFCON value stored here.
            SetDefconLevel(iCurrentDefconLevel);
            SetMilOpsUSSR(iCurrentMilOpsUSSR, (GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR));
            SetMilOpsUS(iCurrentMilOpsUS, (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));

            m_bNeedsUpdate = false;
        }
    }

    /// <summary>
    /// Called from outside whenever the displayed values may have changed; the refresh happens on
    /// the next Update.
    /// </summary>
    public void SetNeedsUpdate()
    {
        m_bNeedsUpdate = true;
    }

    private void SetDefconLevel(int defcon)
    {
        // Skipping an unchanged level avoids toggling every marker on each refresh.
        if (defcon == m_CurrentDefconLevel)
        {
            return;
        }
        m_CurrentDefconLevel = defcon;

        for (int i = 0; i < m_DefconLevel.Length; i++)
        {
            if (m_DefconLevel[i] != null)
            {
                // Only the marker at index defcon - 1 is active; for example, DEFCON 3 activates
                // element 2. A level outside 1 to the array length leaves every marker inactive.
                m_DefconLevel[i].SetActive(i + 1 == defcon);
            }
        }
    }

    /// <summary>
    /// Colours each cell: lit below milops; otherwise, for the local player, the highlight colour
    /// below the current DEFCON level; otherwise unlit. For example, milops 1 at DEFCON 3 for the
    /// local player gives cell 0 lit, cells 1 and 2 highlighted, and the rest unlit.
    /// </summary>
    private void SetMilOpsUSSR(int milops, bool bLocalPlayer)
    {
        int iOldCurrentMilOpsUSSR = m_CurrentMilOpsUSSR;
        m_CurrentMilOpsUSSR = milops;

        for (int i = 0; i < m_MilOpsGridUSSR.Length; i++)
        {
            if (i < milops)
            {
                m_ColorMilOpsUSSR[i] = m_GridLitUSSR;
            }
            else
            {
                if (bLocalPlayer && i < m_CurrentDefconLevel)
                {
                    m_ColorMilOpsUSSR[i] = m_ColorRequiredDefcon;
                }
                else
                {
                    m_ColorMilOpsUSSR[i] = m_GridUnlitUSSR;
                }
            }

            // Empty slots and objects without an Image are skipped, but the cached colour is still
            // updated.
            if (m_MilOpsGridUSSR[i] != null)
            {
                Image image = m_MilOpsGridUSSR[i].GetComponent<Image>();
                if (image != null)
                {
                    image.color = m_ColorMilOpsUSSR[i];
                }
            }
        }
    }

    /// <summary>
    /// Same cell rule as SetMilOpsUSSR, using the US grid and the US lit and unlit colours.
    /// </summary>
    private void SetMilOpsUS(int milops, bool bLocalPlayer)
    {
        int iOldCurrentMilOpsUS = m_CurrentMilOpsUS;
        m_CurrentMilOpsUS = milops;

        for (int i = 0; i < m_MilOpsGridUS.Length; i++)
        {
            if (i < milops)
            {
                m_ColorMilOpsUS[i] = m_GridLitUS;
            }
            else
            {
                if (bLocalPlayer && i < m_CurrentDefconLevel)
                {
                    m_ColorMilOpsUS[i] = m_ColorRequiredDefcon;
                }
                else
                {
                    m_ColorMilOpsUS[i] = m_GridUnlitUS;
                }
            }

            if (m_MilOpsGridUS[i] != null)
            {
                Image image = m_MilOpsGridUS[i].GetComponent<Image>();
                if (image != null)
                {
                    image.color = m_ColorMilOpsUS[i];
                }
            }
        }
    }
}
