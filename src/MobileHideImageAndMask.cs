using UnityEngine;
using UnityEngine.UI;

public class MobileHideImageAndMask : MonoBehaviour
{
	public Image[] m_ImageObjects = null;
	public Mask[] m_MaskObjects = null;

	void Start()
	{
		// Destroys only this component on its first Start; the GameObject stays.
		Destroy(this);
	}
}
