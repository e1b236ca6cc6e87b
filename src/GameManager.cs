/*
 * Game-wide settings kept by the settings menu: the animation speed saved as "Option_AnimSpeeds",
 * which the AnimationManager reads.
 */
public class GameManager
{
	public enum AnimSpeed
	{
		SLOW = 0,
		MED = 1,
		FAST = 2
	}
}
