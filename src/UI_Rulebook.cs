/*
 * Shows one rulebook chapter at a time, chosen by a row of toggles. OnEnterMenu selects the first
 * toggle and chapter; after that, a toggle press shows the single selected chapter, plays a sound
 * and scrolls that chapter to the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Rulebook : MonoBehaviour
{
    public GameObject[] m_RuleBookChapters;

    public Toggle[] m_Toggles;

    public AudioSource m_ToggleAudio;

    /// <summary>
    /// False while OnEnterMenu resets the toggles, so any OnTogglePressed or ShowRulebook call made
    /// during that loop returns at once.
    /// </summary>
    private bool m_bActive;
    private void Start()
    {
    }
    private void Update()
    {
    }
    public void OnEnterMenu()
    {
        this.m_bActive = false;
        for (int toggleIndex = 0; toggleIndex < this.m_Toggles.GetLength(0); toggleIndex++)
        {
            this.m_Toggles[toggleIndex].isOn = toggleIndex == 0;
        }
        this.m_bActive = true;
        this.ShowRulebook(0);
    }
    public void OnExitMenu(bool bUnderPopup)
    {
    }
    /// <summary>
    /// Acts only when exactly one toggle is on; states with none or several on, as can happen
    /// during a switch, are ignored.
    /// </summary>
    public void OnTogglePressed()
    {
        if (!this.m_bActive)
        {
            return;
        }
        int selectedIndex = -1;
        int selectedCount = 0;
        for (int toggleIndex = 0; toggleIndex < this.m_Toggles.GetLength(0); toggleIndex++)
        {
            if (this.m_Toggles[toggleIndex].isOn)
            {
                selectedIndex = toggleIndex;
                selectedCount++;
            }
        }
        if (selectedIndex < 0 || selectedCount != 1)
        {
            return;
        }
        this.m_ToggleAudio.Play();
        this.ShowRulebook(selectedIndex);
    }
    /// <summary>
    /// Activates only the chapter at chapterIndex and hides every other chapter.
    /// </summary>
    public void ShowRulebook(int chapterIndex)
    {
        if (!this.m_bActive)
        {
            return;
        }
        ScrollRect scrollRect;
        if (this.m_RuleBookChapters != null)
        {
            for (int chapter = 0; chapter < this.m_RuleBookChapters.GetLength(0); chapter++)
            {
                this.m_RuleBookChapters[chapter].SetActive(chapter == chapterIndex);
            }
        }
        // A verticalNormalizedPosition of 1 puts the chapter's scroll view at its top, so it opens
        // at its start.
        scrollRect = this.m_RuleBookChapters[chapterIndex].GetComponent<ScrollRect>();
        if (scrollRect != null)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }
    }
}
