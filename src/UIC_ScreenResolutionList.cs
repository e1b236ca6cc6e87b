/*
 * The list of screen resolutions in the settings menu: one button per window size the display
 * offers, labelled "width x height". Sizes listed at several refresh rates are listed once, at the
 * display's current rate where there is one. A click hands the resolution to the click listener.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIC_ScreenResolutionList : MonoBehaviour
{
	public GameObject m_ResolutionButtonPrefab;
	public Transform m_Content;

	private Action<Resolution> m_OnResolutionClicked;

	public void SetClickListener(Action<Resolution> handleResolutionSelection)
	{
		m_OnResolutionClicked = handleResolutionSelection;
	}

	public void PopulateScreenResolutionList()
	{
		for (int i = m_Content.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_Content.GetChild(i).gameObject);
		}

		List<Resolution> sizes = new List<Resolution>();
		foreach (Resolution resolution in Screen.resolutions)
		{
			int index = sizes.FindIndex(r => r.width == resolution.width && r.height == resolution.height);
			if (index < 0)
			{
				sizes.Add(resolution);
			}
			else if (resolution.refreshRate == Screen.currentResolution.refreshRate)
			{
				sizes[index] = resolution;
			}
		}

		foreach (Resolution resolution in sizes)
		{
			GameObject button = Instantiate(m_ResolutionButtonPrefab);
			button.transform.SetParent(m_Content, false);
			button.GetComponentInChildren<TMP_Text>().text = resolution.width + " x " + resolution.height;
			Resolution clicked = resolution;
			button.GetComponent<Button>().onClick.AddListener(() => m_OnResolutionClicked(clicked));
		}
	}
}
