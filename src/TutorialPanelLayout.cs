/*
 * Holds a RectTransform-style placement for a tutorial panel: anchors, anchored position and size
 * delta.
 */
using UnityEngine;

public class TutorialPanelLayout
{
	public Vector2 m_AnchorMin;

	public Vector2 m_AnchorMax;

	public Vector2 m_AnchoredPosition;

	public Vector2 m_SizeDelta;

	/// <summary>
	/// Arguments come as x,y pairs in field order.
	/// </summary>
	public TutorialPanelLayout(float anchorMinX, float anchorMinY, float anchorMaxX, float anchorMaxY, float anchoredPositionX, float anchoredPositionY, float sizeDeltaX, float sizeDeltaY)
	{
		m_AnchorMin = new Vector2(anchorMinX, anchorMinY);
		m_AnchorMax = new Vector2(anchorMaxX, anchorMaxY);
		m_AnchoredPosition = new Vector2(anchoredPositionX, anchoredPositionY);
		m_SizeDelta = new Vector2(sizeDeltaX, sizeDeltaY);
	}
}
