/*
 * A place on screen that animated objects (cards, markers) move to and sit under: a hand tray, a
 * discard pile, a popup's card slot. Registered with the AnimationManager by kind and instance id
 * (EAnimationLocator), or used directly. A locator with an override locator sends what is placed
 * on it there instead. Objects placed on a locator take the locator's AnimationManager (set in the
 * scene, or by SetAnimationManager) if they have none yet.
 */
using UnityEngine;

public class AnimationLocator : MonoBehaviour
{
	public AnimationLocator m_OverridePlaceLocator;

	public AnimationManager m_AnimationManager;

	public void SetAnimationManager(AnimationManager cardAnim)
	{
		m_AnimationManager = cardAnim;
	}

	public virtual void PlaceAnimateObject(AnimateObject animate_object, bool bSetPosition = true, bool bSetRotation = true, bool bIgnoreOverride = false)
	{
		if (m_OverridePlaceLocator != null && !bIgnoreOverride)
		{
			m_OverridePlaceLocator.PlaceAnimateObject(animate_object, bSetPosition, bSetRotation, false);
			return;
		}

		animate_object.PlaceOnAnimationLocator(this, bSetPosition, bSetRotation, -1);
	}

	// Keeps a place for an object that is on its way here (where PlaceAnimateObject will put it).
	internal void HoldPlaceholder(GameObject placeholder)
	{
		if (m_OverridePlaceLocator != null)
		{
			m_OverridePlaceLocator.HoldPlaceholder(placeholder);
			return;
		}

		SetPlaceholderParent(placeholder);
	}

	protected virtual void SetPlaceholderParent(GameObject placeholder)
	{
		placeholder.transform.SetParent(transform, false);
		placeholder.transform.position = transform.position;
	}
}
