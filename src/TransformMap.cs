/*
 * Moves and scales the world map to bring a region into view ("auto position", shown by the
 * region buttons of AutoAnimateRegions) or back to the whole map, animating over m_AnimateTime.
 * m_RegionViews holds the map's local position and scale for each region; the whole map is where
 * the map stood when the screen opened. A region button pressed again goes back to the whole map.
 */
using System;
using UnityEngine;

public class TransformMap : MonoBehaviour
{
	[Serializable]
	public struct RegionView
	{
		public Vector3 position;
		public float scale;
	}

	public RegionView[] m_RegionViews = new RegionView[0];
	public float m_AnimateTime = 0.5f;

	private RegionView m_WholeMap;
	private RegionView m_From;
	private RegionView m_To;
	private float m_Time = -1f;
	private int m_AutoPosition = -1;

	void Awake()
	{
		m_WholeMap.position = transform.localPosition;
		m_WholeMap.scale = transform.localScale.x;
	}

	void Update()
	{
		if (m_Time < 0f)
		{
			return;
		}

		m_Time += Time.deltaTime;
		float t = Mathf.Min(m_Time / m_AnimateTime, 1f);
		float scale = m_From.scale + (m_To.scale - m_From.scale) * t;
		transform.localPosition = m_From.position + Vector3.Scale(m_To.position - m_From.position, new Vector3(t, t, t));
		transform.localScale = new Vector3(scale, scale, 1f);
		if (t >= 1f)
		{
			m_Time = -1f;
		}
	}

	public int GetAutoPosition()
	{
		return m_AutoPosition;
	}

	public void AutoAnimateToRegion(int regionIndex, bool bToggle = false)
	{
		if (bToggle && regionIndex == m_AutoPosition)
		{
			AutoAnimateToZoomOut();
			return;
		}

		m_AutoPosition = regionIndex;
		AnimateTo(m_RegionViews[regionIndex]);
	}

	public void AutoAnimateToZoomOut()
	{
		m_AutoPosition = -1;
		AnimateTo(m_WholeMap);
	}

	void AnimateTo(RegionView view)
	{
		m_From.position = transform.localPosition;
		m_From.scale = transform.localScale.x;
		m_To = view;
		m_Time = 0f;
	}
}
