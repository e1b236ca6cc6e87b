/*
 * Marks an empty object that holds the place of an AnimateObject in a layout: where it is going
 * while it animates, or where it goes back to (a dragged or magnified card).
 */
using UnityEngine;

public class AnimatePlaceholder : MonoBehaviour
{
	private AnimateObject m_Owner;

	public AnimateObject GetOwner()
	{
		return m_Owner;
	}

	public void SetOwner(AnimateObject owner)
	{
		m_Owner = owner;
	}
}
