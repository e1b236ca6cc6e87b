/*
 * An object the AnimationManager moves between locators: a card or a map marker. It keeps the
 * manager that moves it, its display scale (which eases to the target scale frame by frame), the
 * placeholder that holds its place at a destination, and the callbacks told when a move begins,
 * reaches its destination and ends (object, source locator, destination locator).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimateObject : MonoBehaviour
{
	const float k_ScaleChangePerSecond = 2f;

	private AnimationManager m_AnimationManager;
	private float m_CurrentScale = 1f;
	private float m_TargetScale = 1f;
	private GameObject m_Placeholder;
	internal bool m_bDestroyAfterAnimation;

	private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnBeginAnimation = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();
	private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnReachDestination = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();
	private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnEndAnimation = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();

	void Update()
	{
		if (m_CurrentScale != m_TargetScale)
		{
			float step = k_ScaleChangePerSecond * Time.deltaTime;
			SetCurrentScale((m_CurrentScale < m_TargetScale) ? Mathf.Min(m_CurrentScale + step, m_TargetScale) : Mathf.Max(m_CurrentScale - step, m_TargetScale));
		}
	}

	public AnimationManager GetAnimationManager()
	{
		return m_AnimationManager;
	}

	public void SetAnimationManager(AnimationManager animationManager)
	{
		m_AnimationManager = animationManager;
	}

	public float GetCurrentScale()
	{
		return m_CurrentScale;
	}

	public void SetCurrentScale(float setCurrentScale)
	{
		m_CurrentScale = setCurrentScale;
		transform.localScale = new Vector3(setCurrentScale, setCurrentScale, 1f);
	}

	public float GetTargetScale()
	{
		return m_TargetScale;
	}

	public void SetTargetScale(float target_scale)
	{
		m_TargetScale = target_scale;
	}

	// The object is destroyed once its current move ends (markers that only show a change).
	public void SetDestroyAfterAnimation()
	{
		m_bDestroyAfterAnimation = true;
	}

	public GameObject GetPlaceholder(bool bCreate)
	{
		if (m_Placeholder == null && bCreate)
		{
			m_Placeholder = CreatePlaceholder("Placeholder: ");
		}
		return m_Placeholder;
	}

	protected GameObject CreatePlaceholder(string label)
	{
		GameObject placeholder = new GameObject(label + name, typeof(RectTransform), typeof(AnimatePlaceholder));
		placeholder.GetComponent<AnimatePlaceholder>().SetOwner(this);
		return placeholder;
	}

	// Puts the object under the locator, at its origin if bSetPosition, at the sibling index if one
	// is given. (The game screen's objects do not turn, so bSetRotation has no rotation to take.)
	public void PlaceOnAnimationLocator(AnimationLocator locator, bool bSetPosition, bool bSetRotation, int sibling_idx)
	{
		if (m_AnimationManager == null)
		{
			m_AnimationManager = locator.m_AnimationManager;
		}

		transform.SetParent(locator.transform, true);
		if (bSetPosition)
		{
			transform.localPosition = Vector3.zero;
		}
		if (sibling_idx >= 0)
		{
			transform.SetSiblingIndex(sibling_idx);
		}
	}

	public void AddOnBeginAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> beginAnimationCallback)
	{
		m_OnBeginAnimation.Add(beginAnimationCallback);
	}

	public void AddOnReachDestinationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> announceCardReachedDestinationCallback)
	{
		m_OnReachDestination.Add(announceCardReachedDestinationCallback);
	}

	public void RemoveOnReachDestinationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> announceCardReachedDestinationCallback)
	{
		m_OnReachDestination.Remove(announceCardReachedDestinationCallback);
	}

	public void AddOnEndAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> endAnimationCallback)
	{
		m_OnEndAnimation.Add(endAnimationCallback);
	}

	public void RemoveOnEndAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> announceCardEndAnimationCallback)
	{
		m_OnEndAnimation.Remove(announceCardEndAnimationCallback);
	}

	internal void CallBeginAnimation(AnimationLocator sourceLocator, AnimationLocator destinationLocator)
	{
		Call(m_OnBeginAnimation, sourceLocator, destinationLocator);
	}

	internal void CallReachDestination(AnimationLocator sourceLocator, AnimationLocator destinationLocator)
	{
		Call(m_OnReachDestination, sourceLocator, destinationLocator);
	}

	internal void CallEndAnimation(AnimationLocator sourceLocator, AnimationLocator destinationLocator)
	{
		Call(m_OnEndAnimation, sourceLocator, destinationLocator);
	}

	// Callbacks may remove themselves while they run.
	void Call(List<Action<AnimateObject, AnimationLocator, AnimationLocator>> callbacks, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
	{
		foreach (Action<AnimateObject, AnimationLocator, AnimationLocator> callback in callbacks.ToArray())
		{
			callback(this, sourceLocator, destinationLocator);
		}
	}
}
