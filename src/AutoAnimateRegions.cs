/*
 * Each frame, lights the on-state object for the region the map is auto-focused on, and sends
 * region button presses to the map. Both methods find the map by scene path and cache it.
 */
using UnityEngine;

public class AutoAnimateRegions : MonoBehaviour
{
    public GameObject[] m_OnStates;
    private TransformMap m_map;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The lookup repeats every frame until the map exists.
        if (m_map == null)
        {
            GameObject mapObject = GameObject.Find("/MapCanvas/Map");
            if (mapObject != null)
            {
                m_map = mapObject.GetComponent<TransformMap>();
            }
        }

        // The value -1 matches no index, so all six objects are off while the map is missing.
        int currentPosition = -1;
        if (m_map != null)
        {
            currentPosition = m_map.GetAutoPosition();
        }

        // m_OnStates must hold at least six entries.
        for (int i = 0; i < 6; i++)
        {
            m_OnStates[i].SetActive(i == currentPosition);
        }
    }

    public void OnRegionButtonPresed(int regionIndex)
    {
        if (m_map == null)
        {
            GameObject mapObject = GameObject.Find("/MapCanvas/Map");
            if (mapObject != null)
            {
                m_map = mapObject.GetComponent<TransformMap>();
            }
        }

        if (m_map != null)
        {
            m_map.AutoAnimateToRegion(regionIndex, true);
        }
    }
}
