/*
 * When the splash animation ends, the loader is told to activate its scene.
 */
using UnityEngine;

public class LogoSplashScreen : MonoBehaviour 
{
	public LoadLevelSplashScreen m_loadLevelSplashScreen;

	public void UnityEditorSetAnimationComplete()
	{
	}

	public void SetAnimationComplete()
	{
		m_loadLevelSplashScreen.TriggerSceneActivation();
	}
}
