/*
 * Resets the auto-scrolling credits to their start each time the menu is entered; leaving does
 * nothing.
 */
using UnityEngine;

public class UI_Credits : MonoBehaviour
{
    public ScrollRect_AutoScroll m_scrollRect;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnEnterMenu()
    {
        m_scrollRect.ResetScroll();
    }

    public void OnExitMenu(bool bUnderPopup)
    {

    }
}
