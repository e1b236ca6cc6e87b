/*
 * Opens the assigned web address in the platform's default handler when a link is set.
 */
using UnityEngine;

public class URLButton : MonoBehaviour 
{
	public string URL;

	public void GoToURL()
	{
		if ( !string.IsNullOrEmpty( URL ) )
		{
			Application.OpenURL( URL );
		}
	}
}
