/*
 * The avatars players choose from (AvatarSpriteNames; index 0 is no avatar). Portraits belong to a
 * side, alternately: odd indices are Soviet, even ones American, as the default avatars 1 (USSR)
 * and 2 (USA) are. Lives on "/ScreenManager".
 */
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
	public int Count()
	{
		return AvatarSpriteNames.Size();
	}

	public bool IsAvatarAvailable(uint avatarIndex, bool bIsFactionUSA)
	{
		return avatarIndex > 0 && avatarIndex < Count() && ((avatarIndex % 2) == 0) == bIsFactionUSA;
	}
}
