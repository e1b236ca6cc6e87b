/*
 * Shows a player's avatar portrait by avatar index (AvatarSpriteNames) in m_image. The sprite is
 * loaded from Resources "Avatars/<name>" and let go again by ReleaseAvatar. m_manager is the
 * AvatarManager on "/ScreenManager", found when the object wakes if not set (a prefab can't link it).
 */
using UnityEngine;
using UnityEngine.UI;

public class Avatar_UI : MonoBehaviour
{
	public Image m_image;
	public AvatarManager m_manager;

	private int m_index;

	private void Awake()
	{
		if (m_manager == null)
		{
			m_manager = GameObject.Find("/ScreenManager").GetComponent<AvatarManager>();
		}
	}

	public void Init()
	{
		SetAvatar(m_index);
	}

	public int GetIndex()
	{
		return m_index;
	}

	public void SetAvatar(int avatarIndex)
	{
		m_index = avatarIndex;
		if (m_image != null)
		{
			ReleaseAvatar();
			m_image.sprite = Resources.Load<Sprite>("Avatars/" + AvatarSpriteNames.IndexToString((ushort)avatarIndex));
		}
	}

	public void ReleaseAvatar()
	{
		if (m_image != null && m_image.sprite != null)
		{
			Resources.UnloadAsset(m_image.sprite);
			m_image.sprite = null;
		}
	}
}
