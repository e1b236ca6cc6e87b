/*
 * Scrolls a scroll rect (the credits) from top to bottom at a steady speed; ResetScroll starts it
 * over from the top.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRect_AutoScroll : MonoBehaviour
{
	// Share of the content scrolled per second.
	public float m_ScrollSpeed = 0.02f;

	private ScrollRect m_ScrollRect;

	void Awake()
	{
		m_ScrollRect = GetComponent<ScrollRect>();
	}

	void Update()
	{
		m_ScrollRect.verticalNormalizedPosition = Mathf.Max(m_ScrollRect.verticalNormalizedPosition - m_ScrollSpeed * Time.deltaTime, 0f);
	}

	public void ResetScroll()
	{
		m_ScrollRect.verticalNormalizedPosition = 1f;
	}
}
