/*
 * Toggles the lobby tray by flipping the Animator's isHidden flag. The tray is treated as open at
 * start.
 */
using UnityEngine;

public class TrayAnim : MonoBehaviour
{
	public Animator toggleTray;

	private bool MenuOpen;

	private void Start()
	{
		MenuOpen = true;
	}

	public void TrayToggle()
	{
		if (MenuOpen)
		{
			toggleTray.SetBool("isHidden", value: true);
			MenuOpen = false;
		}
		else if (!MenuOpen)
		{
			toggleTray.SetBool("isHidden", value: false);
			MenuOpen = true;
		}
	}
}
